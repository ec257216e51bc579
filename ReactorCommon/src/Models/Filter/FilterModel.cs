/*
 * A named filter made of a list of FilterConditionModel entries, where IsDefault marks the default
 * filter.
 */
using System.Collections.Generic;

namespace Reactor.Common.Models.Filter
{
    public class FilterModel
    {
        public FilterModel()
        {
        }
        
        /// <summary>
        /// The list is stored by reference, so later changes to the caller's list show up here.
        /// </summary>
        public FilterModel(string id, string name, bool isDefault, List<FilterConditionModel> conditions)
        {
            Id = id;
            Name = name;
            IsDefault = isDefault;
            Conditions = conditions;
        }
        
        public string Id { get; set; }
        
        public string Name { get; set; }
        
        public bool IsDefault { get; set; }
        
        public List<FilterConditionModel> Conditions { get; set; }
    }
}
