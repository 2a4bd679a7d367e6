// Stands in for Prism's container abstraction (Prism.Ioc) and the DryIoc container behind it:
// transient, singleton and instance registrations, pages registered for navigation, and
// resolution by type with constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry RegisterInstance<T>(T instance);

        /// <summary>
        /// Registers a page under a navigation name (its type name when none is given).
        /// </summary>
        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;
    }

    public static class ContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider container) => (T)container.Resolve(typeof(T));
    }

    internal class Container : IContainerProvider, IContainerRegistry
    {
        private readonly Dictionary<Type, Func<object[], object>> _factories = new Dictionary<Type, Func<object[], object>>();
        private readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
            => Add(typeof(TFrom), given => Create(typeof(TTo), given));

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            var instance = new Lazy<object>(() => Create(typeof(TTo), new object[0]));
            return Add(typeof(TFrom), _ => instance.Value);
        }

        public IContainerRegistry RegisterInstance<T>(T instance) => Add(typeof(T), _ => instance);

        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            lock (_pages) _pages[name ?? typeof(TView).Name] = typeof(TView);
            return this;
        }

        public object Resolve(Type type) => Resolve(type, new object[0]);

        /// <summary>
        /// Resolves a type; a constructor parameter that one of the given instances fits takes it.
        /// </summary>
        internal object Resolve(Type type, params object[] given)
        {
            Func<object[], object> factory;
            lock (_factories) _factories.TryGetValue(type, out factory);
            return factory != null ? factory(given) : Create(type, given);
        }

        internal Type GetPageType(string name)
        {
            lock (_pages)
            {
                return _pages.TryGetValue(name, out var type) ? type
                    : throw new KeyNotFoundException($"No page is registered for navigation as '{name}'.");
            }
        }

        private IContainerRegistry Add(Type type, Func<object[], object> factory)
        {
            lock (_factories) _factories[type] = factory;
            return this;
        }

        /// <summary>
        /// Builds a concrete type through its longest constructor whose parameters can all be
        /// resolved (registered, or given).
        /// </summary>
        private object Create(Type type, object[] given)
        {
            bool CanResolve(Type t)
            {
                lock (_factories) return _factories.ContainsKey(t) || given.Any(t.IsInstanceOfType);
            }
            var constructor = type.IsAbstract ? null : type.GetConstructors()
                .Where(c => c.GetParameters().All(p => CanResolve(p.ParameterType)))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException($"{type.FullName} cannot be resolved: it, or a parameter of its constructors, is not registered.");
            }
            var arguments = constructor.GetParameters()
                .Select(p => given.FirstOrDefault(p.ParameterType.IsInstanceOfType) ?? Resolve(p.ParameterType, given))
                .ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
