// Stand-in for MvvmCross (not served here): language binder over the registered text provider.
namespace MvvmCross.Localization
{
    /// <summary>
    /// Gives texts for one namespace and type key from the <see cref="IMvxTextProvider"/> registered
    /// in IoC at the time of the call.
    /// </summary>
    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;

        public MvxLanguageBinder(string namespaceName, string typeName)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string entryKey)
        {
            return Mvx.IoCProvider.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey);
        }
    }
}
