namespace Emu.Grasshopper
{
    using Emu.Geometry.Structs;
    using Emu.Structural.Elements;
    using Rhino.Geometry;
    using System.Collections.Generic;

    /// <summary>
    /// A tension on compression only linear bar element with a stiffness and a target length.
    /// </summary>
    public class GHT_Spring : GHT_Element
    {
        /// <summary>
        /// Set only by AddLines; ToEmuElement reads it without a null check, so AddLines must run
        /// first.
        /// </summary>
        private List<Line> _tempLines;
        /// <summary>
        /// Index-aligned with _tempLines so repeated conversions update existing springs instead of
        /// creating new ones.
        /// </summary>
        private List<Spring> _innerSprings;

        #region Properties

        /// <summary>
        /// Gets or sets the internal spring constant.
        /// </summary>
        public double SpringConstant { get; set; }

        /// <summary>
        /// Gets or sets the target length of this spring.
        /// </summary>
        public List<double> TargetLength { get; set; }


        #endregion
        #region Constructors

        /// <inheritdoc/>
        public GHT_Spring()
        {
            this._innerSprings = new List<Spring>();
        }

        public void AddLines(List<Line> lines)
        {
            // Replaces any earlier lines rather than appending to them.
            _tempLines = new List<Line>();
            foreach (var item in lines)
            {
                this._tempLines.Add(item);
            }
        }

        /// <inheritdoc/>
        public GHT_Spring(Point3d start, Point3d end, double springConstant) : this()
        {
            // One spring from start to end, at rest at its length as the component's default.
            this.AddLines(new List<Line> { new Line(start, end) });
            this.TargetLength = new List<double> { start.DistanceTo(end) };
            this.SpringConstant = springConstant;
        }

        #endregion
        #region Methods

        /// <inheritdoc/>
        public override void ToEmuElement(GHT_Model model)
        {
            // Springs beyond the current line count are removed from the model.
            for (int i = this._innerSprings.Count - 1; i >= this._tempLines.Count; i--)
            {
                model.Model.Elements.Remove(this._innerSprings[i]);
                this._innerSprings.RemoveAt(i);
            }

            for (int i = 0; i < this._tempLines.Count; i++)
            {
                if (i < this._innerSprings.Count) // Override
                {
                    Spring spring = this._innerSprings[i];
                    spring.SpringConstant = this.SpringConstant;
                    spring.TargetLength = GetSpringLength(i);
                    spring.StartPoint = this._tempLines[i].From.ToEmuPoint();
                    spring.EndPoint = this._tempLines[i].To.ToEmuPoint();
                }
                else // New
                {
                    GHT_Node start = new GHT_Node(this._tempLines[i].From);
                    GHT_Node end = new GHT_Node(this._tempLines[i].To);

                    Spring innerSpring = model.Model.ElementFactory.CreateSpring(start.ToEmuNode(), end.ToEmuNode(),
                        this.SpringConstant, GetSpringLength(i));

                    this._innerSprings.Add(innerSpring);
                }
                this._innerSprings[i].Group = this.Group;
            }
        }

        /// <summary>
        /// Reuses the last target length when the list is shorter than the lines, e.g. lengths
        /// {2.0} with 3 lines gives 2.0 for all three. An empty list throws.
        /// </summary>
        private double GetSpringLength(int i)
        {
            if (i >= TargetLength.Count)
            {
                i = TargetLength.Count - 1;
            }

            return this.TargetLength[i];
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            this._innerSprings.Clear();
        }


        /// <inheritdoc/>
        public override string ToString()
        {
            // The interpolated string is built before Format runs, so {0} is filled with the count
            // of created springs, not the stiffness.
            return string.Format($"Spring (Stiffness: {this.SpringConstant})"
                + ": # {0}", this._innerSprings.Count);
        }

        /// <inheritdoc/>
        public override int CountElements()
        {
            return this._innerSprings.Count;
        }
        #endregion
    }
}
