/*
 * Reads one tag as an EcsTagVO and writes many tag name/value pairs at once.
 */
using InstructionApp.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InstructionApp.Utils
{
    public interface ISCADAClient
    {
        Task<EcsTagVO> ReadTag(string tagName);
        Task WriteTags(Dictionary<string, string> tags);
    }
}
