/*
 * Realm-persisted local data for one reactor, keyed by IMEI, holding a cycle count start and end,
 * width, height, average thickness and a yield state stored as an integer.
 */
using Realms;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.DB
{
    public class DBLocalReactorInfo : RealmObject
    {
        #region properties

        [PrimaryKey, Preserve]
        public string IMEI { get; set; }
        [Preserve]
        public int YieldStateInt { get; set; }
        /// <summary>
        /// Reads and writes YieldStateInt through casts, so the enum value lives only in that
        /// integer; an integer with no matching member still casts through unchanged.
        /// </summary>
        public YieldState YieldState
        {
            get
            {
                return (YieldState)YieldStateInt;
            }
            set
            {
                YieldStateInt = (int)value;
            }
        }
        [Preserve]
        public long CycleCountStart { get; set; }
        [Preserve]
        public long CycleCountEnd { get; set; }
        [Preserve]
        public float Width { get; set; }
        [Preserve]
        public float Height { get; set; }
        [Preserve]
        public float AverageThickness { get; set; }

        #endregion
    }
}
