// Stand-in for the Verto.Vcp framework, which no registry serves: the members this project calls and the host's start.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Verto.Vcp.DependencyInjection;
using Verto.Vcp.Modularity;
using Verto.Vcp.ObjectMapping;

namespace Verto.Vcp
{
    public static class Check
    {
        public static T NotNull<T>(T value, string name) => value ?? throw new ArgumentNullException(name);
    }

    public static class VcpEnumerableExtensions
    {
        public static string JoinAsString<T>(this IEnumerable<T> source, string separator) => string.Join(separator, source);
    }

    public static class VcpApplicationFactory
    {
        public static IServiceProvider Create<TStartupModule>(IConfiguration configuration) where TStartupModule : VcpModule
        {
            var services = new ServiceCollection().AddLogging().AddSingleton(configuration);
            IEnumerable<Type> WithDependencies(Type module) =>
                module.GetCustomAttributes<DependsOnAttribute>().SelectMany(d => d.DependedTypes).SelectMany(WithDependencies).Append(module);
            var modules = WithDependencies(typeof(TStartupModule)).Distinct().ToList();
            foreach (var type in modules.Select(m => m.Assembly).Distinct().SelectMany(a => a.GetTypes())
                         .Where(t => !t.IsAbstract && typeof(ISingletonDependency).IsAssignableFrom(t)))
            {
                services.AddSingleton(type, provider =>
                {
                    var instance = ActivatorUtilities.CreateInstance(provider, type);
                    type.GetProperties().FirstOrDefault(p => p.PropertyType == typeof(IVcpLazyServiceProvider) && p.CanWrite)
                        ?.SetValue(instance, new VcpLazyServiceProvider(provider));
                    return instance;
                });
                var replace = type.GetCustomAttribute<DependencyAttribute>()?.ReplaceServices == true;
                foreach (var descriptor in type.GetInterfaces().Select(i => ServiceDescriptor.Singleton(i, p => p.GetRequiredService(type))))
                {
                    if (replace) services.Replace(descriptor); else services.TryAdd(descriptor);
                }
            }
            foreach (var module in modules.Select(m => (VcpModule)Activator.CreateInstance(m)))
            {
                module.Services = services;
                module.ConfigureServices(new ServiceConfigurationContext(services));
            }
            var serviceProvider = services.BuildServiceProvider();
            foreach (var descriptor in services.Where(d => d.Lifetime == ServiceLifetime.Singleton && !d.ServiceType.ContainsGenericParameters))
            {
                serviceProvider.GetRequiredService(descriptor.ServiceType);
            }
            return serviceProvider;
        }
    }
}

namespace Verto.Vcp.Sms
{
    public record SmsMessage(string PhoneNumber, string Text);

    public interface ISmsSender
    {
        Task SendAsync(SmsMessage smsMessage);
    }
}

namespace Verto.Vcp.DependencyInjection
{
    public interface ISingletonDependency { }

    public class DependencyAttribute : Attribute { public bool ReplaceServices { get; set; } }

    public interface IVcpLazyServiceProvider
    {
        T LazyGetRequiredService<T>();
        T LazyGetService<T>(Func<IServiceProvider, object> factory);
    }

    public class VcpLazyServiceProvider(IServiceProvider provider) : IVcpLazyServiceProvider
    {
        private readonly ConcurrentDictionary<Type, object> _services = new();

        public T LazyGetRequiredService<T>() => LazyGetService<T>(p => p.GetRequiredService(typeof(T)));

        public T LazyGetService<T>(Func<IServiceProvider, object> factory) => (T)_services.GetOrAdd(typeof(T), _ => factory(provider));
    }
}

namespace Verto.Vcp.ObjectMapping
{
    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);
    }

    public interface IObjectMapper<TContext> : IObjectMapper { }
}

namespace Verto.Vcp.AutoMapper
{
    public class VcpAutoMapperOptions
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

    public class AutoMapperObjectMapper<TContext>(IOptions<VcpAutoMapperOptions> options) : IObjectMapper<TContext>
    {
        private readonly IMapper _mapper = options.Value.CreateMapper();

        public TDestination Map<TSource, TDestination>(TSource source) => _mapper.Map<TSource, TDestination>(source);
    }

    public static class VcpAutoMapperServiceCollectionExtensions
    {
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services) =>
            services.AddSingleton<IObjectMapper<TContext>, AutoMapperObjectMapper<TContext>>();
    }
}

namespace Verto.Vcp.Modularity
{
    public abstract class VcpModule
    {
        internal IServiceCollection Services { get; set; }

        public virtual void ConfigureServices(ServiceConfigurationContext context) { }

        protected void Configure<TOptions>(Action<TOptions> configure) where TOptions : class => Services.Configure(configure);

        protected void Configure<TOptions>(IConfiguration configuration) where TOptions : class => Services.Configure<TOptions>(configuration);
    }

    public class DependsOnAttribute(params Type[] dependedTypes) : Attribute
    {
        public Type[] DependedTypes { get; } = dependedTypes;
    }

    public record ServiceConfigurationContext(IServiceCollection Services);

    public static class VcpServiceCollectionExtensions
    {
        public static IConfiguration GetConfiguration(this IServiceCollection services) =>
            (IConfiguration)services.Last(d => d.ServiceType == typeof(IConfiguration)).ImplementationInstance;
    }
}
