/*
 * Renders an editable company-settings form and handles the few edits that need more than a plain
 * assignment. BuildRenderTree lays out a MudForm whose MudGrid holds text, numeric, select,
 * switch, date and autocomplete inputs, each bound two-way to a property of the Company parameter;
 * the form's validity is mirrored into _isValid and the form instance is captured into _form.
 * OnInitializedAsync counts companies to decide whether the headquarters switch is shown and to
 * default IsHeadquarters for a new record. The state, industry, start-date and logo handlers
 * change related fields and raise CompanyChanged, while the plain inputs only write to Company.
 * Logo upload posts a multipart request through a named HttpClient and then reloads LogoFileId
 * from CompanyService; the TypeInference helpers open the generic MudBlazor components with their
 * parameters in a fixed order.
 */
#pragma warning disable 1591

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs
{
	#line hidden
	using System;
	using System.IO;
	using System.Linq;
	using System.Net.Http;
	using System.Net.Http.Json;
	using System.Threading.Tasks;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Forms;
	using Microsoft.JSInterop;
	using MudBlazor;
	using Syrilix.Shared.Messages;
	using Syrilix.Shared.AFIP.DTOs;
	#nullable restore
#line 1 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
using Syrilix.ERP.Client.Services;

#line default
#line hidden
	#nullable disable
	#nullable restore
#line 2 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
using Syrilix.ERP.Models.Admin.Company;

#line default
#line hidden
	#nullable disable
	#nullable restore
#line 3 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
using Syrilix.Shared.Entities;

#line default
#line hidden
	#nullable disable
	#nullable restore
#line 4 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
using Syrilix.ERP.Desk.Components.Shared;

#line default
#line hidden
	#nullable disable
	/// <summary>
	/// Every input reads and writes properties of the Company parameter in place. CompanyChanged is
	/// raised only by the StartDateProxy setter, OnStateChanged, OnIndustryChanged and the success
	/// paths of the logo upload and delete. Plain text, number, switch and autocomplete edits,
	/// other than the province, do not raise it. The component's own state is limited to form
	/// validity, the company count, and the logo upload flag and message.
	/// </summary>
	public class CompanyDataTab : Microsoft.AspNetCore.Components.ComponentBase
	{
		#pragma warning disable 1998
		/// <summary>
		/// Builds the whole tab on every render: a MudForm holding one MudGrid, whose MudItem cells
		/// each span 12 columns on extra-small screens and usually 6 or 4 from the md breakpoint.
		/// The integer passed with each frame is its sequence number. The renderer uses these
		/// numbers to match frames between renders, so each must stay unique within the method, and
		/// new frames need numbers that do not collide with existing ones. The conditional blocks
		/// (headquarters switch, logo card, upload spinner, error alert) are ordinary if statements
		/// that are evaluated again on each render.
		/// </summary>
		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			// The form wraps the entire grid, so fields marked Required below, such as the name
			// and the CUIT, take part in the validity it reports. The mt-4 class only adds top
			// spacing.
			__builder.OpenComponent<MudBlazor.MudForm>(0);
			__builder.AddComponentParameter(1, "Class", "mt-4");
			// IsValid together with IsValidChanged forms a two-way binding. The form starts from
			// _isValid and writes back through the callback whenever its own validation state
			// changes, so _isValid follows whether the current field values pass.
			__builder.AddComponentParameter(2, "IsValid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 2 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
_isValid

#line default
#line hidden
#nullable disable
			));
			// The callback only assigns the new flag. It does not call CompanyChanged, so a change
			// in validity by itself never notifies the parent.
			__builder.AddComponentParameter(3, "IsValidChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _isValid = __value, 
#nullable restore
#line 2 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
_isValid

#line default
#line hidden
#nullable disable
			))));
			// ChildContent is a render fragment that the form runs when it renders its body. Each
			// nested level gets its own builder variable (__builder2, __builder3 and deeper)
			// because these lambdas are invoked later by the child component, not inline while
			// this method runs.
			__builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
				// Cells flow left to right on a 12-column basis and wrap once a row would exceed
				// 12. For example, the IVA cell (6) and the phone cell (4) share a row at 10
				// columns, and the mobile phone cell (4) starts the next row because 6 + 4 + 4 =
				// 14. State, city and postal code (4 + 4 + 4) fill a row exactly.
				__builder2.OpenComponent<MudBlazor.MudGrid>(5);
				__builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
					// This is the first cell. xs 12 makes it full width on small screens, and md 6
					// makes it half width from the md breakpoint, so the name and the
					// business-name field share the first row.
					__builder3.OpenComponent<MudBlazor.MudItem>(7);
					__builder3.AddComponentParameter(8, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 5 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(9, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 5 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The name is one of only two text fields marked Required; the CUIT is the
						// other. The helper takes sequence 11 for the component, then one sequence
						// per parameter (12 to 18) paired with its value. The parameters are the
						// label, the Outlined variant, Required true, an error text from
						// Err.Validation.FieldRequiredFem with the subject passed as its single
						// argument, dense margin, the current value, and a callback that assigns
						// the typed text back to Company.Name. Editing the name does not raise
						// CompanyChanged.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_0<string>(__builder4, 11, 12, 
#nullable restore
#line 7 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Razón Social"

#line default
#line hidden
#nullable disable
						, 13, 
#nullable restore
#line 8 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 14, 
#nullable restore
#line 9 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
     true

#line default
#line hidden
#nullable disable
						, 15, 
#nullable restore
#line 10 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                         Err.Validation.FieldRequiredFem.Get(["La razón social"])

#line default
#line hidden
#nullable disable
						, 16, 
#nullable restore
#line 11 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 17, 
#nullable restore
#line 12 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Name

#line default
#line hidden
#nullable disable
						, 18, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Name = __value, 
#nullable restore
#line 13 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.Name

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					// Whitespace text frames between grid cells carry their own sequence numbers.
					// They add only spacing, and because every sequence number is written
					// explicitly, they do not affect the numbering of neighbouring frames.
					__builder3.AddMarkupContent(19, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(20);
					__builder3.AddComponentParameter(21, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 16 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(22, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 16 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The business name is optional, so the helper used here takes no Required
						// or RequiredError pair. Whatever the field returns, empty included, is
						// stored in Company.BusinessName.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_1<string>(__builder4, 24, 25, 
#nullable restore
#line 18 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                     "Nombre Fantasía"

#line default
#line hidden
#nullable disable
						, 26, 
#nullable restore
#line 19 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 27, 
#nullable restore
#line 20 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 28, 
#nullable restore
#line 21 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.BusinessName

#line default
#line hidden
#nullable disable
						, 29, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.BusinessName = __value, 
#nullable restore
#line 22 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.BusinessName

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(30, "\r\n\t\t");
					// The CUIT and the website share the second half-and-half row (md 6 + md 6).
					__builder3.OpenComponent<MudBlazor.MudItem>(31);
					__builder3.AddComponentParameter(32, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 25 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(33, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 25 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The CUIT is checked only for presence. The parameters set are the label,
						// variant, Required, RequiredError from Err.Validation.CuitRequired,
						// margin and the value binding. There is no mask, length limit or
						// validation function, so any non-empty text satisfies the form and is
						// stored as typed in Company.CUIT.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_2<string>(__builder4, 35, 36, 
#nullable restore
#line 27 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "CUIT"

#line default
#line hidden
#nullable disable
						, 37, 
#nullable restore
#line 28 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 38, 
#nullable restore
#line 29 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
     true

#line default
#line hidden
#nullable disable
						, 39, 
#nullable restore
#line 30 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                         Err.Validation.CuitRequired.Get()

#line default
#line hidden
#nullable disable
						, 40, 
#nullable restore
#line 31 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 41, 
#nullable restore
#line 32 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.CUIT

#line default
#line hidden
#nullable disable
						, 42, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.CUIT = __value, 
#nullable restore
#line 33 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.CUIT

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(43, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(44);
					__builder3.AddComponentParameter(45, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 36 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(46, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 36 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(47, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// No InputType is set for the website, so it renders as a plain text input
						// and its value is stored without any URL check.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_3<string>(__builder4, 48, 49, 
#nullable restore
#line 38 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Sitio Web"

#line default
#line hidden
#nullable disable
						, 50, 
#nullable restore
#line 39 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 51, 
#nullable restore
#line 40 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 52, 
#nullable restore
#line 41 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Website

#line default
#line hidden
#nullable disable
						, 53, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Website = __value, 
#nullable restore
#line 42 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.Website

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(54, "\r\n\t\t");
					// The IVA cell (md 6) starts the third row. It is followed by the phone cell
					// (md 4), so the two share that row at 10 of 12 columns.
					__builder3.OpenComponent<MudBlazor.MudItem>(55);
					__builder3.AddComponentParameter(56, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 45 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(57, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 45 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The IVA condition uses IvaAutocomplete rather than a MudBlazor input.
						// Its selection is an int?, and it receives ForClient true, Required true
						// and an error text from Err.Validation.IvaConditionRequired. It uses the
						// same Outlined variant and dense margin as the surrounding inputs.
						__builder4.OpenComponent<Syrilix.ERP.Desk.Components.Shared.IvaAutocomplete>(59);
						__builder4.AddComponentParameter(60, "SelectedIvaId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 47 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                       Company.IvaId

#line default
#line hidden
#nullable disable
						));
						// The selection callback copies the id straight into Company.IvaId,
						// including null when the selection is cleared. Unlike the province and
						// city pickers, there is no Guid.Empty substitution, and no parent
						// notification follows.
						__builder4.AddComponentParameter(61, "SelectedIvaIdChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int?>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int?>(this, (int? id) => Company.IvaId = id))));
						__builder4.AddComponentParameter(62, "ForClient", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 49 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
              true

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(63, "Label", "Condición IVA");
						__builder4.AddComponentParameter(64, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 51 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
            true

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(65, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 53 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Err.Validation.IvaConditionRequired.Get()

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(66, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 54 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                 MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						));
						// Margin is type-checked as a nullable MudBlazor.Margin here, while the
						// TypeInference helpers for the MudBlazor inputs take a non-nullable
						// Margin.
						__builder4.AddComponentParameter(67, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Margin?>(
#nullable restore
#line 55 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(68, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(69);
					__builder3.AddComponentParameter(70, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 58 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					// This md 4 cell follows the md 6 IVA cell. Since 6 + 4 = 10 fits one row, the
					// phone sits beside the IVA picker, and the mobile phone wraps to the next row
					// because 10 + 4 = 14 exceeds 12.
					__builder3.AddComponentParameter(71, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 58 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(72, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The phone is unrestricted text with no format or length parameter, and
						// whatever is typed goes to Company.Phone. The mobile phone field below
						// follows the same rule.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_4<string>(__builder4, 73, 74, 
#nullable restore
#line 60 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Teléfono"

#line default
#line hidden
#nullable disable
						, 75, 
#nullable restore
#line 61 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 76, 
#nullable restore
#line 62 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 77, 
#nullable restore
#line 63 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Phone

#line default
#line hidden
#nullable disable
						, 78, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Phone = __value, 
#nullable restore
#line 64 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.Phone

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(79, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(80);
					__builder3.AddComponentParameter(81, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 67 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(82, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 67 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(83, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The bound property is named MobilPhone. It is written by the same
						// plain-assignment callback as the other text fields and does not raise
						// CompanyChanged.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_5<string>(__builder4, 84, 85, 
#nullable restore
#line 69 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Teléfono Móvil"

#line default
#line hidden
#nullable disable
						, 86, 
#nullable restore
#line 70 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 87, 
#nullable restore
#line 71 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 88, 
#nullable restore
#line 72 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.MobilPhone

#line default
#line hidden
#nullable disable
						, 89, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.MobilPhone = __value, 
#nullable restore
#line 73 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                         Company.MobilPhone

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(90, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(91);
					__builder3.AddComponentParameter(92, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 76 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(93, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 76 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// InputType.Email makes the field render as an email input. No Required
						// flag or validation function is passed, so the form's validity does not
						// depend on this field, and an empty value is stored as it is.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_6<string>(__builder4, 95, 96, 
#nullable restore
#line 78 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Email de Contacto"

#line default
#line hidden
#nullable disable
						, 97, 
#nullable restore
#line 79 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 98, 
#nullable restore
#line 80 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   MudBlazor.InputType.Email

#line default
#line hidden
#nullable disable
						, 99, 
#nullable restore
#line 81 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 100, 
#nullable restore
#line 82 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Email

#line default
#line hidden
#nullable disable
						, 101, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Email = __value, 
#nullable restore
#line 83 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.Email

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(102, "\r\n\t\t");
					// Only xs 12 is given, with no md, so the address spans the full row at every
					// width. It therefore wraps below the mobile phone and email cells, which use
					// only 8 columns.
					__builder3.OpenComponent<MudBlazor.MudItem>(103);
					__builder3.AddComponentParameter(104, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 86 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(105, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_7<string>(__builder4, 106, 107, 
#nullable restore
#line 88 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Dirección"

#line default
#line hidden
#nullable disable
						, 108, 
#nullable restore
#line 89 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 109, 
#nullable restore
#line 90 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        2

#line default
#line hidden
#nullable disable
						, 110, 
#nullable restore
#line 91 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 111, 
#nullable restore
#line 92 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Address

#line default
#line hidden
#nullable disable
						, 112, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Address = __value, 
#nullable restore
#line 93 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.Address

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(113, "\r\n\t\t");
					// After the full-width address, the state, city and postal code cells (4 + 4 +
					// 4 = 12) fill one row exactly from the md breakpoint.
					__builder3.OpenComponent<MudBlazor.MudItem>(114);
					__builder3.AddComponentParameter(115, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 96 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(116, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 96 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(117, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// This is the province picker. A cleared selection is stored as
						// Guid.Empty, and that is the value the city picker's Disabled check
						// compares against.
						__builder4.OpenComponent<Syrilix.ERP.Desk.Components.Shared.StateAutocomplete>(118);
						__builder4.AddComponentParameter(119, "SelectedStateId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 98 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                        Company.StateId

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(120, "SelectedStateIdChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Guid?>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Guid?>(this, async (Guid? id) => {
#nullable restore
#line 100 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                                                             // A null selection is turned into Guid.Empty before
                                                             // it is stored. The state is written before
                                                             // OnStateChanged runs, so that the city reset and
                                                             // the parent notification both see the new StateId.
                                                             Company.StateId = (Guid)(id ?? Guid.Empty);
            // Awaiting OnStateChanged clears CityId and then raises CompanyChanged. Worked case:
            // switching from one province to another leaves StateId set to the new id and CityId
            // at Guid.Empty, so a city picked under the old province is not kept.
            await OnStateChanged(id);

#line default
#line hidden
#nullable disable
						}))));
						__builder4.AddComponentParameter(121, "Label", "Provincia");
						__builder4.AddComponentParameter(122, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 104 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
            true

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(123, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 106 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Err.Validation.ProvinceRequired.Get()

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(124, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 107 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                 MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(125, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Margin?>(
#nullable restore
#line 108 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(126, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(127);
					__builder3.AddComponentParameter(128, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 111 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(129, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 111 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(130, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The city picker receives the current StateId as a parameter and has its
						// own error text from Err.Validation.CityRequired. It is disabled while no
						// province is chosen.
						__builder4.OpenComponent<Syrilix.ERP.Desk.Components.Shared.CityAutocomplete>(131);
						__builder4.AddComponentParameter(132, "SelectedCityId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 113 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.CityId

#line default
#line hidden
#nullable disable
						));
						// As with the state callback, null becomes Guid.Empty. Choosing a city
						// changes nothing else and does not raise CompanyChanged.
						__builder4.AddComponentParameter(133, "SelectedCityIdChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Guid?>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Guid?>(this, (Guid? id) => Company.CityId = (Guid)(id ?? Guid.Empty)))));
						// StateId is read from Company on every render. After the state callback
						// updates it, the city picker receives the new province on the next
						// render.
						__builder4.AddComponentParameter(134, "StateId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 116 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               Company.StateId

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(135, "Label", "Ciudad");
						__builder4.AddComponentParameter(136, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 118 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
            true

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(137, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 120 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Err.Validation.CityRequired.Get()

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(138, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 121 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                 MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						));
						// Disabled is recomputed on every render. While StateId equals Guid.Empty,
						// as on a request that never had a province or right after the province is
						// cleared, the city cannot be picked. Once a province is chosen, the
						// expression becomes false and the picker is enabled.
						__builder4.AddComponentParameter(139, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 122 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
              Company.StateId == Guid.Empty

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(140, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Margin?>(
#nullable restore
#line 123 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(141, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(142);
					__builder3.AddComponentParameter(143, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 126 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(144, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 126 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(145, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The postal code is free text with no numeric type or length limit, so
						// leading zeros and letters are kept exactly as typed in Company.ZipCode.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_8<string>(__builder4, 146, 147, 
#nullable restore
#line 128 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Código Postal"

#line default
#line hidden
#nullable disable
						, 148, 
#nullable restore
#line 129 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 149, 
#nullable restore
#line 130 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 150, 
#nullable restore
#line 131 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.ZipCode

#line default
#line hidden
#nullable disable
						, 151, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.ZipCode = __value, 
#nullable restore
#line 132 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                   Company.ZipCode

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(152, "\r\n\t\t");
					// IngBruto and the IIBB rate share a half-and-half row (md 6 each).
					__builder3.OpenComponent<MudBlazor.MudItem>(153);
					__builder3.AddComponentParameter(154, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 135 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(155, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 135 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(156, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The value is stored as a string in Company.IngBruto, with no required
						// flag and no format check among its parameters.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_9<string>(__builder4, 157, 158, 
#nullable restore
#line 137 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Ingresos Brutos"

#line default
#line hidden
#nullable disable
						, 159, 
#nullable restore
#line 138 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 160, 
#nullable restore
#line 139 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 161, 
#nullable restore
#line 140 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.IngBruto

#line default
#line hidden
#nullable disable
						, 162, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.IngBruto = __value, 
#nullable restore
#line 141 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    Company.IngBruto

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(163, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(164);
					__builder3.AddComponentParameter(165, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 144 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(166, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 144 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(167, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The IIBB rate is a non-nullable decimal bounded by Min 0m and Max 100m,
						// and it steps by 0.01m. Because T is decimal rather than decimal?, the
						// stored value can never be null. Worked case: typing 3.6 stores 3.6m, and
						// one step up gives 3.61m. The helper text under the field shows 3.6 as
						// its example.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudNumericField_10<decimal>(__builder4, 168, 169, 
#nullable restore
#line 146 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    "Alícuota de Costo de IIBB (%)"

#line default
#line hidden
#nullable disable
						, 170, 
#nullable restore
#line 147 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
              MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 171, 
#nullable restore
#line 148 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
            MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 172, 
#nullable restore
#line 149 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
            0m

#line default
#line hidden
#nullable disable
						, 173, 
#nullable restore
#line 150 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          100m

#line default
#line hidden
#nullable disable
						, 174, 
#nullable restore
#line 151 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          0.01m

#line default
#line hidden
#nullable disable
						, 175, 
#nullable restore
#line 152 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
            "Alícuota mensual que tributa la empresa sobre sus ventas (ej. 3.6)"

#line default
#line hidden
#nullable disable
						, 176, 
#nullable restore
#line 153 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        Company.IibbCostRate

#line default
#line hidden
#nullable disable
						, 177, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.IibbCostRate = __value, 
#nullable restore
#line 154 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.IibbCostRate

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(178, "\r\n\t\t");
					// The start date and Company.Facebook share a row (6 + 6). Instagram, further
					// down, ends up alone in its row because the invoice message after it needs
					// all 12 columns.
					__builder3.OpenComponent<MudBlazor.MudItem>(179);
					__builder3.AddComponentParameter(180, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 157 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(181, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 157 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(182, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The date picker works with DateTime?, while Company.StartDate holds a
						// DateTimeOffset?. It is therefore bound to StartDateProxy, whose getter
						// and setter convert in both directions and whose setter also raises
						// CompanyChanged.
						__builder4.OpenComponent<MudBlazor.MudDatePicker>(183);
						__builder4.AddComponentParameter(184, "Label", "Fecha de Inicio");
						__builder4.AddComponentParameter(185, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 159 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                 MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(186, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 160 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(187, "Date", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 161 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
              StartDateProxy

#line default
#line hidden
#nullable disable
						));
						// Every pick, including clearing the date (null), goes through
						// StartDateProxy's setter rather than writing Company directly. This is
						// the only date handling in the component.
						__builder4.AddComponentParameter(188, "DateChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DateTime?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => StartDateProxy = __value, 
#nullable restore
#line 162 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                                    StartDateProxy

#line default
#line hidden
#nullable disable
						))));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(189, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(190);
					__builder3.AddComponentParameter(191, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 165 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(192, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 165 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(193, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The Company.Facebook and Company.Instagram fields are plain text bound
						// to their own properties, with no link or handle format check.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_11<string>(__builder4, 194, 195, 
#nullable restore
#line 167 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Facebook"

#line default
#line hidden
#nullable disable
						, 196, 
#nullable restore
#line 168 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 197, 
#nullable restore
#line 169 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 198, 
#nullable restore
#line 170 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Facebook

#line default
#line hidden
#nullable disable
						, 199, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Facebook = __value, 
#nullable restore
#line 171 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                     Company.Facebook

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(200, "\r\n\t\t");
					// This md 6 cell stays alone in its row because the next cell, the invoice
					// message, spans all 12 columns and wraps below it.
					__builder3.OpenComponent<MudBlazor.MudItem>(201);
					__builder3.AddComponentParameter(202, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 174 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(203, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 174 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(204, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_12<string>(__builder4, 205, 206, 
#nullable restore
#line 176 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Instagram"

#line default
#line hidden
#nullable disable
						, 207, 
#nullable restore
#line 177 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 208, 
#nullable restore
#line 178 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 209, 
#nullable restore
#line 179 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Instagram

#line default
#line hidden
#nullable disable
						, 210, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Instagram = __value, 
#nullable restore
#line 180 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                     Company.Instagram

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(211, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(212);
					__builder3.AddComponentParameter(213, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 183 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(214, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The invoice message has three visible lines and MaxLength 500, which
						// limits the input itself. Nothing else in this component re-checks the
						// length, and the helper text repeats the 500-character limit to the user.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_13<string>(__builder4, 215, 216, 
#nullable restore
#line 185 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                "Mensaje para Facturas (WhatsApp/Email)"

#line default
#line hidden
#nullable disable
						, 217, 
#nullable restore
#line 186 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
          MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						, 218, 
#nullable restore
#line 187 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        3

#line default
#line hidden
#nullable disable
						, 219, 
#nullable restore
#line 188 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
     500

#line default
#line hidden
#nullable disable
						, 220, 
#nullable restore
#line 189 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
             "Este mensaje se enviará junto con las facturas por WhatsApp y Email (máx. 500 caracteres)"

#line default
#line hidden
#nullable disable
						, 221, 
#nullable restore
#line 190 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
        MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						, 222, 
#nullable restore
#line 191 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.InvoiceMessage

#line default
#line hidden
#nullable disable
						, 223, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.InvoiceMessage = __value, 
#nullable restore
#line 192 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                          Company.InvoiceMessage

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(224, "\r\n\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(225);
					__builder3.AddComponentParameter(226, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 195 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(227, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// A divider with vertical margin is followed by an h6 title. These
						// full-width section cells carry no binding and only separate the
						// inventory settings from the fields above. The same pattern opens each
						// later section.
						__builder4.OpenComponent<MudBlazor.MudDivider>(228);
						__builder4.AddComponentParameter(229, "Class", "my-4");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(230, "\r\n\t\t\t");
						__builder4.OpenComponent<MudBlazor.MudText>(231);
						__builder4.AddComponentParameter(232, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 197 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      MudBlazor.Typo.h6

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(233, "Class", "mb-4");
						__builder4.AddAttribute(234, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.AddMarkupContent(235, "Configuración de Inventario & Depósito");
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(236, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(237);
					__builder3.AddComponentParameter(238, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 200 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(239, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 200 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(240, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The default warehouse keeps null as null. DefaultWarehouseId takes the
						// Guid? as it arrives, so unlike the province and city, a cleared
						// selection is not turned into Guid.Empty.
						__builder4.OpenComponent<Syrilix.ERP.Desk.Components.Shared.WarehouseAutocomplete>(241);
						__builder4.AddComponentParameter(242, "SelectedWarehouseId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 202 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                            Company.DefaultWarehouseId

#line default
#line hidden
#nullable disable
						));
						// Picking or clearing a warehouse only writes DefaultWarehouseId. There is
						// no dependent field to reset and no parent notification.
						__builder4.AddComponentParameter(243, "SelectedWarehouseIdChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Guid?>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Guid?>(this, (Guid? id) => Company.DefaultWarehouseId = id))));
						__builder4.AddComponentParameter(244, "Label", "Depósito / Local por Defecto");
						__builder4.AddComponentParameter(245, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 205 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
            true

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(246, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 207 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Err.Validation.FieldRequired.Get(["El depósito por defecto"])

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(247, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 208 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                 MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(248, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Margin?>(
#nullable restore
#line 209 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						));
						// Clearable lets the user empty the selection even though Required is
						// true. For that case the picker is given an error text from
						// Err.Validation.FieldRequired, with the subject passed as its single
						// argument.
						__builder4.AddComponentParameter(249, "Clearable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 210 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
           true

#line default
#line hidden
#nullable disable
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(250, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(251);
					__builder3.AddComponentParameter(252, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 213 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(253, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 213 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					// The flex column with justify-center centres the switch and its caption
					// vertically within the cell beside the warehouse picker.
					__builder3.AddComponentParameter(254, "Class", "d-flex flex-column justify-center");
					__builder3.AddAttribute(255, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// AllowNegativeStock is a bool switch with direct two-way binding. The
						// caption below it states the intended effect, but this component only
						// stores the flag.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSwitch_14<bool>(__builder4, 256, 257, "Permitir Stock Negativo", 258, MudBlazor.Color.Primary, 259, 
#nullable restore
#line 215 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                  Company.AllowNegativeStock

#line default
#line hidden
#nullable disable
						, 260, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.AllowNegativeStock = __value, 
#nullable restore
#line 216 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           Company.AllowNegativeStock

#line default
#line hidden
#nullable disable
						)));
						__builder4.AddMarkupContent(261, "\r\n\t\t\t");
						__builder4.OpenComponent<MudBlazor.MudText>(262);
						__builder4.AddComponentParameter(263, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 217 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      MudBlazor.Typo.caption

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(264, "Class", "mud-text-secondary ml-10");
						__builder4.AddAttribute(265, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.AddMarkupContent(266, "\r\n\t\t\t\tSi se activa, el sistema permitirá confirmar facturas aunque no haya stock suficiente.\r\n\t\t\t");
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(267, "\r\n\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(268);
					__builder3.AddComponentParameter(269, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 220 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(270, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__builder4.OpenComponent<MudBlazor.MudDivider>(271);
						__builder4.AddComponentParameter(272, "Class", "my-4");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(273, "\r\n\t\t\t");
						__builder4.OpenComponent<MudBlazor.MudText>(274);
						__builder4.AddComponentParameter(275, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 222 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      MudBlazor.Typo.h6

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(276, "Class", "mb-4");
						__builder4.AddAttribute(277, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.AddMarkupContent(278, "Perfil de Rubro & Módulos Activos");
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(279, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(280);
					__builder3.AddComponentParameter(281, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 225 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(282, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 225 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(283, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The industry select is given Value but not a plain assignment callback.
						// ValueChanged is OnIndustryChanged, so each pick stores the industry and
						// also overwrites the five module switches below with that industry's
						// defaults, before the parent is notified.
						__builder4.OpenComponent<MudBlazor.MudSelect<CompanyIndustry>>(284);
						__builder4.AddComponentParameter(285, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 227 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    Company.Industry

#line default
#line hidden
#nullable disable
						));
						// The method group is wrapped in an EventCallback, so the component awaits
						// the Task returned by OnIndustryChanged and re-renders afterwards. This
						// makes the switches show their new values.
						__builder4.AddComponentParameter(286, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<CompanyIndustry>(this, OnIndustryChanged)));
						__builder4.AddComponentParameter(287, "Label", "Rubro Principal del Negocio");
						__builder4.AddComponentParameter(288, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 229 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                 MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(289, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 230 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               MudBlazor.Margin.Dense

#line default
#line hidden
#nullable disable
						));
						__builder4.AddAttribute(290, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							// Only these four CompanyIndustry values can be chosen here. General
							// shares its branch in OnIndustryChanged with the default case.
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelectItem_15<CompanyIndustry>(__builder5, 291, 292, 
#nullable restore
#line 232 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           CompanyIndustry.General

#line default
#line hidden
#nullable disable
							, 293, (__builder6) => {
								__builder6.AddMarkupContent(294, "General / Estándar");
							}
							);
							__builder5.AddMarkupContent(295, "\r\n\t\t\t\t");
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelectItem_16<CompanyIndustry>(__builder5, 296, 297, 
#nullable restore
#line 233 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           CompanyIndustry.ApparelAndFootwear

#line default
#line hidden
#nullable disable
							, 298, (__builder6) => {
								__builder6.AddContent(299, "Ropa, Calzado e Indumentaria");
							}
							);
							__builder5.AddMarkupContent(300, "\r\n\t\t\t\t");
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelectItem_17<CompanyIndustry>(__builder5, 301, 302, 
#nullable restore
#line 234 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           CompanyIndustry.GastronomyPastry

#line default
#line hidden
#nullable disable
							, 303, (__builder6) => {
								__builder6.AddMarkupContent(304, "Pastelería y Gastronomía");
							}
							);
							__builder5.AddMarkupContent(305, "\r\n\t\t\t\t");
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelectItem_18<CompanyIndustry>(__builder5, 306, 307, 
#nullable restore
#line 235 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           CompanyIndustry.HardwareStore

#line default
#line hidden
#nullable disable
							, 308, (__builder6) => {
								__builder6.AddMarkupContent(309, "Ferretería y Bazar");
							}
							);
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(310, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(311);
					__builder3.AddComponentParameter(312, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 238 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(313, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 238 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					// This vertical stack with a small gap holds the headquarters switch and
					// caption, when they are shown, followed by the five module switches.
					__builder3.AddComponentParameter(314, "Class", "d-flex flex-column gap-1");
					__builder3.AddAttribute(315, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
#nullable restore
#line 240 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
						// The headquarters switch exists only when the search in
						// OnInitializedAsync reported more than one company. With a count of 0 or
						// 1, or when that search threw and the count stayed at its initial 1, the
						// switch is hidden. IsHeadquarters then keeps its value, which
						// initialization sets to true for a request without CompanyId when the
						// search succeeded.
						if (_totalCompaniesCount > 1)
						{

#line default
#line hidden
#nullable disable
							// Color.Success sets this switch apart from the Primary-coloured
							// module switches. It binds IsHeadquarters directly and does not raise
							// CompanyChanged.
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSwitch_19<bool>(__builder4, 316, 317, "Es Casa Central / Sucursal Principal", 318, MudBlazor.Color.Success, 319, 
#nullable restore
#line 241 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           Company.IsHeadquarters

#line default
#line hidden
#nullable disable
							, 320, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.IsHeadquarters = __value, 
#nullable restore
#line 242 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                                Company.IsHeadquarters

#line default
#line hidden
#nullable disable
							)));
							__builder4.AddMarkupContent(321, "\r\n\t\t\t\t");
							__builder4.OpenComponent<MudBlazor.MudText>(322);
							__builder4.AddComponentParameter(323, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 244 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                       MudBlazor.Typo.caption

#line default
#line hidden
#nullable disable
							));
							__builder4.AddComponentParameter(324, "Class", "mud-text-secondary ml-10 mb-2");
							__builder4.AddAttribute(325, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
								__builder5.AddMarkupContent(326, "\r\n\t\t\t\t\tDefine si esta empresa determina la configuración general del sistema si existen múltiples empresas.\r\n\t\t\t\t");
							}
							));
							__builder4.CloseComponent();
#nullable restore
#line 248 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
						}

#line default
#line hidden
#nullable disable
						// The module switches bind directly, so the user can override any default
						// that OnIndustryChanged applied, but choosing an industry again
						// overwrites all five. Example: after picking HardwareStore (only
						// batch/serial on), turning sizes on keeps sizes on until the next
						// industry change.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSwitch_20<bool>(__builder4, 327, 328, "Activar Talles y Variantes de Productos", 329, MudBlazor.Color.Primary, 330, 
#nullable restore
#line 249 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.EnableProductSizes

#line default
#line hidden
#nullable disable
						, 331, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.EnableProductSizes = __value, 
#nullable restore
#line 250 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           Company.EnableProductSizes

#line default
#line hidden
#nullable disable
						)));
						__builder4.AddMarkupContent(332, "\r\n\t\t\t");
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSwitch_21<bool>(__builder4, 333, 334, "Activar Tickets de Cambio (Regalo)", 335, MudBlazor.Color.Primary, 336, 
#nullable restore
#line 251 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                          Company.EnableGiftReceipts

#line default
#line hidden
#nullable disable
						, 337, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.EnableGiftReceipts = __value, 
#nullable restore
#line 252 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           Company.EnableGiftReceipts

#line default
#line hidden
#nullable disable
						)));
						__builder4.AddMarkupContent(338, "\r\n\t\t\t");
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSwitch_22<bool>(__builder4, 339, 340, "Activar Fórmulas y Producción de Pastelería", 341, MudBlazor.Color.Primary, 342, 
#nullable restore
#line 253 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                          Company.EnablePastryProduction

#line default
#line hidden
#nullable disable
						, 343, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.EnablePastryProduction = __value, 
#nullable restore
#line 254 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                               Company.EnablePastryProduction

#line default
#line hidden
#nullable disable
						)));
						__builder4.AddMarkupContent(344, "\r\n\t\t\t");
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSwitch_23<bool>(__builder4, 345, 346, "Activar Control de Lotes y Números de Serie", 347, MudBlazor.Color.Primary, 348, 
#nullable restore
#line 255 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                          Company.EnableBatchAndSerial

#line default
#line hidden
#nullable disable
						, 349, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.EnableBatchAndSerial = __value, 
#nullable restore
#line 256 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                            Company.EnableBatchAndSerial

#line default
#line hidden
#nullable disable
						)));
						__builder4.AddMarkupContent(350, "\r\n\t\t\t");
						// This is the last of the five module switches. Together with
						// EnableProductSizes, EnableGiftReceipts, EnablePastryProduction and
						// EnableBatchAndSerial, these are exactly the flags that OnIndustryChanged
						// sets.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSwitch_24<bool>(__builder4, 351, 352, "Activar Etiquetado Frontal / Octógonos (Ley 27.642)", 353, MudBlazor.Color.Primary, 354, 
#nullable restore
#line 257 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                          Company.EnableFoodOctagons

#line default
#line hidden
#nullable disable
						, 355, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.EnableFoodOctagons = __value, 
#nullable restore
#line 258 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                          Company.EnableFoodOctagons

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(356, "\r\n\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(357);
					__builder3.AddComponentParameter(358, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 261 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(359, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__builder4.OpenComponent<MudBlazor.MudDivider>(360);
						__builder4.AddComponentParameter(361, "Class", "my-4");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(362, "\r\n\t\t\t");
						__builder4.OpenComponent<MudBlazor.MudText>(363);
						__builder4.AddComponentParameter(364, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 263 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      MudBlazor.Typo.h6

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(365, "Class", "mb-4");
						__builder4.AddAttribute(366, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.AddMarkupContent(367, "Seguridad y Límites de Venta");
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(368, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(369);
					__builder3.AddComponentParameter(370, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 266 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					// The discount percent, the discount threshold amount and the audit email (4 +
					// 4 + 4) fill one row from the md breakpoint.
					__builder3.AddComponentParameter(371, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 266 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(372, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// MaxDiscountPercent is a decimal?, so clearing the field stores null
						// rather than 0. Min 0m and Max 100m bound it, and each step moves it by
						// 0.5m; for example, 10 stepped up twice becomes 11.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudNumericField_25<decimal?>(__builder4, 373, 374, "Límite de Descuento Máximo (%)", 375, MudBlazor.Variant.Outlined, 376, 0m, 377, 100m, 378, 0.5m, 379, "Porcentaje máximo de descuento global permitido en el POS", 380, MudBlazor.Margin.Dense, 381, 
#nullable restore
#line 268 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.MaxDiscountPercent

#line default
#line hidden
#nullable disable
						, 382, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.MaxDiscountPercent = __value, 
#nullable restore
#line 269 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.MaxDiscountPercent

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(383, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(384);
					__builder3.AddComponentParameter(385, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 272 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(386, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 272 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(387, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The threshold amount has Min 0m, a 1000m step and no Max, and is
						// displayed with format N2. N2 shows two decimals with group separators
						// under the current culture, for example 2500 as 2,500.00 in an English
						// culture. Null is allowed because T is decimal?.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudNumericField_26<decimal?>(__builder4, 388, 389, "Monto Límite sin Justificar ($)", 390, MudBlazor.Variant.Outlined, 391, 0m, 392, 1000m, 393, "N2", 394, "Total de venta a partir del cual el descuento no requiere justificación", 395, MudBlazor.Margin.Dense, 396, 
#nullable restore
#line 274 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.DiscountCommentThresholdAmount

#line default
#line hidden
#nullable disable
						, 397, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.DiscountCommentThresholdAmount = __value, 
#nullable restore
#line 275 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.DiscountCommentThresholdAmount

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(398, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(399);
					__builder3.AddComponentParameter(400, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 278 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(401, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 278 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    4

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(402, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// This is an email-typed input for the audit address. Like the contact
						// email, it has no Required flag or validation function, so the form stays
						// valid when it is empty.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_27<string>(__builder4, 403, 404, "Email de Auditoría de Alertas", 405, MudBlazor.Variant.Outlined, 406, MudBlazor.InputType.Email, 407, "Correo para notificaciones de facturación inusual o alertas", 408, MudBlazor.Margin.Dense, 409, 
#nullable restore
#line 280 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.AuditEmail

#line default
#line hidden
#nullable disable
						, 410, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.AuditEmail = __value, 
#nullable restore
#line 281 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                     Company.AuditEmail

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(411, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(412);
					__builder3.AddComponentParameter(413, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 284 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(414, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 284 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(415, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The surcharge threshold follows the same pattern as the discount
						// threshold: decimal?, Min 0m, Step 1000m, N2 formatting and no upper
						// bound. It shares a 6 + 6 row with the default surcharge percent in the
						// next cell.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudNumericField_28<decimal?>(__builder4, 416, 417, "Umbral de Compra Mínima para Recargo ($)", 418, MudBlazor.Variant.Outlined, 419, 0m, 420, 1000m, 421, "N2", 422, "Si la compra es menor o igual a este monto, se aplicará recargo automático", 423, MudBlazor.Margin.Dense, 424, 
#nullable restore
#line 286 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.SurchargeThresholdAmount

#line default
#line hidden
#nullable disable
						, 425, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.SurchargeThresholdAmount = __value, 
#nullable restore
#line 287 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.SurchargeThresholdAmount

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(426, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(427);
					__builder3.AddComponentParameter(428, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 290 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(429, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 290 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(430, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// This percent field is bounded to 0–100 in 0.5 steps. It is nullable, so
						// an empty field leaves DefaultSurchargePercent null, and the threshold
						// above is stored independently of it.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudNumericField_29<decimal?>(__builder4, 431, 432, "Recargo por Defecto en Compra Mínima (%)", 433, MudBlazor.Variant.Outlined, 434, 0m, 435, 100m, 436, 0.5m, 437, "Porcentaje de recargo automático que se cargará si la venta no supera el umbral", 438, MudBlazor.Margin.Dense, 439, 
#nullable restore
#line 292 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.DefaultSurchargePercent

#line default
#line hidden
#nullable disable
						, 440, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.DefaultSurchargePercent = __value, 
#nullable restore
#line 293 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.DefaultSurchargePercent

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(441, "\r\n\t\t\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(442);
					__builder3.AddComponentParameter(443, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 297 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(444, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__builder4.OpenComponent<MudBlazor.MudDivider>(445);
						__builder4.AddComponentParameter(446, "Class", "my-4");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(447, "\r\n\t\t\t");
						__builder4.OpenComponent<MudBlazor.MudText>(448);
						__builder4.AddComponentParameter(449, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 299 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      MudBlazor.Typo.h6

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(450, "Class", "mb-4");
						__builder4.AddAttribute(451, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.AddMarkupContent(452, "Configuración Fiscal ARCA (Topes y RG 5762/2025)");
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(453, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(454);
					__builder3.AddComponentParameter(455, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 302 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(456, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 302 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(457, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The cash limit is a decimal? with Min 0m, Step 10000m and N2 formatting,
						// so one step moves 250000 to 260000. No Max is set, and an empty field
						// stores null.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudNumericField_30<decimal?>(__builder4, 458, 459, "Tope Consumidor Final en Efectivo ($)", 460, MudBlazor.Variant.Outlined, 461, 0m, 462, 10000m, 463, "N2", 464, "Importe a partir del cual ARCA exige identificar obligatoriamente al cliente en ventas en efectivo", 465, MudBlazor.Margin.Dense, 466, 
#nullable restore
#line 304 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.ArcaConsumerCashLimit

#line default
#line hidden
#nullable disable
						, 467, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.ArcaConsumerCashLimit = __value, 
#nullable restore
#line 305 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.ArcaConsumerCashLimit

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(468, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(469);
					__builder3.AddComponentParameter(470, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 308 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(471, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 308 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(472, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// This field takes the same parameters as the cash limit but is stored
						// separately in ArcaConsumerElectronicLimit, so the two limits can differ
						// and either can be left null.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudNumericField_31<decimal?>(__builder4, 473, 474, "Tope Consumidor Final Medios Electrónicos ($)", 475, MudBlazor.Variant.Outlined, 476, 0m, 477, 10000m, 478, "N2", 479, "Importe a partir del cual ARCA exige identificar obligatoriamente al cliente en ventas electrónicas (tarjeta/QR/transferencia)", 480, MudBlazor.Margin.Dense, 481, 
#nullable restore
#line 310 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.ArcaConsumerElectronicLimit

#line default
#line hidden
#nullable disable
						, 482, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.ArcaConsumerElectronicLimit = __value, 
#nullable restore
#line 311 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.ArcaConsumerElectronicLimit

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(483, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(484);
					__builder3.AddComponentParameter(485, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 314 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(486, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 314 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(487, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The invoice-A subtype select binds ArcaInvoiceASubtype directly. Unlike
						// the industry select, changing it triggers no side effect and no parent
						// notification. Its options arrive as the ChildContent fragment passed
						// last.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelect_32<Syrilix.Shared.AFIP.DTOs.InvoiceASubtype>(__builder4, 488, 489, "Régimen de Emisión Factura A (RG 5762/2025)", 490, MudBlazor.Variant.Outlined, 491, MudBlazor.Margin.Dense, 492, 
#nullable restore
#line 316 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.ArcaInvoiceASubtype

#line default
#line hidden
#nullable disable
						, 493, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syrilix.Shared.AFIP.DTOs.InvoiceASubtype>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.ArcaInvoiceASubtype = __value, 
#nullable restore
#line 317 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      Company.ArcaInvoiceASubtype

#line default
#line hidden
#nullable disable
						)), 494, (__builder5) => {
							// There are three choices: Standard, SubjectToWithholding and
							// PaymentToInformedCbu. The label of the last one refers to a CBU,
							// which is entered in the next cell.
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelectItem_33<Syrilix.Shared.AFIP.DTOs.InvoiceASubtype>(__builder5, 495, 496, 
#nullable restore
#line 319 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    InvoiceASubtype.Standard

#line default
#line hidden
#nullable disable
							, 497, (__builder6) => {
								__builder6.AddMarkupContent(498, "Factura A Estándar (Sin Retención Especial)");
							}
							);
							__builder5.AddMarkupContent(499, "\r\n\t\t\t\t");
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelectItem_34<Syrilix.Shared.AFIP.DTOs.InvoiceASubtype>(__builder5, 500, 501, 
#nullable restore
#line 320 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    InvoiceASubtype.SubjectToWithholding

#line default
#line hidden
#nullable disable
							, 502, (__builder6) => {
								__builder6.AddMarkupContent(503, "Factura A con leyenda \"OPERACIÓN SUJETA A RETENCIÓN\" (ex Factura M)");
							}
							);
							__builder5.AddMarkupContent(504, "\r\n\t\t\t\t");
							__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudSelectItem_35<Syrilix.Shared.AFIP.DTOs.InvoiceASubtype>(__builder5, 505, 506, 
#nullable restore
#line 321 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    InvoiceASubtype.PaymentToInformedCbu

#line default
#line hidden
#nullable disable
							, 507, (__builder6) => {
								__builder6.AddContent(508, "Factura A con leyenda \"PAGO EN CBU INFORMADA\"");
							}
							);
						}
						);
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(509, "\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(510);
					__builder3.AddComponentParameter(511, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 325 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(512, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 325 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(513, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// MaxLength 22 limits the input length. The field has no Required flag, so
						// Company.Cbu may also stay empty.
						__Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab.TypeInference.CreateMudTextField_36<string>(__builder4, 514, 515, "CBU Declarada ante ARCA (22 dígitos)", 516, MudBlazor.Variant.Outlined, 517, 22, 518, "CBU institucional de la empresa informada ante ARCA para comprobantes y transferencias", 519, MudBlazor.Margin.Dense, 520, 
#nullable restore
#line 327 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
         Company.Cbu

#line default
#line hidden
#nullable disable
						, 521, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Company.Cbu = __value, 
#nullable restore
#line 328 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               Company.Cbu

#line default
#line hidden
#nullable disable
						)));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(522, "\r\n\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(523);
					__builder3.AddComponentParameter(524, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 331 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(525, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__builder4.OpenComponent<MudBlazor.MudDivider>(526);
						__builder4.AddComponentParameter(527, "Class", "my-4");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(528, "\r\n\t\t\t");
						__builder4.OpenComponent<MudBlazor.MudText>(529);
						__builder4.AddComponentParameter(530, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 333 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                      MudBlazor.Typo.h6

#line default
#line hidden
#nullable disable
						));
						__builder4.AddComponentParameter(531, "Class", "mb-4");
						__builder4.AddAttribute(532, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.AddContent(533, "Logo de la Empresa");
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(534, "\r\n\r\n\t\t");
					__builder3.OpenComponent<MudBlazor.MudItem>(535);
					__builder3.AddComponentParameter(536, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 336 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
               12

#line default
#line hidden
#nullable disable
					));
					__builder3.AddComponentParameter(537, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 336 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    6

#line default
#line hidden
#nullable disable
					));
					__builder3.AddAttribute(538, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
#nullable restore
#line 338 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
						// The preview card appears when either source exists: a stored LogoFileId
						// or a non-empty LogoUrl. With neither, the info alert below is shown
						// instead, so after DeleteLogo clears both, the tab shows the alert on its
						// next render.
						if (Company.LogoFileId.HasValue || !string.IsNullOrEmpty(LogoUrl))
						{

#line default
#line hidden
#nullable disable
							// Elevation 2 and mb-4 give the preview card a shadow and space it
							// from the upload button rendered after it.
							__builder4.OpenComponent<MudBlazor.MudCard>(539);
							__builder4.AddComponentParameter(540, "Elevation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 339 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    2

#line default
#line hidden
#nullable disable
							));
							__builder4.AddComponentParameter(541, "Class", "mb-4");
							__builder4.AddAttribute(542, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
								__builder5.OpenComponent<MudBlazor.MudCardContent>(543);
								__builder5.AddAttribute(544, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
#nullable restore
#line 341 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
									// LogoFileId takes priority over LogoUrl. With an id, the
									// image goes through AuthenticatedImage using the service
									// preview URL; LogoUrl is used as a plain img source only when
									// there is no id.
									if (Company.LogoFileId.HasValue)
									{

#line default
#line hidden
#nullable disable
										// AuthenticatedImage receives the URL from
										// GetLogoPreviewUrl. Within this branch, LogoFileId is
										// set, so that method returns
										// CompanyService.GetImagePreviewUrl for it.
										__builder6.OpenComponent<AuthenticatedImage>(545);
										__builder6.AddComponentParameter(546, "ImageUrl", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 342 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                        GetLogoPreviewUrl()

#line default
#line hidden
#nullable disable
										));
										__builder6.AddComponentParameter(547, "Alt", "Logo");
										__builder6.AddComponentParameter(548, "Style", "max-width: 200px; max-height: 200px; border-radius: 4px; overflow: hidden;");
										__builder6.CloseComponent();
#nullable restore
#line 344 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
									}
									else
									{

#line default
#line hidden
#nullable disable
										// This plain img element covers the LogoUrl case.
										// object-fit: contain keeps the whole image visible inside
										// the 200-pixel box.
										__builder6.OpenElement(549, "img");
										__builder6.AddAttribute(550, "src", 
#nullable restore
#line 346 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                             LogoUrl

#line default
#line hidden
#nullable disable
										);
										__builder6.AddAttribute(551, "alt", "Logo");
										__builder6.AddAttribute(552, "style", "max-width: 200px; max-height: 200px; object-fit: contain; border-radius: 4px;");
										__builder6.CloseElement();
#nullable restore
#line 349 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
									}

#line default
#line hidden
#nullable disable
								}
								));
								__builder5.CloseComponent();
								__builder5.AddMarkupContent(553, "\r\n\t\t\t\t\t");
								__builder5.OpenComponent<MudBlazor.MudCardActions>(554);
								__builder5.AddAttribute(555, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
									// This is an error-coloured text button. Its click awaits
									// DeleteLogo, which catches its own exceptions and reports
									// through the snackbar, so a failed delete leaves the card in
									// place.
									__builder6.OpenComponent<MudBlazor.MudButton>(556);
									__builder6.AddComponentParameter(557, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 352 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                           MudBlazor.Size.Small

#line default
#line hidden
#nullable disable
									));
									__builder6.AddComponentParameter(558, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 353 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    MudBlazor.Variant.Text

#line default
#line hidden
#nullable disable
									));
									__builder6.AddComponentParameter(559, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 354 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    MudBlazor.Color.Error

#line default
#line hidden
#nullable disable
									));
									// StartIcon takes a fixed SVG markup string that is drawn as
									// the button's icon.
									__builder6.AddComponentParameter(560, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
									__builder6.AddComponentParameter(561, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () => {
#nullable restore
#line 356 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                                                 await DeleteLogo();

#line default
#line hidden
#nullable disable
									})));
									__builder6.AddAttribute(562, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
										__builder7.AddMarkupContent(563, "\r\n\t\t\t\t\t\t\tEliminar Logo\r\n\t\t\t\t\t\t");
									}
									));
									__builder6.CloseComponent();
								}
								));
								__builder5.CloseComponent();
							}
							));
							__builder4.CloseComponent();
#nullable restore
#line 360 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
						}
						else
						{

#line default
#line hidden
#nullable disable
							// The info alert appears only when neither logo source is set. The
							// upload control after it is rendered in both branches.
							__builder4.OpenComponent<MudBlazor.MudAlert>(564);
							__builder4.AddComponentParameter(565, "Severity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 361 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    Severity.Info

#line default
#line hidden
#nullable disable
							));
							__builder4.AddComponentParameter(566, "Class", "mb-4");
							__builder4.AddAttribute(567, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
								__builder5.AddMarkupContent(568, "\r\n\t\t\t\t\tNo hay logo cargado. Haz clic en \"Seleccionar Logo\" para subir uno.\r\n\t\t\t\t");
							}
							));
							__builder4.CloseComponent();
#nullable restore
#line 364 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
						}

#line default
#line hidden
#nullable disable
						__builder4.OpenComponent<MudBlazor.MudFileUpload<Microsoft.AspNetCore.Components.Forms.IBrowserFile>>(569);
						__builder4.AddComponentParameter(570, "OnFilesChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>(this, OnLogoFileSelected)));
						__builder4.AddComponentParameter(571, "Accept", "image/*");
						// CustomContent replaces the default trigger. The fragment receives the
						// MudFileUpload instance as fileUploadContext and wires the button's click
						// to its OpenFilePickerAsync, which opens the file dialog.
						__builder4.AddAttribute(572, "CustomContent", (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.MudFileUpload<Microsoft.AspNetCore.Components.Forms.IBrowserFile>>)(fileUploadContext => (__builder5) => {
							__builder5.OpenComponent<MudBlazor.MudButton>(575);
							__builder5.AddComponentParameter(574, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, fileUploadContext.OpenFilePickerAsync));
							__builder5.AddComponentParameter(576, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 370 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    MudBlazor.Variant.Outlined

#line default
#line hidden
#nullable disable
							));
							__builder5.AddComponentParameter(577, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 371 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    MudBlazor.Color.Primary

#line default
#line hidden
#nullable disable
							));
							__builder5.AddComponentParameter(578, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z\"/>");
							// The button is disabled while an upload is in progress, which stops a
							// second selection from starting a parallel upload. It is also
							// disabled while Company.CompanyId has no value, because the upload's
							// companyId form field is built from that id.
							__builder5.AddComponentParameter(579, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 373 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    _isUploadingLogo || !Company.CompanyId.HasValue

#line default
#line hidden
#nullable disable
							));
							__builder5.AddAttribute(580, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
#nullable restore
#line 375 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
								// During an upload, the button body shows an indeterminate spinner
								// with the text Subiendo.... Otherwise its caption depends on
								// LogoUrl alone: empty gives Seleccionar Logo, and non-empty gives
								// Reemplazar Logo.
								if (_isUploadingLogo)
								{

#line default
#line hidden
#nullable disable
									__builder6.OpenComponent<MudBlazor.MudProgressCircular>(581);
									__builder6.AddComponentParameter(582, "Class", "ms-n1");
									__builder6.AddComponentParameter(583, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 376 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                         MudBlazor.Size.Small

#line default
#line hidden
#nullable disable
									));
									__builder6.AddComponentParameter(584, "Indeterminate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 377 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                                 true

#line default
#line hidden
#nullable disable
									));
									__builder6.CloseComponent();
									__builder6.AddMarkupContent(585, "\r\n\t\t\t\t\t\t\t");
									__builder6.OpenComponent<MudBlazor.MudText>(586);
									__builder6.AddComponentParameter(587, "Class", "ms-2");
									__builder6.AddAttribute(588, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
										__builder7.AddContent(589, "Subiendo...");
									}
									));
									__builder6.CloseComponent();
#nullable restore
#line 383 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
								}
								else
								{

#line default
#line hidden
#nullable disable
									__builder6.OpenComponent<MudBlazor.MudText>(590);
									__builder6.AddAttribute(591, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
										__builder7.AddContent(592, 
#nullable restore
#line 386 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                                    string.IsNullOrEmpty(LogoUrl) ? "Seleccionar Logo" : "Reemplazar Logo"

#line default
#line hidden
#nullable disable
										);
									}
									));
									__builder6.CloseComponent();
#nullable restore
#line 388 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
								}

#line default
#line hidden
#nullable disable
							}
							));
							__builder5.CloseComponent();
						}
						));
						__builder4.CloseComponent();
#nullable restore
#line 393 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
						// The error alert shows the last message set by OnLogoFileSelected. That
						// method clears the message at the start of each new selection, and
						// DeleteLogo never touches it.
						if (!string.IsNullOrEmpty(_logoError))
						{

#line default
#line hidden
#nullable disable
							__builder4.OpenComponent<MudBlazor.MudAlert>(593);
							__builder4.AddComponentParameter(594, "Severity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
#nullable restore
#line 394 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                    Severity.Error

#line default
#line hidden
#nullable disable
							));
							__builder4.AddComponentParameter(595, "Class", "mt-4");
							__builder4.AddAttribute(596, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
								__builder5.AddContent(597, 
#nullable restore
#line 395 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
                         _logoError

#line default
#line hidden
#nullable disable
								);
							}
							));
							__builder4.CloseComponent();
#nullable restore
#line 396 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
						}

#line default
#line hidden
#nullable disable
					}
					));
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
			}
			));
			// The reference capture assigns the MudForm instance to _form once the form component
			// exists during rendering. Until the first render has run, _form holds its default!
			// value, so it cannot be used from OnInitializedAsync.
			__builder.AddComponentReferenceCapture(598, (__value) => {
#nullable restore
#line 1 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
_form = (MudBlazor.MudForm)__value;

#line default
#line hidden
#nullable disable
			}
			);
			__builder.CloseComponent();
		}
		#pragma warning restore 1998
#nullable restore
#line 399 "/home/talrerel/Repositories/Syrilix.ERP/Syrilix.ERP.Desk/Components/Pages/Admin/Company/Tabs/CompanyDataTab.razor"
       

	/// <summary>
	/// This holds the form instance captured from the render tree, which is set only after the
	/// first render.
	/// </summary>
	private MudForm _form = default!;
	/// <summary>
	/// The flag starts false and changes only when the form raises IsValidChanged through the
	/// binding set up in BuildRenderTree.
	/// </summary>
	private bool _isValid;

	/// <summary>
	/// It is built once per component instance from a new GUID: logo-input- followed by the GUID's
	/// 36-character string. Two instances on the same page therefore never get the same value.
	/// </summary>
	private string _logoInputId = $"logo-input-{Guid.NewGuid()}";
	/// <summary>
	/// The flag is true only between the start of OnLogoFileSelected and its finally block. It
	/// disables the upload button and swaps the button content for the spinner.
	/// </summary>
	private bool _isUploadingLogo = false;
	/// <summary>
	/// This is the image source used when there is no LogoFileId, and it also decides the upload
	/// button caption. It starts empty, and DeleteLogo resets it to empty.
	/// </summary>
	private string LogoUrl = string.Empty;
	/// <summary>
	/// Holds the last upload error; an empty value means no alert is shown. Only OnLogoFileSelected
	/// writes a message into it.
	/// </summary>
	private string _logoError = string.Empty;

	/// <summary>
	/// CompanyService supplies the company search used for the count, the company reload after an
	/// upload, the logo delete and the preview URL.
	/// </summary>
	[Inject] private ICompanyService CompanyService { get; set; } = default!;
	/// <summary>
	/// Used for success toasts after upload and delete and for delete failures. Upload failures go
	/// to _logoError instead.
	/// </summary>
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	/// <summary>
	/// This provides the named AdminApiClient used for the multipart logo upload, which is posted
	/// directly rather than through CompanyService.
	/// </summary>
	[Inject] private IHttpClientFactory HttpClientFactory { get; set; } = default!;
	[Inject] private IJSRuntime JSRuntime { get; set; } = default!;

	/// <summary>
	/// Defaults to a new SaveCompanyRequest so the tab can render before a parent supplies one.
	/// Every input in the tree reads and writes this value's properties.
	/// </summary>
	[Parameter] public SaveCompanyRequest Company { get; set; } = new();
	/// <summary>
	/// Raised with Company after the province, industry, start-date and successful logo changes, so
	/// the parent can react to those edits.
	/// </summary>
	[Parameter] public EventCallback<SaveCompanyRequest> CompanyChanged { get; set; }

	/// <summary>
	/// Starts at 1, so a failed search, or one that returns no Data, hides the headquarters switch.
	/// </summary>
	private int _totalCompaniesCount = 1;

	protected override async Task OnInitializedAsync()
	{
		// Any exception from the search is swallowed. The count then stays at 1, the tab still
		// renders, and IsHeadquarters is left untouched.
		try
		{
			// PageSize 10 only limits how many rows come back. The count used below is TotalCount,
			// so 25 companies still give 25 here.
			var result = await CompanyService.SearchCompaniesAsync(new SearchCompanyRequest { PageSize = 10 });
			// A missing Data payload falls back to 1. Worked cases: TotalCount 0 gives 0, 1 gives
			// 1 and 3 gives 3; only the last shows the headquarters switch.
			_totalCompaniesCount = result.Data?.TotalCount ?? 1;
			// Zero or one company means the switch stays hidden, so the flag is defaulted here
			// instead of being chosen by the user.
			if (_totalCompaniesCount <= 1)
			{
				// Only a request with no CompanyId is forced to headquarters. A request that
				// already carries an id keeps its stored flag when the tab opens.
				if (Company.CompanyId == null)
				{
					Company.IsHeadquarters = true;
				}
			}
		}
		catch
		{
			// Si falla, asume 1 empresa
		}
	}

	/// <summary>
	/// Adapts between the picker's DateTime? and Company.StartDate's DateTimeOffset?. The getter
	/// returns the offset value's clock time (.DateTime) without converting to local or UTC, so the
	/// same wall-clock date the user picked comes back.
	/// </summary>
	private DateTime? StartDateProxy
	{
		get => Company.StartDate?.DateTime;
		set
		{
			// The setter keeps the picked clock time and attaches the local zone's UTC offset for
			// that date, obtained from GetUtcOffset, so daylight-saving dates get their own
			// offset. SpecifyKind Unspecified avoids the ArgumentException that DateTimeOffset's
			// constructor throws when a Utc-kind value gets a non-zero offset. Worked case: in a
			// zone at UTC−3, midnight of the picked day becomes that midnight at −03:00. Null
			// clears StartDate.
			Company.StartDate = value.HasValue
				? new DateTimeOffset(DateTime.SpecifyKind(value.Value, DateTimeKind.Unspecified), TimeZoneInfo.Local.GetUtcOffset(value.Value))
				: (DateTimeOffset?)null;
			// A property setter cannot await, so this call starts the parent's callback and the
			// setter returns without waiting for it to finish.
			CompanyChanged.InvokeAsync(Company);
		}
	}

	/// <summary>
	/// The stateId argument is not needed because the caller has already stored it. The method
	/// clears the city and returns the parent-notification task, so the caller's await covers it.
	/// </summary>
	private Task OnStateChanged(Guid? stateId)
	{
		// Resetting to Guid.Empty stops a city from the previous province from staying selected.
		// If the province was cleared too, the city picker also becomes disabled on the next
		// render.
		Company.CityId = Guid.Empty;
		return CompanyChanged.InvokeAsync(Company);
	}

	/// <summary>
	/// Stores the chosen industry, sets all five module flags to that industry's defaults
	/// (discarding any manual switch changes), then raises CompanyChanged. The assignment comes
	/// first because the select's ValueChanged points here instead of to a plain setter, so without
	/// it the selection would never reach Company.Industry.
	/// </summary>
	private Task OnIndustryChanged(CompanyIndustry industry)
	{
		Company.Industry = industry;

		// Configurar módulos activos predeterminados por rubro
		switch (industry)
		{
			// Apparel: sizes and gift receipts on; pastry production, batch/serial and food
			// octagons off.
			case CompanyIndustry.ApparelAndFootwear:
				Company.EnableProductSizes = true;
				Company.EnableGiftReceipts = true;
				Company.EnablePastryProduction = false;
				Company.EnableBatchAndSerial = false;
				Company.EnableFoodOctagons = false;
				break;
			// Pastry: pastry production, batch/serial and food octagons on; sizes and gift
			// receipts off. This is the exact inverse of the apparel set.
			case CompanyIndustry.GastronomyPastry:
				Company.EnableProductSizes = false;
				Company.EnableGiftReceipts = false;
				Company.EnablePastryProduction = true;
				Company.EnableBatchAndSerial = true;
				Company.EnableFoodOctagons = true;
				break;
			// Hardware store: only batch/serial is on, and the other four are off.
			case CompanyIndustry.HardwareStore:
				Company.EnableProductSizes = false;
				Company.EnableGiftReceipts = false;
				Company.EnablePastryProduction = false;
				Company.EnableBatchAndSerial = true;
				Company.EnableFoodOctagons = false;
				break;
			// General, and any CompanyIndustry value without its own case, turns all five modules
			// on.
			case CompanyIndustry.General:
			default:
				Company.EnableProductSizes = true;
				Company.EnableGiftReceipts = true;
				Company.EnablePastryProduction = true;
				Company.EnableBatchAndSerial = true;
				Company.EnableFoodOctagons = true;
				break;
		}

		// The task is returned rather than awaited here, so the select's callback waits for the
		// parent's handling of the new settings.
		return CompanyChanged.InvokeAsync(Company);
	}

	/// <summary>
	/// Uploads one selected image end to end: check the size, read it into memory, post it as
	/// multipart form data with the company id, then reload the company to pick up the new
	/// LogoFileId. Progress and errors are reported through _isUploadingLogo and _logoError, and
	/// only success produces a snackbar toast.
	/// </summary>
	private async Task OnLogoFileSelected(InputFileChangeEventArgs e)
	{
		_logoError = string.Empty;
		_isUploadingLogo = true;
		// Clearing the old error, setting the busy flag and forcing a render before the first
		// await makes the spinner and the disabled button appear while the file is still being
		// read.
		StateHasChanged();

		try
		{
			var file = e.File;
			// With no file in the event there is nothing to upload, so the flag is reset and the
			// method returns. The finally block below still runs on this path.
			if (file is null)
			{
				_isUploadingLogo = false;
				StateHasChanged();
				return;
			}

			// 5 * 1024 * 1024 = 5,242,880 bytes. A 6 MB image (6,291,456 bytes) fails here with
			// the message and no request is sent. A file of exactly 5,242,880 bytes passes,
			// because the test is strictly greater-than.
			if (file.Size > 5 * 1024 * 1024)
			{
				_logoError = "El archivo es demasiado grande. Tamaño máximo: 5MB";
				_isUploadingLogo = false;
				StateHasChanged();
				return;
			}

			// The same 5 MB ceiling is passed to OpenReadStream, whose default limit is 512,000
			// bytes. Without it, a 1 MB logo would make the read throw, and the method would land
			// in the catch with an error message.
			using var stream = file.OpenReadStream(maxAllowedSize: 5 * 1024 * 1024);
			using var ms = new MemoryStream();
			// The whole file is buffered in a MemoryStream because ByteArrayContent needs the
			// bytes as an array. Each upload therefore holds up to about 5 MB in memory.
			await stream.CopyToAsync(ms);
			var fileBytes = ms.ToArray();

			// Determinar el tipo de archivo por extensión
			var fileName = file.Name;
			// The content type comes from the file name only, compared case-insensitively.
			// photo.PNG gives image/png, while every other ending, such as .jpg or .gif, is sent
			// as image/jpeg.
			var contentType = fileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "image/jpeg";

			// Preparar FormData
			using var formData = new MultipartFormDataContent();
			var fileContent = new ByteArrayContent(fileBytes);
			fileContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(contentType);
			// The companyId part is the id rendered as text. The upload button is disabled when
			// CompanyId has no value, so a selection reaches this line only for a request that
			// carries an id.
			formData.Add(new StringContent(Company.CompanyId.ToString() ?? string.Empty), "companyId");
			// The file part is named file and carries the original file name as its filename, next
			// to the companyId text part.
			formData.Add(fileContent, "file", fileName);

			// Hacer la llamada HTTP directa con FormData
			var httpClient = HttpClientFactory.CreateClient("AdminApiClient");
			var response = await httpClient.PostAsync("company/logo", formData);

			// Success needs two checks: a 2xx HTTP status, then Status == true in the JSON body. A
			// 2xx reply whose body has Status false takes the error branch below.
			if (response.IsSuccessStatusCode)
			{
				// The body is deserialized as ServiceResponse<string>, and only its Status and
				// Error are read afterwards. A null body makes jsonResponse null and leads to the
				// fallback error text.
				var jsonResponse = await response.Content.ReadFromJsonAsync<Syrilix.Shared.Models.ServiceResponse<string>>();
				if (jsonResponse?.Status == true)
				{
					// Refresh the company to get the updated LogoFileId
					var updatedCompany = await CompanyService.GetCompanyAsync(Company.CompanyId);
					// If the reload reports failure, LogoFileId keeps its old value, but the
					// success toast and CompanyChanged still follow because the upload itself
					// succeeded.
					if (updatedCompany.Status)
					{
						Company.LogoFileId = updatedCompany.Data.LogoFileId;
					}
					Snackbar.Add("Logo subido exitosamente", Severity.Success);
					await CompanyChanged.InvokeAsync(Company);
				}
				else
				{
					// When the body Status is false or the body is null, the body's error message
					// is used when present, and a fixed fallback text otherwise.
					_logoError = jsonResponse?.Error?.ErrorMessage ?? "Error al subir el logo";
				}
			}
			else
			{
				// For a non-2xx status, the raw response body text is appended to the message in
				// whatever format the server sent.
				_logoError = $"Error al subir el logo: {await response.Content.ReadAsStringAsync()}";
			}
		}
		catch (Exception ex)
		{
			// Catches any failure from reading the file, sending the request or parsing the reply,
			// and shows its message in the alert instead of letting it reach the renderer.
			_logoError = $"Error al seleccionar logo: {ex.Message}";
		}
		finally
		{
			// Runs on every path, including the early returns above and after exceptions, so the
			// button is re-enabled and the final state rendered.
			_isUploadingLogo = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Deletes through CompanyService and, on success, clears both logo sources locally so the card
	/// gives way to the info alert. Failures are reported through the snackbar rather than
	/// _logoError.
	/// </summary>
	private async Task DeleteLogo()
	{
		try
		{
			// DeleteLogoAsync is called with no arguments, and the response's Status flag decides
			// the branch.
			var response = await CompanyService.DeleteLogoAsync();
			if (response.Status)
			{
				// Both LogoFileId and LogoUrl are cleared because the card shows while either is
				// set; clearing only one would keep the preview visible.
				Company.LogoFileId = null;
				LogoUrl = string.Empty;
				Snackbar.Add("Logo eliminado correctamente", Severity.Success);
				await CompanyChanged.InvokeAsync(Company);
			}
			else
			{
				// When Status is false, the service's error message is toasted as an error and the
				// logo fields are left unchanged.
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// An exception is reported with Err.Ui.ActionError, passing the action text and the
			// exception message along with it.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, ["eliminar el logo", ex.Message]);
		}
	}

	/// <summary>
	/// Returns the URL for the AuthenticatedImage preview: the service-built preview URL for
	/// LogoFileId when one is set, otherwise LogoUrl, which may be empty.
	/// </summary>
	private string GetLogoPreviewUrl()
	{
		if (Company.LogoFileId is not null)
		{
			return CompanyService.GetImagePreviewUrl(Company.LogoFileId.Value);
		}

		return LogoUrl;
	}
    #pragma warning restore 1591
}
}
namespace __Blazor.Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs.CompanyDataTab
{
    #line hidden
    /// <summary>
    /// Static helpers that each open one generic MudBlazor component, letting its type argument T
    /// come from the bound Value and ValueChanged (string, decimal, decimal?, bool or an enum).
    /// Each takes the builder, the component's sequence number, then sequence-and-value pairs added
    /// in order. Each numbered suffix is called from exactly one place in BuildRenderTree, so
    /// adding a parameter there means adding a pair to the matching helper.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// This is the required text field shape: besides the label, variant, margin and value
        /// binding, it adds Required and RequiredError. It is used for the name;
        /// CreateMudTextField_2 has the same shape and is used for the CUIT.
        /// </summary>
        public static void CreateMudTextField_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::System.String __arg3, int __seq4, global::MudBlazor.Margin __arg4, int __seq5, T __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg6)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Required", __arg2);
            __builder.AddComponentParameter(__seq3, "RequiredError", __arg3);
            __builder.AddComponentParameter(__seq4, "Margin", __arg4);
            __builder.AddComponentParameter(__seq5, "Value", __arg5);
            __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
            __builder.CloseComponent();
        }
        /// <summary>
        /// This is the minimal text field: label, variant, margin and the two-way value, with no
        /// validation parameters. Helpers _3, _4, _5, _8, _9, _11 and _12 have the same shape.
        /// </summary>
        public static void CreateMudTextField_1<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::System.String __arg3, int __seq4, global::MudBlazor.Margin __arg4, int __seq5, T __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg6)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Required", __arg2);
            __builder.AddComponentParameter(__seq3, "RequiredError", __arg3);
            __builder.AddComponentParameter(__seq4, "Margin", __arg4);
            __builder.AddComponentParameter(__seq5, "Value", __arg5);
            __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_3<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_4<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_5<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Adds InputType between the variant and the margin; it is used for the contact email.
        /// </summary>
        public static void CreateMudTextField_6<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.InputType __arg2, int __seq3, global::MudBlazor.Margin __arg3, int __seq4, T __arg4, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg5)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "InputType", __arg2);
            __builder.AddComponentParameter(__seq3, "Margin", __arg3);
            __builder.AddComponentParameter(__seq4, "Value", __arg4);
            __builder.AddComponentParameter(__seq5, "ValueChanged", __arg5);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Adds Lines as an int; the address call passes 2.
        /// </summary>
        public static void CreateMudTextField_7<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::System.Int32 __arg2, int __seq3, global::MudBlazor.Margin __arg3, int __seq4, T __arg4, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg5)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Lines", __arg2);
            __builder.AddComponentParameter(__seq3, "Margin", __arg3);
            __builder.AddComponentParameter(__seq4, "Value", __arg4);
            __builder.AddComponentParameter(__seq5, "ValueChanged", __arg5);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_8<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_9<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        /// <summary>
        /// This numeric field takes Min, Max and Step typed as T, so for the IIBB rate they are the
        /// decimals 0m, 100m and 0.01m. The margin comes before the bounds here, HelperText is a
        /// string, and Value with ValueChanged completes the binding.
        /// </summary>
        public static void CreateMudNumericField_10<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, T __arg4, int __seq5, T __arg5, int __seq6, global::System.String __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
            __builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Min", __arg3);
            __builder.AddComponentParameter(__seq4, "Max", __arg4);
            __builder.AddComponentParameter(__seq5, "Step", __arg5);
            __builder.AddComponentParameter(__seq6, "HelperText", __arg6);
            __builder.AddComponentParameter(__seq7, "Value", __arg7);
            __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_11<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        public static void CreateMudTextField_12<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Multi-line text field with Lines, MaxLength and HelperText; the invoice-message call
        /// passes 3 lines and 500 characters.
        /// </summary>
        public static void CreateMudTextField_13<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::System.Int32 __arg2, int __seq3, global::System.Int32 __arg3, int __seq4, global::System.String __arg4, int __seq5, global::MudBlazor.Margin __arg5, int __seq6, T __arg6, int __seq7, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg7)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Lines", __arg2);
            __builder.AddComponentParameter(__seq3, "MaxLength", __arg3);
            __builder.AddComponentParameter(__seq4, "HelperText", __arg4);
            __builder.AddComponentParameter(__seq5, "Margin", __arg5);
            __builder.AddComponentParameter(__seq6, "Value", __arg6);
            __builder.AddComponentParameter(__seq7, "ValueChanged", __arg7);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Switch with a label, a colour and a bool binding. Helpers _19 to _24 have the same shape
        /// and differ only in where they are called.
        /// </summary>
        public static void CreateMudSwitch_14<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
            __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Color", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Select item: Value is the enum member handed back to the select when this item is
        /// chosen, and ChildContent is the text shown for it. Helpers _16 to _18 and _33 to _35
        /// have the same shape.
        /// </summary>
        public static void CreateMudSelectItem_15<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        public static void CreateMudSelectItem_16<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        public static void CreateMudSelectItem_17<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        public static void CreateMudSelectItem_18<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        public static void CreateMudSwitch_19<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
            __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Color", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
        public static void CreateMudSwitch_20<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
            __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Color", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
        public static void CreateMudSwitch_21<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
            __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Color", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
        public static void CreateMudSwitch_22<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
            __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Color", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
        public static void CreateMudSwitch_23<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
            __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Color", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
        public static void CreateMudSwitch_24<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
            __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Color", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Numeric field with Min, Max, Step and HelperText but no Format. The discount-percent
        /// call uses T = decimal? with 0m, 100m and 0.5m, and _29 has the same shape.
        /// </summary>
        public static void CreateMudNumericField_25<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, T __arg4, int __seq5, global::System.String __arg5, int __seq6, global::MudBlazor.Margin __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
            __builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Min", __arg2);
            __builder.AddComponentParameter(__seq3, "Max", __arg3);
            __builder.AddComponentParameter(__seq4, "Step", __arg4);
            __builder.AddComponentParameter(__seq5, "HelperText", __arg5);
            __builder.AddComponentParameter(__seq6, "Margin", __arg6);
            __builder.AddComponentParameter(__seq7, "Value", __arg7);
            __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Numeric field with Min and Step but no Max, plus a Format string; the amount fields pass
        /// N2 here. Helpers _28, _30 and _31 share this shape.
        /// </summary>
        public static void CreateMudNumericField_26<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.String __arg5, int __seq6, global::MudBlazor.Margin __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
            __builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Min", __arg2);
            __builder.AddComponentParameter(__seq3, "Step", __arg3);
            __builder.AddComponentParameter(__seq4, "Format", __arg4);
            __builder.AddComponentParameter(__seq5, "HelperText", __arg5);
            __builder.AddComponentParameter(__seq6, "Margin", __arg6);
            __builder.AddComponentParameter(__seq7, "Value", __arg7);
            __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Text field with InputType and HelperText; it is used for the audit email.
        /// </summary>
        public static void CreateMudTextField_27<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.InputType __arg2, int __seq3, global::System.String __arg3, int __seq4, global::MudBlazor.Margin __arg4, int __seq5, T __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg6)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "InputType", __arg2);
            __builder.AddComponentParameter(__seq3, "HelperText", __arg3);
            __builder.AddComponentParameter(__seq4, "Margin", __arg4);
            __builder.AddComponentParameter(__seq5, "Value", __arg5);
            __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
            __builder.CloseComponent();
        }
        public static void CreateMudNumericField_28<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.String __arg5, int __seq6, global::MudBlazor.Margin __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
            __builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Min", __arg2);
            __builder.AddComponentParameter(__seq3, "Step", __arg3);
            __builder.AddComponentParameter(__seq4, "Format", __arg4);
            __builder.AddComponentParameter(__seq5, "HelperText", __arg5);
            __builder.AddComponentParameter(__seq6, "Margin", __arg6);
            __builder.AddComponentParameter(__seq7, "Value", __arg7);
            __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
            __builder.CloseComponent();
        }
        public static void CreateMudNumericField_29<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, T __arg4, int __seq5, global::System.String __arg5, int __seq6, global::MudBlazor.Margin __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
            __builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Min", __arg2);
            __builder.AddComponentParameter(__seq3, "Max", __arg3);
            __builder.AddComponentParameter(__seq4, "Step", __arg4);
            __builder.AddComponentParameter(__seq5, "HelperText", __arg5);
            __builder.AddComponentParameter(__seq6, "Margin", __arg6);
            __builder.AddComponentParameter(__seq7, "Value", __arg7);
            __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
            __builder.CloseComponent();
        }
        public static void CreateMudNumericField_30<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.String __arg5, int __seq6, global::MudBlazor.Margin __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
            __builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Min", __arg2);
            __builder.AddComponentParameter(__seq3, "Step", __arg3);
            __builder.AddComponentParameter(__seq4, "Format", __arg4);
            __builder.AddComponentParameter(__seq5, "HelperText", __arg5);
            __builder.AddComponentParameter(__seq6, "Margin", __arg6);
            __builder.AddComponentParameter(__seq7, "Value", __arg7);
            __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
            __builder.CloseComponent();
        }
        public static void CreateMudNumericField_31<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.String __arg5, int __seq6, global::MudBlazor.Margin __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
            __builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Min", __arg2);
            __builder.AddComponentParameter(__seq3, "Step", __arg3);
            __builder.AddComponentParameter(__seq4, "Format", __arg4);
            __builder.AddComponentParameter(__seq5, "HelperText", __arg5);
            __builder.AddComponentParameter(__seq6, "Margin", __arg6);
            __builder.AddComponentParameter(__seq7, "Value", __arg7);
            __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Select whose options arrive as the ChildContent fragment built from helpers _33 to _35,
        /// with Value and ValueChanged binding the enum directly.
        /// </summary>
        public static void CreateMudSelect_32<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::MudBlazor.Margin __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4, int __seq5, global::Microsoft.AspNetCore.Components.RenderFragment __arg5)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelect<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "Margin", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.AddComponentParameter(__seq5, "ChildContent", __arg5);
            __builder.CloseComponent();
        }
        public static void CreateMudSelectItem_33<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        public static void CreateMudSelectItem_34<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        public static void CreateMudSelectItem_35<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Text field with MaxLength and HelperText; the CBU call passes 22.
        /// </summary>
        public static void CreateMudTextField_36<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Variant __arg1, int __seq2, global::System.Int32 __arg2, int __seq3, global::System.String __arg3, int __seq4, global::MudBlazor.Margin __arg4, int __seq5, T __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg6)
        {
            __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Label", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "MaxLength", __arg2);
            __builder.AddComponentParameter(__seq3, "HelperText", __arg3);
            __builder.AddComponentParameter(__seq4, "Margin", __arg4);
            __builder.AddComponentParameter(__seq5, "Value", __arg5);
            __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
