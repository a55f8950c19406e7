// Stand-in for the Unity engine's web requests: WWW and WWWForm, doing real HTTP.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	/// <summary>
	/// Sends its request on a background task at once. Game time is simulated, so the first look at
	/// isDone, error, text or keepWaiting waits (at most the 10 s timeout) for the answer: a
	/// `yield return www;` takes one frame, whatever the network's speed.
	/// </summary>
	public class WWW : CustomYieldInstruction {
		private static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly Task mTask;
		private string mError, mText = "";

		public WWW(string url) : this(url, null) {}

		public WWW(string url, WWWForm form) {
			mTask = Task.Run(async () => {
				try {
					using (HttpResponseMessage response = form == null
						? await sClient.GetAsync(url)
						: await sClient.PostAsync(url, new FormUrlEncodedContent(form.fields))) {
						mText = await response.Content.ReadAsStringAsync();
						if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} catch (Exception e) {
					mError = e.Message;
				}
			});
		}

		public bool isDone { get { mTask.Wait(); return true; } }
		/// <summary>Null on success; else the failure's message, or "CODE REASON" for an answer that is not 2xx.</summary>
		public string error { get { mTask.Wait(); return mError; } }
		/// <summary>The answer's body.</summary>
		public string text { get { mTask.Wait(); return mText; } }

		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>URL-encodes s, a space as "+".</summary>
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}
}
