/*
 * Design settings made of an on/off Activated flag and a target SoughtUtilizationRatio, both
 * settable.
 */
namespace Emu.Structural.Design
{
    public interface IDesignParameters
    {
        bool Activated { get; set; }
        double SoughtUtilizationRatio { get; set; }
    }
}
