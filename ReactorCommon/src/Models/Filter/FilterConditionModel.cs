/*
 * Links one condition to a filter. FilterId points at the owning filter, ConditionId at the
 * condition, and Value holds a ConditionValueModel with its type and strings.
 */
namespace Reactor.Common.Models.Filter
{
    public class FilterConditionModel
    {
        public FilterConditionModel()
        {
        }

        /// <summary>
        /// All five arguments are stored exactly as given, and none is checked for null.
        /// </summary>
        public FilterConditionModel(string id, string filterId, string conditionId, ConditionValueModel value,
            string name)
        {
            Id = id;
            FilterId = filterId;
            ConditionId = conditionId;
            Value = value;
            Name = name;
        }
        
        public string Id { get; set; }
        
        public string FilterId { get; set; }
        
        public string ConditionId { get; set; }
        
        public ConditionValueModel Value { get; set; }
        
        public string Name { get; set; }
    }
}
