namespace Emu.Grasshopper
{
    using Emu.Structural.Elements;
    using Rhino.Geometry;
    using System.Collections.Generic;

    /// <summary>
    /// Grasshopper version of an <see cref="AreaLoad"/>.
    /// </summary>
    public class GHT_AreaLoad : GHT_Load
    {
        /// <summary>
        /// Gets or sets the force.
        /// </summary>
        public Vector3d Force { get; set; }

        /// <summary>
        /// Gets or sets the area
        /// </summary>
        public Mesh Area { get; set; }

        private List<ForceVector> _internalForceList;
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_AreaLoad"/> class.
        /// </summary>
        public GHT_AreaLoad()
            : this(null, Vector3d.Unset)
        {



        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_AreaLoad"/> class.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <param name="force">The force.</param>
        public GHT_AreaLoad(Mesh area, Vector3d force)
        {
            this.Area = area;
            this.Force = force;
            this._internalForceList = new List<ForceVector>();
        }
        #endregion

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("Area Load: {0} N/m2", this.Force);
        }

        /// <inheritdoc/>
        public override void ToEmuLoad(GHT_Model model)
        {
            var mesh = this.Area.ToEmuMesh();
            var forceVector = this.Force.ToEmuVector();
            // The mesh load is added anew on every call and is not tracked in _internalForceList.
            model.Model.ForceFactory.ApplyMeshLoad(mesh, forceVector);

        }

        /// <inheritdoc/>
        public override void Clear()
        {
            this._internalForceList.Clear();
        }





    }
}
