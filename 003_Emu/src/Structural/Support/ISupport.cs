using Emu.Geometry.Base;

namespace Emu.Structural.Support
{
    /// <summary>
    /// A support of the model; NodalSupport is the implementation.
    /// </summary>
    public interface ISupport : IIndexable
    {
    }
}
