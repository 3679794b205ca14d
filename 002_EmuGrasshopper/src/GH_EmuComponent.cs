/*
 * Base class for the Emu components, adding usage logging, an update check and per-iteration
 * output objects on top of GH_Component. Document events drive the logging: adding or loading
 * starts the timer, AfterSolveInstance counts solves, and unloading or removal submits name,
 * status, run time, version, install id and counts through DataLog. The first component added in
 * the process asks ApiGate for the latest version and shows an update window when that version is
 * newer. IterationGoo lets a derived SolveInstance reuse one output object per iteration across
 * solves.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.IO;
using Emu.Structural.Elements;
using Emu.Structural;
using System.Diagnostics;
using Rhino.Geometry;
using Emu.Grasshopper.Properties;
using Emu.HTTP;
using Rhino;
using Emu.Structural.Material;
using Emu.Structural.CrossSection;
using Emu.Structural.Repositories;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Emu.UI;

namespace Emu.Grasshopper
{
    /// <summary>
    /// An over class for all Emu Grasshopp components.
    /// </summary>
    public abstract class GH_EmuComponent : GH_Component
    {
        
        /// <summary>
        /// The full type name serves as the log entry name, so each component kind logs under its
        /// own name.
        /// </summary>
        private readonly String _name;
        /// <summary>
        /// Number of solves since the component was added or the document was last loaded; reported
        /// in LogData.
        /// </summary>
        private int _numberOfHits;
        /// <summary>
        /// Sum of input data counts over all solves; unlike _numberOfHits, it is not reset on load.
        /// </summary>
        private int _elementsModified;
        protected static bool _isInvalid;
        /// <summary>
        /// Static, so only the first component added in the process triggers the update check.
        /// </summary>
        private static bool _firstToBeAdded = true;
        private DateTime startTime;
        /// <summary>
        /// Output objects indexed by iteration, filled by IterationGoo.
        /// </summary>
        private readonly List<object> _iterationGoos = new List<object>();

        /// <inheritdoc />
        public GH_EmuComponent(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {

            this._name = this.GetType().ToString();
            _numberOfHits = 0;
            _isInvalid = false;
        }

        /// <inheritdoc />
        public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
        {
            base.DocumentContextChanged(document, context);

            switch (context)
            {
                // Unloading the document submits this component's log; loading restarts the timer
                // and the hit count.
                case (GH_DocumentContext.Unloaded):

                    LogData();
                    break;

                case (GH_DocumentContext.Loaded):

                    startTime = DateTime.Now;
                    _numberOfHits = 0;
                    break;
            }
        }

        /// <inheritdoc />
        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);
            startTime = DateTime.Now;
            if (_firstToBeAdded)
            {
                _firstToBeAdded = false;
                CheckForUpdates();
            }
        }

        #region Emu Management

        
        private void CheckForUpdates()
        {
            try
            {
                Version latest = ApiGate.GetGrasshopper5Version(EmuPlugin.CurrentMetadataFile);
                if (latest > EmuPlugin.Version) ShowUpdateWindow(latest);
            }
            catch (Exception e)
            {
                // A failed check is only logged, so adding a component never fails because of it.
                Debug.WriteLine($"Could not check for updates\n" + e.Message);
            }
        }

        // Kept apart so that the WPF window's assemblies are only needed when this method is compiled.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowUpdateWindow(Version latest)
        {
            UpdateEmu.ShowUpdateWindow(EmuPlugin.Version.ToString(), latest.ToString(), SnoozeUpdateVersion, DownloadClicked);
        }


        private void SnoozeUpdateVersion()
        {
            DataLog.SubmitWithTime("Emu.Grasshopper.GH_SnoozeUpdateVersion", ReturnStatus.Success, 0, EmuPlugin.Version.ToString(), EmuPlugin.CurrentMetadataFile.Guid, 0, 0);
        }

        private void DownloadClicked()
        {
            DataLog.SubmitWithTime("Emu.Grasshopper.GH_DownloadClicked", ReturnStatus.Success, 0, EmuPlugin.Version.ToString(), EmuPlugin.CurrentMetadataFile.Guid, 0, 0);
        }


        /// <inheritdoc />
        public override void RemovedFromDocument(GH_Document document)
        {
            base.RemovedFromDocument(document);
            LogData();
        }

        private void LogData()
        {
            // Elapsed milliseconds since the last add or load.
            long runTime = (long)(DateTime.Now - startTime).TotalMilliseconds;
            int errors = this.RuntimeMessages(GH_RuntimeMessageLevel.Error).Count;

            string version = EmuPlugin.Version.ToString();
            string id = EmuPlugin.CurrentMetadataFile.Guid;
            // Status is Failure if the component has any error messages at the moment of logging.
            DataLog.SubmitWithTime(_name, errors > 0 ? ReturnStatus.Failure : ReturnStatus.Success, runTime, version, id, _numberOfHits, _elementsModified);
        }

        /// <summary>
        /// The object that this iteration of a solution (one per branch or item) fills and outputs: the given one for
        /// the first iteration, a new one for each further iteration. Each is kept across solves, so what it made in
        /// the model is updated in place, and no two iterations of one solution output the same object.
        /// </summary>
        protected T IterationGoo<T>(IGH_DataAccess DA, T first) where T : new()
        {
            // Iterations must be requested in order, because only an index equal to the current
            // count adds a new object; skipping an index would read past the list. With 3
            // iterations the list grows to 3, and a later solve with 2 iterations reuses indices 0
            // and 1 while keeping index 2.
            if (_iterationGoos.Count == 0) _iterationGoos.Add(first);
            if (DA.Iteration == _iterationGoos.Count) _iterationGoos.Add(new T());
            return (T)_iterationGoos[DA.Iteration];
        }

        /// <inheritdoc />
        protected override void AfterSolveInstance()
        {
            base.AfterSolveInstance();
            foreach (var input in base.Params.Input)
            {
                // Each input contributes its item count; for example, 10 lines and three single
                // items add 13.
                _elementsModified += input.VolatileDataCount;
            }
            _numberOfHits++;
        }

        /// <inheritdoc />
        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            bool baseReturn = base.AppendMenuItems(menu);


            // The button's label comes from the resources, and clicking it runs OpenEmuSite.
            var openSite = new ToolStripButton(Resources.EmuTutorials);
            openSite.Click += OpenEmuSite;
            menu.Items.Add(openSite);

            return baseReturn;
        }

        private void OpenEmuFolder(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Emu"));
            }
            catch (Exception expt)
            {
                System.Windows.Forms.MessageBox.Show(String.Format(
                    "Error occured when trying to open Emu Example folder: {0}", expt.Message));
            }
        }

        private void OpenEmuSite(object sender, EventArgs e)
        {
            try
            {
                // The web address is opened through the shell; any failure is shown in a message
                // box rather than thrown.
                System.Diagnostics.Process.Start(String.Format("http://www.plugin-site.example/emu"));
            }
            catch (Exception expt)
            {
                System.Windows.Forms.MessageBox.Show(String.Format(
                    "Error occured when trying to open Emu website: {0}", expt.Message));
            }
        }

        #endregion Emu Management
    }
}
