/*
 * Lists four HTTP methods, GET, POST, PUT and DELETE; an unset value is GET.
 */
namespace Emu.HTTP
{
    public enum RequestType
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
