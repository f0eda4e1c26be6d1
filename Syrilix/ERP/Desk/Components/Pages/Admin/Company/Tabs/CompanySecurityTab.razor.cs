/*
 * Builds a two-column security-settings form by hand with a RenderTreeBuilder instead of Razor
 * markup, editing a SaveSecurityPolicyRequest supplied by the parent. BuildRenderTree places the
 * password-rules section and the account-lockout section in a MudGrid. Small helpers emit the
 * numeric fields, switches, select items and titles. Each helper wraps its output in a region, so
 * its local sequence numbers restart at zero. Every ValueChanged handler writes straight into the
 * shared SecurityPolicy instance, so the parent sees edits in its own object.
 */
using System;
using Syrilix.ERP.Models.Security.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs
{
	public class CompanySecurityTab : ComponentBase
	{
		/// <summary>
		/// Must be set before the first render, since both section builders read and assign its
		/// properties without a null check.
		/// </summary>
		[Parameter]
		public SaveSecurityPolicyRequest SecurityPolicy { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudGrid>(0);
			builder.AddAttribute(1, "Spacing", 3);
			// The sequences 3 and 4 only have to differ from each other and stay constant, because
			// each helper call opens its own region.
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
			{
				AddHalfWidthItem(grid, 3, BuildPasswordSection);
				AddHalfWidthItem(grid, 4, BuildLockoutSection);
			}));
			builder.CloseComponent();
		}

		private static void AddHalfWidthItem(RenderTreeBuilder builder, int sequence, RenderFragment content)
		{
			// A region gives the caller's content a fresh sequence space, which lets the same
			// helper be used several times in one fragment without sequence numbers colliding.
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudItem>(0);
			builder.AddAttribute(1, "xs", 12);
			builder.AddAttribute(2, "md", 6);
			builder.AddAttribute(3, "ChildContent", content);
			builder.CloseComponent();
			builder.CloseRegion();
		}

		private void BuildPasswordSection(RenderTreeBuilder builder)
		{
			AddSectionTitle(builder, 0, "Complejidad de Clave");
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "d-flex flex-column gap-2 mb-4");
			// The current value is captured when the form renders; the setter lambda is the only
			// path that writes the edited value back to the policy.
			AddNumericField(builder, 3, "Largo Mínimo de Contraseña", SecurityPolicy.MinCharactersPassword, value => SecurityPolicy.MinCharactersPassword = value);
			AddNumericField(builder, 4, "Largo Máximo de Contraseña", SecurityPolicy.MaxPasswordLength, value => SecurityPolicy.MaxPasswordLength = value);
			AddSwitchRow(builder, 5, "Requerir al menos un Número", SecurityPolicy.ContainNumber, value => SecurityPolicy.ContainNumber = value);
			AddSwitchRow(builder, 6, "Requerir al menos una Mayúscula", SecurityPolicy.AtLeastOneCapitalLetter, value => SecurityPolicy.AtLeastOneCapitalLetter = value);
			AddSwitchRow(builder, 7, "Requerir Carácter Especial", SecurityPolicy.ContainSpecialCharacter, value => SecurityPolicy.ContainSpecialCharacter = value);
			builder.CloseElement();
		}

		private void BuildLockoutSection(RenderTreeBuilder builder)
		{
			AddSectionTitle(builder, 0, "Bloqueo de Cuentas");
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "d-flex flex-column gap-2");
			AddNumericField(builder, 3, "Intentos Fallidos Permitidos", SecurityPolicy.MaxLimitAttempts, value => SecurityPolicy.MaxLimitAttempts = value);

			// The stored value and the shown text differ: picking "1 Hora" stores "1 Hour" in
			// FreezeTimeManagement, so the English strings are what the policy keeps.
			builder.OpenComponent<MudSelect<string>>(4);
			builder.AddAttribute(5, "Label", "Duración del Bloqueo");
			builder.AddAttribute(6, "Variant", Variant.Outlined);
			builder.AddAttribute(7, "Margin", Margin.Dense);
			builder.AddAttribute(8, "Color", Color.Primary);
			builder.AddAttribute(9, "Value", SecurityPolicy.FreezeTimeManagement);
			// Creating the callback with this as the receiver makes the component re-render after
			// the assignment, so the select shows the newly stored value.
			builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => SecurityPolicy.FreezeTimeManagement = value)));
			builder.AddAttribute(11, "ChildContent", (RenderFragment)(items =>
			{
				AddSelectItem(items, 0, "15 Minutes", "15 Minutos");
				AddSelectItem(items, 1, "30 Minutes", "30 Minutos");
				AddSelectItem(items, 2, "1 Hour", "1 Hora");
				AddSelectItem(items, 3, "24 Hours", "24 Horas");
			}));
			builder.CloseComponent();

			builder.CloseElement();
		}

		private static void AddSectionTitle(RenderTreeBuilder builder, int sequence, string title)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudText>(0);
			builder.AddAttribute(1, "Typo", Typo.subtitle2);
			builder.AddAttribute(2, "Class", "mb-2 font-weight-bold");
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, title)));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Each edit fires the callback with the new int, which runs setValue and re-renders this
		/// component so that Value reflects the property.
		/// </summary>
		private void AddNumericField(RenderTreeBuilder builder, int sequence, string label, int value, Action<int> setValue)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudNumericField<int>>(0);
			builder.AddAttribute(1, "Label", label);
			builder.AddAttribute(2, "Variant", Variant.Outlined);
			builder.AddAttribute(3, "Margin", Margin.Dense);
			builder.AddAttribute(4, "Color", Color.Primary);
			builder.AddAttribute(5, "Value", value);
			builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Renders a label on the left and a switch on the right inside one styled div, and binds
		/// the switch the same way AddNumericField binds its number.
		/// </summary>
		private void AddSwitchRow(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex align-center justify-space-between pa-2 rounded-lg switch-card");

			builder.OpenComponent<MudText>(2);
			builder.AddAttribute(3, "Typo", Typo.body2);
			builder.AddAttribute(4, "Class", "font-weight-medium");
			builder.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
			builder.CloseComponent();

			builder.OpenComponent<MudSwitch<bool>>(6);
			builder.AddAttribute(7, "Color", Color.Primary);
			builder.AddAttribute(8, "Value", value);
			builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
			builder.CloseComponent();

			builder.CloseElement();
			builder.CloseRegion();
		}

		/// <summary>
		/// Value is what the select reports through ValueChanged, and text is only the visible
		/// caption.
		/// </summary>
		private static void AddSelectItem(RenderTreeBuilder builder, int sequence, string value, string text)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudSelectItem<string>>(0);
			builder.AddAttribute(1, "Value", value);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
			builder.CloseComponent();
			builder.CloseRegion();
		}
	}
}
