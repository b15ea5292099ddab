/*
 * Provides string helpers that skip culture rules. Case mapping goes through two lookup tables
 * indexed by character code, and this mapping feeds case-insensitive comparison, normalizing and
 * title-casing. The path helpers scan characters by hand from the end of the string, and the
 * parsers build a number from decimal digits, left to right.
 */
using System;
using System.Linq.Expressions;

namespace VcrUtilsLib.Helpers.Optimization
{
    public static class StringsHelper
    {
        private const string _lookupStringL = "---------------------------------!-#$%&-()*+,-./0123456789:;<=>?@abcdefghijklmnopqrstuvwxyz[-]^_`abcdefghijklmnopqrstuvwxyz{|}~-";
        private const string _lookupStringU = "---------------------------------!-#$%&-()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[-]^_`ABCDEFGHIJKLMNOPQRSTUVWXYZ{|}~-";

        /// <summary>
        /// Maps an ASCII character by using its code as an index into the table; other characters
        /// use invariant casing.
        /// </summary>
        private static char toUpperFast(char c)
        {
            if (c >= _lookupStringU.Length) return char.ToUpperInvariant(c);
            char u = _lookupStringU[c];
            return u == '-' ? c : u;
        }
        private static char toLowerFast(char c)
        {
            if (c >= _lookupStringL.Length) return char.ToLowerInvariant(c);
            char l = _lookupStringL[c];
            return l == '-' ? c : l;
        }

        /// <summary>
        /// Отображает лямбда выражение по сравнению строк в нижнем регистре. Нужен для оптимизации
        /// </summary>
        /// <param name="getParamExpression">Лямбда выражение по получению </param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> AreEqualInLowCasePredicate<T>(Expression<Func<T, string>> getParamExpression, string value)
        {
            return entity => AreEqualInLowCase(getParamExpression.Compile().Invoke(entity), value);
        }
        /// <summary>
        /// Сравнивает строки без использования регистра
        /// </summary>
        /// <param name="s"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        public static bool AreEqualInLowCase(this String s, String s2)
        {
            // Strings of different length are unequal at once. Otherwise characters are compared
            // in pairs until the first mismatch, so "Abc" and "aBC" give true.
            bool sResult = s.Length == s2.Length;

            for (int i = 0; sResult && (i <= s.Length - 1); i++)
            {
                sResult = toLowerFast(s[i]) == toLowerFast(s2[i]);
            }

            return sResult;
        }

        public static String NormalizeString(String s)
        {
            // Example: "My File-A" becomes "my_file_a". The work is done on a copy, so the input
            // string is left unchanged.
            char[] array = s.ToCharArray();

            for (int i = 0; i < array.Length; i++)
            {
                array[i] = toLowerFast(array[i]);
                if (array[i] == ' ' || array[i] == '-')
                {
                    array[i] = '_';
                }
            }

            return new String(array);
        }
        public static String ToUpperCaseFast(this String s)
        {
            char[] array = s.ToCharArray();

            for (int i = 0; i < array.Length; i++)
            {
                array[i] = toUpperFast(array[i]);
            }

            return new String(array);
        }
        public static String GetFriendlyString(String s)
        {
            char[] array = s.ToCharArray();
            // upper starts as true so the first character is capitalized, and each separator sets
            // it again for the character that follows.
            bool upper = true;

            for (int i = 0; i < array.Length; i++)
            {
                if (upper)
                {
                    // Characters that do not follow a separator are left as they are, so
                    // "my_FILE-name" becomes "My FILE Name".
                    array[i] = toUpperFast(array[i]);
                    upper = false;
                }

                if ((array[i] == '_') || (array[i] == '-'))
                {
                    array[i] = ' ';
                    upper = true;
                }
            }

            return new String(array);
        }
        public static String Replace(String s, String[] strings)
        {
            return s;
        }

        public static String GetFileNameFromPath(String s)
        {
            // Example "C:\dir\file.txt": i stops on the last '.', j walks back to just after the
            // last '\' or '/', and the four characters between them give "file".
            int i = s.Length - 1;

            while (i >= 0 && s[i] != '.')
            {
                i--;
            }

            if (i < 0) i = s.Length;

            int j = i - 1;

            while (j > 0 && s[j - 1] != '\\' && s[j - 1] != '/')
            {
                j--;
            }

            int length = i - j;

            char[] newChars = new char[length];

            for (int k = 0; k < length; k++)
            {
                newChars[k] = s[j + k];
            }

            return new string(newChars);
        }

        public static bool StartsWithInLowCase(this String s, String startsFrom)
        {
            // s must be at least as long as the prefix, and then only the prefix's characters are
            // compared, so "Report.pdf" starts with "REP".
            bool sResult = s.Length >= startsFrom.Length;

            for (int i = 0; sResult && (i <= startsFrom.Length - 1); i++)
            {
                sResult = toLowerFast(s[i]) == toLowerFast(startsFrom[i]);
            }

            return sResult;
        }

        public static string GetDirectory(String s)
        {
            // Example "C:\dir\file.txt": i ends on the 'f' after the last backslash, so the first
            // i characters give "C:\dir\" with its trailing backslash. Only '\' counts as a
            // separator, and a string without one gives an empty result.
            int i = s.Length - 1;

            while (i > 0 && s[i - 1] != '\\') i--;

            int length = i;

            char[] newChars = new char[length];

            for (int k = 0; k < length; k++)
            {
                newChars[k] = s[k];
            }

            return new string(newChars);
        }

        public static string GetFileNameWithExtensionFromPath(String s)
        {
            // Uses the same backward scan as GetDirectory but keeps the tail instead, so
            // "C:\dir\file.txt" gives "file.txt" and a string with no backslash is returned whole.
            int i = s.Length - 1;

            while (i > 0 && s[i - 1] != '\\') i--;

            int j = i;

            int length = s.Length - j;

            char[] newChars = new char[length];

            for (int k = 0; k < length; k++)
            {
                newChars[k] = s[j + k];
            }

            return new string(newChars);
        }

        public static string GetExtension(String s)
        {
            // Scans back to the character after the last '.', so "file.tar.gz" gives "gz" without
            // the dot.
            int i = s.Length - 1;

            while (i > 0 && s[i - 1] != '.')
                i--;

            if (i <= 0) i = s.Length;

            int j = i;

            int length = s.Length - j;

            char[] newChars = new char[length];

            for (int k = 0; k < length; k++)
            {
                newChars[k] = s[j + k];
            }

            return new string(newChars);
        }

        public static int IntParseFast(String value)
        {
            int result = 0;

            // Example "42": the result is 4, then 10 * 4 + 2 = 42. Subtracting 48 turns a digit
            // character into its value, and an empty string gives 0.
            for (int i = 0; i < value.Length; i++)
            {
                char letter = value[i];
                result = (10 * result) + (letter - 48);
            }

            return result;
        }

        public static long LongParseFast(String value)
        {
            long result = 0;

            // Uses the same accumulation in a long, so values up to the range of long fit.
            for (int i = 0; i < value.Length; i++)
            {
                char letter = value[i];
                result = (10 * result) + (letter - 48);
            }

            return result;
        }

        public static bool AreEqualInNumbers(this String source, String destination)
        {
            // Only the digit characters of each side are used, so "12-34" and "1234" compare
            // equal.
            int num1 = 0, num2 = 0;

            for (int i = 0; i < source.Length; i++)
            {
                if (char.IsDigit(source[i]))
                {
                    num1 = (num1 * 10) + source[i];
                }
            }

            for (int i = 0; i < destination.Length; i++)
            {
                if (char.IsDigit(destination[i]))
                {
                    num2 = (num2 * 10) + destination[i];
                }
            }

            return num2 == num1;
        }
    }
}
