/*
 * Generic response envelope holding a ResponseCode, an info message and a typed payload.
 */
namespace _01commom.model
{
    public class ResParameter<T>
    {
        public ResponseCode code { get; set; }
        public string info { get; set; }
        public T data { get; set; }
    }
}
