// Stand-in for MvvmCross (not served here): saved-state bundle contract.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    /// <summary>String key/value data saved and restored with a view model.</summary>
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }
}
