using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvreVex.Vcp.Sms
{
    public interface ISmsProviderStore
    {
        /// <summary>Null where the store holds no configuration for the named provider.</summary>
        Task<SmsProviderConfiguration> FindAsync(string name);

        Task<IEnumerable<string>> ResolveAsync(SmsMessage message);
    }
}
