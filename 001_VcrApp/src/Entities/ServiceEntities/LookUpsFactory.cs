using VcrApp.Code.Configs;
using VcrApp.Code.Helpers.FillingHelpers;

namespace VcrApp.Entities.ServiceEntities
{
    /// <summary>
    /// Makes the look-up items of the lists that are not rows of the look-ups database.
    /// </summary>
    public static class LookUpsFactory
    {
        private static readonly ILookUp _default = CreateProxy(0, Constants.NotSpecifiedString);

        /// <summary>
        /// The one "not specified" item; lists compare their selection with it.
        /// </summary>
        public static ILookUp Default()
        {
            return _default;
        }

        /// <summary>
        /// The "not specified" item of the named control.
        /// </summary>
        public static ILookUp Default(string name)
        {
            return CreateProxy(0, Constants.GetNotSpecifiedForControl(name));
        }

        public static ILookUp CreateProxy(long id, string name)
        {
            return new LookUpProxy { id = id, lookup_name = name };
        }
    }
}
