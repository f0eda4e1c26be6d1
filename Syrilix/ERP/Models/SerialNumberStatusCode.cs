/*
 * Five serial number states stored as strings: Available, Sold, Reserved, Damaged and Returned.
 */
namespace Syrilix.ERP.Models
{
    public static class SerialNumberStatusCode
    {
        public const string Available = "Available";
        public const string Sold = "Sold";
        public const string Reserved = "Reserved";
        public const string Damaged = "Damaged";
        public const string Returned = "Returned";
    }
}
