/*
 * Outcome of a pump mode change: the resulting mode and whether it changed.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
    public class ChangePumpModeResultModel
    {
        public PumpMode CurrentValue { get; set; }

        public bool ValueChanged { get; set; }
    }
}
