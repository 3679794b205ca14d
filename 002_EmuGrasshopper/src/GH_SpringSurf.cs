/*
 * Gathers a target surface, a point list, spring settings and optional timber design parameters,
 * and writes them onto one spring-surface object that it outputs. SolveInstance first checks the
 * license, then reassigns the field through IterationGoo, then reads the six required inputs in
 * order. It returns with no output as soon as one of them is missing. The object's properties are
 * overwritten only after every input has been read, so a partial solve leaves that object's
 * properties as they were.
 */
using System;
using System.Collections.Generic;
using Emu.Grasshopper.Properties;
using Emu.Structural.Design;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GH_SpringSurf : GH_EmuComponent
    {
        /// <summary>
        /// One spring-surface object per iteration is reused and changed on every solve, so earlier
        /// outputs refer to the same instance.
        /// </summary>
        GHT_SpringSurf _innerSpringSurf;

        public GH_SpringSurf()
          : base("SpringSurf", "SpringSurf",
              "SpringSurf",
              Properties.Resources.PluginName, Properties.Resources.CategoryLoad)
        {
            // Creating the object here means the field already holds an instance when the first
            // solve passes it to IterationGoo.
            _innerSpringSurf = new GHT_SpringSurf();

        }

        protected override System.Drawing.Bitmap Icon => Resources.springsurf;

        public override Guid ComponentGuid => new Guid("df1833a7-fdc6-481f-91f5-473fef4747e7");

        /// <summary>
        /// The two flags are combined; hidden keeps the component off the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary | GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "surf", "Target surface to pull to", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "pts", "Points to create springs from", GH_ParamAccess.list);
            pManager.AddNumberParameter("Spring Constant", "k", "Defines stiffness of spring", GH_ParamAccess.item);
            pManager.AddNumberParameter("Target length", "TargetLength", "TargetLength as percentage of inital length", GH_ParamAccess.item);
            // Read as an integer and stored unchanged as ProjectionMethod; nothing here checks it
            // against the 0 and 1 named in the description.
            pManager.AddIntegerParameter("Surface approx", "sAprox", "0 = Vectical from points, 1 = Closest point from surface. Or insert custom vector", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Projection frequency", "projFreq", "Number of iterations between the projections to surface. Put zero for no projection.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Design parameters", "dParams", "Design parameters", GH_ParamAccess.item);
            // Only the design parameters input is optional; a missing value on any of the other
            // six inputs makes SolveInstance return without output.
            pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Springs", "Springs", "Generated Springs to surface");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            _innerSpringSurf = IterationGoo(DA, _innerSpringSurf);

            Surface surface = null;
            List<Point3d> points = new List<Point3d>();
            // These -1 starting values are never tested, because a failed GetData returns before
            // they could be used.
            double k = -1;
            double targetLength = -1;
            int projFrequency = -1;
            int surfApprox = -1;
            TimberDesignParameters designParams = null;

            if (!DA.GetData(0, ref surface)) return;
            if (!DA.GetDataList(1, points)) return;
            if (!DA.GetData(2, ref k)) return;
            if (!DA.GetData(3, ref targetLength)) return;
            if (!DA.GetData(4, ref surfApprox)) return;
            if (!DA.GetData(5, ref projFrequency)) return;
            // With no design parameters connected, a fresh object with Activated false is stored,
            // so DesignParams is not null after a completed solve.
            if (!DA.GetData(6, ref designParams))
            {
                designParams = new TimberDesignParameters();
                designParams.Activated = false;
            }

            // All seven properties are assigned on every completed solve, so none keeps an input
            // value from an earlier solve; Nodes receives the list created at the start of this
            // solve.
            _innerSpringSurf.TargetSurface = surface;
            _innerSpringSurf.SpringConstant = k;
            _innerSpringSurf.TargetLength = targetLength;
            _innerSpringSurf.Nodes = points;
            _innerSpringSurf.ProjectionFrequency = projFrequency;
            _innerSpringSurf.ProjectionMethod = surfApprox;
            _innerSpringSurf.DesignParams = designParams;
            DA.SetData(0, _innerSpringSurf);
        }
    }
}
