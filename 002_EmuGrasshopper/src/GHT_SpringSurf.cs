namespace Emu.Grasshopper
{
    using Emu.Geometry.Structs;
    using Emu.Structural.Design;
    using Emu.Structural.Elements;
    using Emu.Structural.Relax.Projection;
    using Rhino.Geometry;
    using System.Collections.Generic;

    /// <summary>
    /// A grasshopper version of a <see cref="Projection"/> spring.
    /// Projection springs are tension only sprigngs designed so the model iteratively follows the surface.
    /// </summary>
    public class GHT_SpringSurf : GHT_Element
    {

        /// <summary>
        /// Created once per model and reused; Clear drops it so the next conversion makes a new
        /// one.
        /// </summary>
        private SpringSurfController _innerSpringSurfController;
        #region Fields

        private Surface _rhinoSurface;
        private IEmuSurface _emuSurf;
        private List<EmuPoint> _innerPoints;
        private List<Spring> _innerSprings;

        private TimberDesignParameters _designParams;
        #endregion

        public GHT_SpringSurf()
        {
            this._innerPoints = new List<EmuPoint>();
            this._innerSprings = new List<Spring>();
        }


        /// <summary>
        /// Gets or sets the projection method.
        /// </summary>
        public int ProjectionMethod { get; set; }

        /// <summary>
        /// Gets or sets a heuristic value determaning the frequnecy of the spring overlaping.
        /// A high number decreases performance, but might give a higher consistancy.
        /// </summary>
        public int ProjectionFrequency { get; set; }

        /// <summary>
        /// Gets or sets the design parameters.
        /// </summary>
        public TimberDesignParameters DesignParams
        {
            get { return _designParams; }
            set { _designParams = value; }
        }
        /// <summary>
        /// Gets or sets the projection vector.
        /// </summary>
        public Vector3d ProjectionVector { get; set; }

        /// <summary>
        /// Gets or sets the spring stiffness.
        /// </summary>
        public double SpringConstant { get; set; }

        /// <summary>
        /// Gets or sets the target length of the springs.
        /// </summary>
        public double TargetLength { get; set; }

        /// <summary>
        /// Gets or sets the nodes.
        /// </summary>
        public List<Point3d> Nodes { get; set; }

        /// <summary>
        /// Gets or sets the target surface of the spring.
        /// </summary>
        public Surface TargetSurface
        {
            set
            {
                this._rhinoSurface = value;
                // Only the wrapped surface is read during conversion, so the raw Rhino surface is
                // kept only as a reference.
                this._emuSurf = new RhinoEmuSurface(this._rhinoSurface);
            }
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            _innerSpringSurfController = null;
            this._innerPoints.Clear();
            this._innerSprings.Clear();
        }

        /// <inheritdoc/>
        public override void ToEmuElement(GHT_Model model)
        {
            if (this._innerSpringSurfController == null )
            {
                this._innerSpringSurfController = model.Model.ElementFactory.CreateSpringSurfaceController();

            }
            // Controller settings are pushed on every conversion, so later input changes reach
            // springs that already exist.
            this._innerSpringSurfController.SlackLength = this.TargetLength;
            this._innerSpringSurfController.Stiffness = this.SpringConstant;
            this._innerSpringSurfController.TargetSurface = this._emuSurf;
            this._innerSpringSurfController.ProjectionMethod = GetProjectionMethod(this.ProjectionMethod, this.ProjectionVector);
            this._innerSpringSurfController.ProjectionFrequency = this.ProjectionFrequency;
            this._innerSpringSurfController.DesigParameters = DesignParams;

            for (int i = 0; i < this.Nodes.Count; i++)
            {
                if (i < this._innerSprings.Count) // Override
                {
                    Spring spring = this._innerSprings[i];
                    // Null entries are tolerated because the controller may return no spring for a
                    // node.
                    if (spring != null)
                    {
                        // Existing springs get TargetLength as a factor, while new springs get it
                        // through the controller's slack length.
                        spring.SetTargetLengthFactor(this.TargetLength);
                    }
                }
                else // New
                {
                    Spring innerSpring = this._innerSpringSurfController.CreateSpringFromNode(this.Nodes[i].ToEmuPoint(), model.Model);
                    this._innerSprings.Add(innerSpring);
                }
            }
        }

        public IProjection GetProjectionMethod(int i, Vector3d vec)
        {
            // The integer is cast straight to the enum, so any out-of-range value passes through
            // unchecked.
            return ProjectionFactory.CreateProjection((ProjectionMethod)i, vec.ToEmuVector());
        }

        /// <inheritdoc/>
        public override int CountElements()
        {
            // Always 1, since the controller counts as one element whatever the number of springs.
            return 1;
        }
    }
}
