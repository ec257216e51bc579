/*
 * Selectable language item whose Title is worked out again from Language through Display on every
 * read.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Common.Models
{
    public class LanguageModel : BaseSelectItem
    {
        public override string Title => Language.Display();
        public GalbenixLanguage Language { get; set; }
    }
}
