/*
 * Sends a discovery datagram to port 5555 on each local subnet's broadcast address, listens about
 * five seconds per subnet, and returns distinct name and IP pairs from the replies. WithTimeout
 * bounds each receive by throwing TimeoutException when the wait wins.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Artnet2Twinkly
{
    internal static class TwinklyDetector
    {
        public static async Task<List<Tuple<string, string>>> LocateAsync()
        {
            var detected = new List<Tuple<string, string>>();
            var receivedResults = 0;

            using (var client = new UdpClient() { EnableBroadcast = true})
            {
                client.Client.ReceiveTimeout = 5000;

                byte[] sendbuf = Encoding.ASCII.GetBytes("\x01" + "discover");

                var name = string.Empty;
                Task<UdpReceiveResult> pending = null;

                foreach (string ip in Connection.GetAllLocalIPs())
                {
                    var address = Connection.GetBroadcastAddress(ip);
                    await client.SendAsync(sendbuf, sendbuf.Length, new IPEndPoint(address, 5555));

                    var timer = Stopwatch.StartNew();

                    while (timer.ElapsedMilliseconds < 5000)
                    {
                        try
                        {
                            // On timeout the receive task stays in pending, so the next pass
                            // awaits it again instead of starting a second ReceiveAsync.
                            var udpresult = await (pending = pending ?? client.ReceiveAsync()).WithTimeout(TimeSpan.FromSeconds(5)).ConfigureAwait(continueOnCapturedContext: true);
                            pending = null;
                            if (udpresult.Buffer.Length > 6)
                            {
                                receivedResults++;
                                // Bytes after the sixth are the name, with NUL padding trimmed.
                                name = (Encoding.ASCII.GetString(udpresult.Buffer).Substring(6)).TrimEnd('\0');
                                detected.Add(new Tuple<string, string>(name, udpresult.RemoteEndPoint.Address.ToString()));
                            }
                        }
                        catch (SocketException) { pending = null; }
                        catch (TimeoutException) { }
                    }
                }
            }
            // Tuple compares by value, so a device answering on several subnets appears once.
            return detected.Distinct().ToList();
        }

        public static async Task<TResult> WithTimeout<TResult>(this Task<TResult> task, TimeSpan timeout)
        {
            // When the delay finishes first, the original task is not cancelled and keeps running.
            if (task == await Task.WhenAny(task, Task.Delay(timeout)))
                return await task;

            throw new TimeoutException();
        }
    }
}
