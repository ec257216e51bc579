using System;

namespace Reactor.Common.Infrastructure
{
    [Serializable]
    public class NeedConfirmUserException : Exception
    {
        //exception thrown when we need to confirm user, after signin
        public NeedConfirmUserException() : base()
        {
        }

        public NeedConfirmUserException(string message) : base(message)
        {
        }
    }
}
