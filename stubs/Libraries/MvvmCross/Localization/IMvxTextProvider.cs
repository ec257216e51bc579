// Stand-in for MvvmCross (not served here): localized text lookup contract.
namespace MvvmCross.Localization
{
    /// <summary>Looks up localized texts.</summary>
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }
}
