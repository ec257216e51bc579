// Stand-in for MvvmCross (not served here): localized text source bound to one namespace and type.
namespace MvvmCross.Localization
{
    /// <summary>Gives localized texts by key.</summary>
    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }
}
