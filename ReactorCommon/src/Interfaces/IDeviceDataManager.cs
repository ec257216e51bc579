/*
 * Fetches and sends device data over the network, builds a leaderboard from a set of reactors, and
 * manages the reactors kept in the local database.
 */
using Reactor.Common.Models.Api;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Reactor;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Interfaces
{
    public interface IDeviceDataManager
    {
        Task<ResponseWrapper<DeviceDataModel>> GetDeviceData(string deviceToken, CancellationToken token);
        /// <summary>
        /// Sending returns a setpoint response. The cancellation token is optional here, unlike in
        /// GetDeviceData and GetLeaderBoard.
        /// </summary>
        Task<ResponseWrapper<SetPointResponseModel>> SendDeviceData(string deviceToken, DeviceDataModel deviceDataModel, CancellationToken token = default);
        Task<ResponseWrapper<List<LeaderBoardEntryHeader>>> GetLeaderBoard(IEnumerable<ReactorModel> reactors, CancellationToken token);

        bool UpdateReactor(ReactorModel reactorModel);
        /// <summary>
        /// Adds a reactor from its device data, IMEI and device key, and reports through the bool
        /// whether it worked. The isAddedAutomatically flag is passed along with them.
        /// </summary>
        bool AddReactor(DeviceDataModel deviceModel, string imei, string deviceKey, bool isAddedAutomatically);

        ReactorModel ReadCurrentReactorFromDatabase();
        List<ReactorModel> ReadAllReactorsFromDatabase();
        void RemoveReactorFromDatabase(ReactorModel reactorModel);
        ReactorModel FindReactorInDatabase(string imei);

        bool HasCurrentReactor { get; }
        bool AnyReactorInBase { get; }
        bool CheckTodayReactorConnection(ReactorModel reactorModel);
        void RemoveNoControlReactorsFromDatabase();
    }
}
