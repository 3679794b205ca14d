// Stand-in for the CAD host (Grasshopper), not the real one: the enums the plug-in uses.
using System;

namespace Grasshopper.Kernel
{
    /// <summary>How a parameter hands its data to SolveInstance.</summary>
    public enum GH_ParamAccess { item, list, tree }

    /// <summary>Severity of a runtime message; a higher value is more severe.</summary>
    public enum GH_RuntimeMessageLevel { Blank = 0, Remark = 1, Warning = 10, Error = 20 }

    /// <summary>Toolbar section of an object.</summary>
    [Flags]
    public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16 }

    /// <summary>Licence of a plug-in library.</summary>
    public enum GH_LibraryLicense { opensource, free }

    /// <summary>What the host does after a priority load.</summary>
    public enum GH_LoadingInstruction { Proceed }

    /// <summary>Change of the document an object is in.</summary>
    public enum GH_DocumentContext { Loaded, Unloaded }

    /// <summary>How the wires into a parameter are drawn.</summary>
    public enum GH_ParamWireDisplay { @default, faint, hidden }
}
