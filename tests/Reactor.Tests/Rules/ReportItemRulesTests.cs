/*
 * Tests check report item rules by building a picker view model, calling Prepare with a Parameter
 * record, then comparing Validate's result and the error text it sets. The constructor registers
 * the navigation service that the pickers need. The last test runs a whole app session instead. It
 * signs in, follows a link to the Reports menu, starts a new report, opens the item with id
 * "sections" and picks one value. It then checks the text the form shows for that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using Reactor.Common.Models.Api.Reports;
using Reactor.Common.Models.Report;
using Reactor.Common.Models.Report.Configurations;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.ReportConfigurations;
using Reactor.Tests.Jobs;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// The checks of the report items: required, pattern, e-mail format, selection counts.
    /// </summary>
    public class ReportItemRulesTests
    {
        /// <summary>
        /// xUnit creates a new instance of this class for each test case, so this registration runs
        /// before every test.
        /// </summary>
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
            // Each listed configuration type needs a public constructor that takes a
            // ReportConfigurationApi, or Activator throws and that case fails.
            var configuration = (BaseReportConfiguration)Activator.CreateInstance(type, api);
            // A required item with no answer must still give an empty or null DisplayResult for
            // every listed type.
            Assert.True(string.IsNullOrEmpty(configuration.DisplayResult));
        }

        [Theory]
        [InlineData(true, " ", "required")]
        [InlineData(false, "a title longer than ten", "At most 10")]
        [InlineData(false, "", null)]
        [InlineData(false, null, null)]
        [InlineData(true, "Daily", null)]
        public void Text_is_required_first_then_matched(bool required, string text, string error)
        {
            var picker = new ConfigurationTextViewModel();
            // The arguments are the label, the pattern "^.{0,10}$" (at most ten characters), the
            // message for a failed match, the required flag and the starting text. " " with
            // required set gives RequiredField, so whitespace counts as empty. A 23-character
            // title gives the supplied message. Empty or null text that is not required passes
            // without being matched.
            picker.Prepare(new ConfigurationTextViewModel.Parameter("Title", "^.{0,10}$", "At most 10", required, text));
            Assert.Equal(error == null, picker.Validate());
            // "required" marks the localized RequiredField text, and a null TextError counts as
            // empty, so passing cases expect no error.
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
            // The arguments are the label, the message to show for a bad address, the required
            // flag and the address. "abc" reports that message when one is given and
            // InvalidEmailFormat when the message is null. An empty address fails only when it is
            // required.
            picker.Prepare(new ConfigurationEmailViewModel.Parameter("Send to", message, required, email));
            Assert.Equal(error == null, picker.ValidateEmail());
            // "required" and "format" are markers for the two resource strings, and any other
            // value is the expected text itself.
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
            // The selected numbers are indexes into values. With min 1 and max 2, zero picks and
            // three picks both fail and one pick passes. With both limits null, all four picks
            // pass.
            picker.Prepare(new ConfigurationMultiSelectViewModel.Parameter("Sections", values, new List<int>(selected), min, max, "Choose 1 or 2"));
            Assert.Equal(valid, picker.Validate());
        }

        [Fact]
        public async Task A_multi_select_item_without_a_default_opens_with_nothing_picked()
        {
            await using var app = await AppSession.StartAsync();
            // Clears DefaultValue on the fourth item of the first report in the fake cloud state
            // before sign-in, so the form loads that item with no default.
            app.Cloud.State.Reports["Reports"][0]["Items"][3]["DefaultValue"] = null;
            app.SignIn();
            app.Do("link https://www.connect.example/?menu=Reports");
            app.Screen<ReportsListRootViewModel>();
            // A new report opens a single-select picker first, and DoneCommand accepts it and
            // returns to the form.
            app.Do("run NewReportCommand");
            app.Screen<ConfigurationSingleSelectViewModel>();
            app.Do("run DoneCommand");
            var form = app.Screen<ReportConfigurationViewModel>();
            // The fields arrive after the form appears, so the test waits for the "sections" item.
            // The text names what is being waited for.
            app.Until(() => form.ConfigurationsSource.Any(c => c.ItemId == "sections"), "the report fields");
            // SelectConfigurationCommand takes the item's position in ConfigurationsSource, so the
            // index is looked up rather than fixed.
            app.Do("run SelectConfigurationCommand " + form.ConfigurationsSource.ToList().FindIndex(c => c.ItemId == "sections"));
            Assert.Empty(app.Screen<ConfigurationMultiSelectViewModel>().SelectedItemsIndexes);
            // Index 1 picks "Pressures", which the form must then show as that item's
            // ResultDisplay.
            app.Do("run SelectCommand 1", "run DoneCommand");
            app.Screen<ReportConfigurationViewModel>();
            Assert.Equal("Pressures", form.ConfigurationsSource.Single(c => c.ItemId == "sections").ResultDisplay);
        }
    }
}
