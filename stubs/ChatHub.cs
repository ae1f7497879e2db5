// 替身（stand-in）的一部分：代替产线后台的 SignalR hub。
using Microsoft.AspNetCore.SignalR;

namespace LineStub
{
    /// <summary>
    /// 指导屏订阅的 hub，消息由 Program 中的接口经 IHubContext 发送
    /// </summary>
    public class ChatHub : Hub
    {
    }
}
