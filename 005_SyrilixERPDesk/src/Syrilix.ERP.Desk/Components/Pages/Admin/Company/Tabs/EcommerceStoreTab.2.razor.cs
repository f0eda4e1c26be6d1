using System.Collections.Generic;
using Syrilix.ERP.Models.Store;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs;

public partial class EcommerceStoreTab : ComponentBase
{
	private List<LookupItemDTO> _warehouses = [];
	private List<StoreBannerItem> _banners = [];
	private SaveStoreBannerRequest _editingBanner = new();
	private List<StoreShippingZoneItem> _shippingZones = [];
	private StoreShippingZoneItem _editingZone = new();
	private string _testDestinationZip = "1425";
}
