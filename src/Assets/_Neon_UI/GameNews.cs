/*
 * Keeps two kinds of saved player state as JSON through PlayerPrefsWrapper. The first is a
 * game-over count per stage and difficulty, under "News". The second is a queue of raw news
 * strings, under "NewsQueue". Start loads both, and the stage events subscribed in OnEnable drive
 * the counter. DownloadNews asks the server for news, and the reply is appended to the queue.
 * getNextNews hands out and removes one random queued item of type 0 or 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Shape of one queued news item decoded from JSON; only typ is read here, to decide which items
/// getNextNews may return.
/// </summary>
public class cNewsData
{
	public string uid;
	public int typ;
	public int s;
	public int d;
	public int n;

	public cNewsData() 
	{
	}
}

public class GameNews : MonoBehaviour
{
	public static GameNews singleton;

	/// <summary>
	/// Game-over counts keyed "S{stage}D{difficulty}D", held as objects so the whole map goes to
	/// and from Json unchanged.
	/// </summary>
	Dictionary<string, object> entries = new Dictionary<string, object>();
	
	List<string> news_queue = new List<string>();

	void Awake()
	{
		singleton = this;
	}

	void Start()
	{
		LoadPlayerData();
		LoadQueue();
	}

	void OnEnable()
	{
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameCompleted;
	}

	void OnDisable()
	{
		Stage.EventGameOver -= EvGameOver;

		Stage.EventStageCompleted -= EvGameCompleted;
	}

	void InitEmpty()
	{
		// Seeds zero counts for stages 1 to 4, 7 and 8 at difficulties 1 to 3; EvGameOver only
		// increments keys already present, so other stages are never counted.
		entries.Add("S1D1D", 0);
		entries.Add("S1D2D", 0);
		entries.Add("S1D3D", 0);
		entries.Add("S2D1D", 0);
		entries.Add("S2D2D", 0);
		entries.Add("S2D3D", 0);
		entries.Add("S3D1D", 0);
		entries.Add("S3D2D", 0);
		entries.Add("S3D3D", 0);
		entries.Add("S4D1D", 0);
		entries.Add("S4D2D", 0);
		entries.Add("S4D3D", 0);
		entries.Add("S7D1D", 0);
		entries.Add("S7D2D", 0);
		entries.Add("S7D3D", 0);
		entries.Add("S8D1D", 0);
		entries.Add("S8D2D", 0);
		entries.Add("S8D3D", 0);
	}

	void LoadQueue()
	{
		if (PlayerPrefsWrapper.HasKey("NewsQueue"))
		{
			try
			{
				news_queue = Json.decode<List<string>>(PlayerPrefsWrapper.GetString("NewsQueue", string.Empty));
			}
			catch (System.Exception)
			{}

			if (news_queue == null)
				PlayerPrefsWrapper.DeleteKey("NewsQueue");
			else
			{
			}
		}
	}

	void SaveQueue()
	{
		string data = Json.encode(news_queue);

		PlayerPrefsWrapper.SetString("NewsQueue", data);
	}

	void LoadPlayerData()
	{
		if (PlayerPrefsWrapper.HasKey("News"))
		{
			string data = PlayerPrefsWrapper.GetString("News", string.Empty);

			// When the stored text does not decode to a dictionary, entries becomes null and the
			// key is removed, so EvGameOver and SavePlayerData stop at their null checks.
			entries = Json.decode(data) as Dictionary<string, object>;

			if (entries == null)
				PlayerPrefsWrapper.DeleteKey("News");
		}
		else
		{
			InitEmpty();
		}
	}

	void SavePlayerData()
	{
		if (entries == null)
			return;

		string data = Json.encode(entries);
		
		PlayerPrefsWrapper.SetString("News", data);
	}

	

	void EvGameOver()
	{
		int d = 0;

		// Settings difficulty is 0-based but keys are 1-based: stage 2 with difficulty value 0
		// gives "S2D1D".
		d = ((int)GameSettings.SelectedDifficulty) + 1;

		string key = string.Format("S{0}D{1}D", GameSettings.SelectedStage, d);

		if (entries == null)
			return;

		int cnt = 0;

		if (entries.ContainsKey(key) && int.TryParse(entries[key].ToString(), out cnt))
		{
			cnt++;

			entries[key] = cnt;
		}

		SavePlayerData();
	}

	public void DownloadNews()
	{
		Hashtable args = new Hashtable();
		
		args.Add("uid", TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier);

		NetTransporter.SendData("get_news", Json.encode(args), EvGetNewsComplete, null);
	}

	void EvGameCompleted()
	{
	}

	void EvGetNewsComplete(bool ok, string data)
	{
		// Unity compares a destroyed component as equal to null, so a reply arriving after this
		// object is gone is dropped.
		if (this == null)
			return;
		
		if (ok == false)
			return;
		
		if (data == "empty")
			return;

		// The first non-empty successful reply only sets this flag and is not queued.
		if (!PlayerPrefsWrapper.HasKey("NewsFirstTime"))
		{
			PlayerPrefsWrapper.SetInt("NewsFirstTime", 1);

			return;
		}
		
		List<string> list = null;
		
		try
		{
			
			list = Json.decode<List<string>>(data);
			
		}
		catch (System.Exception)
		{}
		
		if (list == null)
			return;
		
		for (int n = 0; n != list.Count; n++)
		{
			
			news_queue.Add(list[n]);
		}

		
		SaveQueue();
		
	}

	public cNewsData getNextNews()
	{
		if (news_queue != null && news_queue.Count > 0)
		{
			List<string> cnd = new List<string>();

			for (int n = 0; n != news_queue.Count; n++)
			{
				cNewsData d = null;

				try
				{
					d = Json.decode<cNewsData>(news_queue[n]);
				}
				catch (System.Exception)
				{
					// One queued item that fails to decode makes the whole call return null
					// without removing anything.
					return null;
				}

				if (d != null)
				{		
					if (d.typ == 0)
						cnd.Add(news_queue[n]);

					if (d.typ == 1)
						cnd.Add(news_queue[n]);
				}
			}

			if (cnd.Count == 0)
				return null;

			string strn = cnd[Random.Range(0, cnd.Count)];

			cNewsData conv = null;

			try
			{
				conv = Json.decode<cNewsData>(strn);
				
			}
			catch (System.Exception)
			{
				return null;
			}

			// remove
			news_queue.Remove(strn);

			SaveQueue();

			if (conv != null)
				return conv;
		}

		return null;

	}
}
