using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Canvas attributes of the sandbox GH_ComponentWithButton.
    /// </summary>
    public class Attributes_Custom : GH_ComponentAttributes
    {
        public Attributes_Custom(GH_Component owner) : base(owner)
        {
        }
    }
}
