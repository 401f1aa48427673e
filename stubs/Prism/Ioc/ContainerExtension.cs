/*
 * Stand-in for Prism's container (Prism and DryIoc are not served here): it collects the
 * registrations into a Microsoft.Extensions.DependencyInjection service collection and resolves
 * through the service provider built from it once RegisterTypes is done.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Prism.Ioc
{
    public class ContainerExtension : IContainerRegistry, IContainerProvider
    {
        private readonly ServiceCollection _services = new();
        private ServiceProvider _provider;

        public IContainerRegistry Register(Type from, Type to)
        {
            _services.AddTransient(from, to);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _services.AddSingleton(from, to);
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _services.AddSingleton(type, instance);
            return this;
        }

        public IContainerRegistry Register(Type type, string name, Func<IContainerProvider, object> factory)
        {
            _services.AddKeyedTransient(type, name, (_, _) => factory(this));
            return this;
        }

        /// <summary>Ends registration: from here on the container resolves.</summary>
        public void FinalizeExtension()
        {
            _services.AddSingleton<IContainerProvider>(this);
            _provider = _services.BuildServiceProvider();
        }

        public object Resolve(Type type) => ActivatorUtilities.GetServiceOrCreateInstance(_provider, type);

        public object Resolve(Type type, string name) => _provider.GetKeyedService(type, name);
    }
}
