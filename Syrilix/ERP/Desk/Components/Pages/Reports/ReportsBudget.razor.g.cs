#pragma warning disable 1591

namespace Syrilix.ERP.Desk.Components.Pages.Reports
{
    #line default
    using System;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading;
    using System.Threading.Tasks;
    using System.IO;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Authorization;
    using Syrilix.Authorization.Core;
    using MudBlazor;
    using Microsoft.JSInterop;
    using Syrilix.ERP.Models.Sale;
    using Syrilix.ERP.Client.Services;
    using Syrilix.ERP.Desk.Extensions;
    using Syrilix.Shared.Utils.Extensions;
    using Syrilix.ERP.Desk.Components.Shared;
    using Syrilix.Shared.Messages;
    using Microsoft.AspNetCore.Components;
    
    #nullable enable
    [Microsoft.AspNetCore.Components.RouteAttribute("/reports/budget")]
    public partial class ReportsBudget : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Syrilix.Authorization.Core.PermissionGuard>(0);
            __builder.AddComponentParameter(1, "Permission", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("SYS_REPORT"));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(3, "div");
                __builder2.AddAttribute(4, "class", "inventory-container");
                __builder2.OpenElement(5, "div");
                __builder2.AddAttribute(6, "class", "inventory-header");
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "header-info");
                __builder2.OpenElement(9, "h1");
                __builder2.AddAttribute(10, "class", "header-title d-flex align-center gap-2");
                __builder2.OpenComponent<global::MudBlazor.MudIcon>(11);
                __builder2.AddComponentParameter(12, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M13.03,7.06L14.09,6l1.41,1.41 L16.91,6l1.06,1.06l-1.41,1.41l1.41,1.41l-1.06,1.06L15.5,9.54l-1.41,1.41l-1.06-1.06l1.41-1.41L13.03,7.06z M6.25,7.72h5v1.5h-5 V7.72z M11.5,16h-2v2H8v-2H6v-1.5h2v-2h1.5v2h2V16z M18,17.25h-5v-1.5h5V17.25z M18,14.75h-5v-1.5h5V14.75z\"/></g>"));
                __builder2.AddComponentParameter(13, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\r\n\t\t\t\t\tReporte de Presupuestos\r\n\t\t\t\t");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(15, "\r\n\t\t\t\t");
                __builder2.AddMarkupContent(16, "<p class=\"header-subtitle\">Gestión y administración de Reporte de Presupuestos en el sistema.</p>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(17, "\r\n\t\t\t<div class=\"header-actions\"></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(18, "\r\n\r\n\t\t\r\n\t\t");
                __builder2.OpenElement(19, "div");
                __builder2.AddAttribute(20, "class", "app-grid-wrapper shadow-lg");
                __builder2.OpenComponent<global::MudBlazor.MudDataGrid<global::Syrilix.ERP.Models.Sale.SaleSummaryDto>>(21);
                __builder2.AddComponentParameter(22, "ServerData", (System.Func<global::MudBlazor.GridState<global::Syrilix.ERP.Models.Sale.SaleSummaryDto>, global::System.Threading.CancellationToken, global::System.Threading.Tasks.Task<global::MudBlazor.GridData<global::Syrilix.ERP.Models.Sale.SaleSummaryDto>>>)(ServerReload));
                __builder2.AddComponentParameter(23, "Loading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isLoading));
                __builder2.AddComponentParameter(24, "Filterable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                __builder2.AddComponentParameter(25, "SortMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SortMode>(global::MudBlazor.SortMode.Multiple));
                __builder2.AddComponentParameter(26, "Class", "app-premium-grid");
                __builder2.AddComponentParameter(27, "FixedHeader", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddComponentParameter(28, "Height", "100%");
                __builder2.AddComponentParameter(29, "Hover", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddComponentParameter(30, "Striped", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddComponentParameter(31, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddComponentParameter(32, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                __builder2.AddComponentParameter(33, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                __builder2.AddAttribute(34, "ToolBarContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudGrid>(35);
                    __builder3.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(37);
                        __builder4.AddComponentParameter(38, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                        __builder4.AddComponentParameter(39, "sm", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(6));
                        __builder4.AddComponentParameter(40, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(8));
                        __builder4.AddAttribute(41, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Syrilix.ERP.Desk.Components.Shared.SyrilixDateRangePicker>(42);
                            __builder5.AddComponentParameter(43, "Label", "Rango de Fechas");
                            __builder5.AddComponentParameter(44, "DateRange", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.DateRange>(_dateRange));
                            __builder5.AddComponentParameter(45, "DateRangeChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::MudBlazor.DateRange>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::MudBlazor.DateRange>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredBindSetter(callback: __value => { _dateRange = __value; return global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.InvokeAsynchronousDelegate(callback: OnDateRangeChangedAsync); }, value: _dateRange), value: _dateRange))));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(46, "\r\n\t\t\t\t");
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(47);
                        __builder4.AddComponentParameter(48, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                        __builder4.AddComponentParameter(49, "sm", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(6));
                        __builder4.AddComponentParameter(50, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(4));
                        __builder4.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudTextField<System.String>>(52);
                            __builder5.AddComponentParameter(53, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_clientName));
                            __builder5.AddComponentParameter(54, "Label", "Cliente");
                            __builder5.AddComponentParameter(55, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Outlined));
                            __builder5.AddComponentParameter(56, "Clearable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            __builder5.AddComponentParameter(57, "Immediate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            __builder5.AddComponentParameter(58, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, OnSearchTermChanged)));
                            __builder5.AddComponentParameter(59, "Adornment", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Adornment>(global::MudBlazor.Adornment.End));
                            __builder5.AddComponentParameter(60, "AdornmentIcon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.990 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>".Replace("11.990", "11.99")));
                            __builder5.AddComponentParameter(61, "Dense", "true");
                            __builder5.AddComponentParameter(62, "Margin", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Margin>(global::MudBlazor.Margin.Dense));
                            __builder5.AddComponentParameter(63, "OnAdornmentClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => _grid.ReloadServerData())));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(64, "\r\n\t\t\t\t");
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(65);
                        __builder4.AddComponentParameter(66, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                        __builder4.AddComponentParameter(67, "Class", "d-flex justify-end gap-2 align-center");
                        __builder4.AddAttribute(68, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudButton>(69);
                            __builder5.AddComponentParameter(70, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Text));
                            __builder5.AddComponentParameter(71, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Default));
                            __builder5.AddComponentParameter(72, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClearFiltersAsync)));
                            __builder5.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(74, "Limpiar Filtros");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(75, "\r\n\t\t\t\t\t");
                            __builder5.OpenComponent<global::MudBlazor.MudButton>(76);
                            __builder5.AddComponentParameter(77, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Filled));
                            __builder5.AddComponentParameter(78, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
                            __builder5.AddComponentParameter(79, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => _grid.ReloadServerData())));
                            __builder5.AddAttribute(80, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(81, "Buscar");
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(82, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    global::__Blazor.Syrilix.ERP.Desk.Components.Pages.Reports.ReportsBudget.TypeInference.CreatePropertyColumn_0(__builder3, 83, 84, 
#nullable restore
#line 52 "/runner/work/Syrilix/Syrilix/src/Syrilix.ERP.Desk/Components/Pages/Reports/ReportsBudget.razor"
                                                                   (global::Syrilix.ERP.Models.Sale.SaleSummaryDto x) => x.InvoiceDt

#line default
#line hidden
#nullable disable
                    , 85, "Fecha", 86, "dd/MM/yyyy HH:mm");
                    __builder3.AddMarkupContent(87, "\r\n\t\t\t\t");
                    global::__Blazor.Syrilix.ERP.Desk.Components.Pages.Reports.ReportsBudget.TypeInference.CreatePropertyColumn_1(__builder3, 88, 89, 
#nullable restore
#line 53 "/runner/work/Syrilix/Syrilix/src/Syrilix.ERP.Desk/Components/Pages/Reports/ReportsBudget.razor"
                                                                       (global::Syrilix.ERP.Models.Sale.SaleSummaryDto x) => x.InvoiceInfo

#line default
#line hidden
#nullable disable
                    , 90, "Presupuesto", 91, true, 92, false);
                    __builder3.AddMarkupContent(93, "\r\n\t\t\t\t");
                    global::__Blazor.Syrilix.ERP.Desk.Components.Pages.Reports.ReportsBudget.TypeInference.CreatePropertyColumn_2(__builder3, 94, 95, 
#nullable restore
#line 54 "/runner/work/Syrilix/Syrilix/src/Syrilix.ERP.Desk/Components/Pages/Reports/ReportsBudget.razor"
                                                                     (global::Syrilix.ERP.Models.Sale.SaleSummaryDto x) => x.ClientName

#line default
#line hidden
#nullable disable
                    , 96, "Cliente", 97, true, 98, false);
                    __builder3.AddMarkupContent(99, "\r\n\t\t\t\t");
                    global::__Blazor.Syrilix.ERP.Desk.Components.Pages.Reports.ReportsBudget.TypeInference.CreatePropertyColumn_3(__builder3, 100, 101, 
#nullable restore
#line 55 "/runner/work/Syrilix/Syrilix/src/Syrilix.ERP.Desk/Components/Pages/Reports/ReportsBudget.razor"
                                                                    (global::Syrilix.ERP.Models.Sale.SaleSummaryDto x) => x.Total

#line default
#line hidden
#nullable disable
                    , 102, "Total", 103, "C", 104, true, 105, false);
                    __builder3.AddMarkupContent(106, "\r\n\t\t\t\t");
                    global::__Blazor.Syrilix.ERP.Desk.Components.Pages.Reports.ReportsBudget.TypeInference.CreateTemplateColumn_4(__builder3, 107, 108, "Acciones", 109, false, 110, false, 111, "text-align: right", 112, (global::MudBlazor.CellContext<global::Syrilix.ERP.Models.Sale.SaleSummaryDto> context) => (__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudStack>(113);
                        __builder4.AddComponentParameter(114, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                        __builder4.AddComponentParameter(115, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                        __builder4.AddComponentParameter(116, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::MudBlazor.Justify>>(global::MudBlazor.Justify.FlexEnd));
                        __builder4.AddAttribute(117, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudTooltip>(118);
                            __builder5.AddComponentParameter(119, "Text", "Ver PDF");
                            __builder5.AddAttribute(120, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::MudBlazor.MudIconButton>(121);
                                __builder6.AddComponentParameter(122, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.060 0-1.92-0.86-1.92-1.92v0-15.36c0-1.060 0.86-1.92 1.92-1.92v0zM10.176 11.424c-0.019 0.038-0.278 1.69-2.016 4.502 0 0-3.36 1.747-2.563 3.053 0.643 1.037 2.227-0.038 3.59-2.573 0 0 1.747-0.614 4.070-0.787 0 0 3.706 1.661 4.214-0.106 0.499-1.786-2.938-1.382-3.552-1.2 0 0-1.92-1.296-2.4-3.082 0 0 1.094-3.792-0.586-3.744s-1.046 3.005-0.758 3.936zM10.954 12.423c0.029 0.010 0.451 1.162 1.814 2.362 0 0-2.237 0.442-3.254 0.864 0 0 0.96-1.661 1.44-3.226zM14.726 15.034c0.557-0.154 2.237 0.144 2.17 0.461-0.058 0.317-2.17-0.461-2.17-0.461zM7.939 16.8c-0.509 1.19-1.382 1.92-1.603 1.92s0.672-1.536 1.603-1.92zM10.954 10.147c0-0.067-0.346-2.112 0-2.064 0.518 0.077 0 1.997 0 2.064z\"/>"));
                                __builder6.AddComponentParameter(123, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Error));
                                __builder6.AddComponentParameter(124, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                                __builder6.AddComponentParameter(125, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => PreviewDocument(context.Item))));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    );
                }
                ));
                __builder2.AddAttribute(126, "PagerContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudDataGridPager<global::Syrilix.ERP.Models.Sale.SaleSummaryDto>>(127);
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddComponentReferenceCapture(128, (__value) => {
#nullable restore
#line 49 "/runner/work/Syrilix/Syrilix/src/Syrilix.ERP.Desk/Components/Pages/Reports/ReportsBudget.razor"
                                    _grid = (global::MudBlazor.MudDataGrid<global::Syrilix.ERP.Models.Sale.SaleSummaryDto>)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 171 "/runner/work/Syrilix/Syrilix/src/Syrilix.ERP.Desk/Components/Pages/Reports/ReportsBudget.razor"
       
	private MudDataGrid<SaleSummaryDto>? _grid;
	private bool _isLoading;
	private string? _clientName;
	
	private DateRange _dateRange = new(DateTime.Today.AddDays(-30), DateTime.Today);

	[Inject] private ISaleService SaleService { get; set; } = null!;
	[Inject] private IReportService ReportService { get; set; } = null!;
	[Inject] private IJSRuntime JS { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		// Initial load via grid ServerData
	}

	private async Task<GridData<SaleSummaryDto>> ServerReload(GridState<SaleSummaryDto> state, CancellationToken ct)
	{
		if (_dateRange.Start == null || _dateRange.End == null)
			return new GridData<SaleSummaryDto> { TotalItems = 0, Items = Array.Empty<SaleSummaryDto>() };

		_isLoading = true;
		try
		{
			var request = new SearchSalesReport
			{
				DocType = 2, // Presupuestos only
				ClientName = _clientName,
				DocNumber = null,
				DateFrom = _dateRange.Start.Value.ToLocalUtcStart(),
				DateTo = _dateRange.End.Value.ToLocalUtcEndInclusive()
			};

			request.MapState(state, "InvoiceDt desc");

			var result = await SaleService.SearchSalesAsync(request);

			if (result is { Status: true, Data: not null })
			{
				return result.ToGridData();
			}

			if (!string.IsNullOrEmpty(result.Message))
			{
				Snackbar.Add(result.Message, Severity.Warning);
			}

			return new GridData<SaleSummaryDto> { TotalItems = 0, Items = Array.Empty<SaleSummaryDto>() };
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "buscar presupuestos", ex.Message);
			return new GridData<SaleSummaryDto> { TotalItems = 0, Items = Array.Empty<SaleSummaryDto>() };
		}
		finally
		{
			_isLoading = false;
			await InvokeAsync(StateHasChanged);
		}
	}


	private async Task OnSearchTermChanged(string? value)
	{
		_clientName = value;
		await _grid.ReloadServerData();
	}
	
	private async Task OnClearFiltersAsync()
	{
		_clientName = null;
		_dateRange = new DateRange(DateTime.Today.AddDays(-30), DateTime.Today);
		await _grid.ReloadServerData();
	}

	private async Task PreviewDocument(SaleSummaryDto item)
	{
		try
		{
			if (item.SaleId != null && item.SaleId != Guid.Empty)
			{
				Snackbar.Add(Err.Ui.GeneratingInvoicePdf, Severity.Info);
				var fs = await ReportService.GenerateInvoicePdfAsync(item.SaleId.Value);
				if (fs != null)
				{
					var fileName = $"Factura_{item.SaleId}.pdf";
					using var streamRef = new DotNetStreamReference(stream: fs);
					await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
					Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
				}
				else
				{
					Snackbar.Add("Error al generar PDF de la factura. Verifique sus permisos.", Severity.Error);
				}
			}
			else
			{
				Snackbar.Add("Generando presupuesto PDF...", Severity.Info);
				var fs = await ReportService.GenerateBudgetPdfAsync(item.InvoiceId);
				if (fs != null)
				{
					var fileName = $"Presupuesto_{item.InvoiceId}.pdf";
					using var streamRef = new DotNetStreamReference(stream: fs);
					await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
					Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
				}
				else
				{
					Snackbar.Add("Error al generar PDF del presupuesto", Severity.Error);
				}
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
	}

	private async Task OnDateRangeChangedAsync()
	{
		if (_grid != null) await _grid.ReloadServerData();
	}

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.Syrilix.ERP.Desk.Components.Pages.Reports.ReportsBudget
{
    #line hidden
    internal static class TypeInference
    {
        public static void CreatePropertyColumn_0<TItem, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
        __builder.AddComponentParameter(__seq0, "Property", __arg0);
        __builder.AddComponentParameter(__seq1, "Title", __arg1);
        __builder.AddComponentParameter(__seq2, "Format", __arg2);
        __builder.CloseComponent();
        }
        public static void CreatePropertyColumn_1<TItem, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Nullable<global::System.Boolean> __arg2, int __seq3, global::System.Nullable<global::System.Boolean> __arg3)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
        __builder.AddComponentParameter(__seq0, "Property", __arg0);
        __builder.AddComponentParameter(__seq1, "Title", __arg1);
        __builder.AddComponentParameter(__seq2, "Sortable", __arg2);
        __builder.AddComponentParameter(__seq3, "Filterable", __arg3);
        __builder.CloseComponent();
        }
        public static void CreatePropertyColumn_2<TItem, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Nullable<global::System.Boolean> __arg2, int __seq3, global::System.Nullable<global::System.Boolean> __arg3)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
        __builder.AddComponentParameter(__seq0, "Property", __arg0);
        __builder.AddComponentParameter(__seq1, "Title", __arg1);
        __builder.AddComponentParameter(__seq2, "Sortable", __arg2);
        __builder.AddComponentParameter(__seq3, "Filterable", __arg3);
        __builder.CloseComponent();
        }
        public static void CreatePropertyColumn_3<TItem, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.Nullable<global::System.Boolean> __arg3, int __seq4, global::System.Nullable<global::System.Boolean> __arg4)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
        __builder.AddComponentParameter(__seq0, "Property", __arg0);
        __builder.AddComponentParameter(__seq1, "Title", __arg1);
        __builder.AddComponentParameter(__seq2, "Format", __arg2);
        __builder.AddComponentParameter(__seq3, "Sortable", __arg3);
        __builder.AddComponentParameter(__seq4, "Filterable", __arg4);
        __builder.CloseComponent();
        }
        public static void CreateTemplateColumn_4<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::System.Nullable<global::System.Boolean> __arg1, int __seq2, global::System.Nullable<global::System.Boolean> __arg2, int __seq3, global::System.String __arg3, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<T>> __arg4)
        {
        __builder.OpenComponent<global::MudBlazor.TemplateColumn<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Title", __arg0);
        __builder.AddComponentParameter(__seq1, "Sortable", __arg1);
        __builder.AddComponentParameter(__seq2, "Filterable", __arg2);
        __builder.AddComponentParameter(__seq3, "HeaderStyle", __arg3);
        __builder.AddComponentParameter(__seq4, "CellTemplate", __arg4);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
