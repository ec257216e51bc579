// Stand-in for MvvmCross (not served here): the IoC container contract.
using System;

namespace MvvmCross.IoC
{
    /// <summary>Registers and resolves services.</summary>
    public interface IMvxIoCProvider
    {
        /// <summary>
        /// Only part of MvvmCross's IMvxIoCProvider is declared here; the library's interface has
        /// more members, such as IoCConstruct.
        /// </summary>
        bool CanResolve<T>() where T : class;

        bool CanResolve(Type type);

        T Resolve<T>() where T : class;

        object Resolve(Type type);

        bool TryResolve<T>(out T resolved) where T : class;

        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;

        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;

        void RegisterSingleton(Type interfaceType, object theObject);

        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;

        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;

        void RegisterType(Type type, Func<object> constructor);
    }
}
