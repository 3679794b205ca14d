/*
 * Outcome codes in which Unknown comes first, so an unset ReturnStatus reads as Unknown, not
 * Success.
 */
namespace Emu.HTTP
{
    public enum ReturnStatus
    {
        Unknown,
        Success,
        Failure,
        Cancel
    }
}
