using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh through the host, with its own saved data, and reads what the game logs.
public abstract class Play : IDisposable
{
	protected const string BANNER_LINK = "https://example.com/promo";
	protected static readonly string bannerImage;
	private readonly TextWriter console = Console.Out;
	private readonly StringWriter output = new StringWriter();

	// The cross-promotion stand-in, reached through http_proxy as the README starts it.
	static Play()
	{
		// Port 0 lets the system pick a free port, which is released at once for the server to
		// take.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		bannerImage = Path.Combine(Directory.CreateTempSubdirectory("cross").FullName, "promo.png");
		File.WriteAllBytes(bannerImage, new Texture2D(300, 200).EncodeToPNG());
		// Set before any game starts, so every request the game makes goes to the local server.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		Task.Run(() => CrossServer.Main(new string[] { port.ToString(), bannerImage, BANNER_LINK }));
		// Waits up to 100 × 50 ms = 5 s for the server to accept connections.
		for (int i = 0; i < 100; i++)
		{
			try { new TcpClient("127.0.0.1", port).Dispose(); break; }
			catch (SocketException) { Thread.Sleep(50); }
		}
	}

	protected Play()
	{
		// A fresh data folder for each test, so saved values from one test never reach the next.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("wildfruits").FullName);
		Engine.Clear();
		Host.realTime = false;
		// A fixed seed makes every spin sequence, and so the loops that look for a win,
		// repeatable.
		UnityEngine.Random.InitState(11);
		Advertisement.result = ShowResult.Finished;
		// Synchronized because the server thread writes to the console while frames run.
		Console.SetOut(TextWriter.Synchronized(output));
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	protected string log { get { return output.ToString(); } }

	protected static string[] screen { get { return Host.Show().Split('\n').Select(line => line.Trim()).ToArray(); } }

	// The number shown above a label: CREDITS, WINNINGS, BET, CURRENT CREDITS.
	protected static int shown(string label)
	{
		string[] lines = screen;
		// The number is the line above its label, with commas dropped: "1,000" gives 1000. A
		// missing label throws.
		return int.Parse(lines[Array.IndexOf(lines, label) - 1].Replace(",", ""));
	}

	protected static T field<T>(string name)
	{
		return (T)typeof(Game).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameObject.Find("Canvas").GetComponent<Game>());
	}

	// Frames until the spin has ended, the counting of a win included.
	protected static void waitSpin()
	{
		// At most 600 frames, or 10 s of game time.
		for (int i = 0; i < 600 && field<bool>("isSpinning"); i++) Host.Wait(1f / 60);
		Assert.False(field<bool>("isSpinning"));
	}

	// Real time for the background requests, a frame at a time, until the condition holds.
	protected static void waitFor(Func<bool> condition)
	{
		// At most 200 × 25 ms, or 5 s of real time, plus one frame per try.
		for (int i = 0; i < 200 && !condition(); i++)
		{
			Thread.Sleep(25);
			Host.Wait(1f / 60);
		}
		Assert.True(condition());
	}
}
