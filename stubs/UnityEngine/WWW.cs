// Part of the stand-in for the Unity engine (stubs/UnityEngine): WWW, a real HTTP GET (HttpClient) that a coroutine can wait for.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		volatile bool done;
		string m_Text = "", m_Error;

		public WWW(string url)
		{
			Debug.Log("WWW " + url);
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(url))
					{
						m_Text = await r.Content.ReadAsStringAsync();
						if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { m_Error = e.Message; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string text { get { return done ? m_Text : ""; } }
		public string error { get { return done ? m_Error : null; } }
		public override bool keepWaiting { get { return !done; } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
