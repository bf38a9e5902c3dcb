/*
 * Checks that the menu's InAppPlugin and an in-process GameServer exchange coins over real HTTP on
 * a free loopback port, running frames until the plugin's private fields or the server's table
 * reach the expected values.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class CurrencyTests : Game
{
	string url;
	GameServer server = new GameServer();

	public CurrencyTests()
	{
		// Port 0 lets the system pick an unused port, which is freed again so the server can bind
		// that address.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
	}

	string Ask(string method)
	{
		// Asks the server's table directly, without HTTP, for this device; quantity 7 is what
		// updateQuantity adds.
		return server.Answer(new NameValueCollection { { "method", method }, { "dID", SystemInfo.deviceUniqueIdentifier }, { "item", "Monies" }, { "quantity", "7" } });
	}

	static object Plugin(string field)
	{
		return typeof(InAppPlugin).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameObject.Find("Menu").GetComponent("InAppPlugin"));
	}

	static void Until(Func<bool> done)
	{
		// Runs at most 300 frames with 10 ms sleeps, so replies from background HTTP requests have
		// time to arrive.
		for (int i = 0; i < 300 && !done(); i++)
		{
			PlayerLoop.Frame();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	[Fact]
	public void NewDeviceIsAddedThenItsMoniesAreRead()
	{
		server.Start(url);
		Boot(url);
		Until(() => Ask("existsInDB") == "true");
		Ask("updateQuantity");
		Boot(url);
		Until(() => (int)Plugin("numMonies") == 7);
	}

	[Fact]
	public void WaitingRupeesAreSentAgainUntilTheServerAnswers()
	{
		File.WriteAllText(prefs, "numRupeesToSend\t5\n");
		Boot(url);
		Until(() => (bool)Plugin("needToUpdate") && Time.realtimeSinceStartup > 6);
		Assert.DoesNotContain(PlayerLoop.Events, e => e.Contains("FormatException"));
		Assert.Equal(5, PlayerPrefs.GetInt("numRupeesToSend", 0));
		server.Start(url);
		Ask("addUserToDB");
		Until(() => PlayerPrefs.GetInt("numRupeesToSend", 0) == 0 && (int)Plugin("numMonies") == 5);
		Assert.Equal("5", Ask("getNumItem"));
	}
}
