/*
 * Hands MeshLooper vertex indices from a list, one position at a time: GetCurrentVertexIndex reads
 * the entry at the current position, GetNextVertexIndex advances and reads the next, and
 * ResetTraverser returns to the start for another pass. The list is either 0 to n-1 or one
 * supplied by the caller.
 */
using Emu.Geometry.Base;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public class SequentialTraverser : ITraverseTechnique
    {
        private Emu.Geometry.Base.EmuMesh _emuMesh;
        private List<int> _indexOrder;

        private int _currIndex;
        #region Constructors

        public SequentialTraverser(Emu.Geometry.Base.EmuMesh mesh)
        {
            this._currIndex = 0;
            this._emuMesh = mesh;
            this.CreateDefaultSequence();

        }

        private void CreateDefaultSequence()
        {
            this._indexOrder = new List<int>();
            for (int i = 0; i < this._emuMesh.GetVertices().Count; i++)
            {
                _indexOrder.Add(i);
            }
        }

        public SequentialTraverser(Emu.Geometry.Base.EmuMesh mesh, List<int> indexOrder)
        {
            this._emuMesh = mesh;
            this._indexOrder = indexOrder;
            this._currIndex = 0;
        }
        #endregion
        /// <summary>
        /// The end is set by the mesh's vertex count, not the list length: with 5 vertices, calls
        /// return the entries at positions 1 to 4 and then -1.
        /// </summary>
        public int GetNextVertexIndex()
        {
            if (this._currIndex < this._emuMesh.GetVertices().Count-1)
            {
                this._currIndex++;
                return this._indexOrder[this._currIndex];
            }
            return -1;
        }

        public bool AllVerticesHasBeenVisited()
        {
            return !(this._currIndex < this._emuMesh.GetVertices().Count - 1);
        }

        public void ResetTraverser()
        {
            this._currIndex = 0;
        }

        public int GetCurrentVertexIndex()
        {
            return this._indexOrder[this._currIndex];
        }
    }
}
