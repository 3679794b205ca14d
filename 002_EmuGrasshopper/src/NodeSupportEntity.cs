namespace Emu.Grasshopper
{
    using Emu.Geometry.Base;
    using Emu.Geometry.Structs;
    using Emu.Structural.Support;
    using Rhino.Geometry;
    /// <summary>
    /// Represents a nodesupport based on pos.
    /// </summary>
    public class NodeSupportEntity
    {
        /// <summary>
        /// Created once; later calls with other restraint values leave the first support unchanged.
        /// </summary>
        private NodalSupport _innerSupport;

        private GHT_Node Position { get; set; }
        /// <summary>
        /// Constructs a new instance at a position.
        /// </summary>
        /// <param name="position"></param>
        public NodeSupportEntity(GHT_Node position)
        {
            Position = position;
        }

        /// <summary>
        /// Applys the support based on default values.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tX"></param>
        /// <param name="tY"></param>
        /// <param name="tZ"></param>
        /// <param name="rX"></param>
        /// <param name="rY"></param>
        /// <param name="rZ"></param>
        public void ToEmuSupport(GHT_Model model, bool tX, bool tY, bool tZ, bool rX, bool rY, bool rZ)
        {
            // create new support if null.
            if (_innerSupport == null)
            {
                // Only the first call creates a support, so the restraint arguments of later calls
                // are ignored.
                _innerSupport = model.Model.SupportFactory.CreateNodalSupport(Position.ToEmuNode().Location, tX, tY, tZ, rX, rY, rZ);
            }
        }
    }
}
