// Stand-in for the cross-promotion server behind Game's CROSS_URL. The game reaches it through the standard
// http_proxy setting: it answers every request, for whatever host, as that server would.
// Usage: CrossServer PORT IMAGE_FILE LINK
//   /cross/...       answers "http://HOST/IMAGE_NAME|LINK", an image address that it serves itself
//   /IMAGE_NAME      the image file
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class CrossServer
{
	public static void Main(string[] args)
	{
		if (args.Length != 3)
		{
			Console.WriteLine("usage: CrossServer PORT IMAGE_FILE LINK");
			return;
		}
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("Cross server on http://127.0.0.1:" + args[0] + "/");
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => answer(client, args[1], args[2]));
		}
	}

	private static void answer(TcpClient client, string imageFile, string link)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
			string host = "localhost", line;
			while (!string.IsNullOrEmpty(line = reader.ReadLine()))
			{
				if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
			}
			string path = request.Length > 1 ? request[1] : "/";
			if (path.StartsWith("http://")) path = path.Substring(path.IndexOf('/', 7) < 0 ? path.Length : path.IndexOf('/', 7));
			Console.WriteLine("GET " + host + path);

			string imageName = Path.GetFileName(imageFile);
			byte[] body;
			string status = "200 OK", type = "text/plain";
			if (path.StartsWith("/cross/"))
			{
				body = Encoding.UTF8.GetBytes("http://" + host + "/" + imageName + "|" + link);
			}
			else if (path == "/" + imageName)
			{
				body = File.ReadAllBytes(imageFile);
				type = imageName.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "image/jpeg";
			}
			else
			{
				body = Encoding.UTF8.GetBytes("not found");
				status = "404 Not Found";
			}
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}
}
