using System.Collections.Generic;
using VcrUtilsLib;

namespace VcrApp.Code.Configs
{
    /// <summary>
    /// Владеет предпочтительными дефолтными значениями верхней части кузова транспортных средств
    /// </summary>
    public class BodyToTopRelationships
    {

        /// <summary>
        /// Мэпа предопределений
        /// </summary>
        private static Dictionary<long, string> Relations { get; set; }

        static BodyToTopRelationships()
        {
            Relations = new Dictionary<long, string>();
            Relations.Add(1, "convertible");
        }

        /// <summary>
        /// Метод отдающий дефолт для переданого идентификатора кузова
        /// </summary>
        /// <param name="bodyId"></param>
        /// <returns></returns>
        public static string GetDefaultValue(long bodyId)
        {
            if (Relations.ContainsKey(bodyId))
            {
                return Relations[bodyId];
            }
            
            return Constants.NotSpecifiedString;
        }
    }
}
