/*
 * Picks loop centres on an EmuMesh: interior vertices whose whole ring of faces is still
 * unclaimed, favouring high valence. InitializeLooping makes passes with a minimum valence of 6,
 * 5, 4 and 3. Each pass walks the vertices through the traverser set by SetTraverser and claims a
 * vertex and all its ring faces when it qualifies. KerfApp reads the resulting vertex and face
 * index lists, and CreateRingMeshes turns each looped vertex's ring into its own Rhino mesh.
 */
using Emu.Geometry.Base;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Object that can loop through a mesh, collecting vertices whose ring faces form loops
    /// </summary>
    public class MeshLooper
    {
        private Geometry.Base.EmuMesh _mesh;
        /// <summary>
        /// Lowest valence a vertex needs to be looped in the current pass; reset to 6 and lowered
        /// by one after each pass.
        /// </summary>
        private int _minValence;
        private List<int> _vertexOrder;

        private ITraverseTechnique _traverser;

        /// <summary>
        /// Face indices claimed by looped vertices; since a vertex is refused if any of its ring
        /// faces is here, no face is claimed twice.
        /// </summary>
        private List<int> _faceIndexInLoop;
        private List<int> _vertexIndexInLoop;



        #region Constructors

        public MeshLooper(EmuMesh mesh, List<int> vertexOrder, int minVal) : this(mesh, vertexOrder)
        {
            this._minValence = minVal;
        }

        /// <summary>
        /// Must be called before InitializeLooping, which uses the traverser without checking it.
        /// </summary>
        public void SetTraverser(ITraverseTechnique traverser)
        {
            this._traverser = traverser;
        }

        public void CreateDefaultTraverser()
        {
        }

        /// <summary>
        /// Bonus constructor that takes a specified order for vertices to be traversed when deciding loops
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="vertexOrder"></param>
        public MeshLooper(EmuMesh mesh, List<int> vertexOrder) : this(mesh)
        {
            this._vertexOrder = vertexOrder;

        }


        /// <summary>
        /// Default constructor for an EMU Mesh
        /// </summary>
        /// <param name="mesh"></param>
        public MeshLooper(Geometry.Base.EmuMesh mesh)
        {
            this._mesh = mesh;
            this.ResetMinValence();

            this._faceIndexInLoop = new List<int>();
            this._vertexIndexInLoop = new List<int>();
        }

        #endregion

        #region Props

        public List<int> VertexIndexInLoop { get => _vertexIndexInLoop; set => _vertexIndexInLoop = value; }
        public List<int> FaceIndexInLoop { get => _faceIndexInLoop; set => _faceIndexInLoop = value; }
        #endregion
        #region Methods


        private void ResetMinValence()
        {
            _minValence = 6;
        }

        /// <summary>
        /// Initializes looping.
        /// </summary>
        public void InitializeLooping(int startVertex)
        {
            this.ResetMinValence();
            while (_minValence > 2)
            {

                // Each pass restarts the walk at the first entry of the traverser's order; the
                // lists are not cleared, so earlier claims hold.
                this._traverser.ResetTraverser();

                var curVertInd = this._traverser.GetCurrentVertexIndex();
                bool IsAlVerticesVisited = false;

                while (!IsAlVerticesVisited)
                {
                    EmuVertex vert = this._mesh.GetVertex(curVertInd);
                    if (this.VertexCanBeLooped(vert))
                    {
                        // loop the ring
                        this._vertexIndexInLoop.Add(vert.Index);
                        foreach (var face in vert.RingFaces)
                        {
                            this._faceIndexInLoop.Add(face.Index);
                        }
                    }


                    curVertInd = this._traverser.GetNextVertexIndex();
                    // The traverser returns -1 once its order is used up, which ends the pass.
                    IsAlVerticesVisited = curVertInd == -1;

                }
                this._minValence--;
            }
        }

        private bool IsAllVerticesVisited()
        {
            return false;
        }

        /// <summary>
        /// Refuses border vertices, vertices below the current valence, vertices already looped,
        /// and vertices any of whose ring faces another loop has claimed.
        /// </summary>
        private bool VertexCanBeLooped(EmuVertex vert)
        {
            // check for cases where loop not is allowed
            if (KerfApp.VertexHasNakedEdges(vert))
            {
                return false;
            }
            if (this.VertexHasTooLowValence(vert))
            {
                return false;
            }
            if (this.VertexIsInLoopAlready(vert))
            {
                return false;
            }
            if (this.VertexHasLoopedFaces(vert))
            {
                return false;
            }

            return true;
        }

        private bool VertexHasTooLowValence(EmuVertex vert)
        {
            if (vert.Valence < _minValence)
            {
                return true;
            }
            return false;
        }

        private bool VertexHasLoopedFaces(EmuVertex vert)
        {
            foreach (var face in vert.RingFaces)
            {
                if (this._faceIndexInLoop.Contains(face.Index))
                {
                    return true;
                }
            }
            return false;
        }

        private bool VertexIsInLoopAlready(Geometry.Base.EmuVertex vert)
        {
            int vertindex = vert.Index;
            if (this._vertexIndexInLoop.Contains(vertindex))
            {
                return true;
            }
            return false;
        }



        private int GetNextLoopVertex(int index)
        {
            return this._traverser.GetNextVertexIndex();
        }


        /// <summary>
        /// SetRingVertices is called before RingVertices is read. Each looped vertex gets its own
        /// small EmuMesh holding the vertex, its ring vertices and its ring faces under their
        /// original indices, which is then converted to a Rhino mesh; the list follows
        /// VertexIndexInLoop order.
        /// </summary>
        public List<Mesh> CreateRingMeshes()
        {
            this._mesh.SetRingVertices();
            var ms = new List<Mesh>();
            foreach (var ind in this._vertexIndexInLoop)
            {
                EmuMesh m = new EmuMesh();

                var vert = this._mesh.GetVertex(ind);
                m.AddVertexBy3dPt(vert.Point, vert.Index);
                foreach (var vertex in vert.RingVertices)
                {
                    m.AddVertexBy3dPt(vertex.Point, vertex.Index);
                }

                foreach (var face in vert.RingFaces)
                {
                    var cornerindices = face.GetCornerIndices();
                    // A quad's corner across from the looped vertex is no ring vertex, so it is
                    // added here.
                    foreach (var corner in face.GetCorners())
                        if (m.GetVertex(corner.Index) == null)
                            m.AddVertexBy3dPt(corner.Point, corner.Index);
                    // Four corner indices give a quad; otherwise the first three give a triangle.
                    if (cornerindices.Length == 4)
                        m.AddFaceByIndices(cornerindices[0], cornerindices[1], cornerindices[2], cornerindices[3], face.Index);
                    else
                        m.AddFaceByIndices(cornerindices[0], cornerindices[1], cornerindices[2], face.Index);
                }

                var mesh = RhinoUtils.BuildRhinoMeshFromEmuMesh(m);
                ms.Add(mesh);
            }

            return ms;
        }

        #endregion
    }
}
