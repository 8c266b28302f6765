/*
 * Runs the product service as a child process for the tests and tears it down afterwards. The
 * constructor gets a free loopback port and starts the service DLL with that port and a new temp
 * state file. It points the shared static APIHelper.BaseUrl at the service, then polls until the
 * service answers. Standard output lines are queued in the background so SmsCode can search them.
 * Dispose stops the process and deletes the state file.
 */
using DMSkin.CloudMusic.Helper;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace CALNOLOR.Tests
{
    /// <summary>
    /// Starts stubs/ProductService on 127.0.0.1 on a free port with a fresh state file and points APIHelper at it.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        private readonly Process service;
        private readonly ConcurrentQueue<string> output = new ConcurrentQueue<string>();
        private readonly string stateFile = Path.Combine(Path.GetTempPath(), "productservice-" + Guid.NewGuid().ToString("N") + ".json");

        public ServiceFixture()
        {
            // The DLL path comes from the assembly metadata entry keyed "ProductService". Single
            // throws if that entry is missing or appears twice. Backslashes become the platform
            // separator.
            string dll = Path.GetFullPath(typeof(ServiceFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "ProductService").Value.Replace('\\', Path.DirectorySeparatorChar));
            int port = FreePort();
            // DOTNET_HOST_PATH is used when it is set, and "dotnet" from PATH otherwise.
            service = new Process
            {
                StartInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port} --StateFile \"{stateFile}\"")
                {
                    WorkingDirectory = Path.GetDirectoryName(dll),
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
            // Only standard output is queued, and a null line becomes an empty string.
            service.OutputDataReceived += (sender, e) => output.Enqueue(e.Data ?? "");
            service.Start();
            service.BeginOutputReadLine();
            // Standard error is read without a handler, so its lines are dropped.
            service.BeginErrorReadLine();
            APIHelper.BaseUrl = $"http://127.0.0.1:{port}/ProductAPI/";
            // Up to 150 failed calls are retried 200 ms apart, about 30 seconds. After that, or
            // once the process has exited, the WebException escapes and construction fails.
            for (int i = 0; ; i++)
            {
                try
                {
                    new APIHelper().GetProductVersion();
                    return;
                }
                catch (WebException) when (i < 150 && !service.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// The last verification code the service printed for a phone, as a tester reads it from its console.
        /// </summary>
        public string SmsCode(string phone)
        {
            string prefix = "SMS to " + phone + ": verification code ";
            for (int i = 0; i < 50; i++)
            {
                // LastOrDefault takes the newest matching line, so a later code for the same phone
                // replaces an earlier one.
                string line = output.LastOrDefault(l => l.StartsWith(prefix));
                if (line != null)
                {
                    return line.Substring(prefix.Length);
                }
                Thread.Sleep(100);
            }
            // About 5 seconds pass (50 tries of 100 ms) before this is thrown.
            throw new TimeoutException(prefix);
        }

        public void Dispose()
        {
            if (!service.HasExited)
            {
                service.Kill();
            }
            service.WaitForExit();
            File.Delete(stateFile);
        }

        private static int FreePort()
        {
            // Port 0 makes the OS pick an unused port. The listener is stopped after reading it so
            // the service can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
