/*
 * Holds a Rhino point and converts it into a new structural node at the same coordinates; each
 * ToEmuNode call creates a fresh node.
 */
using Emu.Geometry.Base;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GHT_Node
    {
        Point3d Position { get; set; }
        public GHT_Node(Point3d position)
        {
            Position = position;
        }

        public override string ToString()
        {
           return "Node at " + Position.ToString();
        }

        public Structural.Elements.INode ToEmuNode()
        {
            return new Structural.Elements.Node(new EmuVertex(Position.X, Position.Y, Position.Z));
        }
        
    }
}
