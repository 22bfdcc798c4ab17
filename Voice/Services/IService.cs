/*
 * Declares one async call returning all SampleData items, with forceRefresh defaulting to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Models;

namespace Voice.Services
{
    public interface IService
    {
        Task<IEnumerable<SampleData>> GetALLAsync(bool forceRefresh = false);
    }
}
