/*
 * A subset of HTTP status codes with their numeric values; other codes can still be cast in.
 */
namespace LanleVan.Framework.WebClient
{
    public enum HttpStatus
    {
        OK = 200,
        Bad_Request = 400,
        Forbidden = 403,
        Not_Found = 404,
        Method_Not_Allowed = 405,
        Internal_Server_Error = 500,
        Not_Implemented = 501
    }
}
