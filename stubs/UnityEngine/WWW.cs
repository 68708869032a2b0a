// Part of the Unity engine stand-in: WWW, a real HTTP request run on a background task.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient();
		volatile bool m_isDone;
		byte[] m_bytes = new byte[0];

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string k = h.Key.ToString(), v = h.Value.ToString();
					if (!req.Headers.TryAddWithoutValidation(k, v) && req.Content != null)
					{
						req.Content.Headers.Remove(k);
						req.Content.Headers.TryAddWithoutValidation(k, v);
					}
				}
			Task.Run(() => Fetch(req));
		}

		async Task Fetch(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage resp = await s_client.SendAsync(req))
				{
					m_bytes = await resp.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> hdrs = new Dictionary<string, string>();
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers.Concat(resp.Content.Headers))
						hdrs[h.Key] = hdrs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					responseHeaders = hdrs;
					if (!resp.IsSuccessStatusCode)
						error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}
			m_isDone = true;
		}

		public bool isDone { get { return m_isDone; } }
		public string error { get; private set; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public void LoadImageIntoTexture(Texture2D tex) { tex.Decode(m_bytes); }

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
	}
}
