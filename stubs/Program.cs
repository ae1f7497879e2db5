// 替身（stand-in）：本机没有产线后台与图片服务器，这个小服务代替它们。
// 产线后台：GET /api/Base/GetInitInfo 与 SignalR 的 /chathub，工位状态只保存在内存中；
// 下面的 /api/Stub/... 用来装载订单、推送步骤、拧紧值与合格次数。
// 图片服务器：wwwroot 下的空白占位图片 <工位名>/<n>.jpg。
using _01commom.model;
using Instruction_frant.config.HttpConfig;
using LineStub;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
builder.Services.AddCors(options => options.AddDefaultPolicy(policy =>
    policy.SetIsOriginAllowed(_ => true).AllowAnyHeader().AllowAnyMethod().AllowCredentials()));
var app = builder.Build();
app.UseCors();
app.UseStaticFiles();
app.MapHub<ChatHub>("/chathub");

var station = new InitResponseDto { Count = "0" };

app.MapGet("/api/Base/GetInitInfo", () => station.output == null
    ? TorlaVoResult<InitResponseDto>.Failed(0, "当前工位没有订单")
    : TorlaVoResult<InitResponseDto>.Successed(station));

app.MapPost("/api/Stub/Order", async (InitResponseDto order, IHubContext<ChatHub> hub) =>
{
    station = order;
    await hub.Clients.All.SendAsync("ReceiveProductMessage", order.output);
});

app.MapPost("/api/Stub/Step/{step:int}", async (int step, IHubContext<ChatHub> hub) =>
{
    station.step = step;
    await hub.Clients.All.SendAsync("ReceiveStepValue", step);
});

app.MapPost("/api/Stub/Tight/{value:double}", (double value, IHubContext<ChatHub> hub) =>
    hub.Clients.All.SendAsync("ReceiveTightValue", value));

app.MapPost("/api/Stub/Count/{count}", async (string count, IHubContext<ChatHub> hub) =>
{
    station.Count = count;
    await hub.Clients.All.SendAsync("Count", count);
});

app.Run();
