/*
 * Marker attribute with two public flags, AllMembers and Conditional, and no logic.
 */
using System;

namespace Reactor.Common
{
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;

        public PreserveAttribute() { }
    }
}
