/*
 * Stores supports, moves the node of a nodal support one coordinate at a time, and finds a support
 * by its IndexInModel.
 */
using Emu.Geometry.Structs;
using Emu.Structural.Support;

namespace Emu.Structural.Repositories
{
    public class SupportRepository:ListRepository<ISupport>
    {
        public void SetX(int i, double x)
        {
            // Here i is a list position; the support's node location is rewritten by the same
            // copy-and-assign steps as in NodeRepository.
            var s = InternalList[i] as NodalSupport;
            var p = new EmuPoint(s.NodeInModel.Location.Point);
            p.X = x;
            s.NodeInModel.Location.Point = new EmuPoint(p);
        }

        public void SetY(int i, double Y)
        {
            var s = InternalList[i] as NodalSupport;
            var p = new EmuPoint(s.NodeInModel.Location.Point);
            p.Y = Y;
            s.NodeInModel.Location.Point = new EmuPoint(p);
        }

        public void SetZ(int i, double z)
        {
            var s = InternalList[i] as NodalSupport;
            var p = new EmuPoint(s.NodeInModel.Location.Point);
            p.Z = z;
            s.NodeInModel.Location.Point = new EmuPoint(p);
        }

        public NodalSupport GetSupportFromNodeIndex(int i)
        {
            foreach (NodalSupport s in InternalList)
            {
                // Each entry is cast to NodalSupport; the first whose IndexInModel equals i is
                // returned, or null when none does.
                if (s.IndexInModel == i)
                {
                    return s;
                }
            }

            return null;
        }
    }
}
