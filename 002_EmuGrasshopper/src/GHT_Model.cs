/*
 * Collects the Grasshopper-side materials, sections, elements, supports and loads, and builds them
 * into one structural Model. AssembleEmuModel converts each list in a fixed order, then runs the
 * model's preprocessing. Reset swaps in a fresh Model with the same tolerance and tells every
 * wrapper to forget what it built, so the next assembly recreates everything. Solve runs a solver
 * and keeps its results for GetCurrentResults. Default material and section are created lazily
 * from the model's factories and cached.
 */
using Emu.Geometry.Base;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.Exceptions;
using Emu.Structural.Material;
using Emu.Structural.Repositories;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public class GHT_Model : SimpleGooImplementation
    {
        /// <summary>
        /// Built on first request and reused afterwards, so every element without its own input
        /// shares one instance.
        /// </summary>
        GHT_Material _defaultMaterial;
        GHT_XSection _defaultXSection;
        /// <summary>
        /// Results of the last Solve call, returned again by GetCurrentResults.
        /// </summary>
        Structural.Data.IFeResults _results;

        /// <summary>
        /// Falls back to a tolerance of 0.0001.
        /// </summary>
        public GHT_Model()
            : this(0.0001)
        {

        }

        public GHT_Model(double tolerance)
        {
            Model = new global::Emu.Structural.Elements.Model(tolerance);
            Nodes = new List<global::Emu.Structural.Elements.Node>();
            Elements = new List<GHT_Element>();
            Loads = new List<GHT_Load>();
            XSections = new List<GHT_XSection>();
            Materials = new List<GHT_Material>();
            Supports = new List<GHT_Support>();
        }

        public Model Model
        {
            get; set;
        }

        public List<global::Emu.Structural.Elements.Node> Nodes
        {
            get; set;
        }

        public List<GHT_Element> Elements
        {
            get; set;
        }

        public List<GHT_Load> Loads
        {
            get; set;
        }

        public List<GHT_Support> Supports
        {
            get; set;
        }

        public List<GHT_XSection> XSections
        {
            get; set;
        }

        public List<GHT_Material> Materials
        {
            get; set;
        }

        public bool HasBeenRebuilt
        {
            get; set;
        }
        public bool HasBeenUpdated
        {
            get; set;
        }
        

        /// <summary>
        /// Materials and sections are converted before elements, because elements given by id look
        /// them up in the model's repositories. Supports and loads follow the elements, and
        /// preprocessing runs last on the complete model.
        /// </summary>
        public void AssembleEmuModel()
        {
            AddMaterials();
            AddXSections();
            AddElements();
            AddSupports();
            AddLoads();

            PreProcessFemModel();
        }

        /// <summary>
        /// The new Model keeps the tolerance passed at construction.
        /// </summary>
        public void Reset()
        {
            // Builds a fresh Model with the old tolerance, so the wrappers' cached objects no
            // longer belong to any model and must be cleared below.
            Model = new Model(Model.Tolerance);

            foreach (var material in Materials)
            {
                material.Clear();
            }
            foreach (var elem in Elements)
            {
                elem.Clear();
                // An element's own section and material are cleared too, since they need not
                // appear in the XSections or Materials lists.
                elem.CrossSection?.Clear();
                elem.Material?.Clear();
            }
            foreach (var load in Loads)
            {
                load.Clear();
            }
            foreach (var sec in XSections)
            {
                sec.Clear();
            }
            foreach (var support in Supports)
            {
                support.Clear();
            }
        }

        public void PreProcessFemModel()
        {
            Model.PreProcessFemModel();
        }

        public GHT_AnalysisResults Solve(Structural.Solvers.ISolver solver)
        {
            var results = solver.Solve();
            _results = results;
            return new GHT_AnalysisResults(results, this);
        }

        /// <summary>
        /// Wraps whatever Solve stored last, without running the solver.
        /// </summary>
        public GHT_AnalysisResults GetCurrentResults(Structural.Solvers.ISolver solver)
        {
            return new GHT_AnalysisResults(_results, this);
        }

        public GHT_Material GetDefaultMaterial()
        {
            if (_defaultMaterial == null)
            {
                var mat = Model.MaterialFactory.CreateDefaultMaterial();
                _defaultMaterial = new GHT_IsotropicMaterial(mat as GenericElasticMaterial);
            }
            return _defaultMaterial;
        }

        public GHT_XSection GetDefaultCrossSection()
        {
            if (_defaultXSection == null)
            {
                // Uses the model's factory, so the default matches whatever the structural library
                // defines.
                var xsec = Model.XSectionFactory.CreateDefaultXSection();
                _defaultXSection = new GHT_CircularXSection(xsec as CircularHollowSection);
            }
            return _defaultXSection;
        }

        private void AddMaterials()
        {
            foreach (var material in Materials)
            {
                material.ToEmuMaterial(this);
            }
        }

        private void AddXSections()
        {
            foreach (var xsection in XSections)
            {
                xsection.ToEmuXSection(this);
            }
        }

        private void AddElements()
        {
            foreach (var elem in Elements)
            {
                elem.ToEmuElement(this);
            }
        }

        private void AddSupports()
        {
            foreach (var support in Supports)
            {
                support.ToEmuSupport(this);
            }
        }

        private void AddLoads()
        {
            // Loads and the element line load map are emptied first, so repeated assemblies do not
            // stack loads on top of earlier ones.
            Model.Forces.Clear();
            Model.Forces.ClearElementLineLoadMap();
            foreach (var load in Loads)
            {
                load.ToEmuLoad(this);
            }
        }
        
        public override string ToString()
        {
            return Model.ToString();
        }

        /// <summary>
        /// Delegates to the structural model, so the result reflects the last assembly.
        /// </summary>
        public double CalcModelWeight()
        {
            return Model.CalculateModelWeight();
        }
    }
}
