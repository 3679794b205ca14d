/*
 * An empty abstract base shared by processors that derive element results.
 */
using Emu.Mathematics;
using Emu.Structural.Elements;
using Emu.Structural.MatrixStiffness;

namespace Emu.Structural.Data
{
    public abstract class ElementResultProcessor
    {
        protected ElementResultProcessor()
        {
        }
    }
}
