/*
 * Result codes for ResParameter, valued like the HTTP statuses 200, 400, 500 and 410.
 */
namespace _01commom.model
{
    public enum ResponseCode
    {
        success = 200,
        fail = 400,
        exception = 500,
        nologin = 410,
    }
}
