using System;
using MvvmCross.Commands;

namespace Reactor.Common.Commands
{
    /// <summary>
    /// Command that runs its action on every execute; it can always execute.
    /// </summary>
    public class ReactorCommand : MvxCommand
    {
        public ReactorCommand(Action execute) : base(execute)
        {
        }
    }
}
