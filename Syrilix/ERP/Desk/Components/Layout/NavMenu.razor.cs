/*
 * Builds the side menu from a fixed table of groups and links. It hides every link whose href is
 * not exactly the route template of a component in this assembly. The route set is computed once
 * by reflection when the type is first used. VisibleGroups filters each group against that set on
 * every read and drops groups left with no links. Matching ignores case but is otherwise exact, so
 * a link is shown only when a page declares that same template.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Layout;

/// <summary>
/// Menú lateral: un enlace a cada pantalla con ruta propia. Se muestran solo las rutas que el ensamblado contiene.
/// </summary>
public partial class NavMenu : ComponentBase
{
    /// <summary>
    /// Href must equal a parameterless route template for the link to show.
    /// </summary>
    private sealed record NavLinkItem(string Href, string Title);

    /// <summary>
    /// A record, so VisibleGroups can make filtered copies with a with-expression and leave Groups
    /// unchanged.
    /// </summary>
    private sealed record NavGroupItem(string Title, string Icon, NavLinkItem[] Links);

    /// <summary>
    /// The order here is the display order of groups and links; entries with no matching page are
    /// hidden without any notice.
    /// </summary>
    private static readonly NavGroupItem[] Groups =
    [
        new("Ventas", Icons.Material.Filled.PointOfSale,
        [
            new("/pos", "Punto de venta"),
            new("/finance", "Caja"),
            new("/admin/clients", "Clientes"),
            new("/budgets", "Presupuestos"),
            new("/creditnotes", "Notas de crédito"),
            new("/reprint", "Reimpresión de comprobantes"),
        ]),
        new("Compras", Icons.Material.Filled.ShoppingCart,
        [
            new("/admin/providers", "Proveedores"),
            new("/purchases", "Compras"),
        ]),
        new("Catálogo", Icons.Material.Filled.Category,
        [
            new("/admin/products", "Productos"),
            new("/admin/marks", "Marcas"),
            new("/admin/price-lists", "Listas de precios"),
            new("/admin/promotions", "Promociones"),
            new("/admin/products/bulk-price-update", "Actualización de precios"),
        ]),
        new("Inventario", Icons.Material.Filled.Inventory2,
        [
            new("/stock", "Stock"),
            new("/warehouses", "Depósitos"),
            new("/admin/stock-log", "Auditoría de stock"),
            new("/warehouse-transfers", "Transferencias"),
            new("/physical-inventories", "Inventarios físicos"),
            new("/stock/batches", "Lotes"),
            new("/stock/serials", "Números de serie"),
            new("/product-expirations", "Vencimientos"),
        ]),
        new("Producción", Icons.Material.Filled.PrecisionManufacturing,
        [
            new("/production/orders", "Órdenes de producción"),
            new("/manufacturing/orders", "Órdenes de fabricación"),
            new("/production/pastry-orders", "Encargos de pastelería"),
            new("/production/formulas", "Fórmulas"),
            new("/production/formulas-legacy", "Fórmulas (anterior)"),
            new("/manufacturing/boms", "Listas de materiales"),
            new("/manufacturing/routings", "Rutas de fabricación"),
        ]),
        new("Reportes", Icons.Material.Filled.Assessment,
        [
            new("/analytics", "Tablero de tendencias"),
            new("/analytics/aging-report", "Antigüedad de saldos"),
            new("/reports/budget", "Reporte de presupuestos"),
            new("/reports/price-history", "Historial de precios"),
            new("/reports/scheduled-config", "Reportes programados"),
        ]),
        new("Administración", Icons.Material.Filled.Business,
        [
            new("/admin/companies", "Empresas"),
            new("/companies", "Empresas del inquilino"),
            new("/admin/cities", "Ciudades"),
            new("/admin/states", "Provincias"),
            new("/admin/units", "Unidades"),
            new("/admin/ivas", "Alícuotas de IVA"),
            new("/admin/point-of-sale", "Puntos de venta"),
            new("/admin/doctypes", "Tipos de comprobante"),
            new("/admin/email", "Enviar correo"),
            new("/admin/import", "Importación de datos"),
        ]),
        new("Sistema", Icons.Material.Filled.Settings,
        [
            new("/Syrilix-copilot", "Copiloto Syrilix"),
            new("/audit", "Auditoría"),
            new("/logs", "Logs del sistema"),
            new("/backup", "Copias de seguridad"),
            new("/system/cloud-storage", "Almacenamiento en la nube"),
            new("/system/license", "Licencia"),
            new("/security/users", "Usuarios"),
            new("/security/roles", "Roles"),
        ]),
    ];

    /// <summary>Las rutas sin parámetros de las páginas que el ensamblado contiene.</summary>
    private static readonly HashSet<string> RoutesInAssembly = LoadableTypes(typeof(NavMenu).Assembly)
        .Where(t => typeof(IComponent).IsAssignableFrom(t))
        .SelectMany(t => t.GetCustomAttributes<RouteAttribute>())
        .Select(r => r.Template)
        .ToHashSet(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Returns every type, or only the types that did load when some failed, so one broken type
    /// does not empty the menu.
    /// </summary>
    private static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            // Types holds null for each type that failed to load, and OfType drops those nulls.
            return ex.Types.OfType<Type>();
        }
    }

    /// <summary>
    /// Recomputed on each access. A group whose links match only "/stock" yields one group with one
    /// link, and a group with no matches is left out. Templates with parameters, such as "/x/{id}",
    /// never equal an href.
    /// </summary>
    private static IEnumerable<NavGroupItem> VisibleGroups => Groups
        .Select(g => g with { Links = g.Links.Where(l => RoutesInAssembly.Contains(l.Href)).ToArray() })
        .Where(g => g.Links.Length > 0);
}
