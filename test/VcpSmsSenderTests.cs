/*
 * Exercises the SMS sender end to end in an ABP application built with Autofac, with the test
 * providers registered in the order Declining, then Accepting. Each test writes Signature settings
 * into an in-memory configuration, starts the application on it, sends one message and inspects
 * what the singleton providers recorded. The second test also changes a setting and reloads
 * between sends to check that the new value reaches the provider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.Sms;
using Xunit;

namespace EvreVex.Vcp.Sms.Tests
{
    [DependsOn(typeof(VcpSmsModule))]
    public class TestModule: AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            // Declining comes first, so the tests show it is passed over before Accepting.
            Configure<VcpSmsOptions>(options => options.Providers.AddRange(new[] { typeof(Declining), typeof(Accepting) }));
        }
    }

    public class Accepting: ISmsProvider, ISingletonDependency
    {
        private SmsProviderConfiguration _configuration;
        public List<string> Sent { get; } = new();
        /// <summary>
        /// Name is the runtime type name, so the configuration keys must match the class names.
        /// </summary>
        public string Name => GetType().Name;

        public Task Initial(SmsProviderConfiguration configuration) => Task.FromResult(_configuration = configuration);

        /// <summary>
        /// Declining inherits this method, and the runtime type check makes it refuse every
        /// message.
        /// </summary>
        public Task<bool> CanSendAsync(SmsMessage message) => Task.FromResult(this is not Declining);

        public Task SendAsync(SmsMessage message)
        {
            Sent.Add($"{message.PhoneNumber} {message.Text} {_configuration["Signature"]}");
            return Task.CompletedTask;
        }
    }

    public class Declining: Accepting
    {
    }

    public class VcpSmsSenderTests
    {
        private readonly IConfigurationRoot _configuration = new ConfigurationBuilder().AddInMemoryCollection().Build();

        private IServiceProvider Start(params string[] names)
        {
            // For example, Start("Accepting") sets Vcp:Sms:Providers:Accepting:Signature to
            // "Accepting", which is why the expected line ends with the provider name.
            foreach (var name in names) _configuration[$"Vcp:Sms:Providers:{name}:Signature"] = name;
            var application = AbpApplicationFactory.Create<TestModule>(options =>
            {
                options.UseAutofac();
                // The application reads this test's own configuration object, so later writes and
                // Reload reach it.
                options.Services.ReplaceConfiguration(_configuration);
            });
            application.Initialize();
            return application.ServiceProvider;
        }

        private static Task Send(IServiceProvider application) =>
            application.GetRequiredService<ISmsSender>().SendAsync(new Volo.Abp.Sms.SmsMessage("+1555", "Hi"));

        [Fact]
        public async Task Sends_through_the_named_provider_with_its_settings()
        {
            var application = Start("Accepting");
            await Send(application);
            Assert.Equal(new[] { "+1555 Hi Accepting" }, application.GetRequiredService<Accepting>().Sent);
        }

        [Fact]
        public async Task Skips_declining_providers_and_unregistered_names_and_applies_changed_settings()
        {
            var application = Start("Declining", "Unknown", "Accepting");
            await Send(application);
            _configuration["Vcp:Sms:Providers:Accepting:Signature"] = "Changed";
            // Reload raises the configuration's change notification, and the second send is
            // expected to carry "Changed".
            _configuration.Reload();
            await Send(application);
            Assert.Empty(application.GetRequiredService<Declining>().Sent);
            Assert.Equal(new[] { "+1555 Hi Accepting", "+1555 Hi Changed" }, application.GetRequiredService<Accepting>().Sent);
        }

        [Fact]
        public async Task Throws_when_no_registered_provider_is_named()
        {
            // "Unknown" has settings but no registered provider type.
            await Assert.ThrowsAsync<SmsProviderMissingException>(() => Send(Start("Unknown")));
        }
    }
}
