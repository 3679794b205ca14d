/*
 * Computes a list of ForceVector loads from a RelaxModel and reports a LoadIsPersistent flag.
 */
using Emu.Structural.Elements;
using System.Collections.Generic;

namespace Emu.Structural.Relax
{
    public interface IShapeLoad
    {
        bool LoadIsPersistent { get; }

        IList<ForceVector> CalcLoad(RelaxModel model);
    }
}
