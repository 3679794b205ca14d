namespace Emu.Grasshopper
{
    using Rhino.Geometry;
    using System.Collections.Generic;
    using Emu.Structural.Support;
    using Emu.Geometry.Base;

    /// <summary>
    /// The grasshopper equivalent for pinning a node. Applys a fixed <see cref="NodalSupport"/>.
    /// </summary>
    public class GHT_NodeSupport : GHT_Support
    {
        /// <summary>
        /// DOF in Directin x. 
        /// </summary>
        public bool UX;

        /// <summary>
        /// DOF in Directin y. 
        /// </summary>
        public bool UY;

        /// <summary>
        /// DOF in Directin z. 
        /// </summary>
        public bool UZ;

        /// <summary>
        /// DOF in rotation about x. 
        /// </summary>
        public bool RX;

        /// <summary>
        /// DOF in rotation about y. 
        /// </summary>
        public bool RY;

        /// <summary>
        /// DOF in rotation about z. 
        /// </summary>
        public bool RZ;

        /// <summary>
        /// Holds the supports created on the first conversion, index-aligned with TempNodes, so
        /// later conversions update them in place instead of adding duplicates to the model.
        /// </summary>
        private List<NodalSupport> _innerSupportList;
        /// <summary>
        /// Replaced as a whole by SetNodeSupportPositions; its count is the number of supports
        /// created or updated per conversion.
        /// </summary>
        private List<GHT_Node> TempNodes { get; set; }

        #region Constructors

        /// <inheritdoc/>
        public GHT_NodeSupport()
        {
            this.TempNodes = new List<GHT_Node>();
            this._innerSupportList = new List<NodalSupport>();
        }

        /// <inheritdoc/>
        public GHT_NodeSupport(Point3d position, bool UX, bool UY, bool UZ, bool RX, bool RY, bool RZ)
        {
            this.TempNodes = new List<GHT_Node>();
            this._innerSupportList = new List<NodalSupport>();
            this.TempNodes.Add(new GHT_Node(position));
            this.UX = UX;
            this.UY = UY;
            this.UZ = UZ;

            this.RX = RX;
            this.RY = RY;
            this.RZ = RZ;
        }

        /// <inheritdoc/>
        public GHT_NodeSupport(List<Point3d> positions, bool UX, bool UY, bool UZ, bool RX, bool RY, bool RZ)
        {
            this.TempNodes = new List<GHT_Node>();
            this._innerSupportList = new List<NodalSupport>();
            foreach (var pos in positions)
            {
                this.TempNodes.Add(new GHT_Node(pos));
            }

            this.UX = UX;
            this.UY = UY;
            this.UZ = UZ;

            this.RX = RX;
            this.RY = RY;
            this.RZ = RZ;
        }


        /// <summary>
        /// Sets the physical position of the support in the Rhino world.
        /// </summary>
        /// <param name="pts">A list of Rhino points</param>
        public void SetNodeSupportPositions(List<Point3d> pts)
        {
            // A fresh list each call, so earlier positions are dropped rather than appended to.
            this.TempNodes = new List<GHT_Node>();
            foreach (Point3d pt in pts)
            {
                this.TempNodes.Add(new GHT_Node(pt));
            }
        }
        #endregion

        /// <inheritdoc/>
        public override string ToString()
        {
            // Pinned support
            if (NodalSupport.IsSupportPinned(this.UX, this.UY, this.UZ, this.RX, this.RY, this.RZ))
            {
                return string.Format("{0} Pinned Restraints", this.TempNodes.Count);
            }
            // Fixed support
            if (NodalSupport.IsSupportClamped(this.UX, this.UY, this.UZ, this.RX, this.RY, this.RZ))
            {
                return string.Format("{0} Clamped Restraints", this.TempNodes.Count);
            }
            // Free support
            if (NodalSupport.IsSupportFree(this.UX, this.UY, this.UZ, this.RX, this.RY, this.RZ))
            {
                return string.Format("{0} Free Restraints", this.TempNodes.Count);
            }
            // Else
            return string.Format("{6} Restraints: UX:{0}, UY:{1}, UZ:{2}, RX:{3}, RY:{4}, RZ:{5} #{6}",
                    this.UX, this.UY, this.UZ, this.RX, this.RY, this.RZ, this.TempNodes.Count);
        }

        /// <inheritdoc/>
        public override void ToEmuSupport(GHT_Model model)
        {

            for (int i = 0; i < this.TempNodes.Count; i++)
            {
                EmuVertex inputNode = this.TempNodes[i].ToEmuNode().Location; // New Emu support at node pos/index
                // Supports already in the list keep their model node; only their restraints and
                // location are rewritten.
                if (i < this._innerSupportList.Count) // Override support
                {
                    // Set new restrains for this support.
                    NodalSupport nSupport = this._innerSupportList[i];
                    nSupport.Tx = this.UX;
                    nSupport.Ty = this.UY;
                    nSupport.Tz = this.UZ;

                    nSupport.Rx = this.RX;
                    nSupport.Ry = this.RY;
                    nSupport.Rz = this.RZ;

                    // Update the possition of the support in Emu model.
                    double distance = inputNode.DistanceTo(nSupport.InternalPoint);
                    var modelNode = model.Model.Nodes[nSupport.IndexInModel];
                    // Copies the model node's point before overwriting X, Y and Z, so the stored
                    // point is replaced by a new struct rather than edited through a shared
                    // reference.
                    var tempLocation = new Emu.Geometry.Structs.EmuPoint(modelNode.Location.Point);
                    tempLocation.X = inputNode.X;
                    tempLocation.Y = inputNode.Y;
                    tempLocation.Z = inputNode.Z;

                    model.Model.Nodes[nSupport.IndexInModel].Location.Point = new Emu.Geometry.Structs.EmuPoint(tempLocation);
                }
                else // Make new support
                {
                    // Every node past the end of the inner list gets a new support, so growing the
                    // input adds supports; shrinking it removes the extra ones below.
                    NodalSupport nSupport = model.Model.SupportFactory.CreateNodalSupport(this.TempNodes[i].ToEmuNode().Location, UX, UY, UZ, RX, RY, RZ);
                    this._innerSupportList.Add(nSupport);
                }
            }
            for (int i = this._innerSupportList.Count - 1; i >= this.TempNodes.Count; i--)
            {
                model.Model.Supports.Remove(this._innerSupportList[i]);
                this._innerSupportList.RemoveAt(i);
            }
        }



        /// <inheritdoc/>
        public override void Clear()
        {
            // After clearing, the next conversion creates all supports anew in whatever model it
            // is given.
            this._innerSupportList.Clear();
        }
    }
}
