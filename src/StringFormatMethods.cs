/*
 * Formats numbers for display, as integers with thousands separators or as a seconds count shown
 * as minutes:seconds.
 */
using UnityEngine;

public static class StringFormatMethods
{
    /// <summary>
    /// Takes three digits at a time from the right and pads inner groups to three digits: 1005
    /// yields 5 as "005", then 1, giving "1,005". Zero and negative numbers give "0".
    /// </summary>
    public static string CommaFormatted(long number)
    {
        string formattedNumber = number > 0 ? string.Empty : "0";

        while (number > 0)
        {
            long remained = number % 1000;
            number /= 1000;
            if (number > 0)
            {

                string tempString = string.Empty;

                if (remained >= 100)
                {
                    tempString = string.Empty + remained;
                }
                else if (remained >= 10)
                {
                    tempString = "0" + remained;
                }
                else if (remained >= 0)
                {
                    tempString = "00" + remained;
                }

                formattedNumber = "," + tempString + formattedNumber;
            }
            else
            {
                formattedNumber = remained + formattedNumber;
            }

        }


        return formattedNumber;
    }

    public static string CommaFormatted(this int number)
    {
        return CommaFormatted((long)number);
    }

    public static string GetFormattedStringOfGivenSeconds(int seconds)
    {
        // Minutes are not capped at 59: 125 gives "02:05", 3725 gives "62:05".
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

}
