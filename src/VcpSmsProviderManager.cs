/*
 * Sends a message through each SMS provider the store picks for it. Provider instances are built
 * once, lazily, from the types listed in options, and are shared across calls because the manager
 * is a singleton. For each send, the store returns provider names and the built list is filtered
 * to those names. Each match is then loaded with its stored configuration and asked whether it can
 * send before sending, in list order.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using IServiceProvider = System.IServiceProvider;

namespace EvreVex.Vcp.Sms
{
    public class VcpSmsProviderManager: IVcpSmsProviderManager, ISingletonDependency
    {
        protected IReadOnlyList<ISmsProvider> Providers => _lazyProviders.Value;
        protected ILogger Logger { get; }
        protected VcpSmsOptions Options { get; }
        protected ISmsProviderStore SmsProviderStore { get; }
        private readonly Lazy<List<ISmsProvider>> _lazyProviders;

        public VcpSmsProviderManager(
            IServiceProvider serviceProvider,
            ISmsProviderStore smsProviderStore,
            IOptions<VcpSmsOptions> options)
        {
            SmsProviderStore = smsProviderStore;
            Options = options.Value;
            Logger = serviceProvider.GetRequiredService<ILogger<VcpSmsProviderManager>>();

            // The thread-safe Lazy resolves providers at most once, even when first sends run at
            // the same time. An unregistered type makes the first access to Providers throw.
            _lazyProviders = new Lazy<List<ISmsProvider>>(
                () => Options
                    .GetProviders()
                    .Select(c => serviceProvider.GetRequiredService(c) as ISmsProvider).ToList(),
                isThreadSafe: true
            );
        }

        /// <summary>
        /// This runs before every send, so a provider reloads its stored configuration each time
        /// rather than once.
        /// </summary>
        protected virtual async Task<ISmsProvider> InitialProvider(ISmsProvider smsProvider)
        {
            var smsProviderConfiguration = await SmsProviderStore.FindAsync(smsProvider.Name);

            await smsProvider.Initial(smsProviderConfiguration);
            return smsProvider;
        }

        public virtual async Task SendAsync(SmsMessage message)
        {
            Check.NotNull(message, nameof(message));
            var providers = await GetProvidersAsync(message);
            Logger.LogDebug("Sms: phoneNumber '{0}' resolved providers '{1}'", message.PhoneNumber, providers.JoinAsString(","));

            // An empty match fails the send instead of doing nothing. This happens when the store
            // returns no names, or when none of the names match a built provider.
            if (!providers.Any())
            {
                throw new SmsProviderMissingException(message.PhoneNumber!);
            }

            // Providers are awaited one by one, so an exception from one stops the ones after it.
            foreach (var provider in providers)
            {
                await SendAsync(provider, message);
            }
        }

        protected virtual async Task SendAsync(ISmsProvider provider, SmsMessage message)
        {
            await InitialProvider(provider);
            if (await provider.CanSendAsync(message))
            {
                Logger.LogDebug("Sms:StartSend: provider '{0}' to phoneNumber '{1}'", provider.Name, message.PhoneNumber);
                await provider.SendAsync(message);
                Logger.LogDebug("Sms:EndSend: provider '{0}' to phoneNumber '{1}'", provider.Name, message.PhoneNumber);
            }
            else
            {
                Logger.LogDebug("Sms:CanNotSend: provider '{0}' to phoneNumber '{1}'", provider.Name, message.PhoneNumber);
            }
        }


        protected virtual async Task<IList<ISmsProvider>> GetProvidersAsync(SmsMessage message)
        {
            var providerNames = await SmsProviderStore.ResolveAsync(message);
            Logger.LogDebug("Sms: phoneNumber '{0}' resolved providers '{1}'", message.PhoneNumber, providerNames.JoinAsString(","));

            // The order follows the configured list, not the resolved names, and names with no
            // built provider are dropped. For example, configured A,B,C with resolved C,A gives A
            // then C.
            return Providers
                .Where(p => providerNames.Contains(p.Name))
                .ToList();
        }
    }
}
