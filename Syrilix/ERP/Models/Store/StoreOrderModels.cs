/*
 * Declares store checkout, order simulation, order, and payment receipt types; only the checkout
 * request has a member, an optional idempotency key.
 */
namespace Syrilix.ERP.Models.Store;

public class StoreCheckoutRequest
{
    public string? IdempotencyKey { get; set; }
}

public class StoreCheckoutResponse
{
}

public class StoreSimulateOrderStepRequest
{
}

public class StoreSimulateOrderStepResponse
{
}

public class StoreOrderSummary
{
}

public class StoreOrderDetail
{
}

public class StoreSubmitPaymentReceiptRequest
{
}
