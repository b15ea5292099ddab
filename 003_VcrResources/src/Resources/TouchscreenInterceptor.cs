/*
 * Holds one process-wide flag saying whether touch input is available; VIRWindowStyleController
 * sets it when a window part loads, and callers read it through GetTouchable.
 */
using System.Resources;

namespace VcrResources.Resources
{
    /// <summary>
    ///     Utility class to determine if a touchscreen is available.
    /// </summary>
    public static class TouchscreenInterceptor
    {
        #region Private Member Variables

        /// <summary>
        /// Starts false, so GetTouchable reports false until SetTouchable runs.
        /// </summary>
        private static bool _isTouchable;
        #endregion

        #region Public Member Functions
        /// <summary>
        ///     Set if the UI is touchable
        /// </summary>
        public static void SetTouchable(bool value)
        {
            _isTouchable = value;
        }
        

        public static bool GetTouchable()
        {
            return (_isTouchable);
        }
        #endregion
    }
}
