/*
 * Exposes adjacent nodes as a List<int>, so callers can add or remove entries.
 */
using System.Collections.Generic;

namespace Emu.Structural.Elements
{
    public interface ITopologyNodes
    {
        List<int> AdjacentNodes { get; }
    }
}
