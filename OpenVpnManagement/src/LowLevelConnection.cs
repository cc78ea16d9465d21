using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using Utilities;

namespace OpenVpnManagement
{
	/// <summary>
	/// Reads the management stream on a background worker and writes lines synchronously.
	/// </summary>
	internal class LowLevelConnection : ILowLevelConnection
	{
		#region Fields (3)

		private readonly BackgroundWorker _worker;
		private StreamWriter _streamWriter;
		private TcpClient _tcpClient;
		#endregion Fields

		#region Constructors (2)

		public LowLevelConnection()
		{
			_worker = new BackgroundWorker();
			_worker.WorkerReportsProgress = false;
			_worker.WorkerSupportsCancellation = true;
			_worker.RunWorkerCompleted += OnWorkerCompleted;
			_worker.DoWork += OnWorkerWork;
		}

		/// <summary>
		/// Disconnect requests cancellation and closes the socket, which ends a blocked read.
		/// </summary>
		~LowLevelConnection()
		{
			Disconnect();
		}

		#endregion Constructors

		#region Events & Delegates

		public event GenericEventHandler<ILowLevelConnection, DisconnectedEventArgs> Disconnected;

		public event GenericEventHandler<ILowLevelConnection, ReceivedDataEventArgs> ReceivedData;

		#endregion Events & Delegates

		#region Methods (6)

		public void Disconnect()
		{
			if (_worker != null)
			{
				// Cancellation is only checked between lines; closing the client ends a blocked
				// ReadLine as well.
				_worker.CancelAsync();
			}

			if (_tcpClient != null)
			{
				_tcpClient.Close();
			}
		}

		public void Connect(string address, int port)
		{
			_tcpClient = null;
			// Up to five attempts a second apart, since the freshly started process may not yet be
			// listening; the last failure is rethrown.
			for (int i = 0; i < 5; i++)
			{
				try
				{
					_tcpClient = new TcpClient(address, port);
				}
				catch
				{
					if (i == 4)
					{
						throw;
					}
					_tcpClient = null;
					System.Threading.Thread.Sleep(1000);
					continue;
				}
				break;
			}

			_streamWriter = new StreamWriter(_tcpClient.GetStream());
			_worker.RunWorkerAsync();
		}

		public void SendLine(string data)
		{
			_streamWriter.WriteLine(data);
			_streamWriter.Flush();
		}

		private void InvokeReceivedData(string data)
		{
			var temp = ReceivedData;
			if (temp != null)
			{
				temp(this, new ReceivedDataEventArgs(data));
			}
		}

		private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (_streamWriter != null)
			{
				_streamWriter.Close();
			}

			if (_tcpClient != null)
			{
				_tcpClient.Close();
			}

			var temp = Disconnected;
			if (temp != null)
			{
				temp(this, new DisconnectedEventArgs(e.Error));
			}
		}

		private void OnWorkerWork(object sender, DoWorkEventArgs e)
		{
			// End of stream is turned into an exception so the worker stops; the completion
			// handler then closes the writer and client and raises Disconnected with the error.
			using (StreamReader sr = new StreamReader(_tcpClient.GetStream()))
			{
				while (!_worker.CancellationPending)
				{
					string result = sr.ReadLine();
					if (result == null)
					{
						throw new IOException("End of stream reached");
					}
					InvokeReceivedData(result);
				}
			}
		}

		#endregion Methods
	}
}
