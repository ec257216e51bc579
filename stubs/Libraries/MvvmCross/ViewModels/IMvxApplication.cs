// Stand-in for MvvmCross (not served here): application contract.
namespace MvvmCross.ViewModels
{
    /// <summary>The app: registers its services and its start.</summary>
    public interface IMvxApplication
    {
        void Initialize();
    }
}
