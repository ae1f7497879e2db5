/*
 * Drives a work-instruction screen that shows a guide image, the material for the current step and
 * a row of order, serial, tightening and pass-count values. On startup InitData fetches the
 * initial state over HTTP, expands the material list into step-numbered dictionaries and picks the
 * current material and image; when the server returns a non-success code, a 10-second timer calls
 * ping, which runs InitData again. After the first render a SignalR connection is opened, and its
 * four handlers replace the materials, move the step, update the live tightening value and the
 * pass count, then request a re-render. Both paths write the shared Dic, IndexDic, step and
 * ImgAddress fields, and every step lookup reads Dic as the last of them filled it.
 */
using _01commom.model;
using AntDesign;
using Instruction_frant.components;
using Instruction_frant.config.HttpConfig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using OneOf;
using SingalR_Blazor.Pages;
using System.Net.Http.Json;

namespace Instruction_frant.Pages
{
    /// <summary>
    /// Served at the site root, and the markup is built by hand in BuildRenderTree rather than from
    /// a template.
    /// </summary>
    [Route("/")]
    public class Index : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shown by the Image component in place of Src when the image fails to load, for example
        /// when the station has no picture for the current index.
        /// </summary>
        private const string FallbackImage = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAMIAAADDCAYAAADQvc6UAAABRWlDQ1BJQ0MgUHJvZmlsZQAAKJFjYGASSSwoyGFhYGDIzSspCnJ3UoiIjFJgf8LAwSDCIMogwMCcmFxc4BgQ4ANUwgCjUcG3awyMIPqyLsis7PPOq3QdDFcvjV3jOD1boQVTPQrgSkktTgbSf4A4LbmgqISBgTEFyFYuLykAsTuAbJEioKOA7DkgdjqEvQHEToKwj4DVhAQ5A9k3gGyB5IxEoBmML4BsnSQk8XQkNtReEOBxcfXxUQg1Mjc0dyHgXNJBSWpFCYh2zi+oLMpMzyhRcASGUqqCZ16yno6CkYGRAQMDKMwhqj/fAIcloxgHQqxAjIHBEugw5sUIsSQpBobtQPdLciLEVJYzMPBHMDBsayhILEqEO4DxG0txmrERhM29nYGBddr//5/DGRjYNRkY/l7////39v///y4Dmn+LgeHANwDrkl1AuO+pmgAAADhlWElmTU0AKgAAAAgAAYdpAAQAAAABAAAAGgAAAAAAAqACAAQAAAABAAAAwqADAAQAAAABAAAAwwAAAAD9b/HnAAAHlklEQVR4Ae3dP3PTWBSGcbGzM6GCKqlIBRV0dHRJFarQ0eUT8LH4BnRU0NHR0UEFVdIlFRV7TzRksomPY8uykTk/zewQfKw/9znv4yvJynLv4uLiV2dBoDiBf4qP3/ARuCRABEFAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghggQAQZQKAnYEaQBAQaASKIAQJEkAEEegJmBElAoBEgghgg0Aj8i0JO4OzsrPv69Wv+hi2qPHr0qNvf39+iI97soRIh4f3z58/u7du3SXX7Xt7Z2enevHmzfQe+oSN2apSAPj09TSrb+XKI/f379+08+A0cNRE2ANkupk+ACNPvkSPcAAEibACyXUyfABGm3yNHuAECRNgAZLuYPgEirKlHu7u7XdyytGwHAd8jjNyng4OD7vnz51dbPT8/7z58+NB9+/bt6jU/TI+AGWHEnrx48eJ/EsSmHzx40L18+fLyzxF3ZVMjEyDCiEDjMYZZS5wiPXnyZFbJaxMhQIQRGzHvWR7XCyOCXsOmiDAi1HmPMMQjDpbpEiDCiL358eNHurW/5SnWdIBbXiDCiA38/Pnzrce2YyZ4//59F3ePLNMl4PbpiL2J0L979+7yDtHDhw8vtzzvdGnEXdvUigSIsCLAWavHp/+qM0BcXMd/q25n1vF57TYBp0a3mUzilePj4+7k5KSLb6gt6ydAhPUzXnoPR0dHl79WGTNCfBnn1uvSCJdegQhLI1vvCk+fPu2ePXt2tZOYEV6/fn31dz+shwAR1sP1cqvLntbEN9MxA9xcYjsxS1jWR4AIa2Ibzx0tc44fYX/16lV6NDFLXH+YL32jwiACRBiEbf5KcXoTIsQSpzXx4N28Ja4BQoK7rgXiydbHjx/P25TaQAJEGAguWy0+2Q8PD6/Ki4R8EVl+bzBOnZY95fq9rj9zAkTI2SxdidBHqG9+skdw43borCXO/ZcJdraPWdv22uIEiLA4q7nvvCug8WTqzQveOH26fodo7g6uFe/a17W3+nFBAkRYENRdb1vkkz1CH9cPsVy/jrhr27PqMYvENYNlHAIesRiBYwRy0V+8iXP8+/fvX11Mr7L7ECueb/r48eMqm7FuI2BGWDEG8cm+7G3NEOfmdcTQw4h9/55lhm7DekRYKQPZF2ArbXTAyu4kDYB2YxUzwg0gi/41ztHnfQG26HbGel/crVrm7tNY+/1btkOEAZ2M05r4FB7r9GbAIdxaZYrHdOsgJ/wCEQY0J74TmOKnbxxT9n3FgGGWWsVdowHtjt9Nnvf7yQM2aZU/TIAIAxrw6dOnAWtZZcoEnBpNuTuObWMEiLAx1HY0ZQJEmHJ3HNvGCBBhY6jtaMoEiJB0Z29vL6ls58vxPcO8/zfrdo5qvKO+d3Fx8Wu8zf1dW4p/cPzLly/dtv9Ts/EbcvGAHhHyfBIhZ6NSiIBTo0LNNtScABFyNiqFCBChULMNNSdAhJyNSiECRCjUbEPNCRAhZ6NSiAARCjXbUHMCRMjZqBQiQIRCzTbUnAARcjYqhQgQoVCzDTUnQIScjUohAkQo1GxDzQkQIWejUogAEQo121BzAkTI2agUIkCEQs021JwAEXI2KoUIEKFQsw01J0CEnI1KIQJEKNRsQ80JECFno1KIABEKNdtQcwJEyNmoFCJAhELNNtScABFyNiqFCBChULMNNSdAhJyNSiECRCjUbEPNCRAhZ6NSiAARCjXbUHMCRMjZqBQiQIRCzTbUnAARcjYqhQgQoVCzDTUnQIScjUohAkQo1GxDzQkQIWejUogAEQo121BzAkTI2agUIkCEQs021JwAEXI2KoUIEKFQsw01J0CEnI1KIQJEKNRsQ80JECFno1KIABEKNdtQcwJEyNmoFCJAhELNNtScABFyNiqFCBChULMNNSdAhJyNSiECRCjUbEPNCRAhZ6NSiAARCjXbUHMCRMjZqBQiQIRCzTbUnAARcjYqhQgQoVCzDTUnQIScjUohAkQo1GxDzQkQIWejUogAEQo121BzAkTI2agUIkCEQs021JwAEXI2KoUIEKFQsw01J0CEnI1KIQJEKNRsQ80JECFno1KIABEKNdtQcwJEyNmoFCJAhELNNtScABFyNiqFCBChULMNNSdAhJyNSiEC/wGgKKC4YMA4TAAAAABJRU5ErkJggg==";

        /// <summary>
        /// Shared inline style for every InfoBox item, so the boxes fill their grid column and
        /// float next to each other.
        /// </summary>
        private const string InfoBoxStyle = "width:100%;float:left;padding: 5px 5px;";

        [Inject]
        private IMessageService _message { get; set; }

        [Inject]
        LRService LRService { get; set; }
        /// <summary>
        /// webapi服务
        /// </summary>
        [Inject]
        WebapiService apiService { get; set; }
        /// <summary>
        /// Created on first render in OnAfterRenderAsync and null before then, which is why Dispose
        /// uses the null-conditional call.
        /// </summary>
        private HubConnection hubConnection;
        /// <summary>
        /// One entry per distinct material, each with a quantity; it is expanded into Dic and
        /// IndexDic so that each unit gets its own step.
        /// </summary>
        private List<InstructionMaterial> materialList = new List<InstructionMaterial>();
        /// <summary>
        /// Indexed by step90_3 to choose material90_3, whose code fills the last info box.
        /// </summary>
        private List<InstructionMaterial> materialList90_3 = new List<InstructionMaterial>();
        /// <summary>
        /// ImgAddress is always assembled from the LRService base URL, StationName and ImgIndex,
        /// never received directly.
        /// </summary>
        private string? SerieNum, OrderNum, StationName,ImgAddress;
        /// <summary>
        /// Key is a 1-based step number, with each material repeated quantity times: materials A
        /// (quantity 2) and B (quantity 1) give {1:A, 2:A, 3:B}.
        /// </summary>
        private Dictionary<int, InstructionMaterial> Dic = new Dictionary<int, InstructionMaterial>();

        /// <summary>
        /// Maps the same step numbers to the 1-based position of the material in materialList; for
        /// the example above that is {1:1, 2:1, 3:2}, and this number names the image file.
        /// </summary>
        private Dictionary<int, int> IndexDic = new Dictionary<int, int>();

        /// <summary>
        /// Both are initialised to empty objects so the first render, which happens before any data
        /// arrives, can read their properties.
        /// </summary>
        private InstructionMaterial material = new InstructionMaterial();
        private InstructionMaterial material90_3 = new InstructionMaterial();
        /// <summary>
        /// 记录步骤
        /// </summary>
        private int step = 1;
        /// <summary>
        /// Values 0 and 1 both select the first entry of materialList90_3.
        /// </summary>
        private int step90_3 = 1;
        private int ImgIndex=1;
        /// <summary>
        /// Kept as text because both the init response and the "Count" hub message deliver it as a
        /// string.
        /// </summary>
        private string Count = "0";
        /// <summary>
        /// Taken from tighValue of the material at the current step, and only refreshed by step
        /// messages.
        /// </summary>
        private string settingValue;
        /// <summary>
        /// Live reading from the "ReceiveTightValue" message; it is reset to 0 whenever a non-zero
        /// step arrives.
        /// </summary>
        private double txtValue;
        /// <summary>
        /// Bound to the Spin component, so true overlays a loading indicator on the whole page.
        /// </summary>
        private Boolean Flag = false;
        /// <summary>
        /// Only created when the init request reports failure; it drives the retry through ping.
        /// </summary>
        private System.Timers.Timer timer;

        /// <summary>
        /// js依赖注入
        /// </summary>
        [Inject]
        IJSRuntime js { get; set; }

		[Inject]
		NavigationManager Navigation { get; set; }

        /// <summary>
        /// Sequence numbers are fixed constants so the renderer can match frames between renders;
        /// each nested RenderFragment starts its own numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<link href=\"./css/index.css\" rel=\"stylesheet\">\r\n\r\n");
            builder.OpenComponent<PageTitle>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(3, "主页")));
            builder.CloseComponent();
            builder.OpenComponent<Spin>(4);
            builder.AddAttribute(5, "Spinning", Flag);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(7, "div");
                content.OpenComponent<GridRow>(8);
                content.AddAttribute(9, "ChildContent", (RenderFragment)(row =>
                {
                    // On the 24-column grid the image (16) and the material list (8) fill the
                    // first row, and the info row (24) wraps onto the next.
                    AddCol(row, 10, 16, BuildImageBox);
                    AddCol(row, 13, 8, BuildMaterialBox);
                    AddCol(row, 16, 24, BuildInfoRow);
                }));
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence, sequence+1 and sequence+2, so callers space their starting numbers by
        /// three (10, 13, 16). The cast is needed because the Span parameter is a OneOf of string
        /// and int.
        /// </summary>
        private static void AddCol(RenderTreeBuilder builder, int sequence, int span, RenderFragment content)
        {
            builder.OpenComponent<GridCol>(sequence);
            builder.AddAttribute(sequence + 1, "Span", (OneOf<string, int>)span);
            builder.AddAttribute(sequence + 2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Src is re-read on every render, so a change to ImgAddress followed by StateHasChanged
        /// swaps the picture; preview is turned off.
        /// </summary>
        private void BuildImageBox(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dataAllBorder02");
            builder.AddMarkupContent(2, "<div class=\"map_title_box\" style=\"height: 6vh\"><div class=\"map_title_innerbox\"><div class=\"map_title\">操作指导图片</div></div></div>");
            builder.OpenComponent<AntDesign.Image>(3);
            builder.AddAttribute(4, "Width", "100%");
            builder.AddAttribute(5, "Style", "object-fit:contain;height:75vh!important");
            builder.AddAttribute(6, "Src", ImgAddress);
            builder.AddAttribute(7, "PreviewVisible", false);
            builder.AddAttribute(8, "Preview", false);
            builder.AddAttribute(9, "Fallback", FallbackImage);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Lists only the single current material, and quantity is that material's total count, not
        /// the units left.
        /// </summary>
        private void BuildMaterialBox(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "clearfix");
            builder.AddAttribute(2, "style", "padding:2vh 2vh");
            builder.OpenElement(3, "li");
            builder.AddAttribute(4, "style", "border-radius: 10px;\r\n    border: 1px #0174f5 solid;\r\n    background: rgba(0,0,0,.4);");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "boxall");
            builder.AddAttribute(7, "style", "height:79vh;");
            builder.AddMarkupContent(8, "<div class=\"alltitle\">物料表</div>");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "navboxall");
            builder.AddMarkupContent(11, "<div class=\"wraptit\"><span>物料名</span><span>物料编码</span><span>数量</span></div>");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "wrap");
            builder.OpenElement(14, "ul");
            builder.OpenElement(15, "li");
            builder.OpenElement(16, "p");
            builder.OpenElement(17, "span");
            builder.AddContent(18, material.materialName);
            builder.CloseElement();
            builder.OpenElement(19, "span");
            builder.AddContent(20, material.materialCode);
            builder.CloseElement();
            builder.OpenElement(21, "span");
            builder.AddContent(22, material.quantity);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Six columns of span 4 fill exactly the 24 grid units of one row.
        /// </summary>
        private void BuildInfoRow(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridRow>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(row =>
            {
                AddCol(row, 2, 4, InfoBox("当前订单号", OrderNum));
                AddCol(row, 5, 4, InfoBox("当前序列号", SerieNum));
                AddCol(row, 8, 4, InfoBox("当前拧紧值", txtValue));
                AddCol(row, 11, 4, InfoBox("标定拧紧值", settingValue));
                AddCol(row, 14, 4, InfoBox("拧紧合格次数", Count));
                AddCol(row, 17, 4, InfoBox("当前阀芯件号", material90_3.materialCode));
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it uses only its arguments. The value is captured when BuildInfoRow runs,
        /// so each render shows a snapshot, and AddContent writes the object as text.
        /// </summary>
        private static RenderFragment InfoBox(string title, object? value)
        {
            return builder =>
            {
                builder.OpenElement(0, "li");
                builder.AddAttribute(1, "style", InfoBoxStyle);
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "boxall");
                builder.AddAttribute(4, "style", "height:12vh");
                builder.AddMarkupContent(5, $"<div class=\"alltitle\">{title}</div>");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "navboxall self-font");
                builder.AddContent(8, value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            };
        }

		/// <summary>
		/// Treats step as a position in the unexpanded materialList (step 1 gives the first entry),
		/// unlike the Dic lookups; a step outside 1..Count throws.
		/// </summary>
		private InstructionMaterial GetMaterial()
        {
			return materialList[this.step - 1];
		}

		/// <summary>
		/// The page renders once as soon as InitData first awaits, with the spinner on, and again
		/// after the method completes.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			base.OnInitializedAsync();
			await InitData();

		}
		/// <summary>
		/// The hub is built only once, on the first render. Its address is the API base URL plus
		/// "chathub", made absolute against the page's own URI.
		/// </summary>
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{
				hubConnection = new HubConnectionBuilder().WithUrl(Navigation.ToAbsoluteUri(apiService.GetBaseUrl()+"chathub")).WithAutomaticReconnect(new RetryPolicy()).Build();
				// Replaces order data and materials but keeps the current step, so the material
				// shown becomes the one at that step in the new list.
				hubConnection.On<MateriaResponseDto>("ReceiveProductMessage", (data) =>
				{
                    try
                    {
						// Both maps are rebuilt from scratch so that entries from the previous
						// order cannot remain under higher step numbers.
						Dic = new Dictionary<int, InstructionMaterial>();
						IndexDic = new Dictionary<int, int>();
						SerieNum = data.SerieNum;
						OrderNum = data.OrderNum;
						this.materialList = data.data;
						// With no materials the image falls back to 1.jpg; Dic stays empty and
						// material keeps its previous value.
						if (this.materialList == null || this.materialList.Count() <= 0)
						{
                            // The time query value changes on each call, so the URL differs and
                            // the browser fetches the image again instead of using its cache.
                            ImgAddress = $"{LRService.GetBaseUrl()}{StationName}/1.jpg?time={DateTime.Now}";
                            this._message.Error("当前订单无物料信息");
                          
                            return;
						}
						
						////把物料进行展开
						int indexnum = 1;
						// Step numbers run consecutively from 1 across all materials in list
						// order, as in InitData.
						for (int i = 0; i < this.materialList.Count(); i++)
						{
							for (int j = 0; j < this.materialList[i].quantity; j++)
							{

								Dic.TryAdd(indexnum, this.materialList[i]);
								IndexDic.Add(indexnum,i+1);
								indexnum++;
							}

						}

						try
						{
							// A step of 0 or below is treated as 1, and a step past the end throws
							// KeyNotFoundException, which falls back to step 1; with 3 steps and
							// step 5, Dic[1] is shown.
							this.material = Dic[this.step > 0 ? this.step : 1];

						}
						catch (Exception ex)
						{
							this.material = Dic[1];

						}

						// Hub callbacks run outside the renderer's synchronization context, so the
						// re-render is dispatched through InvokeAsync.
						InvokeAsync(StateHasChanged);
					}
					catch (Exception ex)
					{
						this._message.Error("数据加载错误");
						js.InvokeVoidAsync("console.log", $"{ex}");
					}

				});
				// A step of 0 is stored but leaves material, image and setting value as they were
				// and only re-renders; any other value moves all three.
				hubConnection.On<int>("ReceiveStepValue", (value) =>
				{
					try
					{
						this.step = value;
                        if (this.step != 0)
                        {
                            try
                            {
                                // The setting value, material and image index all come from the
                                // same step key, so they stay consistent; an unknown step resets
                                // all three to step 1.
                                settingValue = Dic[this.step > 0 ? this.step : 1].tighValue;
                                this.material = Dic[this.step > 0 ? this.step : 1];
                                this.ImgIndex = this.IndexDic[this.step > 0 ? this.step : 1];
                            }
                            catch (Exception ex)
                            {
                                settingValue = Dic[1].tighValue;
                                this.material = Dic[1];
                                this.ImgIndex = this.IndexDic[1];
                            }
                            ImgAddress = $"{LRService.GetBaseUrl()}{StationName}/{ImgIndex}.jpg?time={DateTime.Now}";
                            // Cleared so the previous unit's tightening reading is not shown
                            // against the new step.
                            txtValue = 0;
                        }
                        InvokeAsync(StateHasChanged);
					} catch (Exception ex)
                    {
						this._message.Error("数据加载错误");
					}

				});
				hubConnection.On<double>("ReceiveTightValue", (value) =>
				{
					this.txtValue = value;
					InvokeAsync(StateHasChanged);
				});
				// A null count is ignored and the previous value stays on screen.
				hubConnection.On<string>("Count", (value) =>
				{
					if (value != null)
					{
						this.Count = value;
					}
					InvokeAsync(StateHasChanged);
				});
				// Started only after every handler is registered, so no message arrives without a
				// handler.
				await hubConnection.StartAsync();
			}

		}
        /// <summary>
        /// Shows the spinner, requests GetInitInfo, and either schedules a retry or copies the
        /// response into the page state and expands the materials.
        /// </summary>
        private async Task InitData()
        {
            try
            {
                //加载动画
                this.Flag = true;
                // Rendered explicitly so the spinner appears before the request is awaited.
                this.StateHasChanged();
                TorlaVoResult<InitResponseDto> resault = await apiService.GetClient().GetFromJsonAsync<TorlaVoResult<InitResponseDto>>("/api/Base/GetInitInfo");
                if (resault.Code != TorlaVoResult<InitResponseDto>.SuccessCode)
                {
                    await _message.Error(resault.Message);
                    // A fresh timer is created on each failed attempt; with ping disposing the old
                    // one, this gives one retry every 10 seconds until a request succeeds.
                    timer = new System.Timers.Timer(10000);

                    timer.Elapsed += (s, e) =>
                    {
                        ping(s, e);
                    };
                    timer.Start();
                }
                else
                {
                    SerieNum = resault.Data.output.SerieNum;
                    OrderNum = resault.Data.output.OrderNum;
                    materialList = resault.Data.output.data;
                    materialList90_3 = resault.Data.output.data90_3;
                    step = resault.Data.step;
                    step90_3 = resault.Data.output.step90_3;
                    StationName = resault.Data.StationName;
                    // Returning here skips building Dic and the final ImgAddress assignment, so
                    // the image stays on 1.jpg.
                    if (this.materialList == null || this.materialList.Count() <= 0)
                    {
                        ImgAddress = $"{LRService.GetBaseUrl()}{StationName}/1.jpg?time={DateTime.Now}";

                        await this._message.Error("当前订单无物料信息");
                        this.Flag = false;

                        return;
                    }

                    // This check runs after the main list check and also returns before Dic is
                    // built, leaving ImgAddress at its previous value.
                    if (this.materialList90_3 == null || this.materialList90_3.Count() <= 0)
                    {
                        await this._message.Error("当前订单无物料信息");
                        this.Flag = false;
                        return;
                    }
                    Dic = new Dictionary<int, InstructionMaterial>();
                    IndexDic = new Dictionary<int, int>();
                    ////把物料进行展开
                    int indexnum = 1;
                    for (int i = 0; i < this.materialList.Count(); i++)
                    {
                        for (int j = 0; j < this.materialList[i].quantity; j++)
                        {
                            Dic.Add(indexnum, this.materialList[i]);
                            IndexDic.Add(indexnum, i + 1);
                            indexnum++;
                        }
                    }

                    try
                    {
                        this.material = Dic[this.step > 0 ? this.step : 1];
                        // Both 0 and 1 select index 0, and step90_3 = 3 selects index 2. If any
                        // lookup in this block throws, the catch resets material and ImgIndex to
                        // step 1 but leaves material90_3 at its previous value.
                        this.material90_3 = this.materialList90_3[this.step90_3 == 0 ? 0 : this.step90_3 - 1];
                        this.ImgIndex = IndexDic[this.step > 0 ? this.step : 1];

                    }
                    catch (Exception ex)
                    {
                        this.material = Dic[1];
                        this.ImgIndex = this.IndexDic[1];

                    }
                    // Only updated on the success path; a failed attempt keeps the last count.
                    Count = resault.Data.Count;
                }

                // Also reached after a failed response, when StationName and ImgIndex still hold
                // whatever values they had before.
                ImgAddress = $"{LRService.GetBaseUrl()}{StationName}/{ImgIndex}.jpg?time={DateTime.Now}";
                this.Flag = false;
                this.StateHasChanged();

            } catch (Exception ex)
            {
                // Any failure, such as a network error or a missing Data payload, turns the
                // spinner off and shows a generic message without scheduling a retry.
                this.Flag = false;
                await this._message.Error("数据加载错误，请联系管理员");
            }

        }
		/// <summary>
		/// Runs on a timer thread. The timer is stopped and disposed first so each one fires once,
		/// and InitData then starts a new attempt without being awaited.
		/// </summary>
		private void ping(Object? sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				timer.Stop();
				timer.Dispose();
				InitData();
			}
			catch (Exception er)
			{
				timer.Stop();
            }

		}
		/// <summary>
		/// The timer is disposed only if a failed init created it. DisposeAsync on the hub is
		/// started and discarded because this Dispose is synchronous.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (timer != null)
			{
				timer.Dispose();
			}
			_ = hubConnection?.DisposeAsync();
		}
	}
}
