/*
 * Finds the repository's server data folder by walking up from the test binaries, copies it to a
 * new temporary folder so each fixture works on its own copy, and starts the server on a free
 * loopback port; Dispose reverses both steps.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace VcrApp.Tests
{
    // Starts the stand-in REST server (stubs/ApiServer) in-process on 127.0.0.1 and a free port, over a temp copy of
    // stubs/ApiServer/data. Use as an xunit class fixture: IClassFixture<ApiServerFixture>.
    public class ApiServerFixture : IDisposable
    {
        public string Domain { get; private set; }
        public string DataDirectory { get; private set; }
        public ApiServer.ApiServer Server { get; private set; }

        public ApiServerFixture()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "ApiServer", "data"))) dir = dir.Parent;
            DataDirectory = Path.Combine(Path.GetTempPath(), "ApiServerData-" + Guid.NewGuid().ToString("N"));
            copy(Path.Combine(dir.FullName, "stubs", "ApiServer", "data"), DataDirectory);

            // Port 0 lets the operating system choose a free port; the probe is stopped before the
            // server binds that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Domain = "127.0.0.1:" + port;
            Server = new ApiServer.ApiServer(port, DataDirectory);
            Server.Start();
        }

        /// <summary>
        /// Copies the files, then recurses into subfolders; each target path is new, so File.Copy
        /// never meets an existing file.
        /// </summary>
        private static void copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var sub in Directory.GetDirectories(from)) copy(sub, Path.Combine(to, Path.GetFileName(sub)));
        }

        /// <summary>
        /// The server goes first, as it works on the folder that is deleted next.
        /// </summary>
        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(DataDirectory, true);
        }
    }
}
