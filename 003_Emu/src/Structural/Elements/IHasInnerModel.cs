/*
 * Exposes a nested Model through the read-only InnerModel property.
 */
namespace Emu.Structural.Elements
{
    public interface IHasInnerModel
    {
        Model InnerModel { get; }
    }
}
