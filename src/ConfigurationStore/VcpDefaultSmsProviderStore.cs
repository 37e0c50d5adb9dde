/*
 * Serves provider settings from VcpDefaultSmsProviderStoreOptions and reads CurrentValue on every
 * call, so reloaded configuration shows up without rebuilding this singleton. FindAsync returns
 * one provider's dictionary, or null for an unknown name. ResolveAsync offers every configured
 * name, whatever the message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;

namespace EvreVex.Vcp.Sms.ConfigurationStore
{
    public class VcpDefaultSmsProviderStore: ISmsProviderStore, ISingletonDependency
    {
        protected IOptionsMonitor<VcpDefaultSmsProviderStoreOptions> Options { get; }

        public VcpDefaultSmsProviderStore(IOptionsMonitor<VcpDefaultSmsProviderStoreOptions> options)
        {
            Options = options;
        }

        public virtual Task<SmsProviderConfiguration> FindAsync(string name) =>
            Task.FromResult(Options.CurrentValue.Providers.GetValueOrDefault(name));

        public virtual Task<IEnumerable<string>> ResolveAsync(SmsMessage message) =>
            Task.FromResult<IEnumerable<string>>(Options.CurrentValue.Providers.Keys);
    }
}
