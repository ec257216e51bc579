/*
 * Decides whether the caller may go on with an action that needs the reactor's yield calculation
 * stopped. It reads the stored local info for the IMEI. When the yield state is Running, it asks
 * the user through the dialog service, and only a confirmed answer resets the state to NotStarted
 * and writes it back. The result is true when nothing was running or the user agreed, and false
 * otherwise.
 */
using System.Threading.Tasks;
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;
using Reactor.Common.ViewModels;
using Reactor.Common.Resources;

namespace Reactor.Common.Helpers
{
    public static class CalculationProcessHelper
    {
        public static async Task<bool> CheckIfCalculationNotStarted(
            IYieldCalculatorService calculatorService,
            IDialogService dialogService,
            string imei)
        {
            var localInfo = calculatorService.GetReactorLocalInfo(imei);
            if (localInfo.YieldState == YieldState.Running)
            {
                var confirmation = await dialogService.ShowAsync(new DialogViewModel(
                    StringRes.StopYieldCalculationTitle,
                    StringRes.StopYieldCalculationMessage,
                    StringRes.Continue,
                    StringRes.Cancel,
                    string.Empty,
                    true));

                // A null answer, such as a dismissed dialog, is handled the same as Cancel.
                if (confirmation.HasValue && confirmation.Value)
                {
                    localInfo.YieldState = YieldState.NotStarted;
                    // The changed state lasts only once it is passed back through the service.
                    calculatorService.UpdateReactorLocalInfo(localInfo);
                    return true;
                }

                return false;
            }

            return true;
        }
    }
}
