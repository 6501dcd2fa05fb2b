// STAND-IN: the vendor's licence server can't be had, so this small server takes its place on
// this machine. It always refuses: every activation request gets an encoded refusal (no licence
// id, no active days, Status=0). Its download page shows the latest release it was started
// with. The program reaches it unchanged through the http_proxy environment variable.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BradeBex.Stubs
{
    public class LicenseServerStandIn
    {
        private TcpListener _listener;
        private string _latestRelease;

        /// <summary>
        /// Usage: LicenseServer.exe PORT LATEST_RELEASE
        /// </summary>
        public static void Main(string[] args)
        {
            LicenseServerStandIn server = new LicenseServerStandIn(int.Parse(args[0]), args[1]);
            Console.WriteLine("Licence server stand-in on 127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public LicenseServerStandIn(int port, string latestRelease)
        {
            _latestRelease = latestRelease;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                try
                {
                    using (TcpClient client = _listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        string requestLine = reader.ReadLine() ?? string.Empty;
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        // No Content-Length: the body ends where the connection closes, which
                        // also frees the client's connection when it leaves a response open.
                        byte[] response = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/html\r\n\r\n" + Answer(requestLine));
                        stream.Write(response, 0, response.Length);
                    }
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (!_listener.Server.IsBound)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The request line names the whole URL, as a client talking to a proxy sends it.
        /// </summary>
        private string Answer(string requestLine)
        {
            if (requestLine.Contains("/activation/"))
            {
                return Crypto.Encrypt("Status=0");
            }
            if (requestLine.Contains("/tiki/Download"))
            {
                return "<html><body><p>Version: " + _latestRelease + "</p></body></html>";
            }
            return "<html><body>Not found</body></html>";
        }
    }
}
