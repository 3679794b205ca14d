/*
 * Marks a type that exposes its IMaterial through a read-only Material property.
 */
namespace Emu.Structural.Material
{
    public interface IHasMaterial 
    {
        IMaterial Material { get; }
    }
}
