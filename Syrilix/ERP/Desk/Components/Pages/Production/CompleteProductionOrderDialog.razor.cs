/*
 * A MudBlazor dialog that records a production delivery against one production order and can also
 * mark that order as finished. On initialization it loads the order by OrderId, works out the
 * quantity still pending, and uses it as the default quantity for this delivery. The form fields
 * write into a CompleteProductionOrderRequest, except the expiration date, which is kept
 * separately and copied in when the user submits. Submit sends the request through the production
 * order service. On success it shows the reported actual cost and closes the dialog with Ok(true);
 * on failure it shows the error and leaves the dialog open.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

public class CompleteProductionOrderDialog : ComponentBase
{
    /// <summary>
    /// Cascaded by the MudBlazor dialog host; Submit and Cancel use it to close the dialog with a
    /// result.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;
    [Parameter] public Guid OrderId { get; set; }
    [Inject] private IProductionOrderService _productionOrderService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;

    /// <summary>
    /// Request bound to the form fields; its OrderId is filled in when the component initializes,
    /// and the expiration date is added at submit time.
    /// </summary>
    private CompleteProductionOrderRequest model = new() { UserId = Guid.Empty };
    /// <summary>
    /// Held outside the request because the date picker binds to this nullable field; it reaches
    /// the model only in Submit.
    /// </summary>
    private DateTime? expirationDate;
    /// <summary>
    /// Stays null until the order loads successfully, and while it is null the summary alert is not
    /// rendered.
    /// </summary>
    private GetProductionOrderResponse? _order;
    private decimal _remainingQuantity;

    protected override async Task OnInitializedAsync()
    {
        // Parameters are assigned before OnInitializedAsync runs, so OrderId already holds the
        // caller's value here.
        model.OrderId = OrderId;
        try
        {
            var response = await _productionOrderService.GetProductionOrderAsync(OrderId);
            if (response != null && response.Status && response.Data != null)
            {
                _order = response.Data;
                // For example, 100 to produce with 30 already produced leaves 70; with 120
                // produced the result is -20, which the next line clamps to 0.
                _remainingQuantity = _order.QuantityToProduce - _order.QuantityProduced;
                if (_remainingQuantity < 0) _remainingQuantity = 0;
                
                model.ActualQuantityProduced = _remainingQuantity; // Defecto: producir lo que falta
            }
            else
            {
                // Reached when the response is null, reports failure, or has no data; the form
                // still renders, with the quantity left at its default.
                Snackbar.Add(response?.Error?.ErrorMessage ?? "Error al obtener detalles de la orden", Severity.Error);
            }
        }
        catch (Exception ex)
        {
            // Exceptions thrown by the service call are reported through the Err.Ui.ActionError
            // message, along with the action text and the exception message.
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar la orden de producción", ex.Message);
        }
    }

    private async Task Submit()
    {
        // A date the user never picked stays null, so the request is sent without an expiration
        // date.
        model.ExpirationDate = expirationDate;
        var response = await _productionOrderService.CompleteAsync(model);
        if (response.Status)
        {
            // The cost is formatted with two decimals, so 1234.5 is shown as 1234.50 after the
            // dollar sign.
            Snackbar.Add($"Orden completada. Costo: ${response.Data!.ActualCost:F2}", Severity.Success);
            // A non-canceled result with data true tells the opener that the completion was
            // accepted.
            MudDialog.Close(DialogResult.Ok(true));
        }
        else
        {
            Snackbar.Add(response.Error?.ErrorMessage ?? "Error al completar orden", Severity.Error);
        }
    }

    /// <summary>
    /// Closes the dialog with a canceled result, and no request is sent.
    /// </summary>
    private void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// Builds the dialog in code instead of markup. The sequence numbers are fixed per source
    /// position so Blazor can diff renders. When elements are added, each one needs its own unused
    /// number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            // Shown only after a successful load, because the summary reads fields of the loaded
            // order.
            if (_order != null)
            {
                content.OpenComponent<MudAlert>(2);
                content.AddComponentParameter(3, "Severity", Severity.Info);
                content.AddComponentParameter(4, "Class", "mb-4");
                content.AddAttribute(5, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddMarkupContent(6, "<b>Orden:</b> ");
                    alert.AddContent(7, _order.OrderNumber);
                    alert.AddMarkupContent(8, " <br>");
                    alert.AddMarkupContent(9, "<b>Producto:</b> ");
                    alert.AddContent(10, _order.ProductName);
                    alert.AddMarkupContent(11, " <br>");
                    alert.AddMarkupContent(12, "<b>Progreso de Producción:</b> ");
                    alert.AddContent(13, _order.QuantityProduced);
                    alert.AddContent(14, " de ");
                    alert.AddContent(15, _order.QuantityToProduce);
                    alert.AddContent(16, " (Pendiente: ");
                    // The pending value is the clamped figure, so it never shows a negative
                    // amount.
                    alert.AddContent(17, _remainingQuantity);
                    alert.AddMarkupContent(18, ")");
                }));
                content.CloseComponent();
            }

            content.OpenComponent<MudGrid>(19);
            content.AddAttribute(20, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(21);
                grid.AddComponentParameter(22, "xs", 12);
                grid.AddAttribute(23, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudNumericField<decimal>>(24);
                    item.AddComponentParameter(25, "Label", "Cantidad Real Producida en esta entrega");
                    item.AddComponentParameter(26, "Required", true);
                    item.AddComponentParameter(27, "Variant", Variant.Outlined);
                    item.AddComponentParameter(28, "Margin", Margin.Dense);
                    // The Value and ValueChanged pair acts as two-way binding. Because the
                    // callback is created with this component as receiver, each change also
                    // re-renders the dialog.
                    item.AddComponentParameter(29, "Value", model.ActualQuantityProduced);
                    item.AddComponentParameter(30, "ValueChanged",
                        EventCallback.Factory.Create<decimal>(this, value => model.ActualQuantityProduced = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(31);
                grid.AddComponentParameter(32, "xs", 12);
                grid.AddAttribute(33, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCheckBox<bool>>(34);
                    item.AddComponentParameter(35, "Label", "Finalizar Orden (no se podrán realizar más cargas de producción para esta orden)");
                    item.AddComponentParameter(36, "Color", Color.Primary);
                    // The final flag is sent with the delivery; the checkbox label tells the user
                    // that the order then accepts no further production entries.
                    item.AddComponentParameter(37, "Value", model.IsFinal);
                    item.AddComponentParameter(38, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, value => model.IsFinal = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(39);
                grid.AddComponentParameter(40, "xs", 12);
                grid.AddAttribute(41, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(42);
                    item.AddComponentParameter(43, "Label", "Número de Lote");
                    item.AddComponentParameter(44, "Required", true);
                    item.AddComponentParameter(45, "Variant", Variant.Outlined);
                    item.AddComponentParameter(46, "Margin", Margin.Dense);
                    item.AddComponentParameter(47, "Value", model.LotNumber);
                    item.AddComponentParameter(48, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => model.LotNumber = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(49);
                grid.AddComponentParameter(50, "xs", 12);
                grid.AddAttribute(51, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudDatePicker>(52);
                    item.AddComponentParameter(53, "Label", "Fecha de Vencimiento (Opcional)");
                    item.AddComponentParameter(54, "Variant", Variant.Outlined);
                    item.AddComponentParameter(55, "Margin", Margin.Dense);
                    // Binds to the separate expirationDate field, not to the request model.
                    item.AddComponentParameter(56, "Date", expirationDate);
                    item.AddComponentParameter(57, "DateChanged",
                        EventCallback.Factory.Create<DateTime?>(this, value => expirationDate = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(58, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(59);
            actions.AddComponentParameter(60, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, new Action(Cancel)));
            actions.AddAttribute(61, "ChildContent", (RenderFragment)(button => button.AddContent(62, "Cancelar")));
            actions.CloseComponent();

            actions.OpenComponent<MudButton>(63);
            actions.AddComponentParameter(64, "Color", Color.Success);
            actions.AddComponentParameter(65, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(Submit)));
            actions.AddAttribute(66, "ChildContent", (RenderFragment)(button => button.AddContent(67, "Completar Orden")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
