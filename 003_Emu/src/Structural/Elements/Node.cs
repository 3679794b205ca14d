/*
 * Represents a model node as a thin wrapper over an EmuVertex. Index, normal, coordinates and
 * adjacency are read from that vertex, and the coordinate setters write to it. Subtracting two
 * nodes gives the vector between them.
 */
using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using System.Collections.Generic;

namespace Emu.Structural.Elements
{
    /// <summary>
    /// A node of the <see cref="Model"/>, storing its location as an <see cref="EmuVertex"/>.
    /// </summary>
    public class Node : INode, ITopologyElements, ICartesian, IIndexable
    {
        /// <summary>
        /// Creates a node at the given location.
        /// </summary>
        public Node(EmuVertex location)
            : this(location, -1)
        {
        }

        /// <summary>
        /// Copies only the point and index into a new vertex, so IsRotatable and IsCylidrical start
        /// false on the copy.
        /// </summary>
        public Node(Node otherNode)
        {
            Location = new EmuVertex(otherNode.Location.Point, otherNode.Index);
        }

        /// <summary>
        /// Writes index onto the given vertex itself, so any other holder of that vertex sees the
        /// change. The one-argument constructor passes -1.
        /// </summary>
        public Node(EmuVertex location, int index)
        {
            Location = location;
            Location.Index = index;
        }

        public int Index
        {
            get { return Location.Index; }
        }

        public EmuVector Normal
        {
            get { return Location.Normal; }
        }

        public EmuVertex Location { get; set; }

        /// <summary>
        /// Builds a new list on each read from the indices of the vertex's ring edges.
        /// </summary>
        public List<int> AdjacentElements
        {
            get { return Location.RingEdges.ConvertAll(e => e.Index); }
        }

        public double X
        {
            get { return Location.X; }
            set { Location.X = value; }
        }

        public double Y
        {
            get { return Location.Y; }
            set { Location.Y = value; }
        }

        public double Z
        {
            get { return Location.Z; }
            set { Location.Z = value; }
        }

        private bool _isRotatable;
        public bool IsRotatable
        {
            get { return _isRotatable; }
            set { _isRotatable = value; }
        }

        private bool _isCylidrical;
        public bool IsCylidrical
        {
            get { return _isCylidrical; }
            set { _isCylidrical = value; }
        }

        public double Length { get { return this.Location.Length; } }

        #region Adding Vectors to Node

        public static EmuVector operator -(Node node)
        {
            return new EmuVector(-node.X, -node.Y, -node.Z);
        }

        /// <summary>
        /// Gives point1 minus point2, so a node at (3, 4, 0) minus one at (1, 1, 0) yields (2, 3,
        /// 0).
        /// </summary>
        public static EmuVector operator -(Node point1, Node point2)
        {
            return new EmuVector(point1.X - (point2).X, point1.Y - (point2).Y, point1.Z - (point2).Z);
        }
        #endregion

        #region ToString()

        public override string ToString()
        {
            return Location.ToString();
        }

        public double GetCoordinate(int axis)
        {
            return GeometryUtilities.GetCoordinate(this, axis);
        }

        #endregion
    }
}
