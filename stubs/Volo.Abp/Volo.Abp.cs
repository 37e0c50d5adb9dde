// Stand-in for the parts of the ABP framework that no registry serves (Volo.Abp.Sms, .ObjectMapping, .AutoMapper and
// .Autofac): the members this project calls, handing the work on to Volo.Abp.Core, AutoMapper and Autofac.
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core.Resolving.Pipeline;
using Autofac.Extensions.DependencyInjection;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Modularity;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp
{
    public static class AbpAutofacApplicationCreationOptionsExtensions
    {
        /// <summary>
        /// Builds the container with Autofac, which sets the services' public settable properties, as ABP's Autofac module does.
        /// </summary>
        public static void UseAutofac(this AbpApplicationCreationOptions options) =>
            options.Services.AddSingleton<IServiceProviderFactory<ContainerBuilder>>(new AutofacServiceProviderFactory(builder =>
                builder.ComponentRegistryBuilder.Registered += (_, registered) =>
                    registered.ComponentRegistration.PipelineBuilding += (_, pipeline) =>
                        pipeline.Use(PipelinePhase.Activation, (context, next) =>
                        {
                            next(context);
                            context.InjectProperties(context.Instance);
                        })));
    }
}

namespace Volo.Abp.Sms
{
    public record SmsMessage(string PhoneNumber, string Text);

    public interface ISmsSender
    {
        Task SendAsync(SmsMessage smsMessage);
    }
}

namespace Volo.Abp.ObjectMapping
{
    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);
    }

    public interface IObjectMapper<TContext> : IObjectMapper { }
}

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperOptions
    {
        private readonly Dictionary<Assembly, bool> _assemblies = new();

        public void AddMaps<TModule>(bool validate = false) => _assemblies[typeof(TModule).Assembly] = validate;

        public IMapper CreateMapper()
        {
            var configuration = new MapperConfiguration(c => c.AddMaps(_assemblies.Keys));
            if (_assemblies.ContainsValue(true)) configuration.AssertConfigurationIsValid();
            return configuration.CreateMapper();
        }
    }

    /// <summary>
    /// Builds the mapper, and so runs its validation, when the application starts.
    /// </summary>
    public class AbpAutoMapperModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context) =>
            context.Services.AddSingleton(provider => provider.GetRequiredService<IOptions<AbpAutoMapperOptions>>().Value.CreateMapper());

        public override void OnPreApplicationInitialization(ApplicationInitializationContext context) =>
            context.ServiceProvider.GetRequiredService<IMapper>();
    }

    public class AutoMapperObjectMapper<TContext>(IMapper mapper) : IObjectMapper<TContext>
    {
        public TDestination Map<TSource, TDestination>(TSource source) => mapper.Map<TSource, TDestination>(source);
    }

    public static class AbpAutoMapperServiceCollectionExtensions
    {
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services) =>
            services.AddSingleton<IObjectMapper<TContext>, AutoMapperObjectMapper<TContext>>();
    }
}
