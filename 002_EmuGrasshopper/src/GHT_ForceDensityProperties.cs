/*
 * Holds a map from element group number to force density value for the force density solver.
 * Entries can only be added, and a group already present keeps its first value, so a repeated
 * group is ignored.
 */
using System.Collections.Generic;

using Emu.Structural.MatrixStiffness;
using Emu.Structural.Solvers;
using Emu.Structural.ForceDensity;

namespace Emu.Grasshopper
{
    public class GHT_ForceDensityProperties : SimpleGooImplementation
    {
        IDictionary<int, double> _groupFdmMap;
        public IDictionary<int, double> GroupFdmMap
        {
            get { return _groupFdmMap; }
        }

        public GHT_ForceDensityProperties()
        {
            _groupFdmMap = new Dictionary<int, double>();
        }

        public GHT_ForceDensityProperties(IDictionary<int, double> groupFdmMap)
        {
            _groupFdmMap = groupFdmMap;
        }

        public void AddGroupFdmPair(int group, double fd)
        {
            if (!_groupFdmMap.ContainsKey(group))
                _groupFdmMap.Add(group, fd);
        }
    }    
}
