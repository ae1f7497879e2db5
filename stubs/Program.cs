// 替身（stand-in）：本机没有产线后台、图片服务器与 SCADA，这个小服务代替它们。
// 产线后台：GET /api/Base/GetInitInfo 与 SignalR 的 /chathub，工位状态只保存在内存中；
// 下面的 /api/Stub/... 用来装载订单、推送步骤、拧紧值与合格次数。
// 图片服务器：wwwroot 下的空白占位图片 <工位名>/<n>.jpg。
// SCADA：HTTP_API_SCADAClient 读写点位的 HTTP API（/scada/read/{tagName}、/scada/write）。
using System.Collections.Concurrent;
using _01commom.model;
using Instruction_frant.config.HttpConfig;
using InstructionApp.Model;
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

// SCADA 的替身：点位保存在内存中，写入后可读回，未写过的点位返回 404
var tags = new ConcurrentDictionary<string, EcsTagVO>();

app.MapGet("/scada/read/{tagName}", (string tagName) =>
    tags.TryGetValue(tagName, out var tag) ? Results.Ok(tag) : Results.NotFound());

app.MapPost("/scada/write", (ScadaWrite write) =>
{
    foreach (var (name, value) in write.tags)
    {
        tags[name] = new EcsTagVO { TagName = name, TagType = EnumTagType.String, TagValue = value, TimeStamp = DateTime.Now, CommQuality = EnumTagQuality.Good };
    }
});

app.Run();

/// <summary>
/// HTTP_API_SCADAClient.WriteTags 发送的内容：{"tags":{name:value}}
/// </summary>
record ScadaWrite(Dictionary<string, string> tags);
