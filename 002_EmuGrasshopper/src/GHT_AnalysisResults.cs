/*
 * Pairs a finite element result set with the model it was solved from, so one Grasshopper value
 * carries both; both are set once at construction and only read afterwards.
 */
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Solvers;
using Emu.Structural.Data;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Grasshopper implementation of a AnalysisResult container
    /// </summary>
    public class GHT_AnalysisResults : SimpleGooImplementation
    {
        // The member to store the modal analysis data.
        IFeResults _results = null;      
        GHT_Model _modelContext;

        //Constructor
        public GHT_AnalysisResults(IFeResults result, GHT_Model context)
        {
            _results = result;
            _modelContext = context;
        }

        #region Emu Methods

        public GHT_Model Model
        {
            get { return _modelContext; }
        }
        
        public IFeResults Result
        {
            get { return _results; }
        }

        /// <summary>
        /// Shows the result's own text when a result is present, and the base text when the result
        /// is null.
        /// </summary>
        public override string ToString()
        {
            return (_results != null) ? _results.ToString() : base.ToString();
        }

        #endregion
    }    
}
