/*
 * Converts raw values back into typed values. The second argument only selects the overload by its
 * type, and its value is ignored. Every conversion failure is caught and turned into null instead
 * of an exception.
 */
using System;
using VcrUtilsLib.Configs;
using VcrUtilsLib.Helpers;

namespace VcrUtilsLib.Helpers.Reflection
{
    public class MigrationReflectionTypesImporter
    {
        public static MigrationReflectionTypesImporter Instance;

        private MigrationReflectionTypesImporter()
        {
        }

        static MigrationReflectionTypesImporter()
        {
            Instance = new MigrationReflectionTypesImporter();
        }

        public object SetValue(object val, int i)
        {
            try
            {
                // Convert rounds fractions to even, so 2.5 gives 2 and 3.7 gives 4. A null value
                // gives 0, while "abc" throws and yields null.
                return Convert.ToInt32(val);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object SetValue(object val, string s)
        {
            try
            {
                // A null val throws here, so this overload returns null for it.
                return val.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object SetValue(object val, long l)
        {
            try
            {
                return Convert.ToInt64(val);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object SetValue(object val, DateTime dt)
        {
            try
            {
                // The text must match DateTimeConfig's serializing format exactly, or the parse
                // fails and null is returned.
                dt = DateTime.ParseExact(val.ToString(), DateTimeConfig.DateTimeSerializingFormat, DateTimeConfig.DateTimeCultureInfo);

                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The default parameter makes a one-argument SetValue(val) call pick this overload.
        /// </summary>
        public object SetValue(object val, bool b = true)
        {
            try
            {
                return Convert.ToBoolean(val);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object SetValue(object val, DBNull dbNull)
        {
            return null;
        }
    }
}
