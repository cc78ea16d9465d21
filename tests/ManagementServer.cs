/*
 * Listens on a loopback port, accepts one client in the background and offers line-based Send and
 * Receive with ten-second limits, so tests can act as the server end of the management port. The
 * accept task yields the writer that Send uses. A second task feeds every line the client sends
 * into a blocking queue, and Receive takes from that queue.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>
    /// A line server on loopback that plays the tunnel's management port for the tests.
    /// </summary>
    internal sealed class ManagementServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly BlockingCollection<string> _received = new BlockingCollection<string>();
        private readonly Task<StreamWriter> _writer;

        public ManagementServer(int port = 0)
        {
            // Port 0 lets the system pick a free port, which is read back through Port.
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            // Only the first client is accepted. Send waits on this task, so a send before any
            // client connects blocks for up to ten seconds and then fails.
            _writer = Task.Run(() =>
            {
                TcpClient client = _listener.AcceptTcpClient();
                var reader = new StreamReader(client.GetStream());
                Task.Run(() =>
                {
                    string line;
                    // An IOException ends the reading loop quietly when the socket closes, for
                    // example after Dispose.
                    try { while ((line = reader.ReadLine()) != null) _received.Add(line); } catch (IOException) { }
                });
                // CRLF line ends and AutoFlush make each line reach the client as soon as
                // WriteLine returns.
                return new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
            });
        }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public void Send(string line)
        {
            Assert(_writer.Wait(10000), "no management client connected");
            _writer.Result.WriteLine(line);
        }

        /// <summary>Waits for the next line the client sends.</summary>
        public string Receive()
        {
            string line;
            Assert(_received.TryTake(out line, 10000), "no line received");
            return line;
        }

        private static void Assert(bool condition, string message)
        {
            // A TimeoutException with a message makes a silent peer fail the test instead of
            // leaving it hanging.
            if (!condition) throw new TimeoutException(message);
        }

        public void Dispose()
        {
            _listener.Stop();
            // A writer exists only if a client was accepted. An accept that is still pending or
            // has faulted leaves nothing to dispose.
            if (_writer.IsCompleted && !_writer.IsFaulted) _writer.Result.Dispose();
        }
    }
}
