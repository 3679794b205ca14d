/*
 * Grasshopper component that reads a mesh, a list of vertex indices and a distance, builds a
 * KerfApp from them and runs its Initialize step. It then collects the app's per-unit lofts,
 * unrolled breps, seam marker points, sweeps and fillet radii, and fills lists and data trees
 * through the app's Get methods. All results go to 24 outputs, written by index. The order of
 * output registration is therefore tied to the index order of the final SetData calls.
 */
using Emu.Geometry.Base;
using Emu.Grasshopper.Properties;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public class GH_KerfStructure : GH_EmuComponent
    {
        public GH_KerfStructure() : base("KerfStructure", "Kerf", "KerfStructure", "Emu", "Kerf")
        {
            
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Inputs are read back by position in SolveInstance: 0 is the mesh, 1 the vertex
            // order, 2 dvert.
            pManager.AddMeshParameter("Mesh", "m", "Mesh to operate on", GH_ParamAccess.item);
            pManager.AddIntegerParameter("VertexOrder", "VertexOrder", "List of vertex indices to indicate search flow", GH_ParamAccess.list);
            // dvert defaults to 0.04 when the input is left unconnected.
            pManager.AddNumberParameter("dvert", "dvert", "dvert", GH_ParamAccess.item, 0.04);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {         
            // Each registration's position is the index used by the matching SetData call at the
            // end of SolveInstance, so inserting or reordering an output here shifts every later
            // one.
            pManager.Register_MeshParam("mesh", "m", "mesh", GH_ParamAccess.list);
            pManager.Register_GenericParam("lofts", "lofts", "lofts", GH_ParamAccess.list);
            pManager.Register_GenericParam("unrollbreps", "unrollb", "indices", GH_ParamAccess.list);
            pManager.Register_GenericParam("faceindices", "facei", "facindices", GH_ParamAccess.tree);
            pManager.Register_GenericParam("facunrollcentres", "facunrollcentres", "unrollcentres", GH_ParamAccess.tree);
            pManager.Register_GenericParam("facecentres", "facecentres", "facecentres", GH_ParamAccess.tree);
            pManager.Register_GenericParam("unitInices", "unitInices", "unitInices", GH_ParamAccess.list);
            pManager.Register_GenericParam("unitUnrollcentres", "unitUnrollcentres", "unitUnrollcentres", GH_ParamAccess.list);
            pManager.Register_GenericParam("unitCentres", "unitCentres", "unitCentres", GH_ParamAccess.list);
            pManager.Register_GenericParam("verticesLoop", "verticesLoop", "verticesLoop", GH_ParamAccess.list);
            pManager.Register_GenericParam("emuMesh", "emuMesh", "emuMesh", GH_ParamAccess.item);
            pManager.Register_GenericParam("seamPoints", "seamPoints", "seamPoints", GH_ParamAccess.list);
            pManager.Register_GenericParam("zipTieHoles", "zipTieHoles", "zipTieHoles", GH_ParamAccess.tree);
            pManager.Register_GenericParam("zipUnrolled", "zipUnrolled", "zipUnrolled", GH_ParamAccess.tree);
            pManager.Register_GenericParam("sweeps", "sweeps", "sweeps", GH_ParamAccess.tree);
            pManager.Register_GenericParam("fillets", "fillets", "fillets", GH_ParamAccess.tree);
            pManager.Register_GenericParam("unrolledfillets", "unrolledfillets", "unrolledfillets", GH_ParamAccess.tree);
            pManager.Register_GenericParam("radiusPositive", "radiusPositive", "radiusPositive", GH_ParamAccess.list);
            pManager.Register_GenericParam("radiusNegative", "radiusNegative", "radiusNegative", GH_ParamAccess.list);
            pManager.Register_GenericParam("perpLinesOnUnits", "perpLinesOnUnits", "perpLinesOnUnits", GH_ParamAccess.tree);
            pManager.Register_GenericParam("perpLinesOnUnrolled", "perpLinesOnUnrolled", "perpLinesOnUnrolled", GH_ParamAccess.tree);
            pManager.Register_GenericParam("faceHasSeam", "faceHasSeam", "faceHasSeam", GH_ParamAccess.tree);
            pManager.Register_GenericParam("faceIsNaked", "faceIsNaked", "faceIsNaked", GH_ParamAccess.tree);
            pManager.Register_GenericParam("zipsOnSeamFace", "zipsOnSeamFace", "zipsOnSeamFace", GH_ParamAccess.tree);
            

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The licence is checked before any input is read, so an unlicensed run hands off to
            // LeaveComponent and produces no outputs.
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            Mesh mesh = null;
            // Any missing, null or empty input returns early and leaves every output unset for
            // this solve.
            if (!DA.GetData(0, ref mesh)) return;
            if (mesh == null) return;
            List<int> order = new List<int>();
            if (!DA.GetDataList(1, order)) return;
            if (order.Count == 0) return;
            // The value -1 acts as a "not read" marker, so an explicit input of exactly -1 also
            // ends the solve.
            double dvert = -1;
            if (!DA.GetData(2, ref dvert)) return;
            if (dvert == -1) return;

            // Hole distances and the traverse sequence are assigned before Initialize is called,
            // and every result read below comes from the app after that call.
            KerfApp app = new KerfApp(mesh);
            app.SetHoleDistances(dvert, 0.03);
            app.TraverseSequence = order;
            app.Initialize();

            List<Mesh> emuMeshes = new List<Mesh>();
            // Output 0 always holds exactly two meshes, the negative offset first and the positive
            // offset second.
            emuMeshes.Add(app.OffsetNegMesh);
            emuMeshes.Add(app.OffsetPosMesh);

            var lof = new List<Brep>();
            var unrollbreps = new List<Brep>();
            var points = new List<Point3d>();

            // Lofts keep one entry per unit, while the unfolded breps of all units are flattened
            // into one list and lose their per-unit grouping.
            foreach (var s in app.KerfUnits)
            {
                lof.Add(s.Loft);
                unrollbreps.AddRange(s.UnfoldedBrep);
                var edge = s.EdgeWhereSeamIs;

                // Only units with a seam edge add a point, so the seam point list can be shorter
                // than the unit list and its indices need not match unit indices.
                if (edge != null)
                {
                    Point3d m = RhinoUtils.CreateRhinoPointFromEmuPoint(edge.MidPoint);
                    Vector3d direction = s.VolumentricCentre - m;

                    // The marker moves 30% of the way from the edge midpoint toward the unit's
                    // volumetric centre; for a midpoint (0,0,0) and a centre (10,0,0) it lands at
                    // (3,0,0).
                    m += (0.3 * direction);
                    points.Add(m);
                }
            }


            DataTree<int> fi = new DataTree<int>();
            DataTree<Point3d> fcent = new DataTree<Point3d>();
            DataTree<Point3d> funrollcent = new DataTree<Point3d>();
            // The argument order here (indices, unrolled centres, centres) matches outputs 3, 4
            // and 5 below.
            app.GetKerfFaceIndicesAndUnrolledCentres(fi, funrollcent, fcent);

            List<int> unitI = new List<int>();
            List<Point3d> unitUnrollcent = new List<Point3d>();
            List<Point3d> unitCent = new List<Point3d>();
            app.GetKerfUnitIndicesAndUnrolledCentres(unitI, unitUnrollcent, unitCent);

            DataTree<Point3d> zipHoles = new DataTree<Point3d>();
            DataTree<Point3d> zipUnrolled = new DataTree<Point3d>();
            app.GetPositionsOfZipTieHoles(zipHoles, zipUnrolled);

            DataTree<Curve> perpOnUnits = new DataTree<Curve>();
            DataTree<Curve> perpOnUnRolled = new DataTree<Curve>();
            app.GetPerpendicularMidLinesOnFacesForLaserCutting(perpOnUnits, perpOnUnRolled);


            DataTree<Curve> fillet = new DataTree<Curve>();
            DataTree<Curve> unrolledfillet = new DataTree<Curve>();
            app.GetFilletCurves(fillet, unrolledfillet);


            DataTree<Brep> sweeps = new DataTree<Brep>();
            int count = 0;

            // Each unit's sweeps go into branch {count}, so branch i holds the sweeps of the i-th
            // entry of KerfUnits.
            foreach (var x in app.KerfUnits)
            {
                GH_Path path = new GH_Path(count);
                sweeps.AddRange(x.Sweeps, path);
                count++;
            }
            

            // radius of fillets
            List<double> radiusPositive = new List<double>();
            List<double> radiusNegative = new List<double>();

            // One radius per unit, in KerfUnits order, so index i in both radius lists lines up
            // with sweep branch i.
            foreach (var r in app.KerfUnits)
            {
                radiusPositive.Add(r.FilletPositive);
                radiusNegative.Add(r.FilletNegative);
            }

            // Naked Faces and Seam Faces
            DataTree<bool> hasSeamData = new DataTree<bool>();
            DataTree<bool> isNakedData = new DataTree<bool>();
            // Both trees are filled by separate app calls into fresh, empty trees.
            app.GetKerfFaceHasSeamData(hasSeamData);
            app.GetKerfFaceIsNakedData(isNakedData);

            // Unrolled Ziptie on seamface
            DataTree<Point3d> unrolledZiptiesOnSeamFace = new DataTree<Point3d>();
            app.GetUnrolledZiptiesOnSeamFace(unrolledZiptiesOnSeamFace);

            // Index order here must mirror RegisterOutputParams.
            DA.SetDataList(0, emuMeshes);
            DA.SetDataList(1, lof);
            DA.SetDataList(2, unrollbreps);
            DA.SetDataTree(3, fi);
            DA.SetDataTree(4, funrollcent);
            DA.SetDataTree(5, fcent);
            DA.SetDataList(6, unitI);
            DA.SetDataList(7, unitUnrollcent);
            DA.SetDataList(8, unitCent);
            DA.SetDataList(9, app.VertexIndexInLoop);
            DA.SetData(10, app.EmuMiddleMesh);
            DA.SetDataList(11, points);
            DA.SetDataTree(12, zipHoles);
            DA.SetDataTree(13, zipUnrolled);
            DA.SetDataTree(14, sweeps);
            DA.SetDataTree(15, fillet);
            DA.SetDataTree(16, unrolledfillet);
            DA.SetDataList(17, radiusPositive);
            DA.SetDataList(18, radiusNegative);
            DA.SetDataTree(19, perpOnUnits);
            DA.SetDataTree(20, perpOnUnRolled);
            DA.SetDataTree(21, hasSeamData);
            DA.SetDataTree(22, isNakedData);
            DA.SetDataTree(23, unrolledZiptiesOnSeamFace);



        }

        /// <summary>
        /// A hidden component is left off the toolbar but can still be placed, for example by
        /// search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Resources.meshnormal;

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// breaks existing files that use it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e9cf5450-c1b9-46da-9a6c-d9ab0077899e");
       
    }
}
