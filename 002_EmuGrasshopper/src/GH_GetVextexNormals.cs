/*
 * Converts a Rhino mesh into an Emu mesh, orients its faces consistently and computes vertex
 * normals by averaging the surrounding face normals. It then outputs, for each vertex, the normal,
 * the position and an area value. The three output lists follow the same vertex order, so index i
 * in each refers to the same vertex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using Emu.Geometry;
using Emu.Geometry.Base;

namespace Emu.Grasshopper
{
    public class GH_GetVextexNormals : GH_EmuComponent
    {
        public GH_GetVextexNormals()
            : base("Mesh Vextex Normals", "MeshVertexNormals", 
                  "Computes the vertex normals of a mesh. This is done by averaging the surrounding face normals around a vertex.",
                  Properties.Resources.PluginName, Properties.Resources.CategoryMisc)
        {
        }

        // Class specifics
        public override Guid ComponentGuid { get { return new Guid("0a01093c-e06c-485f-8159-39d285d56770"); } }
        public override GH_Exposure Exposure { get { return GH_Exposure.primary; } }

        #region IO                 
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "m", "Mesh to operate on", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_VectorParam("Vectors", "V", "Vertex normals", GH_ParamAccess.list);
            pManager.Register_PointParam("Points", "P", "Vertices", GH_ParamAccess.list);
            pManager.Register_DoubleParam("Areas", "A", "Areas", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }

            Mesh iRhinoMesh = null;

            if (!DA.GetData(0, ref iRhinoMesh)) { return; }
            // Also stops when the read succeeds but yields a null mesh, so the conversion only
            // receives a real mesh.
            if (iRhinoMesh == null) { return; }
            
            var mesh = RhinoUtils.CreateEmuMeshFromRhinoMesh(iRhinoMesh);

            // update mesh normals; UnifyNormals walks the face neighbours found here
            mesh.FindAdjacentEmuFaces();
            // Orientation is unified before the normals are calculated, so that averaged face
            // normals around a vertex do not cancel where neighbouring faces point opposite ways.
            mesh.UnifyNormals();
            mesh.CalculateFacesAndVerticesNormals();

            List<Point3d> verticesList = new List<Point3d>();
            List<Vector3d> vextexNormalsList = new List<Vector3d>();
            List<double> areasList = new List<double>();

            // output also vertex normals
            foreach (var vertex in mesh.GetVertices())
            {
                verticesList.Add(RhinoUtils.CreateRhinoPointFromEmuVertex(vertex));
                vextexNormalsList.Add(RhinoUtils.CreateRhinoVectorFromEmuVector(vertex.Normal));

                // CalNodeInitialArea runs right before vertex.Area is read, so each area value is
                // computed for this mesh.
                vertex.CalNodeInitialArea();
                areasList.Add(vertex.Area);
            }

            //set the outputs
            DA.SetDataList(0, vextexNormalsList);
            DA.SetDataList(1, verticesList);
            DA.SetDataList(2, areasList);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.meshnormal;
            }
        }
        #endregion
    }
}
