/*
 * Wraps an injected HttpClient and exposes both its BaseAddress as a string and the client itself.
 */
using System.Net.Http;
namespace Instruction_frant.config.HttpConfig
{
    public class WebapiService
    {
        private readonly HttpClient httpClient;
        public WebapiService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }
        public string GetBaseUrl()
        {
            // Throws NullReferenceException when BaseAddress is unset.
            return this.httpClient.BaseAddress.ToString();
        }
        public HttpClient GetClient()
        {
            // Returns the same instance that was injected, not a new client.
            return this.httpClient;
        }
    }
}
