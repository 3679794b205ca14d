// Stand-in for the CAD host (Grasshopper), not the real one.
// The plug-in imports these namespaces but uses none of their types; each holds one empty type so the namespace exists.
namespace Grasshopper.Kernel.Special
{
    /// <summary>Keeps the namespace Grasshopper.Kernel.Special present.</summary>
    public static class SpecialNamespace { }
}

namespace Grasshopper.Kernel.Components
{
    /// <summary>Keeps the namespace Grasshopper.Kernel.Components present.</summary>
    public static class ComponentsNamespace { }
}

namespace Grasshopper.Getters
{
    /// <summary>Keeps the namespace Grasshopper.Getters present.</summary>
    public static class GettersNamespace { }
}
