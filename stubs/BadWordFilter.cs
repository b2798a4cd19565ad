// Stand-in for the Crosstales Bad Word Filter (BWF) asset, which can't be had here: a small
// regex-based filter that really checks bad words (a short built-in list), web addresses, long
// runs of capital letters and runs of punctuation marks.
using System.Text.RegularExpressions;
using Crosstales.BWF.Model;

namespace Crosstales.BWF
{
    public static class BWFManager
    {
        // Whole words only, any case.
        private static readonly Regex badWord = new Regex(
            @"\b(damn|crap|shit|fuck|bitch|bastard|asshole)\b", RegexOptions.IgnoreCase);

        // http(s)://..., www.... or name.tld for common top-level domains.
        private static readonly Regex domain = new Regex(
            @"(https?://|\bwww\.|\b[a-z0-9-]+\.(com|net|org|info|biz|io|co|me|tv|app|dev|xyz|ru|de|uk|us|in)\b)",
            RegexOptions.IgnoreCase);

        // Five or more capital letters in a row.
        private static readonly Regex capitalization = new Regex(@"\p{Lu}{5,}");

        // Three or more punctuation marks in a row, like "!!!" or "?!?".
        private static readonly Regex punctuation = new Regex(@"[!?.,;:]{3,}");

        /// <summary>
        /// True when text fails any check selected by mask; the All flag selects every check.
        /// </summary>
        public static bool Contains(string text, ManagerMask mask)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            bool all = (mask & ManagerMask.All) != 0;
            return ((all || (mask & ManagerMask.BadWord) != 0) && badWord.IsMatch(text))
                || ((all || (mask & ManagerMask.Domain) != 0) && domain.IsMatch(text))
                || ((all || (mask & ManagerMask.Capitalization) != 0) && capitalization.IsMatch(text))
                || ((all || (mask & ManagerMask.Punctuation) != 0) && punctuation.IsMatch(text));
        }
    }
}
