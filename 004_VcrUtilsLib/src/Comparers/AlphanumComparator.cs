/*
 * Orders strings so that runs of digits compare by numeric value and other runs compare as text.
 * Both strings are cut into chunks of consecutive digits or non-digits, and chunks at the same
 * position are compared in turn; the first difference decides. For example, "x9b" sorts before
 * "x10": the chunks "x" tie, and then 9 is less than 10.
 */
using System;
using System.Collections.Generic;

namespace VcrUtilsLib.Comparers
{
    public class AlphanumComparator : IComparer<string>
    {
        public static AlphanumComparator Instance = new AlphanumComparator();

        /// <summary>
        /// Int32.MaxValue has 10 digits, so this is 9 and a digit chunk holds at most 999999999,
        /// which keeps Int32.Parse from overflowing. Longer runs, of digits or of text, are split
        /// into several chunks.
        /// </summary>
        private int maxIntLength = Int32.MaxValue.ToString().Length-1;

        public int Compare(string x, string y)
        {
            var s1 = x;
            // null sorts before any string, and two nulls are equal.
            if (s1 == null)
            {
                return y == null ? 0 : -1;
            }
            var s2 = y;
            if (s2 == null)
            {
                return 1;
            }

            var len1 = s1.Length;
            var len2 = s2.Length;
            var marker1 = 0;
            var marker2 = 0;

            // Walk through two the strings with two markers.
            while (marker1 < len1 && marker2 < len2)
            {
                var ch1 = s1[marker1];
                var ch2 = s2[marker2];

                // Some buffers we can build up characters in for each chunk.
                var space1 = new char[len1];
                var loc1 = 0;
                var space2 = new char[len2];
                var loc2 = 0;

                // Walk through all following characters that are digits or
                // characters in BOTH strings starting at the appropriate marker.
                // Collect char arrays.
                do
                {
                    space1[loc1++] = ch1;
                    marker1++;

                    if (marker1 >= len1)
                    {
                        break;
                    }
                    ch1 = s1[marker1];
                }
                while (Char.IsDigit(ch1) == Char.IsDigit(space1[0]) && loc1<maxIntLength);

                do
                {
                    space2[loc2++] = ch2;                    
                    marker2++;

                    if (marker2 >= len2)
                    {
                        break;
                    }
                    ch2 = s2[marker2];
                }
                while (Char.IsDigit(ch2) == Char.IsDigit(space2[0]) && loc2 < maxIntLength);

                // Convert the collected arrays to strings.
                var str1 = new String(space1);
                var str2 = new String(space2);

                int result;

                // The numeric comparison applies only when both chunks are digits. A digit chunk
                // against a text chunk goes to String.Compare, which is culture-sensitive.
                if (Char.IsDigit(space1[0]) && Char.IsDigit(space2[0]))
                {
                    int thisNumericChunk = Int32.Parse(str1);
                    int thatNumericChunk = Int32.Parse(str2);

                    result = thisNumericChunk.CompareTo(thatNumericChunk);
                }
                else
                {
                    result = String.Compare(str1, str2);
                }

                if (result != 0)
                {
                    return result;
                }
            }

            // All compared chunks tied until one string ran out, so the difference in lengths puts
            // the shorter string first.
            return len1 - len2;
        }
    }

}
