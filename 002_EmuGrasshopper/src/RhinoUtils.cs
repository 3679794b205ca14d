/*
 * Converts geometry between RhinoCommon types and the Emu types: whole meshes in both directions,
 * and points, vertices, lines, edges and vectors into Rhino types component by component. Mesh
 * conversion copies vertices in order and then rebuilds each face from vertex indices, so face
 * indices stay tied to vertex positions in both directions.
 */
using System;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    //Conversions between Rhino and emu geometry
    public static class RhinoUtils
    {

        public static EmuMesh CreateEmuMeshFromRhinoMesh(Mesh rMesh)
        {
            //Create emu mesh
            EmuMesh emuMesh = new EmuMesh();

            //Run through all the vertices
            for (int i = 0; i < rMesh.Vertices.Count; i++)
            {
                //Create emu point
                var rPoint = (Point3d)rMesh.Vertices[i];
                // Each vertex is given its Rhino list index i, which matches the corner indices
                // the face loop below passes in from the Rhino faces.
                emuMesh.AddVertexBy3dPt(CreateEmuPointFromRhinoPoint(rPoint), i);

            }
            //Run through the faces
            for (int i = 0; i < rMesh.Faces.Count; i++)
            {
                var rMeshFace = rMesh.Faces[i];
                //Create emu face
                EmuFace thisFace = null;

                // Rhino stores a triangle as a face whose last two indices are equal, so only
                // quads use D; triangles take A, B and C.
                if (rMeshFace.IsQuad)
                {
                    thisFace = emuMesh.AddFaceByIndices(rMeshFace.A, rMeshFace.B, rMeshFace.C, rMeshFace.D, i);

                    // Edges run around the face in corner order and close back to the first
                    // corner: four for a quad (A-B, B-C, C-D, D-A) and three for a triangle (A-B,
                    // B-C, C-A).
                    thisFace.SetEdge(emuMesh.AddEdgeByIndices(rMeshFace.A, rMeshFace.B));
                    thisFace.SetEdge(emuMesh.AddEdgeByIndices(rMeshFace.B, rMeshFace.C));
                    thisFace.SetEdge(emuMesh.AddEdgeByIndices(rMeshFace.C, rMeshFace.D));
                    thisFace.SetEdge(emuMesh.AddEdgeByIndices(rMeshFace.D, rMeshFace.A));
                }
                else
                {
                    thisFace = emuMesh.AddFaceByIndices(rMeshFace.A, rMeshFace.B, rMeshFace.C, i);
                    thisFace.SetEdge(emuMesh.AddEdgeByIndices(rMeshFace.A, rMeshFace.B));
                    thisFace.SetEdge(emuMesh.AddEdgeByIndices(rMeshFace.B, rMeshFace.C));
                    thisFace.SetEdge(emuMesh.AddEdgeByIndices(rMeshFace.C, rMeshFace.A));
                }

                // These two calls run once the face holds all its edges and corners.
                thisFace.AssociateEdgesWithFace();
                thisFace.AssociateVertexWithFace();
            }
            return emuMesh;
        }

        public static Mesh BuildRhinoMeshFromEmuMesh(EmuMesh emuMesh)
        {
            Mesh rMesh = new Mesh();

            // This runs before any index is read, because vertices are added to the Rhino mesh in
            // list order and the corner indices below are used directly as Rhino vertex positions.
            emuMesh.ReassignIndeciesToListPosition();

            //Run through all the vertices
            for (int i = 0; i < emuMesh.GetVertices().Count; i++)
            {
                rMesh.Vertices.Add(CreateRhinoPointFromEmuPoint(emuMesh.GetVertex(i).Point));
            }
 
            //Run through the faces
            for (int i = 0; i < emuMesh.GetFaces().Count; i++)
            {
                EmuFace face = emuMesh.GetFaces()[i];

                int[] indecies = face.GetCornerIndices();

                // Any face type other than Triangle is written as a quad from four corner indices.
                if (face.Type == EmuWires.Structures.Base.TypeMesh.Triangle)
                {
                    rMesh.Faces.AddFace(indecies[0], indecies[1], indecies[2]);
                }
                else //quad
                {
                    rMesh.Faces.AddFace(indecies[0], indecies[1], indecies[2], indecies[3]);
                }
            }
            // Normals are computed once all faces exist, and then Compact removes unreferenced
            // entries and shrinks the mesh arrays.
            rMesh.Normals.ComputeNormals();
            rMesh.Compact();
            return rMesh;
        }


  

        public static Point3d CreateRhinoPointFromEmuVertex(EmuVertex eV)
        {
            return new Point3d(eV.X, eV.Y, eV.Z);
        }

        public static Point3d CreateRhinoPointFromEmuPoint(EmuPoint eV)
        {
            return new Point3d(eV.X, eV.Y, eV.Z);
        }

        public static Line CreateRhinoLineFromEmuLine(EmuLine line)
        {
            return new Line(CreateRhinoPointFromEmuPoint(line.From), CreateRhinoPointFromEmuPoint(line.To));
        }

        public static Line CreateRhinoLineFromEmuEdge(EmuEdge edge)
        {
            return new Line(CreateRhinoPointFromEmuPoint(edge.Start.Point), CreateRhinoPointFromEmuPoint(edge.End.Point));
        }

        public static Vector3d CreateRhinoVectorFromEmuVector(EmuVector eV)
        {
            return new Vector3d(eV.X, eV.Y, eV.Z);
        }
        public static EmuPoint CreateEmuPointFromRhinoPoint(Point3d rPt)
        {
            return new EmuPoint(rPt.X, rPt.Y, rPt.Z);
        }
    }
}
