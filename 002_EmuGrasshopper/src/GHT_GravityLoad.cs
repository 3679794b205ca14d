namespace Emu.Grasshopper
{
    using Emu.Geometry.Structs;
    using Emu.Structural.Elements;

    using Rhino.Geometry;

    using System.Collections.Generic;

    /// <summary>
    /// Grasshopper version of a gravity load.
    /// </summary>
    public class GHT_GravityLoad : GHT_Load
    {
        /// <summary>
        /// Gets or sets the force.
        /// </summary>
        public Vector3d Force { get; set; }
        /// <summary>
        /// Never filled here; the gravity load is applied straight to the model elements each
        /// conversion.
        /// </summary>
        private List<ForceVector> _internalForceList;
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_GravityLoad"/> class.
        /// </summary>
        public GHT_GravityLoad()
            : this(0, -Vector3d.ZAxis)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_GravityLoad"/> class.
        /// </summary>
        /// <param name="index">The node.</param>
        /// <param name="force">The force.</param>
        public GHT_GravityLoad(int index, Vector3d force)
        {
            this.Force = force;
            this.Index = index;
            this._internalForceList = new List<ForceVector>();
        }
        #endregion

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("Gravity Load: {0} ", this.Force);
        }

        /// <inheritdoc/>
        public override void ToEmuLoad(GHT_Model model)
        {
            var mForce = this.Force.ToEmuVector();
            // Applied again on every call, so converting the same goo twice adds the load twice.
            model.Model.ForceFactory.ApplyGravityLoad(this.Index, model.Model.Elements, mForce);

        }

        /// <inheritdoc/>
        public override void Clear()
        {
            this._internalForceList.Clear();
        }
    }
}
