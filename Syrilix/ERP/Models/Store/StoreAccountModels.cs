/*
 * Declares the store's customer account types for two-factor verification and setup, profile,
 * password and address operations; none of them has members.
 */
namespace Syrilix.ERP.Models.Store;

public class StoreVerifyTwoFactorRequest
{
}

public class StoreResendTwoFactorRequest
{
}

public class StoreTwoFactorSetupResponse
{
}

public class StoreConfigureTwoFactorRequest
{
}

public class StoreUpdateProfileRequest
{
}

public class StoreChangePasswordRequest
{
}

public class StoreCustomerAddress
{
}

public class SaveCustomerAddressRequest
{
}
