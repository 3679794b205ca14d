/*
 * Ten strength classes from C14 to C40, numbered 0 to 9 in declaration order.
 */
namespace Emu.Structural.Material
{
    public enum SolidTimberStrengthClasses
    {
        C14,
        C16,
        C18,
        C20,
        C22,
        C24,
        C27,
        C30,
        C35,
        C40
    }
}
