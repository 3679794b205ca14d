/*
 * Moves mesh and line data between Rhino geometry and EmuMesh. A Rhino mesh can be appended to an
 * existing EmuMesh, with its vertex and face indices shifted past what is already there. EmuMesh
 * edges become Rhino lines, and straight curves become EmuMesh edges. An EmuMesh is rebuilt as a
 * Rhino mesh by renumbering it, copying its vertices in list order and adding its faces by corner
 * index.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Rhino;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    //////////////////////////////////////////////////////////
    /// MESH CONVERTERS
    //////////////////////////////////////////////////////////
    public static class MeshConverters
    {
        /// <summary>
        /// Returns false and leaves structure untouched when mesh is null or has fewer than three
        /// vertices. Otherwise Rhino vertex i is added as i + vertexStart and face i as i +
        /// faceStart; for example, with 10 existing vertices and largest face index 4, Rhino face 0
        /// with corners 0, 1, 2 becomes face 5 over vertices 10, 11, 12.
        /// </summary>
        public static bool CreateNodesBarsPanelsFromMeshNew(ref EmuMesh structure, Mesh mesh, string layerName)
        {
            //////////////////////////////////////////////////////
            ///wichtig startpunkt für vertices und mesh_faces herausfinden
            var vertexStart = structure.GetVertices().Count;
            // New face indices start one above the structure's largest, as vertex indices start
            // at its vertex count.
            var faceStart = structure.FindMaxFaceIndex() + 1;
            var meshAdded = false;
            //wenns mesh ist soll es weiter gehen

            if (mesh != null && mesh.Vertices.Count > 2)
            {
                /////////////////////////////////////////////////////////////////
                ///Vertexwerte der Nodes werden übertragen
                for (int i = 0; i < mesh.Vertices.Count; i++)
                    structure.AddVertexByXYZIndex(mesh.Vertices[i].X, mesh.Vertices[i].Y, mesh.Vertices[i].Z, i + vertexStart);

                for (int i = 0; i < mesh.Faces.Count; i++)
                {
                    List<EmuEdge> edges = new List<EmuEdge>();
                    List<EmuVertex> verts = new List<EmuVertex>();

                    // Corners are shifted by the same vertexStart used for the vertices above, so
                    // they name the newly added vertices rather than ones already in the
                    // structure.
                    var v1 = mesh.Faces[i].A + vertexStart;
                    var v2 = mesh.Faces[i].B + vertexStart;
                    var v3 = mesh.Faces[i].C + vertexStart;

                    verts.Add(structure.GetVertex(v1));
                    verts.Add(structure.GetVertex(v2));
                    verts.Add(structure.GetVertex(v3));

                    //edges
                    edges.Add(structure.AddEdgeByVertices(verts[0], verts[1]));
                    edges.Add(structure.AddEdgeByVertices(verts[1], verts[2]));


                    // A triangle closes with edge 2 to 0; a quad adds corner D and the edges 2 to
                    // 3 and 3 to 0.
                    if (mesh.Faces[i].IsTriangle)
                    {
                        edges.Add(structure.AddEdgeByVertices(verts[2], verts[0]));
                        structure.AddFaceByNodesAndBarsIndex(verts, edges, i + faceStart, layerName);
                    }
                    else
                    {
                        var v4 = mesh.Faces[i].D + vertexStart;
                        verts.Add(structure.GetVertex(v4));
                        edges.Add(structure.AddEdgeByVertices(verts[2], verts[3]));
                        edges.Add(structure.AddEdgeByVertices(verts[3], verts[0]));
                        structure.AddFaceByNodesAndBarsIndex(verts, edges, i + faceStart, layerName);
                    }


                }

                meshAdded = true;

            }


            return meshAdded;
        }

        public static List<Line> CreateLinesFromEmuMesh(EmuMesh emuMesh)
        {
            var lines = new List<Line>();
            //##########################Alle Bars ausgeben############################
            for ( int i = 0; i < emuMesh.GetEdges().Count; i++ )
            {
                var bar = emuMesh.GetEdges()[i];
                var n0 = new Point3d( bar.Start.Point.X , bar.Start.Point.Y , bar.Start.Point.Z);
                var n1 = new Point3d( bar.End.Point.X , bar.End.Point.Y , bar.End.Point.Z);
                Line line = new Line(n0, n1);
                lines.Add(line);
            }
            return lines;
        }

        public static bool CreateVerticesEdgesFromLines(ref EmuMesh emuMesh, IEnumerable<Curve> curves)
		{
            string layerName = null;
            foreach (var curve in curves)
            {
                var nurbs = curve.ToNurbsCurve();
                

                // A curve whose NURBS form has fewer than three control points is a straight
                // segment, so it becomes one edge between its end points with a null layer name;
                // other curves are skipped, and true is returned regardless.
                if (nurbs.Points.Count < 3)
                {
                    EmuPoint startPt = curve.PointAtStart.ToEmuPoint();
                    EmuPoint endPt = curve.PointAtEnd.ToEmuPoint();
                    emuMesh.CreateEdgeFrom3dPts(startPt, endPt, layerName);
                }
            }
            return true;
        }

        /// <summary>
        /// Renumbers the given EmuMesh in place before reading it, so that its vertex i becomes
        /// Rhino vertex i and its face corner indices line up with the Rhino vertex list.
        /// </summary>
        public static Mesh BuildRhinoMeshFromEmuMesh( EmuMesh emuMesh)
        {
            var output = new Mesh();

            //###########################Rhino-Vertex-Coords###########################
                emuMesh.ReassignIndeciesToListPosition();

                for (int i = 0; i < emuMesh.GetVertices().Count; i++)
                {
                    output.Vertices.Add( emuMesh.GetVertex(i).Point.ToPoint3d());
                }

            //#####################Rhino-these-vertex-indices-makeup-this-face#################
            for (int i = 0; i < emuMesh.GetFaces().Count; i++)
            {
                var emuFace = emuMesh.GetFaces()[i];
                var faceIndices = emuFace.GetCornerIndices();
                // Any face not typed Triangle is read as a quad and must have four corner indices.
                if (emuFace.Type == EmuWires.Structures.Base.TypeMesh.Triangle)
                    output.Faces.AddFace(faceIndices[0], faceIndices[1], faceIndices[2]);
                else
                    output.Faces.AddFace(faceIndices[0], faceIndices[1], faceIndices[2], faceIndices[3]);
            }

            // Normals are computed after every face exists, and Compact then drops unreferenced
            // items and reindexes.
            output.Normals.ComputeNormals();
            output.Compact();

            return output;
        }
    }
}
