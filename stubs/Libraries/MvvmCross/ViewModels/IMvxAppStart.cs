// Stand-in for MvvmCross (not served here): app start contract.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>Shows the first screen once.</summary>
    public interface IMvxAppStart
    {
        bool IsStarted { get; }

        void Start(object hint = null);

        Task StartAsync(object hint = null);
    }
}
