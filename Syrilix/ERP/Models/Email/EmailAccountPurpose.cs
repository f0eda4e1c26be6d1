/*
 * Email account purposes as string constants, each value matching its field name.
 */
namespace Syrilix.ERP.Models.Email
{
    public static class EmailAccountPurpose
    {
        public const string All = "All";
        public const string Auth = "Auth";
        public const string Orders = "Orders";
    }
}
