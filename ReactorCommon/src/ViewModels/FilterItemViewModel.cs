/*
 * Wraps a FilterModel as a selectable item labelled with its Name, keeping its Id.
 */
using Reactor.Common.Models.Filter;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Common.ViewModels
{
    public class FilterItemViewModel : BaseSelectItem
    {
        public FilterItemViewModel(FilterModel model) : base(model.Name)
        {
            Id = model.Id;
        }

        public string Id { get; }
    }
}
