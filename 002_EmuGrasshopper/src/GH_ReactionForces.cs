/*
 * Grasshopper component that reports reaction results for each support in the model. It gives the
 * support's displaced node position, its reaction force vector and a moment vector built from the
 * three rotational reactions. It also gives the sum of the force Z components. All three lists
 * follow the order of model.Model.Supports, so entry i of each belongs to the same support.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Emu.Grasshopper.Properties;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Support;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GH_ReactionForces : GH_EmuComponent
    {
        public GH_ReactionForces() : base("Reaction Forces", "ReactForce",
            "View the reaction forces in of model", Resources.PluginName,
            Resources.CategoryAnalysis)
        { }


        protected override Bitmap Icon => Resources.GH_SupportReactions;
        public override Guid ComponentGuid => new Guid("A33BA593-1DD4-46CE-8960-1736BFBD41DF");

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite element Model", "Model", "The FE model to extract the reaction forces from.",GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Location", "Loc", "Location of the supports.",GH_ParamAccess.list);
            pManager.AddVectorParameter("Forces", "Forc", "Forces",GH_ParamAccess.list);
            pManager.AddVectorParameter("Moments", "Mom", "Moments",GH_ParamAccess.list);
            pManager.AddNumberParameter("Vertical", "Vert", "Sum of vertical reaction forces [N].",GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            GHT_AnalysisResults goo = null;
            if (!DA.GetData(0, ref goo)) return;
            var result = goo.Result;
            var model = goo.Model;
            var forces=new List<Vector3d>();
            var moments=new List<Vector3d>();
            var locations = new List<Point3d>();
            var normalForce = 0.0;
            foreach(var item in model.Model.Supports)
            {
                // The support's node index is the key for the position, force and moment lookups
                // below.
                var index = (item as NodalSupport).IndexInModel;
                // Uses the one-argument DisplacedNode, without an amplification factor.
                var pt = result.DisplacedNode(index);
                locations.Add(new Point3d(pt.X, pt.Y, pt.Z));
                var forc = result.NodeReactionForce(index);
                // Sums the Z component of each support's force: supports with Z reactions of 10
                // and 15 give 25.
                normalForce += forc.Z;
                forces.Add(new Vector3d(forc.X, forc.Y, forc.Z));
                // Moment components come from the XX, YY and ZZ reactions at the same node.
                moments.Add(new Vector3d(result.NodeReactionForce(index, DofType.XX), result.NodeReactionForce(index, DofType.YY), result.NodeReactionForce(index, DofType.ZZ)));
            }
            DA.SetDataList(0, locations);
            DA.SetDataList(1, forces);
            DA.SetDataList(2, moments);
            DA.SetData(3,normalForce);
        }
    }
}
