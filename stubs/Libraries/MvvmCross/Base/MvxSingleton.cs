// Stand-in for MvvmCross (not served here): a static instance slot filled by the constructor.
namespace MvvmCross.Base
{
    /// <summary>Base class whose latest constructed instance is exposed as <see cref="Instance"/>.</summary>
    public abstract class MvxSingleton<TInterface> where TInterface : class
    {
        protected MvxSingleton()
        {
            Instance = this as TInterface;
        }

        /// <summary>The most recently created instance.</summary>
        public static TInterface Instance { get; private set; }
    }
}
