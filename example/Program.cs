// Does the host's part, as a Verto.Vcp application's start would, and sends the command line's message.
using System;
using System.Threading.Tasks;
using EvreVex.Vcp.Sms.Example;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Verto.Vcp;
using Verto.Vcp.DependencyInjection;
using Verto.Vcp.Modularity;
using Verto.Vcp.Sms;

var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
await VcpApplicationFactory.Create<ExampleModule>(configuration).GetRequiredService<ISmsSender>().SendAsync(new SmsMessage(args[0], args[1]));

namespace EvreVex.Vcp.Sms.Example
{
    [DependsOn(typeof(VcpSmsModule))]
    public class ExampleModule: VcpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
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
            Console.WriteLine($"{Name} to {message.PhoneNumber}: {message.Text} {_configuration?["Signature"]}");
            return Task.CompletedTask;
        }
    }
}
