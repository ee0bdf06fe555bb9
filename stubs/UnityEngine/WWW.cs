// Stand-ins for UnityEngine.WWW and WWWForm (Unity's engine can't be had here): an HTTP request over HttpClient
// that a coroutine can yield; text or error when done. A form is posted as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public class WWW : CustomYieldInstruction
	{
		/// <summary>
		/// Unity's WWW sets no timeout of its own, but here every request shares one client that
		/// gives up after 15 seconds, and the exception's message becomes error.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(15) };

		readonly Task m_Task;
		string m_strText = "";
		string m_strError;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			m_Task = Request(url, form);
		}

		async Task Request(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null
					? await s_Client.GetAsync(url).ConfigureAwait(false)
					: await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)).ConfigureAwait(false);
				m_strText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					m_strError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (System.Exception e)
			{
				m_strError = e.Message;
			}
		}

		public bool isDone
		{
			get { return m_Task.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !m_Task.IsCompleted; }
		}

		public string text
		{
			get { return isDone ? m_strText : ""; }
		}

		public string error
		{
			get { return isDone ? m_strError : null; }
		}
	}
}
