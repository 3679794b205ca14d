/*
 * Edits single coordinates of stored nodes, which are addressed by list position.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;

namespace Emu.Structural.Repositories
{
    public class NodeRepository : ListRepository<INode>
    {
        public void SetX(int i, double x)
        {
            // Copy, change one coordinate and assign a fresh point through the Location.Point
            // setter; SetY and SetZ follow the same steps.
            var p = new EmuPoint(InternalList[i].Location.Point);
            p.X = x;
            InternalList[i].Location.Point = new EmuPoint(p);
        }

        public void SetY(int i, double Y)
        {
            var p = new EmuPoint(InternalList[i].Location.Point);
            p.Y = Y;
            InternalList[i].Location.Point = new EmuPoint(p);
        }

        public void SetZ(int i, double z)
        {
            var p = new EmuPoint(InternalList[i].Location.Point);
            p.Z = z;
            InternalList[i].Location.Point = new EmuPoint(p);
        }
    }
}
