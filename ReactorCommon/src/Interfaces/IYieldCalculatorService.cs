/*
 * Yield calculation contract. Its local reads and writes keyed by IMEI mirror those of IDbService,
 * and one call completes a calculation and returns a wrapped bool.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Reactor;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Interfaces
{
    public interface IYieldCalculatorService
    {
        bool AnyYieldCalculations(string imei);
        ReactorLocalInfoModel GetReactorLocalInfo(string imei);
        List<YieldCalculationModel> GetYieldCalculations(string imei);
        void SaveYieldCalculation(YieldCalculationModel model);
        void UpdateReactorLocalInfo(ReactorLocalInfoModel model);
        
        /// <summary>
        /// The only asynchronous member, which can be cancelled through its token.
        /// </summary>
        Task<ResponseWrapper<bool>> CompleteYieldCalculation(YieldCalculationModel model, CancellationToken token);
    }
}
