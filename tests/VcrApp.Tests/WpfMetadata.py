# Mono has no WPF, and EF6 reads every type of VcrApp.exe, the windows and controls too. This copies the WPF
# reference assemblies (metadata only, no code) of the .NET Framework reference package next to the tests, with
# their reference-assembly marker renamed, so Mono resolves the WPF types; calling into WPF still fails.
import os, sys
source, target = sys.argv[1], sys.argv[2]
for name in ("PresentationFramework", "PresentationCore", "WindowsBase", "System.Xaml", "UIAutomationTypes",
             "UIAutomationProvider", "ReachFramework", "WindowsFormsIntegration"):
    with open(os.path.join(source, name + ".dll"), "rb") as f:
        data = f.read().replace(b"ReferenceAssemblyAttribute\0", b"ReferenceAssemblyAttributX\0")
    with open(os.path.join(target, name + ".dll"), "wb") as f:
        f.write(data)
