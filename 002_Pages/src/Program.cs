/*
 * Starts the Blazor WebAssembly client: App goes into #app and HeadOutlet after head, and Ant
 * Design services are registered alongside two scoped HTTP services whose base addresses come from
 * configuration.
 */
using AntDesign;
using Instruction_frant.components;
using Instruction_frant.config.HttpConfig;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddAntDesign();
// webapi服务（产线后台与 chathub），图片服务器
builder.Services.AddScoped(sp => new WebapiService(new HttpClient { BaseAddress = new Uri(builder.Configuration["WebApi"]!) }));
// If the key is missing, new Uri gets null and throws when the service is first resolved.
builder.Services.AddScoped(sp => new LRService(new HttpClient { BaseAddress = new Uri(builder.Configuration["ImageServer"]!) }));

await builder.Build().RunAsync();
