// Stand-in for MvvmCross (not served here): application base class.
namespace MvvmCross.ViewModels
{
    /// <summary>Application base class; registers the app start in IoC.</summary>
    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Registers <see cref="IMvxAppStart"/> as a lazy singleton of <typeparamref name="TMvxAppStart"/>,
        /// built with constructor injection on first resolve.
        /// </summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(() => Mvx.IoCProvider.Resolve<TMvxAppStart>());
        }
    }
}
