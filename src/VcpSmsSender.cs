/*
 * Replaces ABP's ISmsSender. It maps each ABP message to the local SmsMessage type and hands it to
 * the provider manager. The logger and mapper come lazily from the property-injected
 * LazyServiceProvider, which must be set before SendAsync runs.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Volo.Abp.DependencyInjection;
using Volo.Abp.ObjectMapping;
using Volo.Abp.Sms;

namespace EvreVex.Vcp.Sms
{
    [Dependency(ReplaceServices = true)]
    public class VcpSmsSender: ISmsSender, ISingletonDependency
    {
        public IAbpLazyServiceProvider LazyServiceProvider { get; set; } = null!;
        protected ILoggerFactory? LoggerFactory => LazyServiceProvider.LazyGetRequiredService<ILoggerFactory>();
        protected ILogger Logger => LazyServiceProvider.LazyGetService<ILogger>(provider => LoggerFactory?.CreateLogger(GetType().FullName!) ?? NullLogger.Instance);
        protected Type? ObjectMapperContext { get; set; }
        protected IObjectMapper ObjectMapper => LazyServiceProvider.LazyGetService<IObjectMapper>(provider =>
            ObjectMapperContext == null
                ? provider.GetRequiredService<IObjectMapper>()
                : (IObjectMapper) provider.GetRequiredService(typeof(IObjectMapper<>).MakeGenericType(ObjectMapperContext))
        );

        protected IVcpSmsProviderManager SmsProviderManager { get; }

        public VcpSmsSender(IVcpSmsProviderManager smsProviderManager)
        {
            SmsProviderManager = smsProviderManager;
            // With this context, ObjectMapper resolves IObjectMapper<VcpSmsModule>, the mapper
            // registered by VcpSmsModule, which carries the profile's map.
            ObjectMapperContext = typeof(VcpSmsModule);
        }

        public virtual async Task SendAsync(Volo.Abp.Sms.SmsMessage smsMessage)
        {
            var message = ObjectMapper.Map<Volo.Abp.Sms.SmsMessage, SmsMessage>(smsMessage);
            await SmsProviderManager.SendAsync(message);
        }
    }
}
