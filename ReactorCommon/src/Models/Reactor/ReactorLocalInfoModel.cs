/*
 * Per-reactor values kept locally under the reactor's IMEI: the yield state, the cycle counter
 * range from start to end, and width, height and average thickness.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
    public class ReactorLocalInfoModel
    {
        public string IMEI { get; set; }
        public YieldState YieldState { get; set; }
        public long CycleCountStart { get; set; }
        public long CycleCountEnd { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float AverageThickness { get; set; }
        
    }
}
