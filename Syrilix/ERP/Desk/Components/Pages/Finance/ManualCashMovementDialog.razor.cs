/*
 * Renders a MudBlazor dialog for recording a manual cash movement, built directly with
 * RenderTreeBuilder calls. The form fields write straight into one shared request object through
 * ValueChanged callbacks. The form's validity flows back into _success, which enables or disables
 * the save button. Submit validates the captured form and sends the request to the cash register
 * service. It then shows a snackbar with the outcome and closes the dialog with a true result only
 * when the service reports success, while Cancel closes it without saving.
 */
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Models.Admin.Finance;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Finance
{
    public class ManualCashMovementDialog : ComponentBase
    {
        /// <summary>
        /// SVG markup fragment handed to MudIcon as its Icon value in the title.
        /// </summary>
        private const string CashMovementIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20,4H4C2.89,4,2.01,4.89,2.01,6L2,18c0,1.11,0.89,2,2,2h10v-2H4v-6h18V6C22,4.89,21.11,4,20,4z M20,8H4V6h16V8z M24,17v2 h-3v3h-2v-3h-3v-2h3v-3h2v3H24z\"/></g>";

        /// <summary>
        /// Supplied by the enclosing dialog host; Cancel and Close on it end the dialog and hand a
        /// result back to whoever opened it.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
        [Inject] private ICashRegisterService CashRegisterService { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;

        /// <summary>
        /// Assigned by the reference capture in RenderContent during rendering, so it is set before
        /// the save button that calls Submit can be clicked.
        /// </summary>
        private MudForm _form = null!;
        /// <summary>
        /// Mirrors the form's IsValid through IsValidChanged; while false the save button stays
        /// disabled.
        /// </summary>
        private bool _success;
        /// <summary>
        /// True only while the service call is in flight; it disables the save button against
        /// repeat submission and swaps its label for a spinner.
        /// </summary>
        private bool _isSaving;

        /// <summary>
        /// Single request instance shared by every field callback and sent by Submit; Type starts
        /// as "Income" so the radio group has a selection and the save button starts in the success
        /// colour.
        /// </summary>
        private readonly SaveManualCashMovementRequest _request = new()
        {
            Type = "Income"
        };

        private void Cancel() => MudDialog.Cancel();

        private async Task Submit()
        {
            // Validates again even though the button is gated by _success; on failure nothing is
            // sent and _isSaving is never set.
            await _form.ValidateAsync();
            if (!_form.IsValid) return;

            // Submit runs through an EventCallback bound to this component, so Blazor re-renders
            // when the handler first yields at the await below, and the spinner shows during the
            // call.
            _isSaving = true;
            try
            {
                var result = await CashRegisterService.SaveManualCashMovementAsync(_request);
                if (result.Status)
                {
                    Snackbar.Add("Movimiento registrado correctamente.", Severity.Success);
                    // Ok(true) lets the opener tell a saved movement apart from a cancelled
                    // dialog.
                    MudDialog.Close(DialogResult.Ok(true));
                }
                else
                {
                    // On a failed status the dialog stays open for a retry; the generic text is
                    // used when the result carries no error.
                    Snackbar.Add(result.Error?.ErrorMessage ?? "Error al registrar el movimiento.", Severity.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the service are shown, not rethrown, and the dialog stays open.
                Snackbar.Add($"Error de sistema: {ex.Message}", Severity.Error);
            }
            finally
            {
                // Runs on success, failure and exception alike so the button is re-enabled by the
                // render after the handler completes.
                _isSaving = false;
            }
        }

        /// <summary>
        /// Sequence numbers here and in the helpers are fixed per source position and increase
        /// within each builder; the renderer diffs by them, so a new element needs its own unused
        /// number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            // Each slot gets a method group cast to RenderFragment, so the helpers rerun on each
            // render and read the current request values.
            builder.AddAttribute(1, "TitleContent", (RenderFragment)RenderTitle);
            builder.AddAttribute(9, "DialogContent", (RenderFragment)RenderContent);
            builder.AddAttribute(65, "DialogActions", (RenderFragment)RenderActions);
            builder.CloseComponent();
        }

        private void RenderTitle(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Typo", Typo.h6);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenComponent<MudIcon>(5);
                title.AddComponentParameter(6, "Icon", CashMovementIcon);
                title.AddComponentParameter(7, "Class", "mr-3 mb-n1");
                title.CloseComponent();
                // Literal text after the icon; the embedded line breaks and tabs are emitted as
                // markup as they stand.
                title.AddMarkupContent(8, "\r\n\t\t\tNuevo Movimiento de Caja\r\n\t\t");
            }));
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudForm>(10);
            // IsValid and IsValidChanged form a two-way binding; the callback is bound to this
            // component, so each change re-renders the actions and updates the save button's
            // Disabled state.
            builder.AddComponentParameter(11, "IsValid", _success);
            builder.AddComponentParameter(12, "IsValidChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _success = value));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<MudGrid>(14);
                form.AddAttribute(15, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(16);
                    grid.AddComponentParameter(17, "xs", 12);
                    grid.AddAttribute(18, "ChildContent", (RenderFragment)RenderTypeSelector);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(37);
                    grid.AddComponentParameter(38, "xs", 12);
                    grid.AddAttribute(39, "ChildContent", (RenderFragment)RenderAmountField);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(52);
                    grid.AddComponentParameter(53, "xs", 12);
                    grid.AddAttribute(54, "ChildContent", (RenderFragment)RenderDescriptionField);
                    grid.CloseComponent();
                }));
                form.CloseComponent();
            }));
            // Captured on MudForm itself, after its ChildContent, so _form is the form component
            // that Submit validates.
            builder.AddComponentReferenceCapture(64, value => _form = (MudForm)value);
            builder.CloseComponent();
        }

        private void RenderTypeSelector(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudRadioGroup<string>>(19);
            builder.AddComponentParameter(20, "Required", true);
            builder.AddComponentParameter(21, "RequiredError", "Debe seleccionar el tipo de movimiento");
            // Value and ValueChanged bind the group to _request.Type; Required fails validation
            // when no option is chosen.
            builder.AddComponentParameter(22, "Value", _request.Type);
            builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _request.Type = value));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<MudRadio<string>>(25);
                // These two option values are the only strings the dialog puts into Type, and
                // RenderActions compares against "Income" to pick the save button colour.
                group.AddComponentParameter(26, "Value", "Income");
                group.AddComponentParameter(27, "Color", Color.Success);
                group.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, "Ingreso")));
                group.CloseComponent();

                group.OpenComponent<MudRadio<string>>(31);
                group.AddComponentParameter(32, "Value", "Expense");
                group.AddComponentParameter(33, "Color", Color.Error);
                group.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, "Egreso / Retiro")));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderAmountField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudNumericField<decimal>>(40);
            builder.AddComponentParameter(41, "Label", "Monto");
            builder.AddComponentParameter(42, "Format", "N2");
            builder.AddComponentParameter(43, "Variant", Variant.Outlined);
            // Min of 0.01 bounds the field from below; together with Required it is meant to keep
            // the amount positive.
            builder.AddComponentParameter(44, "Min", 0.01m);
            builder.AddComponentParameter(45, "HideSpinButtons", false);
            builder.AddComponentParameter(46, "Required", true);
            builder.AddComponentParameter(47, "RequiredError", "El monto es obligatorio y debe ser positivo");
            builder.AddComponentParameter(48, "Margin", Margin.Dense);
            // Format N2 displays two decimal places; the request receives the decimal the field
            // reports through ValueChanged.
            builder.AddComponentParameter(49, "Value", _request.Amount);
            builder.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => _request.Amount = value));
            builder.CloseComponent();
        }

        private void RenderDescriptionField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(55);
            builder.AddComponentParameter(56, "Label", "Descripción / Concepto");
            builder.AddComponentParameter(57, "Variant", Variant.Outlined);
            builder.AddComponentParameter(58, "Lines", 3);
            builder.AddComponentParameter(59, "Required", true);
            builder.AddComponentParameter(60, "RequiredError", "La descripción es obligatoria (ej: Retiro para caja fuerte)");
            builder.AddComponentParameter(61, "Margin", Margin.Dense);
            builder.AddComponentParameter(62, "Value", _request.Description);
            builder.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _request.Description = value));
            builder.CloseComponent();
        }

        private void RenderActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(66);
            // Cancel ends the dialog with a cancelled result and leaves the request unsaved.
            builder.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(text => text.AddContent(69, "Cancelar")));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(71);
            // Re-evaluated on every render, so switching the radio group shows Success for
            // "Income" and Error for any other type.
            builder.AddComponentParameter(72, "Color", _request.Type == "Income" ? Color.Success : Color.Error);
            builder.AddComponentParameter(73, "Variant", Variant.Filled);
            builder.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            // For example, once a valid form is submitted _isSaving is true, so the button stays
            // disabled until the finally block clears it.
            builder.AddComponentParameter(75, "Disabled", !_success || _isSaving);
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(content =>
            {
                if (_isSaving)
                {
                    content.OpenComponent<MudProgressCircular>(77);
                    content.AddComponentParameter(78, "Class", "ms-n1");
                    content.AddComponentParameter(79, "Size", Size.Small);
                    content.AddComponentParameter(80, "Indeterminate", true);
                    content.CloseComponent();

                    content.OpenComponent<MudText>(82);
                    content.AddComponentParameter(83, "Class", "ms-2");
                    content.AddAttribute(84, "ChildContent", (RenderFragment)(text => text.AddContent(85, "Guardando...")));
                    content.CloseComponent();
                    // Returns early so the saving label replaces the normal caption instead of
                    // joining it.
                    return;
                }

                content.OpenComponent<MudText>(86);
                content.AddAttribute(87, "ChildContent", (RenderFragment)(text => text.AddContent(88, "Guardar Movimiento")));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
