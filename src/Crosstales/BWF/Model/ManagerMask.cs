/*
 * Bit flags selecting which filter checks to apply; values can be OR-combined, with None as zero.
 */
using System;

namespace Crosstales.BWF.Model
{
    /// <summary>BadWordFilter word mask.</summary>
    [Flags]
    public enum ManagerMask
    {
        None = 0,
        All = 1,
        BadWord = 2,
        Domain = 4,
        Capitalization = 8,
        Punctuation = 16
    }
}
