/*
 * Binds the "Vcp:Sms" configuration section to the default provider store options and registers an
 * AutoMapper object mapper keyed to this module.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using EvreVex.Vcp.Sms.ConfigurationStore;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;


namespace EvreVex.Vcp.Sms
{
    [DependsOn(typeof(VcpSmsAbstractionsModule))]
    public class VcpSmsModule: AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            var configuration = context.Services.GetConfiguration();
            Configure<VcpDefaultSmsProviderStoreOptions>(configuration.GetSection("Vcp:Sms"));

            context.Services.AddAutoMapperObjectMapper<VcpSmsModule>();
            Configure<AbpAutoMapperOptions>(options =>
            {
                // With validation on, AutoMapper checks each map found in this assembly at
                // startup, so a bad map fails early.
                options.AddMaps<VcpSmsModule>(validate: true);
            });
        }
    }
}
