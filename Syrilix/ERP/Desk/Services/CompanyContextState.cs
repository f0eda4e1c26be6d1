using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Desk.Services
{
    /// <summary>
    /// Mantiene en memoria el estado de la empresa seleccionada por el usuario en la sesión de tenant.
    /// Permite que el contexto de empresa sobreviva a las navegaciones internas sin perderse.
    /// </summary>
    public class CompanyContextState
    {
        /// <summary>
        /// Identificador de la empresa actualmente seleccionada o null para "Todas las Empresas".
        /// </summary>
        public Guid? SelectedCompanyId { get; private set; }

        /// <summary>
        /// Nombre de la empresa seleccionada actualmente o descripción del contexto consolidado.
        /// </summary>
        public string SelectedCompanyName { get; private set; } = "Todas las Empresas (Consolidado)";

        /// <summary>
        /// Empresas disponibles en el tenant actual para la selección.
        /// </summary>
        public List<GetCompanyResponse> AvailableCompanies { get; private set; } = new();

        /// <summary>
        /// Indica si las empresas han sido cargadas desde el servidor.
        /// </summary>
        public bool IsLoaded { get; private set; } = false;

        /// <summary>
        /// Evento invocado cuando el estado del contexto cambia.
        /// </summary>
        public event Action? OnChange;

        /// <summary>
        /// Establece la empresa seleccionada y notifica el cambio de estado.
        /// </summary>
        /// <param name="companyId">Id de la empresa o null para consolidado.</param>
        /// <param name="companyName">Nombre de la empresa.</param>
        public void SetSelectedCompany(Guid? companyId, string? companyName = null)
        {
            SelectedCompanyId = companyId;

            if (companyId == null)
            {
                SelectedCompanyName = "Todas las Empresas (Consolidado)";
            }
            else if (!string.IsNullOrEmpty(companyName))
            {
                SelectedCompanyName = companyName;
            }
            else
            {
                // Reached only with a non-null id and no name. If the catalog isn't loaded yet or
                // lacks the id, the generic label is kept, and a later InitializeAsync does not
                // refresh it.
                var match = AvailableCompanies.FirstOrDefault(c => c.CompanyId == companyId);
                SelectedCompanyName = match?.Name ?? "Empresa Seleccionada";
            }

            // Fires on every call, even when the id and name are unchanged.
            NotifyStateChanged();
        }

        /// <summary>
        /// Carga de forma asíncrona el catálogo de empresas del tenant.
        /// </summary>
        public async Task InitializeAsync(ICompanyService companyService, CancellationToken ct = default)
        {
            // Any exception, including cancellation through ct, is swallowed. IsLoaded then stays
            // false unless it was already set.
            try
            {
                // Only one page of at most 100 companies is requested, so companies beyond it
                // never reach AvailableCompanies.
                var response = await companyService.SearchCompaniesAsync(new SearchCompanyRequest { PageSize = 100 }, ct);
                // On a failed status or null data nothing changes. IsLoaded stays false and no
                // notification is raised.
                if (response.Status && response.Data != null)
                {
                    var items = response.Data.Items;
                    var companies = new List<GetCompanyResponse>();
                    foreach (var item in items)
                    {
                        // Items with an empty Guid are dropped and cannot be selected.
                        if (item.CompanyId != Guid.Empty)
                        {
                            companies.Add(new GetCompanyResponse
                            {
                                CompanyId = item.CompanyId,
                                Name = item.Name,
                                CUIT = item.CUIT,
                                Active = item.Active
                            });
                        }
                    }
                    
                    // Inactive companies are listed only when none is active. For example, 3
                    // companies with 1 active give a list of 1, while 2 inactive ones give both.
                    AvailableCompanies = companies.Any(c => c.Active) 
                        ? companies.Where(c => c.Active).ToList() 
                        : companies;
                        
                    IsLoaded = true;
                    NotifyStateChanged();
                }
            }
            catch { }
        }

        private void NotifyStateChanged() => OnChange?.Invoke();
    }
}
