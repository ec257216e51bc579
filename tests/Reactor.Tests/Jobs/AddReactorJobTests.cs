/*
 * Drives the add-reactor flow end to end against a fresh cloud. Each test starts its own session,
 * signs in and moves through the screens with host lines, waiting for each screen type before it
 * sends the next command. The IMEI-and-key path checks that answering Assign changes the unit's
 * key in the cloud and that the unit is then authorized again with that new key. The QR path
 * checks that a scanned IMEI:key text connects the unit without assigning it. The last test covers
 * the field validation messages and the not-valid dialog for a code with no colon.
 */
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using Reactor.AndroidHost.Services;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J14 add, authorize and assign a reactor by IMEI and key or by QR code.
    /// </summary>
    public class AddReactorJobTests
    {
        private const string Imei = "356938035643841";
        private const string Key = "5P9M3K7Q2X4W";

        [Fact]
        public async Task Imei_and_key_then_assign_puts_the_unit_in_the_company()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            // The Assign answer is queued before ConnectCommand runs, so the dialog raised by the
            // connect gets it. The app then moves to the key-reset screen.
            app.AddByImei(Imei, Key, StringRes.Assign);

            // The key was reset for the assignment: the new key is read on the unit.
            app.Screen<ResetKeyViewModel>();
            // The cloud's record for the unit now holds a key different from the one typed above.
            // It is typed back in below, as it would be read off the unit.
            var reactor = app.Cloud.State.FindReactor(Imei);
            Assert.NotEqual(Key, reactor.Key);
            app.Do("run ContinueCommand");
            app.Screen<AssignReactorViewModel>();
            app.Do("run EnterImeiCommand");
            app.Screen<AuthorizationViewModel>();
            // OK is queued for the dialog raised by the second connect, which is made with the new
            // key.
            app.Answers(StringRes.OK);
            app.Do("set IMEI " + Imei, "set Key " + reactor.Key, "run ConnectCommand");

            app.Screen<DashboardViewModel>();
            // After the second connect, the record carries the signed-in user's company id and the
            // ASSIGNED status.
            Assert.Equal("c-acme", reactor.CompanyId);
            Assert.Equal("ASSIGNED", reactor.Status);
            // Until polls on the UI thread every 50 ms for up to 20 s, because the list fills in
            // after the dashboard screen appears.
            app.Until(() => dashboard.ReactorsSource.Any(r => r.Imei == Imei), "the assigned unit on the dashboard");
        }

        [Fact]
        public async Task Scanned_code_connects_the_unit()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            app.Do("run AddReactorCommand");
            app.Screen<SelectAddingReactorTypeViewModel>();
            app.Do("run ScanQrCommand");
            app.Screen<QRCodeViewModel>();
            // No is queued for the dialog the scanned code raises, which declines assignment; that
            // is why CompanyId is still null at the end.
            app.Answers(StringRes.No);
            // The scanned text is the IMEI, a colon and then the key, passed as the command's
            // argument.
            app.Do("run TryToConnectCommand " + Imei + ":" + Key);
            app.Screen<DashboardViewModel>();
            app.Until(() => dashboard.ReactorsSource.Any(r => r.Imei == Imei), "the scanned unit on the dashboard");
            Assert.Null(app.Cloud.State.FindReactor(Imei).CompanyId);
        }

        [Fact]
        public async Task Empty_fields_bad_imei_and_code_without_colon_are_refused()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            app.Do("run AddReactorCommand");
            app.Screen<SelectAddingReactorTypeViewModel>();
            app.Do("run EnterImeiCommand");
            var authorization = app.Screen<AuthorizationViewModel>();
            // Each set has no value, so both fields are empty; both are flagged, and the IMEI
            // field shows the required-field text.
            app.Do("set IMEI", "set Key", "run ConnectCommand");
            Assert.False(authorization.IsImeiValid);
            Assert.Equal(StringRes.RequiredField, authorization.ImeiValidationText);
            Assert.False(authorization.IsKeyValid);
            // A three-digit IMEI with a valid key fails on format rather than on presence.
            app.Do("set IMEI 123", "set Key " + Key, "run ConnectCommand");
            Assert.False(authorization.IsImeiValid);
            Assert.Equal(StringRes.InvalidIMEIformat, authorization.ImeiValidationText);

            app.Do("back");
            app.Screen<SelectAddingReactorTypeViewModel>();
            app.Do("run ScanQrCommand");
            var qr = app.Screen<QRCodeViewModel>();
            // The IMEI and key are run together with no colon, so the QR screen answers with a
            // dialog instead of connecting.
            app.Do("run TryToConnectCommand " + Imei + Key);
            // No answer is queued here, so the dialog stays open and is read through
            // ConsoleDialogService.Pending.
            app.Until(() => ConsoleDialogService.Pending?.Title == StringRes.ScannedCodeNotValidTitle, "the code-not-valid dialog");
            app.Do("answer " + StringRes.TryAgain);
            // After TryAgain the scanner resumes, which shows as IsPaused turning false.
            app.Until(() => !qr.IsPaused, "scanning again");
        }
    }
}
