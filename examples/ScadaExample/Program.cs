// 示例：用 HTTP_API_SCADAClient 写入点位，再逐个读回。
// 参数：--Scada:ReadUrl=... --Scada:WriteUrl=... 与若干 name=value
using InstructionApp.Utils;
using Microsoft.Extensions.Configuration;

// Only arguments that start with -- reach the configuration.
var config = new ConfigurationBuilder().AddCommandLine(args.Where(arg => arg.StartsWith("--")).ToArray()).Build();
// Split is limited to two parts, so a=b=c maps a to b=c. An argument without = fails on pair[1],
// and a repeated name makes ToDictionary throw.
var tags = args.Where(arg => !arg.StartsWith("--")).Select(arg => arg.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);

ISCADAClient client = new HTTP_API_SCADAClient(config);
// Every value is written in one call before any read.
await client.WriteTags(tags);
foreach (var name in tags.Keys)
{
    var tag = await client.ReadTag(name);
    Console.WriteLine($"{tag.TagName} = {tag.TagValue} ({tag.CommQuality})");
}
