using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using EvreVex.Vcp.Sms.ConfigurationStore;
using Verto.Vcp.AutoMapper;
using Verto.Vcp.Modularity;


namespace EvreVex.Vcp.Sms
{
    [DependsOn(typeof(VcpSmsAbstractionsModule))]
    public class VcpSmsModule: VcpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            var configuration = context.Services.GetConfiguration();
            // Store options bind from the "Vcp:Sms" configuration section.
            Configure<VcpDefaultSmsProviderStoreOptions>(configuration.GetSection("Vcp:Sms"));

            context.Services.AddAutoMapperObjectMapper<VcpSmsModule>();
            Configure<VcpAutoMapperOptions>(options =>
            {
                // Validation makes a missing or incomplete map fail at startup rather than on
                // first send.
                options.AddMaps<VcpSmsModule>(validate: true);
            });
        }
    }
}
