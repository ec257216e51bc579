using System;
using System.Collections.Generic;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using Reactor.Common.Models.Api.Reports;
using Reactor.Common.Models.Report;
using Reactor.Common.Models.Report.Configurations;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.ReportConfigurations;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// The checks of the report items: required, pattern, e-mail format, selection counts.
    /// </summary>
    public class ReportItemRulesTests
    {
        public ReportItemRulesTests()
        {
            // The pickers take the navigation service from the container when built.
            MvxIoCProvider.Initialize().RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
        }

        [Theory]
        [InlineData(typeof(NumbersReportConfiguration))]
        [InlineData(typeof(MultiSelectReportConfiguration))]
        [InlineData(typeof(SingleSelectReportConfiguration))]
        [InlineData(typeof(DateReportConfiguration))]
        [InlineData(typeof(TextReportConfiguration))]
        [InlineData(typeof(EmailReportConfiguration))]
        [InlineData(typeof(SingleReactorReportConfiguration))]
        [InlineData(typeof(MultiReactorsReportConfiguration))]
        public void An_unanswered_item_shows_nothing_so_a_required_one_blocks_the_report(Type type)
        {
            var api = new ReportConfigurationApi { ItemID = "x", Required = true };
            var configuration = (BaseReportConfiguration)Activator.CreateInstance(type, api);
            Assert.True(string.IsNullOrEmpty(configuration.DisplayResult));
        }

        [Theory]
        [InlineData(true, " ", "required")]
        [InlineData(false, "a title longer than ten", "At most 10")]
        [InlineData(false, "", null)]
        [InlineData(true, "Daily", null)]
        public void Text_is_required_first_then_matched(bool required, string text, string error)
        {
            var picker = new ConfigurationTextViewModel();
            picker.Prepare(new ConfigurationTextViewModel.Parameter("Title", "^.{0,10}$", "At most 10", required, text));
            Assert.Equal(error == null, picker.Validate());
            Assert.Equal(error == "required" ? StringRes.RequiredField : error ?? string.Empty, picker.TextError ?? string.Empty);
        }

        [Theory]
        [InlineData(true, "Enter an address", "", "required")]
        [InlineData(false, "Enter an address", "", null)]
        [InlineData(false, "Enter an address", "abc", "Enter an address")]
        [InlineData(false, null, "abc", "format")]
        [InlineData(true, null, "Demo@Reactor.example", null)]
        public void Email_is_required_then_well_formed(bool required, string message, string email, string error)
        {
            var picker = new ConfigurationEmailViewModel();
            picker.Prepare(new ConfigurationEmailViewModel.Parameter("Send to", message, required, email));
            Assert.Equal(error == null, picker.ValidateEmail());
            string expected = error == "required" ? StringRes.RequiredField : error == "format" ? StringRes.InvalidEmailFormat : error;
            Assert.Equal(expected ?? string.Empty, picker.EmailError ?? string.Empty);
        }

        [Theory]
        [InlineData(1, 2, new int[0], false)]
        [InlineData(1, 2, new[] { 0 }, true)]
        [InlineData(1, 2, new[] { 0, 1, 2 }, false)]
        [InlineData(null, null, new[] { 0, 1, 2, 3 }, true)]
        public void Selections_stay_within_min_and_max(int? min, int? max, int[] selected, bool valid)
        {
            var picker = new ConfigurationMultiSelectViewModel(null);
            var values = new List<string> { "Temperatures", "Pressures", "Cycles", "Material" };
            picker.Prepare(new ConfigurationMultiSelectViewModel.Parameter("Sections", values, new List<int>(selected), min, max, "Choose 1 or 2"));
            Assert.Equal(valid, picker.Validate());
        }
    }
}
