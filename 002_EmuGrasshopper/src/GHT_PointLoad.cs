namespace Emu.Grasshopper
{
    using Emu.Geometry.Structs;
    using Emu.Structural.Elements;

    using Rhino.Geometry;

    using System.Collections.Generic;

    /// <summary>
    /// Grasshopper version of a pointload in Emu.
    /// </summary>
    public class GHT_PointLoad : GHT_Load
    {
        /// <summary>
        /// Gets or sets the force.
        /// </summary>
        public Vector3d Force { get; set; }
        /// <summary>
        /// Gets or sets the moment.
        /// </summary>
        public Vector3d Moment { get; set; }


        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        public GHT_Node Node { get; set; }

        /// <summary>
        /// Grows by one per conversion because ToEmuLoad always appends and never overrides.
        /// </summary>
        private List<ForceVector> _internalForceList;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_PointLoad"/> class.
        /// </summary>
        public GHT_PointLoad()
        {
            this._internalForceList = new List<ForceVector>();
        }


        /// <summary>
        /// Replaces any earlier node, so a load holds one position.
        /// </summary>
        public void AddRhinoPoint(Point3d pt)
        {
            Node = new GHT_Node(pt);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_PointLoad"/> class.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="force">The force.</param>
        /// <param name="moment">The moment.</param>
        public GHT_PointLoad(Point3d position, Vector3d force, Vector3d moment) : this()
        {
            this.Node = new GHT_Node(position);
            this.Force = force;
            this.Moment = moment;
        }
        #endregion

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("Nodal Load: Force={0}, Moment={1}, at Nodes={2}]", this.Force, this.Moment, Node);
        }

        /// <inheritdoc/>
        public override void ToEmuLoad(GHT_Model model)
        {
            // Node must be set, by AddRhinoPoint or the positional constructor, before conversion.
            EmuPoint emuPoint = new EmuPoint(this.Node.ToEmuNode().Location.Point);
            EmuVector emuForce = new EmuVector(this.Force.X, this.Force.Y, this.Force.Z);
            EmuVector emuMoment = this.Moment.ToEmuVector();

            this._internalForceList.Add(model.Model.ForceFactory.ApplyPointLoad(emuPoint, emuForce, emuMoment));

        }

        /// <inheritdoc/>
        public override void Clear()
        {
            this._internalForceList.Clear();
        }




    }
}
