/*
 * Grasshopper component that turns lines into one beam value with a material, a cross section, a
 * group and optional local Y axis vectors. Zero-length lines are dropped first, and the component
 * warns and stops if none remain. It relies on GH_Bar's shared helpers for default or cast
 * material and section. GetNextItemInList pairs a short list of values with a longer list of lines
 * by reusing the last value.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Grasshopper
{
    public class GH_Beam : GH_EmuComponent
    {
        GHT_Beam _beam;
        public GH_Beam()
          : base("Beam", "Beam", "Create a 12 DOF Beam element from a line, material and cross section. By default a steel material and a circular section is assigned to the beam.",
                Properties.Resources.PluginName, Properties.Resources.CategoryElement)
        {
            _beam = new GHT_Beam();
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_Beam;

        public override Guid ComponentGuid => new Guid("bad0d7e2-32ba-4ff3-9db0-f9bed6113970");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            var optIndices = new List<int>();
            pManager.AddLineParameter("Line", "Lines", "Lines to create beams of", GH_ParamAccess.list);
            optIndices.Add(pManager.AddGenericParameter("Material", "Mat", "Material or index.", GH_ParamAccess.item));
            optIndices.Add(pManager.AddGenericParameter("Cross section", "Sec", "Cross section or index.", GH_ParamAccess.item));
            optIndices.Add(pManager.AddIntegerParameter("Group", "Gro", "Group", GH_ParamAccess.item, 0));
            // Axis vectors are a list so that each line can get its own local Y direction.
            optIndices.Add(pManager.AddVectorParameter("Coordinate axis", "Ax", "Local Y coordinate axis.", GH_ParamAccess.list));

            // Every input except the lines is marked optional by the indices collected above.
            foreach (int index in optIndices)
            {
                pManager[index].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Beams", "Beam", "Generated beams");
        }

        /// <summary>
        /// Clamps the index into the list. For [a, b], index 5 gives b, index -1 gives a, and an
        /// empty list gives default(T).
        /// </summary>
        public static T GetNextItemInList<T>(List<T> list, int index)
        {
            if (list.Count == 0) { return default(T); }
            if (index < 0) { return list[0]; }
            if (index > list.Count -1) { return list[list.Count-1]; }

            return list[index];
        }
        
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk) { EmuAssemblyInfo.LeaveComponent(this); return; }
            _beam = IterationGoo(DA, _beam);

            var lines = new List<Rhino.Geometry.Line>();
            int group = -1;
             
            if (!DA.GetDataList(0, lines)) { return; }

            // Lines of length zero are removed, since they cannot give a beam direction.
            var filteredLines = new List<Rhino.Geometry.Line>();
            foreach (var line in lines)
            {
                if (line.Length != 0)
                {
                    filteredLines.Add(line);
                }
            }

            lines = filteredLines;

            // Only lines that passed the filter count, so a list of zero-length lines also ends
            // here.
            if (lines.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The list of lines is either empty, consists of nulls only or 0 length elements.Component will terminate");
                return;
            }

            object objMat = null;
            object objSec = null;

            if (!DA.GetData(1, ref objMat))
            {
                objMat = GH_Bar.CreateDefaultMaterial(this, objMat);
                var mat = objMat as GHT_Material;
                _beam.Material = mat;
                _beam.MaterialId = null;
            }
            else
            {
                GH_Bar.TryCastMaterial(_beam, objMat);
            }

            if (!DA.GetData(2, ref objSec))
            {
                objSec = GH_Bar.CreateDefaultXSec(objSec, this);
                var sec = objSec as GHT_XSection;
                _beam.CrossSection = sec;
                _beam.CrossSectionId = null;
            }
            else
            {
                GH_Bar.TryCastSec(_beam, objSec);
            }
            
            DA.GetData(3, ref group);
            var yAxis = new List<Rhino.Geometry.Vector3d>();
            // The axis list may stay empty, which makes GHT_Beam use an unset axis for new beams.
            DA.GetDataList(4, yAxis);

            _beam.Group = group;
            _beam.YAxis = yAxis;
            _beam.ClearTempLines();
            // Lines are stored after group and axes, so ToEmuElement later sees a consistent set.
            _beam.AddLines(lines);

            DA.SetData(0, _beam);
        }   
    }
}
