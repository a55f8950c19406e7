// Stands in for the game's server: answers the start-up data update (block flag and message) and stores the e-mail addresses it is sent.
//
// Protocol (HTTP on 127.0.0.1, form-urlencoded POST bodies, plain-text answers):
//   POST /update  fields firstRun, ab, version  -> "block=0" or "block=1", then "message=<text>" (the rest of the body)
//   POST /email   field email                   -> "ok" (the address appended to the e-mails file, one a line);
//                                                  400 "no email" when the field is empty
//   anything else                               -> 404 "not found"
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class GameServerHost
{
	readonly int mPort;
	readonly string mBlockMessage;
	readonly string mEmailsFile;
	readonly object mFileLock = new object();
	HttpListener mListener;
	Task mLoop;

	/// <summary>blockMessage null: the player is not blocked. emailsFile: where addresses are appended.</summary>
	public GameServerHost(int port, string blockMessage, string emailsFile)
	{
		mPort = port;
		mBlockMessage = blockMessage;
		mEmailsFile = Path.GetFullPath(emailsFile);
	}

	public int Port { get { return mPort; } }
	public string EmailsFile { get { return mEmailsFile; } }

	public void Start()
	{
		mListener = new HttpListener();
		mListener.Prefixes.Add("http://127.0.0.1:" + mPort + "/");
		mListener.Start();
		mLoop = Task.Run(Loop);
	}

	public void Stop()
	{
		if (mListener == null)
			return;
		HttpListener listener = mListener;
		mListener = null;
		listener.Close();
		try { mLoop.Wait(2000); } catch (AggregateException) { }
	}

	async Task Loop()
	{
		HttpListener listener = mListener;
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { break; } // closed
			try { Handle(context); }
			catch (Exception e) { Console.WriteLine("GameServer: error " + e.Message); }
		}
	}

	void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		Dictionary<string, string> fields = ReadForm(request);
		string path = request.Url.AbsolutePath;
		int status = 200;
		string answer;

		if (request.HttpMethod == "POST" && path == "/update")
		{
			bool blocked = mBlockMessage != null;
			answer = "block=" + (blocked ? "1" : "0") + "\nmessage=" + (blocked ? mBlockMessage : "");
			Console.WriteLine("GameServer: update firstRun=" + Get(fields, "firstRun") + " ab=" + Get(fields, "ab")
				+ " version=" + Get(fields, "version") + " -> block=" + (blocked ? "1 \"" + mBlockMessage + "\"" : "0"));
		}
		else if (request.HttpMethod == "POST" && path == "/email")
		{
			string email = Get(fields, "email").Trim();
			if (email.Length == 0)
			{
				status = 400;
				answer = "no email";
			}
			else
			{
				lock (mFileLock)
					File.AppendAllText(mEmailsFile, email + "\n");
				answer = "ok";
			}
			Console.WriteLine("GameServer: email " + email + " -> " + (status == 200 ? "stored" : answer));
		}
		else
		{
			status = 404;
			answer = "not found";
			Console.WriteLine("GameServer: " + request.HttpMethod + " " + path + " -> 404");
		}

		byte[] body = Encoding.UTF8.GetBytes(answer);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		string text;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			text = reader.ReadToEnd();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return fields;
	}

	static string Get(Dictionary<string, string> fields, string key)
	{
		string value;
		return fields.TryGetValue(key, out value) ? value : "";
	}
}

static class Program
{
	static int Main(string[] args)
	{
		int port = 5080;
		string block = null;
		string emails = "emails.txt";
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--port": port = int.Parse(value); i++; break;
				case "--block": block = value; i++; break;
				case "--emails": emails = value; i++; break;
				default:
					Console.Error.WriteLine("usage: GameServer [--port N] [--block \"message\"] [--emails FILE]");
					return 2;
			}
		}

		GameServerHost host = new GameServerHost(port, block, emails);
		host.Start();
		Console.WriteLine("GameServer: listening on http://127.0.0.1:" + port + "/, e-mails to " + host.EmailsFile
			+ (block != null ? ", blocking: \"" + block + "\"" : ""));
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
