/*
 * Runs the LineStub web app, located through its ChatHub type, on a real Kestrel server at a free
 * port. Test HttpClient and HubConnection code reach it over the network through Address, and Post
 * sends JSON commands to it.
 */
using System.Net.Http.Json;
using LineStub;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Instruction.Tests
{
    /// <summary>
    /// stubs/ 中的替身服务，在本机回环地址的空闲端口上真实启动
    /// </summary>
    public sealed class StationStandIn : WebApplicationFactory<ChatHub>
    {
        public StationStandIn()
        {
            UseKestrel(0);
            StartServer();
            // The address is read only after StartServer has bound it. The trailing / lets
            // relative paths such as OP20/1.jpg resolve under the root.
            Address = new Uri(Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/");
        }

        public Uri Address { get; }

        public async Task Post(string path, object? body = null)
        {
            using var client = new HttpClient { BaseAddress = Address };
            (await client.PostAsJsonAsync(path, body)).EnsureSuccessStatusCode();
        }
    }
}
