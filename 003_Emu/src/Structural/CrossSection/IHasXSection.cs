/*
 * Marks a type that exposes a read-only XSection through its CrossSection property.
 */
namespace Emu.Structural.CrossSection
{
    public interface IHasXSection
    {
        XSection CrossSection { get; }

    }
}
