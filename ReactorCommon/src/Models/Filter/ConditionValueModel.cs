/*
 * Holds a filter condition's value as a type tag plus a list of strings, set through the
 * constructor or, after the empty constructor, property by property.
 */
using System.Collections.Generic;

namespace Reactor.Common.Models.Filter
{
    public class ConditionValueModel
    {
        public ConditionValueModel()
        {
        }

        public ConditionValueModel(string type, List<string> values)
        {
            Type = type;
            Values = values;
        }

        public string Type { get; set; }
        
        public List<string> Values { get; set; }
    }
}
