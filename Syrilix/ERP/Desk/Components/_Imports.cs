/*
 * Pairs a set of namespace imports, including MudBlazor and JS interop, with an Execute method
 * whose body is empty and does nothing.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using MudBlazor;
namespace Syrilix.ERP.Desk.Components;

public class _Imports
{
	protected void Execute()
	{
	}
}
