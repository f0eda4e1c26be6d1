/*
 * Email provider names as string constants, each value spelled like its field name.
 */
namespace Syrilix.ERP.Models.Email
{
    public static class EmailAccountProvider
    {
        public const string Smtp = "Smtp";
        public const string Gmail = "Gmail";
        public const string Resend = "Resend";
    }
}
