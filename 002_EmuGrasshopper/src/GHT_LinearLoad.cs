namespace Emu.Grasshopper
{
    using Emu.Geometry.Structs;
    using Emu.Structural.Elements;
    using Rhino.Geometry;
    using System.Collections.Generic;


    /// <summary>
    /// Grasshopper version of an itnernal line load.
    /// </summary>
    public class GHT_LinearLoad : GHT_Load
    {
        /// <summary>
        /// Gets or sets the force.
        /// </summary>
        public Vector3d Force { get; set; }


        /// <summary>
        /// Gets or sets the lines.
        /// </summary>
        public List<Line> TempLines { get; set; }

        /// <summary>
        /// Each entry holds the two end forces, [0] at From and [1] at To, of one line.
        /// </summary>
        private List<ForceVector[]> _internalForceList;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_LinearLoad"/> class.
        /// </summary>
        public GHT_LinearLoad()
        {
            this._internalForceList = new List<ForceVector[]>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GHT_LinearLoad"/> class.
        /// </summary>
        /// <param name="lines">The lines.</param>
        /// <param name="force">The force.</param>
        public GHT_LinearLoad(List<Line> lines, Vector3d force)
        {
            this._internalForceList = new List<ForceVector[]>();
            this.TempLines = lines;
            this.Force = force;
        }
        #endregion

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("Line Load: {0}, at {1} Lines", this.Force, this.TempLines.Count);
        }

        /// <inheritdoc/>
        public override void ToEmuLoad(GHT_Model model)
        {
            // Clearing first means the override branch below is never taken, so every call applies
            // fresh loads.
            this._internalForceList.Clear();
            for (int i = 0; i < this.TempLines.Count; i++)
            {

                EmuVector emuForceVec = new EmuVector(Force.X, Force.Y, Force.Z);
                Line line = TempLines[i];
                EmuLine emuLine = new EmuLine(line.FromX, line.FromY, line.FromZ, line.ToX, line.ToY, line.ToZ);

                if (i < this._internalForceList.Count) // Override
                {
                    var forceVectorFrom = this._internalForceList[i][0];
                    var forceVectorTo = this._internalForceList[i][1];
                    // Splits the total line load equally between the two ends, e.g. 1000 N/m on a
                    // 4 m line gives 2000 N at each end.
                    forceVectorFrom.Force = emuForceVec * (line.Length / 2);
                    forceVectorTo.Force = emuForceVec * (line.Length / 2);
                }
                else // New
                {
                    this._internalForceList.Add(model.Model.ForceFactory.ApplyLinearLoad( emuLine, emuForceVec, Local));
                }
            }
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            this._internalForceList.Clear();
        }

        /// <summary>
        /// Gets or sets a value indicating whether to apply the foces local c.s.
        /// </summary>
        public bool Local { get; set; }
    }
}
