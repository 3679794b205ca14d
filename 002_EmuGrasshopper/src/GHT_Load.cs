namespace Emu.Grasshopper
{
    /// <summary>
    /// Represents a grasshopper load component.
    /// </summary>
    public abstract class GHT_Load : SimpleGooImplementation
    {
        /// <summary>
        /// The name of this load.
        /// </summary>
        public string name;

        /// <summary>
        /// Clears this goo.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Converts this grasshopper representation of load to an Emu load.
        /// </summary>
        /// <param name="model">the grasshopper model.</param>
        public abstract void ToEmuLoad(GHT_Model model);

        /// <inheritdoc/>
        public override string ToString()
        {
            return "Load: " + this.name;
        }

        /// <summary>
        /// Gets the index of this load.
        /// </summary>
        public int Index { get; protected set; }
    }

}
