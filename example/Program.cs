// Starts an ABP application on the example's appsettings.json and sends the command line's message.
using System;
using System.Threading.Tasks;
using EvreVex.Vcp.Sms.Example;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.Sms;

using var application = await AbpApplicationFactory.CreateAsync<ExampleModule>(options =>
{
    options.UseAutofac();
    // Setting the base path to the build output folder means the configuration files are looked up
    // next to the built program rather than in the current working directory.
    options.Configuration.BasePath = AppContext.BaseDirectory;
});
await application.InitializeAsync();
// Here SmsMessage is the Volo.Abp.Sms record, taking the phone number first and then the text, as
// args[0] and args[1]; with fewer than two arguments this line throws IndexOutOfRangeException.
await application.ServiceProvider.GetRequiredService<ISmsSender>().SendAsync(new SmsMessage(args[0], args[1]));

namespace EvreVex.Vcp.Sms.Example
{
    [DependsOn(typeof(VcpSmsModule))]
    public class ExampleModule: AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            // The provider's settings are read from appsettings.json.
            Configure<VcpSmsOptions>(options => options.Providers.Add(typeof(ConsoleSmsProvider)));
        }
    }

    public class ConsoleSmsProvider: ISmsProvider, ISingletonDependency
    {
        private SmsProviderConfiguration _configuration;
        public string Name => "Console";

        public Task Initial(SmsProviderConfiguration configuration) => Task.FromResult(_configuration = configuration);

        public Task<bool> CanSendAsync(SmsMessage message) => Task.FromResult(true);

        public Task SendAsync(SmsMessage message)
        {
            // The null-conditional indexer prints no signature when Initial received null, but a
            // configuration without a Signature key throws KeyNotFoundException.
            Console.WriteLine($"{Name} to {message.PhoneNumber}: {message.Text} {_configuration?["Signature"]}");
            return Task.CompletedTask;
        }
    }
}
