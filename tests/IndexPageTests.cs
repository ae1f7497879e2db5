/*
 * Renders App with bUnit so the Index page loads from a running StationStandIn server. Orders are
 * posted to that server first, and each assertion waits for the page's markup to catch up. Then
 * hub messages for the step, the tightening value and the pass count are pushed one after another,
 * and leaving the page must disconnect the page's hub connection. xUnit builds a new instance per
 * test, so each test gets its own server.
 */
using System.Reflection;
using _01commom.model;
using AntDesign;
using Bunit;
using Instruction_frant.components;
using Instruction_frant.config.HttpConfig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Index = Instruction_frant.Pages.Index;

namespace Instruction.Tests
{
    /// <summary>
    /// 指导屏主页：App 按路由打开 /，页面自己的 HttpClient 与 HubConnection 连到替身
    /// </summary>
    public sealed class IndexPageTests : BunitContext
    {
        private readonly StationStandIn standIn = new StationStandIn();

        public IndexPageTests()
        {
            // Loose mode answers JS calls that have no setup with default values, so Ant Design's
            // other interop calls do not break the render.
            JSInterop.Mode = JSRuntimeMode.Loose;
            // getWindow returns a real Window object instead of Loose mode's default.
            JSInterop.Setup<AntDesign.JsInterop.Window>("AntDesign.interop.domInfoHelper.getWindow").SetResult(new AntDesign.JsInterop.Window());
            Services.AddAntDesign();
            // Both services point at the same server, which answers the API and the hub and also
            // serves the images asserted below.
            Services.AddScoped(sp => new WebapiService(new HttpClient { BaseAddress = standIn.Address }));
            Services.AddScoped(sp => new LRService(new HttpClient { BaseAddress = standIn.Address }));
        }

        /// <summary>
        /// Only step90_3 and the materials vary between tests. step is fixed at 2, and with that
        /// step the page shows the first material and image 1.jpg.
        /// </summary>
        private static InitResponseDto Order(int step90_3, params InstructionMaterial[] materials) => new InitResponseDto
        {
            StationName = "OP20",
            Count = "3",
            step = 2,
            output = new MateriaResponseDto
            {
                OrderNum = "ORD-7",
                SerieNum = "SN-0042",
                data = materials.ToList(),
                data90_3 = new List<InstructionMaterial>
                {
                    new InstructionMaterial { materialCode = "VC-1", materialName = "阀芯1", quantity = 1 },
                    new InstructionMaterial { materialCode = "VC-2", materialName = "阀芯2", quantity = 1 },
                },
                step90_3 = step90_3,
            },
        };

        /// <summary>
        /// tighValue is the calibrated value that is shown while that material is current. For
        /// example, Nut's 40 appears after step 3.
        /// </summary>
        private static readonly InstructionMaterial Bolt = new InstructionMaterial { materialCode = "M-100", materialName = "螺栓", quantity = 2, tighValue = "25" };
        private static readonly InstructionMaterial Nut = new InstructionMaterial { materialCode = "M-200", materialName = "螺母", quantity = 1, tighValue = "40" };

        /// <summary>
        /// Returns the .navboxall text of the one .boxall whose .alltitle equals title exactly.
        /// Single throws if no box, or more than one box, carries that title.
        /// </summary>
        private static string Box(IRenderedComponent<App> cut, string title) =>
            cut.FindAll(".boxall").Single(box => box.QuerySelector(".alltitle")!.TextContent == title).QuerySelector(".navboxall")!.TextContent;

        /// <summary>
        /// Returns the span texts in document order. The tests expect the current material's name,
        /// code and quantity.
        /// </summary>
        private static string[] MaterialRow(IRenderedComponent<App> cut) =>
            cut.FindAll(".wrap li p span").Select(span => span.TextContent).ToArray();

        /// <summary>
        /// 连接状态的变化不引起渲染，故轮询等待
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            // Checks up to 100 times, 100 ms apart (about 10 seconds), then asserts, so a timeout
            // fails the test.
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The valve-core box follows step90_3: 2 shows VC-2 and 0 shows VC-1.
        /// </summary>
        [Theory]
        [InlineData(2, "VC-2")]
        [InlineData(0, "VC-1")]
        public async Task InitialLoadShowsTheMaterialOfTheCurrentStep(int step90_3, string valveCore)
        {
            // The order must be on the server before Render because the assertions expect it on
            // the first load.
            await standIn.Post("/api/Stub/Order", Order(step90_3, Bolt, Nut));

            var cut = Render<App>();

            // WaitForAssertion retries on each re-render for up to 10 seconds, since loading is
            // asynchronous.
            cut.WaitForAssertion(() => Assert.Equal(new[] { "螺栓", "M-100", "2" }, MaterialRow(cut)), TimeSpan.FromSeconds(10));
            Assert.Equal("ORD-7", Box(cut, "当前订单号"));
            Assert.Equal("SN-0042", Box(cut, "当前序列号"));
            Assert.Equal("3", Box(cut, "拧紧合格次数"));
            Assert.Equal(valveCore, Box(cut, "当前阀芯件号"));
            // The src carries a time query, so only its prefix is compared.
            Assert.StartsWith(standIn.Address + "OP20/1.jpg?time=", cut.Find("img").GetAttribute("src"));
        }

        [Fact]
        public async Task PushedStepTighteningValueAndCountChangeTheScreenUntilThePageIsLeft()
        {
            await standIn.Post("/api/Stub/Order", Order(1, Bolt, Nut));
            var cut = Render<App>();
            cut.WaitForAssertion(() => Assert.Equal("ORD-7", Box(cut, "当前订单号")), TimeSpan.FromSeconds(10));
            // Reads Index's private hubConnection field through reflection. The value is null if
            // no connection exists yet, which the ?. below tolerates.
            var hub = (HubConnection?)typeof(Index).GetField("hubConnection", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(cut.FindComponent<Index>().Instance);
            // The hub sends only to connected clients, so a post made before the connection is up
            // would be lost.
            await Until(() => hub?.State == HubConnectionState.Connected);

            // Step 3 moves the page from the first material to the second: the row becomes Nut,
            // M-200, 1, the calibrated value becomes 40, and the image becomes 2.jpg.
            await standIn.Post("/api/Stub/Step/3");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "螺母", "M-200", "1" }, MaterialRow(cut)), TimeSpan.FromSeconds(10));
            Assert.Equal("40", Box(cut, "标定拧紧值"));
            Assert.StartsWith(standIn.Address + "OP20/2.jpg?time=", cut.Find("img").GetAttribute("src"));

            await standIn.Post("/api/Stub/Tight/38.5");
            cut.WaitForAssertion(() => Assert.Equal("38.5", Box(cut, "当前拧紧值")), TimeSpan.FromSeconds(10));

            await standIn.Post("/api/Stub/Count/4");
            cut.WaitForAssertion(() => Assert.Equal("4", Box(cut, "拧紧合格次数")), TimeSpan.FromSeconds(10));

            // Navigating away removes Index from the render tree, and its hub connection is
            // expected to reach Disconnected. hub! relies on the field having been found above.
            Services.GetRequiredService<NavigationManager>().NavigateTo("/elsewhere");
            await Until(() => hub!.State == HubConnectionState.Disconnected);
        }

        [Theory]
        [InlineData("no order", "当前工位没有订单")]
        [InlineData("no materials", "当前订单无物料信息")]
        [InlineData("no steps", "数据加载错误，请联系管理员")]
        public async Task LoadErrorsShowTheirMessage(string order, string message)
        {
            // "no order" posts nothing, so the server still holds its initial station with no
            // output, and GetInitInfo answers with its failure message.
            if (order == "no materials")
            {
                await standIn.Post("/api/Stub/Order", Order(1));
            }
            else if (order == "no steps")
            {
                await standIn.Post("/api/Stub/Order", Order(1, new InstructionMaterial { materialCode = "M-300", quantity = 0 }));
            }

            var cut = Render<App>();

            cut.WaitForAssertion(() => Assert.Contains(message, cut.Markup), TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Disposing the bUnit context first lets the page close its hub connection while the
        /// server still answers.
        /// </summary>
        protected override async ValueTask DisposeAsyncCore()
        {
            await base.DisposeAsyncCore();
            await standIn.DisposeAsync();
        }
    }
}
