// Stand-in for the network time server (not rebuilt): NetworkTime reads the time from the Date
// header of an HTTP answer. This plain HTTP/1.1 server on 127.0.0.1 answers every request with
// the time of the clock it is given (the system clock unless a test gives its own).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class TimeServer
{
	private readonly Func<DateTime> clock;
	private TcpListener listener;

	public TimeServer() : this(() => DateTime.UtcNow)
	{
	}

	/// <summary>The clock's values are taken as UTC unless they are marked local.</summary>
	public TimeServer(Func<DateTime> clock)
	{
		this.clock = clock;
	}

	/// <summary>Listens on a free port of 127.0.0.1 and returns the address.</summary>
	public string Start()
	{
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
		_ = AcceptLoop(listener);
		return url;
	}

	public void Stop()
	{
		if (listener == null)
			return;
		listener.Stop();
		listener = null;
	}

	private async Task AcceptLoop(TcpListener server)
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await server.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return; // stopped
			}
			_ = Answer(client);
		}
	}

	private async Task Answer(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				// The request head is read up to its blank line; it asks nothing the answer depends on.
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string line;
				while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync()))
				{
				}

				DateTime now = clock();
				if (now.Kind == DateTimeKind.Local)
					now = now.ToUniversalTime();
				string answer = "HTTP/1.1 200 OK\r\n"
					+ "Date: " + now.ToString("r") + "\r\n"
					+ "Content-Length: 0\r\n"
					+ "Connection: close\r\n\r\n";
				byte[] bytes = Encoding.ASCII.GetBytes(answer);
				await stream.WriteAsync(bytes, 0, bytes.Length);
			}
			catch (IOException)
			{
				// the client went away
			}
		}
	}
}
