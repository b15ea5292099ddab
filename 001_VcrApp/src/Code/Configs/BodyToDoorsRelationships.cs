using System.Collections.Generic;
using VcrUtilsLib;

namespace VcrApp.Code.Configs
{
    /// <summary>
    /// Владеет предпочтительными дефолтными значениями количества дверей для кузовов транспортных средств
    /// </summary>
    class BodyToDoorsRelationships
    {

        /// <summary>
        /// Мэпа предопределений
        /// </summary>
        private static Dictionary<long, long> Relations { get; set; }

        static BodyToDoorsRelationships()
        {
            Relations = new Dictionary<long,long>();
            Relations.Add(1, 1);
            Relations.Add(2, 1);
            Relations.Add(6, 1);
            Relations.Add(9, 1);
            Relations.Add(4, 2);
            Relations.Add(5, 2);
            Relations.Add(7, 2);
            Relations.Add(10, 2);
            Relations.Add(11, 2);
            Relations.Add(30, 2);
            Relations.Add(3, 4);
            Relations.Add(8, 4);
            Relations.Add(31, 4);
        }

        /// <summary>
        /// Метод отдающий дефолт для переданого идентификатора кузова
        /// </summary>
        /// <param name="bodyId"></param>
        /// <returns></returns>
        public static long GetDefaultValue(long bodyId)
        {
            if (Relations.ContainsKey(bodyId))
            {
                return Relations[bodyId];
            }
            
            return 0;
        }
    }
}
