/*
 * Stand-in for Prism's container abstractions (Prism is not served here): what an application
 * registers (IContainerRegistry), what resolves (IContainerProvider, ContainerLocator.Container),
 * and the generic and navigation registrations the programs call.
 */
using System.Windows;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterInstance(Type type, object instance);

        /// <summary>A registration resolved by name: Resolve(type, name) calls factory each time.</summary>
        IContainerRegistry Register(Type type, string name, Func<IContainerProvider, object> factory);
    }

    public interface IContainerProvider
    {
        /// <summary>The registered type, or a new instance of an unregistered class.</summary>
        object Resolve(Type type);

        object Resolve(Type type, string name);
    }

    public static class ContainerLocator
    {
        /// <summary>The application's container, set once its registrations are done.</summary>
        public static IContainerProvider Container { get; internal set; }
    }

    public static class ContainerRegistryExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom =>
            registry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) =>
            registry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom =>
            registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) =>
            registry.RegisterInstance(typeof(T), instance);

        /// <summary>Registers TView for navigation under name (its class name by default).</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null) =>
            registry.Register(typeof(object), name ?? typeof(TView).Name, container => container.Resolve(typeof(TView)));

        /// <summary>
        /// Registers TView for navigation under name (its class name by default), each new view
        /// getting a TViewModel from the container as its DataContext.
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null)
            where TView : FrameworkElement =>
            registry.Register(typeof(object), name ?? typeof(TView).Name, container =>
            {
                var view = (FrameworkElement)container.Resolve(typeof(TView));
                view.DataContext = container.Resolve(typeof(TViewModel));
                return view;
            });
    }

    public static class ContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider container) => (T)container.Resolve(typeof(T));
    }
}
