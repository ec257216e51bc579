/*
 * Input for a pump mode change: the current mode and whether the pump is hydraulic.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
    public class ChangePumpModeParameterModel
    {
        public PumpMode CurrentMode { get; set; }

        public bool IsHydraulic { get; set; }
    }
}
