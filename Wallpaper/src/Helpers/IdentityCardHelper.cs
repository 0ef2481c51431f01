using System;
using System.Globalization;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// Checks of a mainland China resident ID card number (15 or 18 characters).
    /// </summary>
    public static class IdentityCardHelper
    {
        static readonly int[] s_weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        const string CheckCodes = "10X98765432";

        /// <summary>
        /// A real birth date, and for 18 characters the right check character.
        /// </summary>
        public static bool CheckIDCard(string id)
        {
            if (BirthDate(id) == null) return false;
            if (id.Length == 15) return true;
            var sum = 0;
            for (var i = 0; i < 17; i++)
            {
                if (!char.IsDigit(id[i])) return false;
                sum += (id[i] - '0') * s_weights[i];
            }
            return char.ToUpperInvariant(id[17]) == CheckCodes[sum % 11];
        }

        /// <summary>
        /// The holder has not yet turned 26.
        /// </summary>
        public static bool CheckLessThan26(string id)
        {
            var birth = BirthDate(id);
            return birth != null && birth.Value.AddYears(26) > DateTime.Today;
        }

        static DateTime? BirthDate(string id)
        {
            var text = id?.Length == 18 ? id.Substring(6, 8) : id?.Length == 15 ? "19" + id.Substring(6, 6) : null;
            return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) && date <= DateTime.Today ? date : (DateTime?)null;
        }
    }
}
