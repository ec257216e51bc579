/*
 * Tests account actions, personal-info edits and company switching, each reached from the
 * account-actions screen by its index in SelectActionTypeCommand. Saved edits are checked in the
 * cloud user's custom attributes. Refused input is checked by its error text and by those
 * attributes keeping their seeded values. OpenPersonalInfo is the shared path to the personal-info
 * screen and waits for its five rows. It signs in first only when asked, so a test that has
 * already signed in passes false.
 */
using System.Linq;
using System.Threading.Tasks;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.PersonalInfo;
using ReactorCloud;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J15 account actions, J16 personal info and phone, J17 companies and invitations.
    /// </summary>
    public class ProfileJobTests
    {
        [Fact]
        public async Task Sign_out_returns_to_sign_in_and_forgets_the_session()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            app.Do("run ShowAccountActionsCommand");
            app.Screen<AccountActionsViewModel>();
            // On the account-actions screen, index 3 is sign-out.
            app.Do("run SelectActionTypeCommand 3");
            app.Screen<SignInViewModel>();
            Assert.False(UserSettingsService.Instance.IsSignIned);
            // Restart runs the app again on the same data folder. Landing on sign-in shows that no
            // session was kept on disk.
            app.Restart();
            app.Screen<SignInViewModel>();
        }

        [Fact]
        public async Task Edited_first_name_and_phone_reach_the_cloud()
        {
            await using var app = await AppSession.StartAsync();
            OpenPersonalInfo(app, true);
            // The command's argument is the row index; row 1 of the first tab is the field saved
            // as custom:firstName.
            app.Do("run PersonalInfoTabsSource[0].EditPersonalInfoCommand 1");
            app.Screen<PersonalInfoEditViewModel>();
            app.Do("set PersonalInfoInput Robin", "run SaveCommand");
            app.Screen<PersonalInfoViewModel>();
            // Users[0] is the seeded user the session signed in as.
            var user = app.Cloud.State.Users[0];
            Assert.Equal("Robin", user.Attributes["custom:firstName"]);

            app.Do("run PersonalInfoTabsSource[0].EditPersonalInfoCommand 3");
            app.Screen<PersonalInfoEditPhoneViewModel>();
            app.Do("run SelectCountryCodeCommand");
            var codes = app.Screen<CountryCodesViewModel>();
            // The Germany row is found by its code rather than by a fixed index, and back then
            // leaves the picker with that choice made.
            app.Do("run SelectCountryCodeCommand " + codes.CountryCodesSource.ToList().FindIndex(c => c.CodeModel.CountryCode == "DE"), "back");
            app.Until(() => app.Current is PersonalInfoEditPhoneViewModel, "back on the phone editor");

            // Opened again and left without a choice, the picker keeps Germany.
            app.Do("run SelectCountryCodeCommand");
            app.Screen<CountryCodesViewModel>();
            app.Do("back");
            app.Until(() => app.Current is PersonalInfoEditPhoneViewModel, "back on the phone editor");
            // The saved phone joins the picked dial code and the number with a hyphen, and the
            // country is stored separately as DE.
            app.Do("set PersonalInfoInput 15123456", "run SaveCommand");
            app.Screen<PersonalInfoViewModel>();
            Assert.Equal("+49-15123456", user.Attributes["custom:phone"]);
            Assert.Equal("DE", user.Attributes["custom:country"]);
        }

        [Fact]
        public async Task Blank_first_name_and_letters_in_phone_are_refused()
        {
            await using var app = await AppSession.StartAsync();
            OpenPersonalInfo(app, true);
            app.Do("run PersonalInfoTabsSource[0].EditPersonalInfoCommand 1");
            var edit = app.Screen<PersonalInfoEditViewModel>();
            // The value after the field name is only whitespace, which must be refused like an
            // empty field.
            app.Do("set PersonalInfoInput  ", "run SaveCommand");
            app.Until(() => edit.PersonalInfoInput.ErrorText == StringRes.RequiredField, "a required-field error");

            app.Do("back");
            app.Screen<PersonalInfoViewModel>();
            app.Do("run PersonalInfoTabsSource[0].EditPersonalInfoCommand 3");
            var phone = app.Screen<PersonalInfoEditPhoneViewModel>();
            app.Do("set PersonalInfoInput 555-01a", "run SaveCommand");
            // The expected error is the maximum-digits message formatted with 40.
            app.Until(() => phone.PersonalInfoInput.ErrorText == string.Format(StringRes.PhoneShouldBeMaximumDigits, 40), "a phone error");
            // The seeded first name and phone are unchanged, so neither refused save reached the
            // cloud.
            Assert.Equal("Dana", app.Cloud.State.Users[0].Attributes["custom:firstName"]);
            Assert.Equal("+1-5550100", app.Cloud.State.Users[0].Attributes["custom:phone"]);
        }

        [Fact]
        public async Task Other_company_becomes_active_and_the_invitation_shows()
        {
            await using var app = await AppSession.StartAsync();
            // A second company, and a profile for the user in it, are added before sign-in so that
            // the company picker lists two entries.
            app.Cloud.State.Companies.Add(new CompanyRecord { Id = "c-globex", Name = "Globex Finishes" });
            app.Cloud.State.Users[0].Profiles.Add(new ProfileRecord { ProfileId = "p-demo-globex", CompanyId = "c-globex", Role = "COMPANY_USER" });
            app.SignIn();
            app.Do("run ShowAccountActionsCommand");
            app.Screen<AccountActionsViewModel>();
            app.Do("run SelectActionTypeCommand 0");
            var select = app.Screen<SelectCompanyViewModel>();
            Assert.Equal(new[] { "Acme Spray Foam", "Globex Finishes" }, select.CompaniesSource.Select(c => c.Title).OrderBy(t => t));
            // The company's row is found by its title, and the assert above sorts the titles, so
            // neither depends on the list order.
            app.Do("run SelectCompanyCommand " + select.CompaniesSource.ToList().FindIndex(c => c.Title == "Globex Finishes"), "run DoneCommand");
            app.Until(() => app.Current is not SelectCompanyViewModel, "the company picker closed");
            // Choosing the company makes the user's profile in that company the active profile in
            // the cloud.
            Assert.Equal("p-demo-globex", app.Cloud.State.Users[0].ActiveProfileId);

            // Tab 2 of the personal-info screen holds invitations. signIn is false because the
            // session is already signed in.
            var invitations = (PersonalInfoInvitationsTabViewModel)OpenPersonalInfo(app, false).PersonalInfoTabsSource[2];
            app.Until(() => invitations.Description == StringRes.YouHaveInvitationToCompany, "the pending invitation text");
        }

        private static PersonalInfoViewModel OpenPersonalInfo(AppSession app, bool signIn)
        {
            if (signIn)
            {
                app.SignIn();
            }

            app.Do("run ShowAccountActionsCommand");
            app.Screen<AccountActionsViewModel>();
            app.Do("run SelectActionTypeCommand 1");
            var info = app.Screen<PersonalInfoViewModel>();
            var tab = (PersonalInfoTabViewModel)info.PersonalInfoTabsSource[0];
            // Five rows mark the first tab as loaded; callers index into these rows right after.
            app.Until(() => tab.PersonalInfoSource.Count == 5, "the personal info rows");
            return info;
        }
    }
}
