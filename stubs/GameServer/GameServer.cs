// Stand-in for the game's database server, which is not rebuilt: an in-memory table of devices
// and their item counts, answering InAppPlugin's form posts on the loopback address that its
// argument names, e.g. http://127.0.0.1:8080/
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
	Dictionary<string, Dictionary<string, int>> devices = new Dictionary<string, Dictionary<string, int>>();
	HttpListener listener = new HttpListener();

	public static void Main(string[] args)
	{
		new GameServer().Start(args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(string url)
	{
		listener.Prefixes.Add(url);
		listener.Start();
		Console.WriteLine("Listening on " + url);
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string form = new StreamReader(context.Request.InputStream).ReadToEnd();
			string answer = Answer(HttpUtility.ParseQueryString(form));
			Console.WriteLine(form + " -> " + answer);
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public string Answer(NameValueCollection form)
	{
		string device = form["dID"] ?? "";
		Dictionary<string, int> items;
		lock (devices)
		{
			devices.TryGetValue(device, out items);
			switch (form["method"])
			{
				case "existsInDB":
					return items != null ? "true" : "false";
				case "addUserToDB":
					if (items == null)
						devices[device] = new Dictionary<string, int> { { "Monies", 0 } };
					return "true";
				case "getNumItem":
					int count = 0;
					if (items != null)
						items.TryGetValue(form["item"] ?? "", out count);
					return count.ToString();
				case "updateQuantity":
					int quantity;
					if (items == null || !int.TryParse(form["quantity"], out quantity))
						return "false";
					items["Monies"] += quantity;
					return "true";
			}
			return "false";
		}
	}
}
