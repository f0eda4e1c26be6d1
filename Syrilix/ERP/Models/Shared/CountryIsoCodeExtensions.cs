/*
 * Maps each listed CountryIsoCode to its international dial code, a Spanish country name and a
 * flag emoji through three parallel switches, and names a default country. All three switches list
 * the same twelve codes in the same order, and any value not listed falls back to Argentina's
 * data, matching GetDefault. A new code therefore needs a case in all three switches; otherwise it
 * silently shows as Argentina.
 */
namespace Syrilix.ERP.Models.Shared
{
    public static class CountryIsoCodeExtensions
    {
        /// <summary>
        /// Prefijo telefonico E.164 (con "+") del pais.
        /// </summary>
        public static string GetDialCode(this CountryIsoCode code)
        {
            // The twelve listed codes return their own prefix, and any other value returns "+54",
            // so callers never get null or an empty prefix.
            switch (code)
            {
                case CountryIsoCode.AR: return "+54";
                case CountryIsoCode.UY: return "+598";
                case CountryIsoCode.CL: return "+56";
                case CountryIsoCode.BR: return "+55";
                case CountryIsoCode.PY: return "+595";
                case CountryIsoCode.BO: return "+591";
                case CountryIsoCode.PE: return "+51";
                case CountryIsoCode.EC: return "+593";
                case CountryIsoCode.CO: return "+57";
                case CountryIsoCode.VE: return "+58";
                case CountryIsoCode.MX: return "+52";
                case CountryIsoCode.ES: return "+34";
                // The fallback equals the AR case and GetDefault instead of throwing; for example,
                // an unlisted code yields "+54".
                default: return "+54";
            }
        }

        /// <summary>
        /// Returns the country name with Spanish spelling and accents, as in Perú, México and
        /// España; unlisted codes get Argentina.
        /// </summary>
        public static string GetName(this CountryIsoCode code)
        {
            switch (code)
            {
                case CountryIsoCode.AR: return "Argentina";
                case CountryIsoCode.UY: return "Uruguay";
                case CountryIsoCode.CL: return "Chile";
                case CountryIsoCode.BR: return "Brasil";
                case CountryIsoCode.PY: return "Paraguay";
                case CountryIsoCode.BO: return "Bolivia";
                case CountryIsoCode.PE: return "Perú";
                case CountryIsoCode.EC: return "Ecuador";
                case CountryIsoCode.CO: return "Colombia";
                case CountryIsoCode.VE: return "Venezuela";
                case CountryIsoCode.MX: return "México";
                case CountryIsoCode.ES: return "España";
                default: return "Argentina";
            }
        }

        /// <summary>
        /// Each flag is a pair of regional indicator characters, so every returned string has a
        /// Length of four UTF-16 code units; unlisted codes get the Argentine flag.
        /// </summary>
        public static string GetFlagEmoji(this CountryIsoCode code)
        {
            switch (code)
            {
                case CountryIsoCode.AR: return "🇦🇷";
                case CountryIsoCode.UY: return "🇺🇾";
                case CountryIsoCode.CL: return "🇨🇱";
                case CountryIsoCode.BR: return "🇧🇷";
                case CountryIsoCode.PY: return "🇵🇾";
                case CountryIsoCode.BO: return "🇧🇴";
                case CountryIsoCode.PE: return "🇵🇪";
                case CountryIsoCode.EC: return "🇪🇨";
                case CountryIsoCode.CO: return "🇨🇴";
                case CountryIsoCode.VE: return "🇻🇪";
                case CountryIsoCode.MX: return "🇲🇽";
                case CountryIsoCode.ES: return "🇪🇸";
                default: return "🇦🇷";
            }
        }

        /// <summary>
        /// Pais por defecto (AR).
        /// </summary>
        public static CountryIsoCode GetDefault() => CountryIsoCode.AR;
    }
}
