/*
 * Declares store catalog types for logos, filtering, products, autocomplete and coupon validation,
 * all without members.
 */
namespace Syrilix.ERP.Models.Store;

public class StoreLogoItem
{
}

public class StoreCatalogFilterRequest
{
}

public class StoreProductItem
{
}

public class StoreProductDetail
{
}

public class StoreSearchAutocompleteItem
{
}

public class StoreValidateCouponRequest
{
}

public class StoreValidateCouponResponse
{
}
