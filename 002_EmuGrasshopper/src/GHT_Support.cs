namespace Emu.Grasshopper
{
    using Emu.Geometry.Structs;

    /// <summary>
    /// A grasshopper version of a nodal support. Applys a constraint in a DOF.
    /// </summary>
    public abstract class GHT_Support : SimpleGooImplementation
    {
        /// <summary>
        /// Gets the name of this nodalsupport.
        /// </summary>
        public string name;

        /// <summary>
        /// Applys the support in the Emu world.
        /// Requires a model to be set on this goo.
        /// </summary>
        public abstract void ToEmuSupport(GHT_Model model);

        /// <summary>
        /// Clears all temeporary supports.
        /// </summary>
        public abstract void Clear();

        /// <inheritdoc/>
        public override string ToString()
        {
            // Null until a caller sets name.
            return this.name;
        }

    }
}
