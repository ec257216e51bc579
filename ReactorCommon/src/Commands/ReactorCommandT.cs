using System;
using MvvmCross.Commands;

namespace Reactor.Common.Commands
{
    /// <summary>
    /// Command that passes its parameter, cast to <typeparamref name="T"/>, to its action; it can always execute.
    /// </summary>
    public class ReactorCommandT<T> : MvxCommand<T>
    {
        public ReactorCommandT(Action<T> execute) : base(execute)
        {
        }
    }
}
