/*
 * Keeps a UTC clock corrected against network time. UpdateRealTimeOffset asks an NTP server for
 * the current time on a worker thread and stores the difference from the device's UtcNow. DateTime
 * then returns UtcNow plus that offset. Until the first update the offset is zero, so DateTime
 * equals the device clock.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MvvmCross;
using Reactor.Common.Services.Api;
using MvvmCross.Logging;

namespace Reactor.Common.Services
{
    internal class RealTimeService : IRealTimeService
    {
        private TimeSpan _realTimeOffset = new TimeSpan(0);

        public DateTime DateTime => DateTime.UtcNow.Add(_realTimeOffset);

        public async Task<DateTime> UpdateRealTimeOffset()
        {
            DateTime realDateTime = DateTime.UtcNow;

            try
            {
                var networkTimeResponse = await GetNetworkTime();

                if (networkTimeResponse.IsSuccess)
                {
                    realDateTime = networkTimeResponse.DateTime;
                }
            }
            catch (Exception)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Error("Exception while receiving Network time");
            }

            // Taken after the await, so any wait shrinks the offset; e.g. a server time of
            // 12:00:05 against a local 12:00:00 gives +5 s. On failure realDateTime is the UtcNow
            // read before the call, so the offset resets to about zero minus the wait.
            _realTimeOffset = realDateTime - DateTime.UtcNow;

            return realDateTime;
        }

        private async Task<NetworkTimeResponse> GetNetworkTime()
        {
            return await Task.Run(() =>
            {
                var stopwatch = System.Diagnostics.Stopwatch.StartNew();

                // The request is a 48-byte NTP packet with only its first byte set, and the reply
                // is received into the same buffer.
                byte[] ntpData = new byte[48];

                ntpData[0] = 27;

                // Uses the first address the name resolves to, on the standard NTP UDP port.
                IPEndPoint ipEndPoint = new IPEndPoint((Dns.GetHostEntry("pool.ntp.org")).AddressList[0], 123);

                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                socket.Connect(ipEndPoint);

                socket.Send(ntpData);
                // A blocking receive that gives up after 3 seconds. The work runs inside Task.Run
                // so it stays off the caller's thread.
                socket.ReceiveTimeout = 3000;
                socket.Receive(ntpData);

                socket.Close();

                // Bytes 40 to 47 hold the reply's transmit timestamp in big-endian order: whole
                // seconds since 1900, then a 32-bit fraction of a second.
                ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
                ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];

                // E.g. a fractPart of 0x80000000 adds 500 ms to intPart × 1000.
                var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

                // An all-zero timestamp is treated as a failed reply.
                if (milliseconds == 0)
                {
                    return new NetworkTimeResponse(false);
                }

                var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

                stopwatch.Stop();

                Mvx.IoCProvider.Resolve<IMvxLog>().Error($"GetNetworkTime {stopwatch.ElapsedMilliseconds} ms");

                return new NetworkTimeResponse(true)
                {
                    DateTime = networkDateTime
                };
            });
        }
    }

    class NetworkTimeResponse
    {
        public NetworkTimeResponse(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public DateTime DateTime { get; set; }
        public bool IsSuccess { get; }
    }
}
