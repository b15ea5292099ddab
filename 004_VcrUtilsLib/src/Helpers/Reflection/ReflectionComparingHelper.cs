/*
 * Compares two values after converting both to the type that the third argument's static type
 * selects. That argument's value is unused, and any conversion failure yields false.
 */
using System;
using VcrUtilsLib.Configs;
using VcrUtilsLib.Helpers;

namespace VcrUtilsLib.Helpers.Reflection
{
    public class ReflectionComparingHelper
    {
        public static ReflectionComparingHelper Instance = new ReflectionComparingHelper();

        private ReflectionComparingHelper()
        {
        }

        public bool Compare(object val1, object val2, int i)
        {
            try
            {
                // Example: "5" and 5L both convert to 5, so they compare equal. Two nulls both
                // convert to 0 and are also equal.
                var result = Convert.ToInt32(val1) == Convert.ToInt32(val2);

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Compare(object val1, object val2, long l)
        {
            try
            {
                var result = Convert.ToInt64(val1) == Convert.ToInt64(val2);

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Compare(object val1, object val2, bool b)
        {
            try
            {
                var result = Convert.ToBoolean(val1) == Convert.ToBoolean(val2);

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Compare(object val1, object val2, string s)
        {
            try
            {
                // Compares the text forms, so 5 and "5" are equal. A null on either side throws
                // and gives false.
                var result = val1.ToString() == val2.ToString();

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Compare(object val1, object val2, object o)
        {
            try
            {
                // Compares values, so two separately boxed equal values are equal.
                var result = Equals(val1, val2);

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
