/*
 * Keeps the model's force vectors in a list, plus a separate map from an integer index to a
 * line-load array. Nodal forces are found by linear search, either by location within
 * Model.Tolerance or by IndexInModel. Both searches return the first match, or null when nothing
 * matches. The line-load map is filled by StoreElementLineLoad, read by GetElementLineLoad and
 * emptied by ClearElementLineLoadMap.
 */
using System.Collections.Generic;
using System.Linq;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;

namespace Emu.Structural.Repositories
{
    public class ForceRepository : ListRepository<ForceVector>
    {
        // this is to store forces, so that when
        // loads are translated they can be fetched in the
        // solvers...

        // since forces are created from distributed loads..
        Dictionary<int, double[]> _distributedElementForcesMap;
        public ForceRepository()
            : base()
        {

            _distributedElementForcesMap = new Dictionary<int, double[]>();

        }



        public ForceVector GetNodalForceAppliedAt(double x, double y, double z)
        {
            var pt = new EmuPoint(x, y, z);
            return GetNodalForceAppliedAt(pt);
        }
        public ForceVector GetNodalForceAppliedAt(EmuPoint pt)
        {
            foreach (var item in _internalStore)
            {
                if (item.Location.DistanceTo(pt) < Model.Tolerance)
                {
                    return item;
                }
            }
            return null;
        }

        public double[] GetElementLineLoad(int index)
        {
            // A missing index gives a new zero-filled array of four values on each call, so
            // writing into that array stores nothing.
            if (!_distributedElementForcesMap.ContainsKey(index))
                return new double[4];

            return _distributedElementForcesMap[index];
        }
        public void StoreElementLineLoad(int index, double[] dist)
        {
            // Only the first array stored for an index is kept, and later calls with the same
            // index are ignored until the map is cleared. The array is kept by reference, so later
            // edits to it show up here.
            if (!_distributedElementForcesMap.ContainsKey(index))
                _distributedElementForcesMap.Add(index, dist);
        }
        public void ClearElementLineLoadMap()
        {
            _distributedElementForcesMap.Clear();
        }
        public ForceVector GetForce(int index)
        {
            foreach (var item in _internalStore)
            {
                if (item.IndexInModel == index)
                {
                    return item;
                }
            }

            return null;
        }

    }
}
