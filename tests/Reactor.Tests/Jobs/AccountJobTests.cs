using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using Reactor.AndroidHost.Services;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;
using ReactorCloud;
using Xamarin.Essentials;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J3 sign up and confirm, J4 forgot and reset password, J5 environment changer, J18 change
    /// password, and the field rules they rest on.
    /// </summary>
    public class AccountJobTests
    {
        /// <summary>
        /// The '+' in this address is kept on purpose: the create-company check at the end of the
        /// sign-up test expects it escaped as %2B, and the '@' as %40.
        /// </summary>
        private const string NewEmail = "new.user+spray@reactor.example";
        private const string NewPassword = "N3wPassword";
        /// <summary>
        /// Both password fields get the same value, so ConfirmCommand gets past the match check; Do
        /// takes the two commands as one array.
        /// </summary>
        private static readonly string[] TypeNewPassword = { "set Password " + NewPassword, "set ConfirmPassword " + NewPassword };

        [Fact]
        public async Task Sign_up_then_the_mailed_link_activates_the_account()
        {
            await using var app = await AppSession.StartAsync();
            OpenSignUp(app);
            app.Do("set Email " + NewEmail, "set FirstName Ann", "set LastName Lee", "run ProceedCommand");
            app.Screen<SignUpStep2ViewModel>();
            app.Answers("OK");
            app.Do(TypeNewPassword);
            app.Do("run ConfirmCommand");
            app.Screen<SignInViewModel>();
            // Finishing step two creates the user but leaves it unconfirmed until the mailed link
            // is followed.
            Assert.False(app.Cloud.State.FindUser(NewEmail).Confirmed);
            // The body of the newest mail to this address is passed whole to the link command, so
            // older mails to the same address play no part.
            app.Do("link " + app.Cloud.State.Mails.Last(m => m.To == NewEmail).Body);
            Toast(app, StringRes.YourAccountIsActivated);
            Assert.True(app.Cloud.State.FindUser(NewEmail).Confirmed);
            SignInAs(app, NewEmail, NewPassword);
            app.Do("run CloseCommand");
            app.Screen<DashboardViewModel>();
            app.Do("run ShowAccountActionsCommand");
            var actions = app.Screen<AccountActionsViewModel>();
            var company = actions.ActionsSource.Single(a => a.ActionType == AccountActionType.Company);
            Assert.Equal(StringRes.CreateCompany, company.Title);

            // The company page gets the e-mail escaped, its '+' kept.
            var opened = new List<string>();
            // Browser is reached through its type name, so this handler is shared; it is removed
            // once the page has opened so no later code adds to this list.
            Browser.Opened += opened.Add;
            app.Do("run SelectActionTypeCommand " + actions.ActionsSource.IndexOf(company));
            app.Until(() => opened.Count == 1, "the create-company page");
            Browser.Opened -= opened.Add;
            // Only a substring is checked: the query must start with the escaped e-mail, and the
            // '&' shows that more parameters follow it.
            Assert.Contains("/company/create?email=new.user%2Bspray%40reactor.example&", opened[0]);
        }

        [Fact]
        public async Task Forgot_password_then_the_mailed_link_sets_a_new_one()
        {
            await using var app = await AppSession.StartAsync();
            ToSignIn(app);
            app.Do("run ForgotPasswordCommand");
            app.Screen<ForgotPasswordViewModel>();
            app.Do("set Email " + AppSession.Email, "run ResetCommand");
            Toast(app, StringRes.WeSentLinkToReset);
            app.Do("link " + app.Cloud.State.Mails.Last(m => m.To == AppSession.Email).Body);
            app.Screen<EnterNewPasswordViewModel>();
            app.Do(TypeNewPassword);
            app.Do("run ConfirmCommand");
            Toast(app, StringRes.YourPasswordWasUpdated);
            SignInAs(app, AppSession.Email, NewPassword);
        }

        [Fact]
        public async Task Environment_changer_keeps_the_chosen_environment()
        {
            await using var app = await AppSession.StartAsync();
            ToSignIn(app);
            // The changer is expected only after the fifth run in a row.
            app.Do(Enumerable.Repeat("run ShowUrlChangerCommand", 5).ToArray());
            var changer = app.Screen<UrlChangerViewModel>();
            app.Do("run ChangeEnvironmentCommand 1");
            // After choosing index 1, only the second entry is marked, so the first entry lost its
            // mark.
            Assert.Equal(new[] { false, true }, changer.Items.Take(2).Select(i => i.Selected));
            // A new process builds the service afresh from the stored settings.
            Assert.Equal("Dev", new EnvironmentService().CurrentEnvironment.Title);

            // Dev's server cannot be reached from here: the sign-in says so under the e-mail.
            app.Do("back");
            var signIn = app.Screen<SignInViewModel>();
            // The credentials are valid, so the only thing that can make the sign-in fail is the
            // unreachable Dev server; Until waits because the error comes back from a network
            // call.
            app.Do("set Email " + AppSession.Email, "set Password " + AppSession.Password, "run SignInCommand");
            app.Until(() => signIn.Email.ErrorText == StringRes.ServiceUnavailable, "the service-unavailable text");
        }

        [Fact]
        public async Task Change_password_refuses_a_wrong_current_one_then_takes_the_new_one()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            app.Do("run ShowAccountActionsCommand");
            var actions = app.Screen<AccountActionsViewModel>();
            app.Do("run SelectActionTypeCommand " + actions.ActionsSource.FindIndex(a => a.ActionType == AccountActionType.ChangePassword));
            var screen = app.Screen<ChangePasswordViewModel>();
            app.Do(TypeNewPassword);
            app.Do("set CurrentPassword Wr0ngPassword", "run ConfirmCommand");
            app.Until(() => !string.IsNullOrEmpty(screen.CurrentPassword.ErrorText), "an error under the current password");
            // The refused attempt must leave the stored password as it was.
            Assert.Equal(AppSession.Password, app.Cloud.State.FindUser(AppSession.Email).Password);
            app.Do("set CurrentPassword " + AppSession.Password, "run ConfirmCommand");
            Toast(app, StringRes.YourPasswordWasUpdated);
            Assert.Equal(NewPassword, app.Cloud.State.FindUser(AppSession.Email).Password);
        }

        [Fact]
        public async Task Sign_in_checks_the_email_before_calling_the_cloud()
        {
            await using var app = await AppSession.StartAsync();
            var signIn = ToSignIn(app);
            // These asserts follow Do directly, with no Until, so both e-mail errors must already
            // be set when the command returns.
            app.Do("set Password x", "run SignInCommand");
            // With the e-mail empty, the required-field error comes first; "abc" is not empty, so
            // it reaches the format check.
            Assert.Equal(StringRes.RequiredField, signIn.Email.ErrorText);
            app.Do("set Email abc", "run SignInCommand");
            Assert.Equal(StringRes.InvalidEmailFormat, signIn.Email.ErrorText);
        }

        [Fact]
        public async Task Sign_up_rejects_bad_fields_and_passwords()
        {
            await using var app = await AppSession.StartAsync();
            var signUp = OpenSignUp(app);
            // FirstName is never set, so it gets the required-field error; "12a" has a letter and
            // gets the phone error, whose text is built with 40 as its digit count.
            app.Do("set Email " + NewEmail, "set LastName Lee", "set Phone 12a", "run ProceedCommand");
            Assert.Equal(StringRes.RequiredField, signUp.FirstName.ErrorText);
            Assert.Equal(string.Format(StringRes.PhoneShouldBeMaximumDigits, 40), signUp.Phone.ErrorText);
            // The taken address is added straight into the cloud state as a confirmed user, so the
            // existing-email error can only come from the cloud's check; that is why the next step
            // waits with Until.
            app.Cloud.State.Users.Add(new UserRecord { Id = "u-taken", Email = "taken+spray@reactor.example", Confirmed = true });
            app.Do("set Email taken+spray@reactor.example", "set FirstName Ann", "set Phone 12", "run ProceedCommand");
            app.Until(() => signUp.Email.ErrorText == StringRes.UserAlreadyExists, "the existing-email error");
            app.Do("set Email " + NewEmail, "run ProceedCommand");
            var step2 = app.Screen<SignUpStep2ViewModel>();
            app.Do("set Password abc", "set ConfirmPassword abc", "run ConfirmCommand");
            Assert.Equal(StringRes.InvalidPasswordFormat, step2.Password.ErrorText);
            // The confirmation differs by one trailing character, so the format check passes and
            // only the match check fails.
            app.Do("set Password " + NewPassword, "set ConfirmPassword " + NewPassword + "x", "run ConfirmCommand");
            Assert.Equal(StringRes.PasswordsDoNotMatch, step2.ConfirmPassword.ErrorText);
            // None of the refused attempts may create the account.
            Assert.Null(app.Cloud.State.FindUser(NewEmail));
        }

        private static void Toast(AppSession app, string message)
        {
            // Only success toasts count, because the recorded text carries the "Success: " prefix.
            app.Until(() => ConsoleDialogService.Toasts.Contains("Success: " + message), message);
        }

        private static SignInViewModel ToSignIn(AppSession app)
        {
            // Every session opens on the terms of use; ConnectCommand takes it to sign-in.
            app.Screen<TermsOfUseViewModel>();
            app.Do("run ConnectCommand");
            return app.Screen<SignInViewModel>();
        }

        private static SignUpViewModel OpenSignUp(AppSession app)
        {
            ToSignIn(app);
            app.Do("run SignUpCommand");
            return app.Screen<SignUpViewModel>();
        }

        private static void SignInAs(AppSession app, string email, string password)
        {
            app.Do("set Email " + email, "set Password " + password, "run SignInCommand");
            // A successful sign-in is taken to mean reaching the tutorial screen; the sign-up test
            // then closes it to get to the dashboard.
            app.Screen<TutorialViewModel>();
        }
    }
}
