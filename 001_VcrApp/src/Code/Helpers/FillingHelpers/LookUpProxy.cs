/*
 * Defines a value-type ILookUp entry that is used in two ways. GetProxyPredicate copies any
 * ILookUp into a plain proxy through getProxy. The static Default properties build placeholder
 * entries with a localized caption. Each placeholder is built fresh on every read, with id -1 and
 * master_id 0. ToString returns the name, so a proxy shown in a list displays as its caption.
 */
namespace VcrApp.Code.Helpers.FillingHelpers
{
    using System;
    using System.Linq.Expressions;
    using Entities.ServiceEntities;
    using global::VcrApp.Entities.ServiceEntities;
    using global::VcrLocalization.Localization;

    public struct LookUpProxy : ILookUp
    {
        public long id { get; set; }
        public long master_id { get; set; }
        public string lookup_name { get; set; }

        /// <summary>
        /// Neither getProxy nor the default properties set count, so it stays 0 on those instances.
        /// </summary>
        public int count { get; set; }

        #region Predicates

        /// <summary>
        /// Wraps getProxy in an expression tree so callers can pass it to Select or compile it.
        /// Each call builds a new tree.
        /// </summary>
        public static Expression<Func<ILookUp, LookUpProxy>> GetProxyPredicate()
        {
            return entity => getProxy(entity);
        }

        #endregion Predicates

        #region Default proxy instances

        /// <summary>
        /// Calls Translate again on every read, so the caption follows the localization in effect
        /// at that moment. DefaultVehicleState, DefaultMake, DefaultModel and DefaultTrim below
        /// follow the same pattern, each with its own localization key.
        /// </summary>
        public static LookUpProxy DefaultMotorizedTypeProxy
        {
            get
            {
                return new LookUpProxy
                           {
                               id = -1,
                               lookup_name =
                                   LocalizationController.Translate(
                                       LocalizedContentConfig.InventoryVehicleTypeComboBox),
                               master_id = 0
                           };
            }
        }

        public static LookUpProxy DefaultVehicleState
        {
            get
            {
                return new LookUpProxy
                           {
                               id = -1,
                               lookup_name =
                                   LocalizationController.Translate(LocalizedContentConfig.InventoryTitleComboBox),
                               master_id = 0
                           };
            }
        }

        public static LookUpProxy DefaultMake
        {
            get
            {
                return new LookUpProxy
                           {
                               id = -1,
                               lookup_name =
                                   LocalizationController.Translate(LocalizedContentConfig.InventoryMakeComboBox),
                               master_id = 0
                           };
            }
        }

        public static LookUpProxy DefaultModel
        {
            get
            {
                return new LookUpProxy
                           {
                               id = -1,
                               lookup_name =
                                   LocalizationController.Translate(LocalizedContentConfig.InventoryModelComboBox),
                               master_id = 0
                           };
            }
        }

        public static LookUpProxy DefaultTrim
        {
            get
            {
                return new LookUpProxy
                           {
                               id = -1,
                               lookup_name =
                                   LocalizationController.Translate(LocalizedContentConfig.InventoryTrimComboBox),
                               master_id = 0
                           };
            }
        }

        #endregion Default proxy instances

        /// <summary>
        /// Returns lookup_name, which is null on a default-constructed struct.
        /// </summary>
        public override string ToString()
        {
            return lookup_name;
        }

        #region Private functions

        /// <summary>
        /// Copies id, name and master id but not count. A null lookUp throws
        /// NullReferenceException.
        /// </summary>
        private static LookUpProxy getProxy(ILookUp lookUp)
        {
            return new LookUpProxy {id = lookUp.id, lookup_name = lookUp.lookup_name, master_id = lookUp.master_id};
        }

        #endregion Private functions
    }
}
