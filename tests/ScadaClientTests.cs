/*
 * Tests HTTP_API_SCADAClient and CommonHelpers.HttpGet over real sockets. One test makes a round
 * trip through the in-process LineStub server, where written values come back with Good quality.
 * The other calls a loopback port where nothing listens.
 */
using System.Net;
using System.Net.Sockets;
using InstructionApp.Model;
using InstructionApp.Utils;
using Microsoft.Extensions.Configuration;

namespace Instruction.Tests
{
    public class ScadaClientTests
    {
        /// <summary>
        /// The URLs are joined to root by plain concatenation, so root must end in a slash, as
        /// StationStandIn.Address does.
        /// </summary>
        private static HTTP_API_SCADAClient Client(string root) => new HTTP_API_SCADAClient(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Scada:ReadUrl"] = root + "scada/read/",
            ["Scada:WriteUrl"] = root + "scada/write",
        }).Build());

        [Fact]
        public async Task WrittenTagsAreReadBack()
        {
            await using var standIn = new StationStandIn();
            ISCADAClient client = Client(standIn.Address.ToString());

            await client.WriteTags(new Dictionary<string, string> { ["OP10.Torque"] = "38.6", ["OP10.Count"] = "5" });
            var tag = await client.ReadTag("OP10.Count");

            Assert.Equal("5", tag.TagValue);
            Assert.Equal(EnumTagQuality.Good, tag.CommQuality);
        }

        [Fact]
        public async Task CallsToAClosedPortFail()
        {
            // Binding port 0 lets the system choose a free port. Stopping the listener right away
            // leaves that port with nothing listening, unless another process takes it first.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var result = await CommonHelpers.HttpGet($"http://127.0.0.1:{port}/scada/read/OP10.Torque");

            // HttpGet reports the failure as text starting with 接口调用错误 rather than throwing.
            // WriteTags must throw exactly Exception, since ThrowsAsync does not accept
            // subclasses.
            Assert.StartsWith("接口调用错误", result);
            await Assert.ThrowsAsync<Exception>(() => Client($"http://127.0.0.1:{port}/").WriteTags(new Dictionary<string, string> { ["OP10.Torque"] = "38.6" }));
        }
    }
}
