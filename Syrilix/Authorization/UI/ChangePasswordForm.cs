/*
 * Renders a change-password card and runs its submission, but leaves the real password change to
 * the caller through OnSubmit. The three password fields write into private strings on every
 * keystroke. Save calls SubmitAsync, which checks for empty fields and a mismatched confirmation
 * locally and then awaits OnSubmit. The string the delegate returns becomes the error alert. Null
 * counts as success: it clears the fields, shows the success alert and raises OnSuccess. One
 * _showPasswords flag switches all three fields between hidden and plain text together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.Authorization.UI;

/// <summary>
/// Formulario de cambio de contraseña: contraseña actual, nueva y su confirmación. El guardado lo hace quien lo usa
/// (<see cref="OnSubmit"/> devuelve null si salió bien, o el mensaje de error).
/// </summary>
public class ChangePasswordForm : ComponentBase
{
	/// <summary>
	/// Receives the current and the new password and must return null on success or the error
	/// message to show; if left null, Save does nothing.
	/// </summary>
	[Parameter] public Func<string, string, Task<string?>>? OnSubmit { get; set; }
	[Parameter] public EventCallback OnSuccess { get; set; }
	[Parameter] public EventCallback OnCancel { get; set; }

	private string _currentPassword = string.Empty;
	private string _newPassword = string.Empty;
	private string _confirmPassword = string.Empty;
	/// <summary>
	/// Shared by all three fields, so the eye icon on any one of them reveals or hides all of them.
	/// </summary>
	private bool _showPasswords;
	/// <summary>
	/// Blocks a second submission and disables Save while OnSubmit is running.
	/// </summary>
	private bool _isSaving;
	/// <summary>
	/// Never set back to false, so the success alert stays even if a later attempt fails.
	/// </summary>
	private bool _succeeded;
	private string? _error;

	private async Task SubmitAsync()
	{
		// A click while a save is in progress, or with no handler set, returns silently and leaves
		// _error unchanged.
		if (_isSaving || OnSubmit is null)
		{
			return;
		}

		// Whitespace-only values count as empty; the confirmation is checked only by the equality
		// test below.
		if (string.IsNullOrWhiteSpace(_currentPassword) || string.IsNullOrWhiteSpace(_newPassword))
		{
			_error = "Completá la contraseña actual y la nueva.";
			return;
		}

		// Exact ordinal comparison, so "Abc" against "abc" is a mismatch.
		if (_newPassword != _confirmPassword)
		{
			_error = "La confirmación no coincide con la nueva contraseña.";
			return;
		}

		_isSaving = true;
		// Cleared first so that a handler returning null leaves no stale message from an earlier
		// attempt.
		_error = null;
		try
		{
			_error = await OnSubmit(_currentPassword, _newPassword);
		}
		catch (Exception ex)
		{
			// A throwing handler becomes a shown error instead of escaping the click handler, and
			// the success branch below is skipped.
			_error = $"Error al cambiar la contraseña: {ex.Message}";
		}
		finally
		{
			// Reset in finally so the button is enabled again even when OnSubmit throws.
			_isSaving = false;
		}

		// Success is decided only after the handler has returned null without throwing.
		if (_error is null)
		{
			_succeeded = true;
			_currentPassword = _newPassword = _confirmPassword = string.Empty;
			await OnSuccess.InvokeAsync();
		}
	}

	/// <summary>
	/// Builds the tree by hand: card, title, policy note, optional error and success alerts, three
	/// password fields, then Cancel and Save. The sequence numbers are fixed literals so that
	/// diffing can match frames across renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudPaper>(0);
		__builder.AddComponentParameter(1, "Elevation", (object)2);
		__builder.AddComponentParameter(2, "Class", (object)"pa-6 mx-auto change-password-form");
		__builder.AddComponentParameter(3, "Style", (object)"max-width: 520px;");
		__builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) => {

			__builder2.OpenComponent<MudText>(5);
			__builder2.AddComponentParameter(6, "Typo", (object)Typo.h5);
			__builder2.AddComponentParameter(7, "Class", (object)"mb-2");
			__builder2.AddAttribute(8, "ChildContent", (RenderFragment)((__builder3) => __builder3.AddContent(9, "Cambiar contraseña")));
			__builder2.CloseComponent();

			__builder2.OpenComponent<MudAlert>(10);
			__builder2.AddComponentParameter(11, "Severity", (object)Severity.Info);
			__builder2.AddComponentParameter(12, "Variant", (object)Variant.Text);
			__builder2.AddComponentParameter(13, "Dense", (object)true);
			__builder2.AddComponentParameter(14, "Class", (object)"mb-4 password-policy");
			__builder2.AddAttribute(15, "ChildContent", (RenderFragment)((__builder3) => __builder3.AddContent(16,
				"Usá al menos 8 caracteres, con mayúsculas, minúsculas, números y un símbolo. La nueva contraseña reemplaza a la actual en todos tus dispositivos.")));
			__builder2.CloseComponent();

			// The error and success alerts can both show, for example when an earlier success is
			// followed by a failed attempt.
			if (_error is not null)
			{
				__builder2.OpenComponent<MudAlert>(17);
				__builder2.AddComponentParameter(18, "Severity", (object)Severity.Error);
				__builder2.AddComponentParameter(19, "Dense", (object)true);
				__builder2.AddComponentParameter(20, "Class", (object)"mb-4 change-password-error");
				__builder2.AddAttribute(21, "ChildContent", (RenderFragment)((__builder3) => __builder3.AddContent(22, _error)));
				__builder2.CloseComponent();
			}

			if (_succeeded)
			{
				__builder2.OpenComponent<MudAlert>(23);
				__builder2.AddComponentParameter(24, "Severity", (object)Severity.Success);
				__builder2.AddComponentParameter(25, "Dense", (object)true);
				__builder2.AddComponentParameter(26, "Class", (object)"mb-4 change-password-success");
				__builder2.AddAttribute(27, "ChildContent", (RenderFragment)((__builder3) => __builder3.AddContent(28, "La contraseña fue actualizada.")));
				__builder2.CloseComponent();
			}

			// Each field gets its own sequence base (30, 50, 70), and PasswordField wraps it in a
			// region, so its inner numbers can restart at 0 without clashing.
			PasswordField(__builder2, 30, "Contraseña actual", "current-password", _currentPassword, v => _currentPassword = v);
			PasswordField(__builder2, 50, "Nueva contraseña", "new-password", _newPassword, v => _newPassword = v);
			PasswordField(__builder2, 70, "Confirmar nueva contraseña", "confirm-password", _confirmPassword, v => _confirmPassword = v);

			__builder2.OpenElement(90, "div");
			__builder2.AddAttribute(91, "class", "d-flex justify-end gap-2 mt-4");

			__builder2.OpenComponent<MudButton>(92);
			__builder2.AddComponentParameter(93, "Variant", (object)Variant.Text);
			__builder2.AddComponentParameter(94, "Class", (object)"change-password-cancel");
			// Only raises OnCancel; the typed values and alerts stay as they are.
			__builder2.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCancel.InvokeAsync()));
			__builder2.AddAttribute(96, "ChildContent", (RenderFragment)((__builder3) => __builder3.AddContent(97, "Cancelar")));
			__builder2.CloseComponent();

			__builder2.OpenComponent<MudButton>(98);
			__builder2.AddComponentParameter(99, "Variant", (object)Variant.Filled);
			__builder2.AddComponentParameter(100, "Color", (object)Color.Primary);
			__builder2.AddComponentParameter(101, "Disabled", (object)_isSaving);
			__builder2.AddComponentParameter(102, "Class", (object)"change-password-submit");
			// Created with this as receiver, so the component re-renders when SubmitAsync
			// finishes.
			__builder2.AddComponentParameter(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
			__builder2.AddAttribute(104, "ChildContent", (RenderFragment)((__builder3) => __builder3.AddContent(105, _isSaving ? "Guardando..." : "Guardar")));
			__builder2.CloseComponent();

			__builder2.CloseElement();
		}));
		__builder.CloseComponent();
	}

	/// <summary>
	/// Emits one outlined field bound to value, with setValue as ValueChanged; inside OpenRegion
	/// the sequence numbers 0 to 12 are local to the region.
	/// </summary>
	private void PasswordField(RenderTreeBuilder builder, int seq, string label, string cssClass, string value, Action<string> setValue)
	{
		builder.OpenRegion(seq);
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Label", (object)label);
		builder.AddComponentParameter(2, "Variant", (object)Variant.Outlined);
		builder.AddComponentParameter(3, "Margin", (object)Margin.Dense);
		// The input type and icon both read _showPasswords, so every field switches on the next
		// render.
		builder.AddComponentParameter(4, "InputType", (object)(_showPasswords ? InputType.Text : InputType.Password));
		builder.AddComponentParameter(5, "Adornment", (object)Adornment.End);
		builder.AddComponentParameter(6, "AdornmentIcon", (object)(_showPasswords ? Icons.Material.Filled.VisibilityOff : Icons.Material.Filled.Visibility));
		builder.AddComponentParameter(7, "AdornmentAriaLabel", (object)"Mostrar contraseñas");
		builder.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showPasswords = !_showPasswords));
		// Immediate pushes the value on each keystroke, so the private strings are current when
		// Save is clicked.
		builder.AddComponentParameter(9, "Immediate", (object)true);
		builder.AddComponentParameter(10, "Class", (object)("mb-3 " + cssClass));
		builder.AddComponentParameter(11, "Value", (object)value);
		builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
		builder.CloseComponent();
		builder.CloseRegion();
	}
}
