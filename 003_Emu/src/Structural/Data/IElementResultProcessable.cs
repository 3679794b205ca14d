/*
 * Lets a type hand out an ElementResultProcessor through a single method call.
 */
namespace Emu.Structural.Data
{
    public interface IElementResultProcessable
    {
        ElementResultProcessor GetElementResultProcessor();
    }
}
