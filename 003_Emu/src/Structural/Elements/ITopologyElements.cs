/*
 * Exposes adjacent elements as a List<int>, so callers can add or remove entries.
 */
using System.Collections.Generic;

namespace Emu.Structural.Elements
{
    public interface ITopologyElements
    {
        List<int> AdjacentElements { get; }
    }
}
