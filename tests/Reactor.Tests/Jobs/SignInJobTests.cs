/*
 * Covers sign-in end to end through AppSession. The success path uses the session's SignIn helper
 * and then waits for the fake cloud's company units on the dashboard. The failure path accepts the
 * terms by hand, enters a wrong password, and expects the server's error under the email field
 * with the sign-in screen still current.
 */
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J1 accept terms, J2 sign in and continue as guest.
    /// </summary>
    public class SignInJobTests
    {
        [Fact]
        public async Task Terms_then_sign_in_shows_the_company_reactors()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            // The units arrive after the dashboard opens, so the count is polled until all four
            // are listed.
            app.Until(() => dashboard.ReactorsSource.Count == 4, "the four company reactors");
            Assert.Contains(dashboard.ReactorsSource, r => r.Imei == "356938035643809");
        }

        [Fact]
        public async Task Wrong_password_shows_the_server_error_under_email()
        {
            await using var app = await AppSession.StartAsync();
            app.Screen<TermsOfUseViewModel>();
            app.Do("run ConnectCommand");
            var signIn = app.Screen<SignInViewModel>();
            // Each step runs in order: both fields are set before the command reads them.
            app.Do("set Email " + AppSession.Email, "set Password wrong-Passw0rd", "run SignInCommand");
            // The error comes back from the server asynchronously. It is shown on the email field,
            // not on the password field.
            app.Until(() => !string.IsNullOrEmpty(signIn.Email.ErrorText), "an error under email");
            Assert.IsType<SignInViewModel>(app.Current);
        }
    }
}
