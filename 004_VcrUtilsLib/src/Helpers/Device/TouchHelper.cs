/*
 * Removes WPF's own stylus/touch input provider (the tablet support), so touch input reaches the
 * program as mouse input and the touch keyboard is handled by the program itself.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Input;

namespace VcrUtilsLib.Helpers.Device
{
    public static class TouchHelper
    {
        public static void DisableWPFTabletSupport()
        {
            TabletDeviceCollection devices = Tablet.TabletDevices;

            if (devices.Count == 0)
            {
                return;
            }

            Type inputManagerType = typeof(InputManager);
            object stylusLogic = inputManagerType.InvokeMember("StylusLogic",
                BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                null, InputManager.Current, null);

            if (stylusLogic == null)
            {
                return;
            }

            Type stylusLogicType = stylusLogic.GetType();

            while (devices.Count > 0)
            {
                stylusLogicType.InvokeMember("OnTabletRemoved",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                    null, stylusLogic, new object[] { (uint)0 });
            }
        }
    }
}
