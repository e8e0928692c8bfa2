/*
 * Turns a string into a repeatable pseudo-random color. Characters are summed by numeric value,
 * and the sines of that sum plus one, two and three are cut down to trailing digits and read as
 * fractions for red, green and blue. Each string's color is memoized.
 */
using System.Collections.Generic;
using System.Linq;
using static System.Math;
using System.Threading;
using UnityEngine;


namespace Belmera.Utils
{
    public static class ColorHash
    {
        private static readonly Dictionary<string, Color> ColorsHashDictionary = new Dictionary<string, Color>();
        
        public static Color GetHashColor(string inputString)
        {
            if (ColorsHashDictionary.ContainsKey(inputString))
                return ColorsHashDictionary[inputString];

            // char.GetNumericValue gives -1 for non-numeric characters, so "a1" sums to 0 and "12"
            // to 3.
            var digitSum = inputString.Select((t, i) => char.GetNumericValue(inputString, i)).Sum();

            // The separator comes from the current culture so that float.Parse, also
            // culture-bound, reads the built string back.
            var decSep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var r = float.Parse("0" + decSep + Sin(digitSum + 1).ToString().PadLeft(7, '0').Substring(6));
            var g = float.Parse("0" + decSep + Sin(digitSum + 2).ToString().PadLeft(7, '0').Substring(6));
            var b = float.Parse("0" + decSep + Sin(digitSum + 3).ToString().PadLeft(7, '0').Substring(6));
            
            ColorsHashDictionary.Add(inputString,new Color(r, g, b));

            return ColorsHashDictionary[inputString];
        }
    }
}
