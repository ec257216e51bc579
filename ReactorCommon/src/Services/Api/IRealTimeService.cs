/*
 * Internal contract exposing a DateTime and an async refresh of the real-time offset.
 */
using System;
using System.Threading.Tasks;

namespace Reactor.Common.Services.Api
{
    interface IRealTimeService
    {
        DateTime DateTime { get; }
        Task<DateTime> UpdateRealTimeOffset();
    }
}
