// Stand-in for MvvmCross (not served here): IoC container with constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Exceptions;

namespace MvvmCross.IoC
{
    /// <summary>
    /// IoC container: singletons, lazy singletons, per-resolve types and factories; an unregistered
    /// concrete class is built through its greediest public constructor whose parameters resolve.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        /// <summary>The current container, as seen through <see cref="Mvx.IoCProvider"/>.</summary>
        public static IMvxIoCProvider Instance { get; private set; } = new MvxIoCProvider();

        /// <summary>Replaces the current container by an empty one and returns it.</summary>
        public static IMvxIoCProvider Initialize()
        {
            // This always replaces the container, dropping every registration. MvvmCross's
            // Initialize instead returns the existing container when one is already set.
            Instance = new MvxIoCProvider();
            return Instance;
        }

        public bool CanResolve<T>() where T : class
        {
            return CanResolve(typeof(T));
        }

        public bool CanResolve(Type type)
        {
            lock (_lock)
            {
                if (_resolvers.ContainsKey(type))
                {
                    return true;
                }
            }

            return IsConstructible(type);
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_lock)
            {
                _resolvers.TryGetValue(type, out resolver);
            }

            if (resolver != null)
            {
                return resolver();
            }

            if (IsConstructible(type))
            {
                return Construct(type);
            }

            // MvvmCross throws MvxIoCResolveException, a subclass of MvxException. This stub
            // throws the base MvxException, so a handler written for the subclass does not catch
            // it.
            throw new MvxException("Failed to resolve type " + type.FullName);
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = CanResolve(typeof(T)) ? Resolve<T>() : null;
            return resolved != null;
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), theObject);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(theConstructor);
            Register(typeof(TInterface), () => lazy.Value);
        }

        public void RegisterSingleton(Type interfaceType, object theObject)
        {
            Register(interfaceType, () => theObject);
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            Register(typeof(TFrom), () => Construct(typeof(TTo)));
        }

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            Register(typeof(TInterface), () => constructor());
        }

        public void RegisterType(Type type, Func<object> constructor)
        {
            Register(type, constructor);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[type] = resolver;
            }
        }

        private static bool IsConstructible(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsArray && !type.ContainsGenericParameters
                && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructors().Length > 0;
        }

        private object Construct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (constructor == null)
            {
                throw new MvxException("No constructor of " + type.FullName + " has resolvable parameters");
            }

            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            // The constructor's own exception passes through unwrapped, whereas MvvmCross wraps a
            // failed construction in an MvxIoCResolveException.
            return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
