/*
 * Holds the base address that the API endpoint paths are appended to.
 */
namespace Emu.HTTP
{
  public static class Connection {
    public static readonly string url = @"http://localhost:5000/api/";
  }
}
