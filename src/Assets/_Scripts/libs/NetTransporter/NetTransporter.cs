/*
 * Sends a string payload and its salted hash as an HTTP POST form, using one short-lived
 * GameObject per request that survives scene loads and destroys itself after reporting. SendData
 * creates and fills a transporter, then calls Send. If the device reports no connectivity, Send
 * stores the request under one of 100 rotating "netcache" preference keys instead.
 * ResendCachedData later drains those keys and passes each entry back through SendData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////
public class NetTransporter : MonoBehaviour 
{
	// data
	public string 		 	_Server_url = null;
	public string 		 	_Destination = null;
	public string 			_Data = null;
	public string 			_ID = null;
	public string 			_Hash = null;
	private Action<bool,string> _onComplete = null;

	/// <summary>
	/// _Send appends Destination to this base address with no separator added.
	/// </summary>
	static string default_url { get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://game-server.example/"; } }

	///////////////////////////////////////////////////
	public NetTransporter()
	{
	}
	////////////////////////////////////////////////////////
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	////////////////////////////////////////////////////////
	public static void ResendCachedData()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return;

		var data_list = new List<string>();

		// Scans the fixed slots 000–099 without using cache_index, deleting each entry as it is
		// read, so one call retries an entry only once.
		for (int i = 0; i != 100; i++)
		{
			var key = "netcache" + i.ToString("000");

			if (PlayerPrefsWrapper.HasKeySecure(key))
			{
				data_list.Add(PlayerPrefsWrapper.GetStringSecure(key));
				PlayerPrefsWrapper.DeleteKeySecure(key);
			}
		}

		if (data_list.Count > 0)
		{
			for (int i = 0; i != data_list.Count; i++)
			{
				Dictionary<string, string> dictionary = null;

				try
				{
					// Entries that fail to decode are dropped, and their keys are already deleted.
					dictionary = Prime31.Json.decode<Dictionary<string, string>>(data_list[i]);
				}
				catch (Exception)
				{

				}

				if (dictionary != null)
					SendData(dictionary["dest"], dictionary["data"], null, dictionary["url"]);
			}
		}
	}
	////////////////////////////////////////////////////////
	public static NetTransporter SendData(string Destination, string Data, Action<bool,string> onCompleteCallback, string url = null)
	{
		string ID = System.Guid.NewGuid().ToString(); 

		var go = new GameObject("Transporter " + ID);
		var transporter = go.AddComponent < NetTransporter > ();

		if (url != null)
			transporter._Server_url = url;
		else
			transporter._Server_url = default_url;
		
		transporter._Destination = Destination;
		transporter._ID = ID;
		transporter._Data = Data;
		transporter._onComplete = onCompleteCallback;
		transporter.Send();

		return transporter;
	}
	////////////////////////////////////////////////////////
	public void Send()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			int cache_index = PlayerPrefsWrapper.GetIntSecure("cache_index");
			
			// The index advances before writing, so a stored index of 0 writes slot 001, and after
			// 099 it wraps to 000, overwriting that slot.
			cache_index = (cache_index + 1) % 100;

			var dictionary = new Dictionary<string, string>();
			dictionary.Add("dest", _Destination);
			dictionary.Add("data", _Data);
			dictionary.Add("url", _Server_url);

			var key = "netcache" + cache_index.ToString("000");

			PlayerPrefsWrapper.SetStringSecure(key, Prime31.Json.encode(dictionary));
			PlayerPrefsWrapper.SetIntSecure("cache_index", cache_index);

			// The callback still gets false, and the object is destroyed without starting the
			// coroutine.
			InvokeEvent(false, "InternetReachability = NotReachable");

			Terminate();

			return;
		}

		StartCoroutine("_Send");
	}
	////////////////////////////////////////////////////////
	void InvokeEvent(bool bResult, string strData)
	{
		// These checks skip the callback when its target is gone, including destroyed Unity
		// objects that are still referenced, which compare equal to null through Unity's
		// overloaded equality.
		if (_onComplete == null)
			return;

		if (_onComplete.Equals(null))
			return;

		if (_onComplete.Target == null)
			return;

		if (_onComplete.Target.Equals(null))
			return;

		if (_onComplete.Target.GetType().IsSubclassOf(typeof(MonoBehaviour)))
		{
			var mono = _onComplete.Target as MonoBehaviour;

			if (mono == null)
				return;

			if (mono.gameObject == null)
				return;
		}
	
		try
		{
			// Exceptions from the callback are logged here, so _Send still reaches Terminate.
			_onComplete.DynamicInvoke(bResult, strData);
		}
		catch (Exception e)
		{
			Debug.LogError("NetTransporter -> Error Invoke -> " + _onComplete.Method.Name + " -> Type = " + _onComplete.Target.GetType().Name + " -> Exception = " + e.Message);
		}
	}
	////////////////////////////////////////////////////////
	void Terminate()
	{
		Destroy(gameObject);
	}
	////////////////////////////////////////////////////////
	IEnumerator _Send()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.05f));

		string URL = _Server_url + _Destination;

		WWWForm form = new WWWForm();
		form.AddField("data", _Data);
		form.AddField("hash", SHA1.Hash(_Data));

		double dt = Time.realtimeSinceStartup;

		WWW www = new WWW(URL, form);
		yield return www;

		// An error reports false with its text; otherwise the result is true with the body, or an
		// empty string if there is none.
		if (!string.IsNullOrEmpty(www.error))
		{
			InvokeEvent(false, "www.error = " + www.error);
		}
		else
		{
			if (!string.IsNullOrEmpty(www.text))
			{
				InvokeEvent(true, www.text);
			}
			else
			{
				InvokeEvent(true, string.Empty);
			}
		}

		Terminate();
	}
}
