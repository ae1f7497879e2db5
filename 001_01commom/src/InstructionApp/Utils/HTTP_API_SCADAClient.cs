/*
 * SCADA tag client over HTTP that reads one tag by GET and writes tags by JSON POST, using root
 * URLs read once from the Scada:ReadUrl and Scada:WriteUrl configuration keys.
 */
using InstructionApp.Model;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InstructionApp.Utils
{
    public class HTTP_API_SCADAClient : ISCADAClient
    {
        private string api_read_rootUrl;
       
        private string api_write_rootUrl;

        public HTTP_API_SCADAClient(IConfiguration config)
        {
            api_read_rootUrl= config["Scada:ReadUrl"];
            api_write_rootUrl = config["Scada:WriteUrl"];
        }



        /// <summary>
        /// 读取一个Tag
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public async Task<EcsTagVO> ReadTag(string tagName)
        {
            var url = api_read_rootUrl+tagName  ;
            var jsonstring=await CommonHelpers.HttpGet(url);
           
            // On failure, the error text that HttpGet returns reaches the JSON parser instead of a
            // request exception.
            return JsonConvert.DeserializeObject<EcsTagVO>(jsonstring);
        }

        /// <summary>
        /// 批量写点位信号
        /// </summary>
        /// <param name="tags">TagName/TagValue</param>
        /// <returns></returns>
        public async Task WriteTags(Dictionary<string, string> tags)
        {
             // The body looks like {"tags":{"T1":"5"}}. The response text is discarded, and
             // failures surface as the exception that HttpPostWithBack throws.
             await CommonHelpers.HttpPostWithBack(api_write_rootUrl, JsonConvert.SerializeObject(new { tags = tags }));
        }
    }
}
