/*
 * Thirteen parameter keys; their integer values run from 0 for Name to 12 for RohMean in
 * declaration order.
 */
namespace Emu.Structural.Material
{
    public enum SolidTimberParams
    {
        Name,
        Fmk,
        Ft0k,
        Ft90k,
        Fc0k,
        Fc90k,
        Fvk,
        E0_05,
        E0_mean,
        E90_mean,
        Gmean,
        RohK,
        RohMean
    }
}
