/*
 * A node in the tile tree that Subdivider builds. Each instance holds a mesh for its four corners,
 * a numeric type tag, a list of child tiles and a spare point field. Both constructors build the
 * mesh through DanzerApp.CreateTetrahedronMesh, either from four separate points or from a flat
 * array of thirteen values.
 */
using System;
using System.Collections.Generic;

using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;

using MathNet.Numerics.LinearAlgebra.Single;
using MathNet.Numerics;

namespace Emu.Geometry.Danzer
{
    public class Tetrahedron
    {
        List<Tetrahedron> children;
        /// <summary>
        /// Kept as a double, but Subdivider only uses the whole values 0 to 3 to name the
        /// subdivision rule that applies.
        /// </summary>
        double type;
        /// <summary>
        /// Filled only by the array constructor; the point constructor allocates it but leaves it
        /// unfilled.
        /// </summary>
        EmuPoint[] corners;
        EmuMesh tetraMesh;

        /// <summary>
        /// Left unset unless SubdivideA, SubdivideB or SubdivideK has run on this tile.
        /// </summary>
        public EmuPoint TEMPPOINT;

        /// <summary>
        /// Both constructors call this, so every instance starts with an empty child list.
        /// </summary>
        private void InitTetrahedron()
        {
            this.children = new List<Tetrahedron>();
        }

        public Tetrahedron(EmuPoint pt1, EmuPoint pt2, EmuPoint pt3, EmuPoint pt4, double type)
        {
            this.InitTetrahedron();
            this.corners = new EmuPoint[4];

            this.tetraMesh = DanzerApp.CreateTetrahedronMesh(pt1, pt2, pt3, pt4);
            this.type = type;
        }

        // expressed as tile = x0, y0, z0 ... x3, y3, z3, type
        public Tetrahedron(double[] init_tile)
        {
            // Needs at least 13 values: indexes 0 to 11 are three coordinates per corner and index
            // 12 is the type. A shorter array throws IndexOutOfRangeException before the mesh is
            // built.
            this.InitTetrahedron();
            this.corners = new EmuPoint[4];

            this.corners[0] = new EmuPoint(init_tile[0], init_tile[1], init_tile[2]);
            this.corners[1] = new EmuPoint(init_tile[3], init_tile[4], init_tile[5]);
            this.corners[2] = new EmuPoint(init_tile[6], init_tile[7], init_tile[8]);
            this.corners[3] = new EmuPoint(init_tile[9], init_tile[10], init_tile[11]);
            this.type = init_tile[12];

            this.tetraMesh = DanzerApp.CreateTetrahedronMesh(this.corners);
        }

        /// <summary>
        /// Appends without checking for duplicates, so adding the same tile twice lists it twice.
        /// </summary>
        public void AddChildren(Tetrahedron children)
        {
            this.children.Add(children);
        }

        public EmuMesh TetraMesh
        {
            get { return this.tetraMesh; }
            set { this.tetraMesh = value; }
        }

        public List<Tetrahedron> Children
        {
            get { return this.children; }
            // Setting the list to null would make later AddChildren calls throw a
            // NullReferenceException.
            set { this.children = value; }
        }

        public double Type
        {
            get { return this.type; }
            set { this.type = value; }
        }
    }
}
