/*
 * Holds an injected HttpClient and reports its BaseAddress as a string.
 */
using System.Net.Http;
namespace Instruction_frant.config.HttpConfig
{
    public class LRService
    {
        private readonly HttpClient httpClient;
        public LRService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }
        public string GetBaseUrl()
        {
            // Throws NullReferenceException when the client has no BaseAddress set.
            return this.httpClient.BaseAddress.ToString();
        }
        
    }
}
