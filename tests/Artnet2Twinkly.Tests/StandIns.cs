using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Artnet2Twinkly.Tests
{
    // Starts one of the Python stand-ins in stubs/ and stops it when disposed; its output is kept in Output.
    internal sealed class StandIn : IDisposable
    {
        private readonly Process _process;
        private readonly System.Text.StringBuilder _output = new System.Text.StringBuilder();

        private StandIn(string script, string arguments, string host, int port)
        {
            // Five levels above the test assembly's folder is taken as the repository root.
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "../../../../.."));
            _process = Process.Start(new ProcessStartInfo("python3", "-u " + Path.Combine(root, "stubs", script) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Output events arrive on other threads, so the buffer is locked here and in Output.
            _process.OutputDataReceived += (s, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            _process.ErrorDataReceived += (s, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            DateTime end = DateTime.Now.AddSeconds(10);
            // Tries every 100 ms for up to 10 s and stops early if the process exits; the
            // exception below then carries whatever the script printed.
            while (DateTime.Now < end && !_process.HasExited)
            {
                try
                {
                    using (new TcpClient(host, port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException(script + " did not start: " + Output);
        }

        public string Output
        {
            get { lock (_output) { return _output.ToString(); } }
        }

        // Twinkly devices, e.g. Devices("127.0.0.2,name=Porch,leds=100", "127.0.0.3,layout=3d").
        public static StandIn Devices(params string[] devices)
        {
            // Only the address before the first comma of the first device is probed.
            return new StandIn("twinkly-device/twinkly_device.py", "--device " + string.Join(" --device ", devices), devices[0].Split(',')[0], 80);
        }

        public static StandIn Cloud(int port, string installationsFile)
        {
            return new StandIn("twinkly-cloud/twinkly_cloud.py", "--port " + port + " " + installationsFile, "127.0.0.1", port);
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process.WaitForExit(5000);
        }
    }
}
