/*
 * Runs an FTP server on a free loopback port that keeps uploaded files in memory. The constructor
 * starts AcceptLoop, which gives each control connection its own Serve task. Serve answers one
 * command per line, keeping login state, working directory and a one-shot passive data listener
 * per connection. Files is shared by all connections and keyed by absolute path.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace RalnoRen.Tests
{
    // A small FTP server on 127.0.0.1 for the coupon tests: one user, passive mode, STOR and DELE.
    public sealed class LoopbackFtpServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; Folder reads it back.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string user;
        private readonly string password;

        /// <summary>
        /// Concurrent because Serve tasks write it while the test thread reads it.
        /// </summary>
        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        public LoopbackFtpServer(string user, string password)
        {
            this.user = user;
            this.password = password;
            listener.Start();
            Task.Run(AcceptLoop);
        }

        public Uri Folder(string path)
        {
            return new Uri("ftp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + path);
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    // Dispose stops the listener, which makes the pending accept throw and ends
                    // the loop.
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                string cwd = "/";
                string givenUser = null;
                bool loggedIn = false;
                TcpListener data = null;
                // The 220 greeting must come first; an FTP client waits for it before sending
                // USER.
                writer.WriteLine("220 ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    string command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                    string argument = space < 0 ? "" : line.Substring(space + 1);
                    // Relative names join the working directory: cwd "/coupons/uploadPic/" and
                    // "a.jpg" give "/coupons/uploadPic/a.jpg". TrimEnd keeps the slash from
                    // doubling, and an argument starting with "/" is used as is.
                    string path = argument.StartsWith("/") ? argument : cwd.TrimEnd('/') + "/" + argument;

                    if (command == "USER") { givenUser = argument; writer.WriteLine("331 password"); }
                    else if (command == "PASS")
                    {
                        // PASS is checked against the last USER; without one givenUser is null and
                        // the login is refused.
                        loggedIn = givenUser == user && argument == password;
                        writer.WriteLine(loggedIn ? "230 logged in" : "530 login refused");
                    }
                    else if (command == "QUIT") { writer.WriteLine("221 bye"); return; }
                    else if (!loggedIn) { writer.WriteLine("530 not logged in"); }
                    else if (command == "PWD") { writer.WriteLine("257 \"" + cwd + "\""); }
                    else if (command == "CWD") { cwd = path; writer.WriteLine("250 ok"); }
                    else if (command == "TYPE" || command == "OPTS" || command == "MODE" || command == "STRU") { writer.WriteLine("200 ok"); }
                    else if (command == "SYST") { writer.WriteLine("215 UNIX"); }
                    else if (command == "PASV" || command == "EPSV")
                    {
                        data = new TcpListener(IPAddress.Loopback, 0);
                        data.Start();
                        int port = ((IPEndPoint)data.LocalEndpoint).Port;
                        // For port 50000, 50000 / 256 = 195 and 50000 % 256 = 80, so PASV answers
                        // 127,0,0,1,195,80; EPSV gives the port alone.
                        writer.WriteLine(command == "EPSV"
                            ? "229 passive (|||" + port + "|)"
                            : "227 passive (127,0,0,1," + (port / 256) + "," + (port % 256) + ")");
                    }
                    else if (command == "STOR" && data != null)
                    {
                        writer.WriteLine("150 send");
                        // Blocks until the client connects, then CopyTo reads until the client
                        // closes the data connection, which marks the end of the file.
                        using (TcpClient dataClient = data.AcceptTcpClient())
                        using (MemoryStream received = new MemoryStream())
                        {
                            dataClient.GetStream().CopyTo(received);
                            Files[path] = received.ToArray();
                        }
                        // Each data listener serves one transfer; a STOR without a fresh PASV or
                        // EPSV falls through to 502.
                        data.Stop();
                        data = null;
                        writer.WriteLine("226 stored");
                    }
                    else if (command == "DELE")
                    {
                        writer.WriteLine(Files.TryRemove(path, out _) ? "250 deleted" : "550 no such file");
                    }
                    else { writer.WriteLine("502 not implemented"); }
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
