/*
 * COM interop declarations of the Windows touch keyboard's input panel configuration, as Windows
 * exposes them (inputpanelconfiguration.h): the coclass and its interface.
 */
using System.Runtime.InteropServices;

namespace VcrResources.Resources
{
    [Guid("41C81592-514C-48BD-A22E-E6AF638521A6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IInputPanelConfiguration
    {
        void EnableFocusTracking();
    }

    [Guid("2853ADD3-F096-4C63-A78F-7FA3EA837FB7")]
    [ComImport]
    public class InputPanelConfiguration
    {
    }
}
