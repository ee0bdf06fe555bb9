/*
 * Keeps one persistent component that downloads Game Center friends' server statistics and picks a
 * random friend and stat to compare with the local player. It also wraps many server calls, each
 * sent through NetTransporter as JSON. After a login, DownloadFriendsStats requests stats for the
 * app friends, and EvGetStatsComplete fills friends_stats and updates per-friend star and harvest
 * counters. On stage start, PrepareRandomFriend moves the player's own entry into
 * local_player_stats, raises EventStatisticsDownloaded, and GetRandomFriendText fills the alias,
 * value and type fields. The static request helpers share none of this state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

using Hashtable = System.Collections.Hashtable;

public class HerokuStatistics : MonoBehaviour
{
		/// <summary>
		/// Backing field for singleton, assigned by Awake of whichever instance wakes, including
		/// one the getter creates.
		/// </summary>
		private static HerokuStatistics _singleton = null;

		/// <summary>
		/// Creates a GameObject carrying this component on first access; AddComponent runs Awake at
		/// once, which already stores the new instance, so the assignment that follows only repeats
		/// it.
		/// </summary>
		public static HerokuStatistics singleton {
				get {
						if (_singleton == null) {
								GameObject go = new GameObject ("#Heroku Statistics");
								_singleton = go.AddComponent<HerokuStatistics> ();
								return _singleton;
						} else {
								return _singleton;
						}
				}
				set {
						_singleton = value;
				}
		}
		
		/// <summary>
		/// Holds one user's integer stats keyed by short server codes such as "SC", "HR", "UD",
		/// "FP" and "SM"; id is only recorded by the constructor.
		/// </summary>
		public class FriendStatistic
		{
				private string id;
				public Dictionary<string,int> server_stats = new Dictionary<string, int> ();

				public FriendStatistic ()
				{
				}

				public FriendStatistic (string user_id)
				{
						id = user_id;
				}

				/// <summary>
				/// Returns a fresh copy of the keys, so callers can remove entries from the list
				/// without touching server_stats.
				/// </summary>
				public List<string> GetAvailableStats ()
				{
						if (server_stats != null) {
								return new List<string> (server_stats.Keys);
						} else {
								return null;
						}
				}

				public void SetStat (string key, int value)
				{
						server_stats [key] = value;
				}

				/// <summary>
				/// A missing key reads as 0, so an absent stat cannot be told apart from a stored
				/// zero.
				/// </summary>
				public int GetStat (string key)
				{
						if (server_stats != null) {
								if (server_stats.ContainsKey (key)) {
										int v = server_stats [key];
										return v;
								}
						}

						return 0;
				}
		}

		public enum eStatsType
		{
				kills,
				medals,
				humans,
				stars,
				firepower,
		}

		/// <summary>
		/// Taken in PrepareRandomFriend from the downloaded entry matching the player's identifier;
		/// DownloadFriendsStats does not clear it, so an earlier value stays in use if a later
		/// download lacks the player.
		/// </summary>
		private FriendStatistic local_player_stats;
		private Dictionary<string,FriendStatistic> friends_stats = new Dictionary<string, FriendStatistic> ();
		/// <summary>
		/// Friends returned by GetAppFriends, keyed by id; a friend can only be selected when it is
		/// present both here and in friends_stats.
		/// </summary>
		private Dictionary<string,IDSocialUserData> neighbour_friends = new Dictionary<string, IDSocialUserData>();
		private List<string> friends = new List<string> ();
        private bool one_time_guard = false;
        private int requests;
		/// <summary>
		/// selected_friend and news are static and shared across instances; isReady reports true as
		/// soon as either is set.
		/// </summary>
		static public IDSocialUserData selected_friend = null;
		static public cNewsData news = null;
		/// <summary>
		/// Display fields written by GetRandomFriendText (aliases, values) and PrepareNews (friend
		/// alias and avatar).
		/// </summary>
		public string FriendAlias;
		public string PlayerAlias;
		public float PlayerValue;
		public float FriendValue;
		static public int FriendAvatar;
		static public int PlayerAvatar;

		public bool statsReady = false;

		[HideInInspector]
		public string StageMedals;
		[HideInInspector]
		public eStatsType _StatType;

		/// <summary>
		/// Raised with the local player's stat dictionary when PrepareRandomFriend finds that entry
		/// in freshly downloaded stats.
		/// </summary>
		static public event System.Action<Dictionary<string,int>> EventStatisticsDownloaded;


		/// <summary>
		/// Registers this instance as the singleton, keeps it across scene loads and subscribes to
		/// the stage-start button; OnDestroy removes that subscription.
		/// </summary>
		private void Awake ()
		{
				singleton = this;
				GameObject.DontDestroyOnLoad (gameObject);
				DialogConsoleSelectDifficulty.EventBtnStartStagePressed += EvBtnStartStagePressed;
		}

		private void OnDestroy ()
		{
				DialogConsoleSelectDifficulty.EventBtnStartStagePressed -= EvBtnStartStagePressed;
		}

		private void Start ()
		{

		}

		private bool m_SocialReported;

		/// <summary>
		/// m_SocialReported is set before the analytics check, so an instance makes at most one
		/// attempt even if analytics is not available on the first call.
		/// </summary>
		public void ReportSocials ()
		{
				if (m_SocialReported) {
						return;
				}
				m_SocialReported = true;

				if (!GoogleAnalyticsV4.instance) {
						return;
				}

				bool native_logged = IDGameCenterWrapper.IsSingletonCreated && IDGameCenterWrapper.singleton.IsLoggedIn;
				bool fb_logged = false;
				string cn = "...";
				if (!native_logged && !fb_logged) {
						GoogleAnalyticsV4.instance.LogEvent ("Social Activity", cn, "None", 0);
				}
				if (native_logged && fb_logged) {
						GoogleAnalyticsV4.instance.LogEvent ("Social Activity", cn, "Both", 0);
				}
				if (native_logged && !fb_logged) {
						GoogleAnalyticsV4.instance.LogEvent ("Social Activity", cn, "Native", 0);
				}
				if (!native_logged && fb_logged) {
						GoogleAnalyticsV4.instance.LogEvent ("Social Activity", cn, "FB", 0);
				}
		}

		/// <summary>
		/// The login subscription follows the enabled state, while the stage-start subscription
		/// lasts for the whole object lifetime.
		/// </summary>
		void OnEnable ()
		{
				IDGameCenterWrapper.EventLogInSuccess += OnGCLoginSuccess;
		}

		void OnDisable ()
		{
				IDGameCenterWrapper.EventLogInSuccess -= OnGCLoginSuccess;
		}
        
		private void OnApplicationPause (bool pauseStatus)
		{
				if (!pauseStatus) {

				}
		}

        /// <summary>
        /// Starts far in the past so the first login always passes the five-second check in
        /// OnGCLoginSuccess.
        /// </summary>
        private float m_StatsTime = -100000.0f;

		/// <summary>
		/// Logins within five seconds of the last accepted one are ignored; an accepted one
		/// schedules DownloadFriendsStats 0.1 s later by method name through Invoke, so renaming
		/// that method silently stops the download.
		/// </summary>
		private void OnGCLoginSuccess ()
		{
            if (Time.time - m_StatsTime > 5.0f)
            {
                Invoke("DownloadFriendsStats", 0.1f);
                m_StatsTime = Time.time;
            }
		}

		/// <summary>
		/// Clears the old friend stats and selections before the login check, so a call made while
		/// logged out still empties them.
		/// </summary>
		private void DownloadFriendsStats ()
		{
				friends_stats.Clear ();
				selected_friend = null;
				news = null;

				if (!IDGameCenterWrapper.IsSingletonCreated || !IDGameCenterWrapper.singleton.IsLoggedIn) {
						return; 
				}

				neighbour_friends = IDGameCenterWrapper.singleton.GetAppFriends ();

				// With no app friends no request is sent and friends_stats stays empty.
				if (neighbour_friends.Count > 0) {
						List<string> sfr_friends = new List<string> (neighbour_friends.Keys);
						NetTransporter.SendData ("get_stats", Prime31.Json.encode (sfr_friends.ToArray ()), EvGetStatsComplete, null);
				}
		}

		/// <summary>
		/// The reply must be a JSON array of objects with "user" and "value", where "value" is
		/// itself a JSON string mapping stat codes to numbers; a failed request or undecodable
		/// reply leaves friends_stats empty.
		/// </summary>
		private void EvGetStatsComplete (bool ok, string data)
		{
				if (!ok) {
						return;
				}

				string id_string = null;
				List<object> array_data = null;
				try {
						array_data = (List<object>)Prime31.Json.decode (data);
				} catch (System.Exception) {
						return;
				}

				FriendStatistic stat = null;

				// Repeated entries for one user merge into the same FriendStatistic, later values
				// overwriting earlier ones per key.
				foreach (JsonObject item in array_data) {
						id_string = item ["user"].ToString ();

						if (friends_stats.ContainsKey (id_string)) {
								stat = friends_stats [id_string];
						} else {
								stat = new FriendStatistic (id_string);
								friends_stats.Add (id_string, stat);
						}

						Dictionary<string,object> dic = Prime31.Json.decode (item ["value"].ToString ()) as Dictionary<string,object>;

						foreach (KeyValuePair<string, object> s in dic) {
								string key_str = s.Key;
								int value = 0;
								// Values that do not parse as integers are skipped and leave any
								// earlier value in place.
								bool parsed = int.TryParse (s.Value.ToString (), out value);
								if (parsed) {
										stat.server_stats [key_str] = value;
								}
						}

						if (stat != null) {
								// The friend's last seen star count is kept in PlayerPrefsWrapper
								// so growth can be measured between downloads.
								string key_prefix = "SaveStarsCollected_" + id_string;
								int cur_stars_count = stat.GetStat ("SC");
								
								// The first time a friend is seen only the baseline is stored and
								// no harvest is added.
								if (!PlayerPrefsWrapper.HasKey (key_prefix)) {
										PlayerPrefsWrapper.SetInt (key_prefix, cur_stars_count);
								} else {
										int old_stars_count = PlayerPrefsWrapper.GetInt (key_prefix, 0);
										PlayerPrefsWrapper.SetInt (key_prefix, cur_stars_count);
										
										// Growth is clamped to 0..10000 and scaled by 0.01; for
										// example 250 stars before and 380 now gives 130, then
										// 1.3, rounded to 1; a drop in stars gives 0.
										int newdiff = Mathf.Clamp (cur_stars_count - old_stars_count, 0, 10000);
										
										newdiff = Mathf.RoundToInt (newdiff * 0.01f);
										
										// The harvest counter accumulates these increments and is
										// held within 0..100.
										PlayerPrefsWrapper.SetInt ("harvest_" + id_string, Mathf.Clamp (PlayerPrefsWrapper.GetInt ("harvest_" + id_string, 0) + newdiff, 0, 100));

								}
						}
				}
		}

		/// <summary>
		/// Returns 0 for an unknown friend as well as for an unknown stat.
		/// </summary>
		public int GetFriendStat (string friend_id, string stat_id)
		{
				FriendStatistic stat = null;

				if (friends_stats.ContainsKey (friend_id)) {
						stat = friends_stats [friend_id];
				}

				if (stat == null) {
						return 0;
				}

				return stat.GetStat (stat_id);
		}

		public bool isReady ()
		{
				if (selected_friend != null || news != null) {
						return true;
				} else {
						return false;
				}
		}

		public void PrepareNextStatistics ()
		{
                PrepareRandomFriend ();
		}

		/// <summary>
		/// Clears the selection, pulls the local player's entry out of friends_stats, then picks a
		/// random remaining friend and a stat for GetRandomFriendText.
		/// </summary>
		private void PrepareRandomFriend ()
		{
				selected_friend = null;

				if (friends_stats.Count > 0) {

						if (IDGameCenterWrapper.IsSingletonCreated && IDGameCenterWrapper.singleton.IsLoggedIn) {
								// Removing the entry after reading it means the event fires only
								// on the first call after each download.
								if (friends_stats.ContainsKey (IDGameCenterWrapper.singleton.PlayerIdentifier)) {
										local_player_stats = friends_stats [IDGameCenterWrapper.singleton.PlayerIdentifier];
										if (EventStatisticsDownloaded != null) {
												EventStatisticsDownloaded (local_player_stats.server_stats);
										}
										friends_stats.Remove (IDGameCenterWrapper.singleton.PlayerIdentifier);
								}
						}

						// Without the player's own stats there is nothing to compare, so no friend
						// is selected.
						if (local_player_stats == null) {
								return;
						}

						List<string> keys = new List<string> (friends_stats.Keys);

						if (keys.Count > 0) {
                                int index = Random.Range(0, keys.Count);

								// A key drawn from friends_stats may have no matching entry in
								// neighbour_friends; then nothing is selected on this call.
								if (neighbour_friends.ContainsKey (keys [index])) {
										selected_friend = neighbour_friends [keys [index]];
										GetRandomFriendText ();
								}
						}
				}

		}

		/// <summary>
		/// Clears news, fetches the next item only when GameNews exists and the player is logged
		/// in, and drops any item whose uid is not an app friend.
		/// </summary>
		private void PrepareNews ()
		{
				news = null;

				if (GameNews.singleton == null) {
						return;
				}

				if (!IDGameCenterWrapper.IsSingletonCreated || !IDGameCenterWrapper.singleton.IsLoggedIn) {
						return;
				}

				news = GameNews.singleton.getNextNews ();

				if (news == null) {
						return;
				}

				IDSocialUserData user = IDGameCenterWrapper.singleton.GetAppFriend (news.uid);
				if (user == null) {
						news = null;
						return;
				}

				FriendAvatar = user._AvatarId;
				FriendAlias = user._Alias;
		}

		/// <summary>
		/// Chooses a random stat code present for both the player and selected_friend and copies
		/// both values and aliases into the public fields.
		/// </summary>
		private void GetRandomFriendText ()
		{ 
				FriendStatistic player_stats = local_player_stats;
				FriendStatistic friend_stats = null;

				if (friends_stats.ContainsKey (selected_friend._Id)) {
						friend_stats = friends_stats [selected_friend._Id];
				}

				if (friend_stats != null && player_stats != null) {
						List<string> key_strings = player_stats.GetAvailableStats ();
						List<string> tmp_strings = friend_stats.GetAvailableStats ();
						List<string> selected_stats = new List<string> ();
						// "GT" is removed from the candidates, so it is never shown as a
						// comparison.
						if (key_strings.Contains ("GT")) {
								key_strings.Remove ("GT");
						}
						// Only the player's first count keys are checked, count being the smaller
						// of the two key counts; those the friend also has become candidates.
						int count = Mathf.Min (key_strings.Count, tmp_strings.Count);
						for (int i = 0; i != count; i++) {
								if (tmp_strings.Contains (key_strings [i])) {
										selected_stats.Add (key_strings [i]);
								}
						}

						// No common stat clears the selection, so isReady may report false
						// afterwards.
						if (selected_stats.Count == 0) {
								selected_friend = null;
								friend_stats = null;
								return;
						}

                        string key = selected_stats[UnityEngine.Random.Range(0, selected_stats.Count)];
                        int value = friend_stats.GetStat(key);
                        int player_value = player_stats.GetStat(key);

						FriendValue = value;
						PlayerValue = player_value;
						PlayerAlias = IDGameCenterWrapper.singleton.PlayerAlias;
						FriendAlias = selected_friend.Alias;

						// _StatType changes only when the friend's value is positive and the code
						// is one of the five listed; otherwise it keeps its previous value.
						if (value > 0) {
								switch (key) {
								case "SC":
										_StatType = eStatsType.stars;
										break;
								case "HR":
										_StatType = eStatsType.humans;
										break;
								case "UD":
										_StatType = eStatsType.kills;
										break;
								case "FP":
										_StatType = eStatsType.firepower;
										break;
								case "SM":
										_StatType = eStatsType.medals;
										break;
								}
						}
				}
		}

		/// <summary>
		/// Parses the object's text as an integer, returning 0 when it does not parse.
		/// </summary>
		private static int Object2Int (object o)
		{
				int value = 0;
				bool parsed = int.TryParse (o.ToString (), out value);
				if (parsed) {
						return value;
				} else {
						return 0;
				}
		}

		/// <summary>
		/// Only sent while logged in; the two tables are encoded to JSON strings and then nested
		/// inside the JSON request, and the reply is ignored.
		/// </summary>
		public void SendStats (Hashtable incremantal, Hashtable maximum)
		{
				if (IDGameCenterWrapper.IsSingletonCreated && IDGameCenterWrapper.singleton.IsLoggedIn) {
						Hashtable request = new Hashtable ();
						request.Add ("uid", IDGameCenterWrapper.singleton.PlayerIdentifier);
						request.Add ("stats_inc", Prime31.Json.encode (incremantal));
						request.Add ("stats_max", Prime31.Json.encode (maximum));
						NetTransporter.SendData ("send_stats", Prime31.Json.encode (request), null, null);
				}
		}

		/// <summary>
		/// The success flag z is ignored; the reply is read as a string-to-string map, and a failed
		/// decode hands onDone an empty Hashtable rather than null.
		/// </summary>
		public static void PeekServerCache (List<string> cache_id, System.Action<Hashtable> onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("cache_ids", Prime31.Json.encode (cache_id));

				NetTransporter.SendData ("peek_cache", Prime31.Json.encode (h), (z, data) => {
						Hashtable ht = new Hashtable ();
						Dictionary<string, string> data_h = null;
						try {
								data_h = Prime31.Json.decode<Dictionary<string, string>> (data);
						} catch (System.Exception err) {
								UnityEngine.Debug.Log (err.ToString ());
						}
						if (data_h != null) {
								foreach (var key in data_h.Keys) {
										ht.Add (key, data_h [key]);
								}
						}

						if (onDone != null) {
								onDone (ht);
						}
				}, null);
		}

		/// <summary>
		/// onDone runs on any reply, whether the push succeeded or not.
		/// </summary>
		public static void PushServerCache (List<string> fields, List<string> values, int expire, System.Action onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("fields", Prime31.Json.encode (fields));
				h.Add ("values", Prime31.Json.encode (values));
				h.Add ("expire", expire);

				NetTransporter.SendData ("push_to_cache", Prime31.Json.encode (h), (z, data) => {
						if (onDone != null) {
								onDone ();
						}
				}, null);
		}

		/// <summary>
		/// A failed request, the reply "empty" or an undecodable reply all give onDone a null list.
		/// </summary>
		public static void PullServerCache (List<string> cache_id, System.Action<List<string>> onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("cache_ids", Prime31.Json.encode (cache_id));
				
				NetTransporter.SendData ("pull_from_cache", Prime31.Json.encode (h), (z, data) => {
						List<string> result = null;
						if (z && data != "empty") {
								try {
										result = Prime31.Json.decode<List<string>> (data);
								} catch (System.Exception err) {
										UnityEngine.Debug.Log (err.ToString ());
								}
						}
						if (onDone != null) {
								if (result == null) {
										UnityEngine.Debug.Log ("PullServerCache result is null");
								}
								onDone (result);
						}
				}, null);
		}


		/// <summary>
		/// Sends the table as a JSON string under "array" and passes the raw success flag and reply
		/// text through.
		/// </summary>
		public static void SetServerHashtable (string key, Hashtable fields, System.Action<bool,string> onDone = null)
		{
				Hashtable h = new Hashtable ();
				h.Add ("key", key);
				h.Add ("array", Prime31.Json.encode (fields));

				NetTransporter.SendData ("hashtable_mset", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								onDone (result, data);
						}
				}, null);


		}

		/// <summary>
		/// Null or empty fields invoke onDone synchronously with false and null, without the null
		/// check used later, so callers must supply onDone.
		/// </summary>
		public static void GetServerHashtable (string key, List<string> fields, System.Action<bool,Hashtable> onDone)
		{
				if (fields == null) {
						onDone (false, null);
						return;
				} 
				if (fields.Count == 0) {
						onDone (false, null);
						return;
				}

				Hashtable h = new Hashtable ();
				h.Add ("key", key);
				h.Add ("array", Prime31.Json.encode (fields));

				NetTransporter.SendData ("hashtable_mget", Prime31.Json.encode (h), (result, data) => {
						if (!result) {
								if (onDone != null) {
										onDone (result, null);
								}
								return;
						}

						Hashtable ht = new Hashtable ();
						List<string> values = null;
						try {
								values = Prime31.Json.decode<List<string>> (data);
						} catch (System.Exception err) {
								UnityEngine.Debug.Log (err.ToString ());
								
						}

						// Values are paired with fields by position; when the counts differ the
						// table stays empty although result is true.
						if (values != null && fields.Count == values.Count) {
								for (int i = 0; i != fields.Count; i++) {
										ht.Add (fields [i], values [i]);	
								}
						}
						if (onDone != null) {
								if (ht == null) {
										UnityEngine.Debug.Log ("GetServerHashtable result is null");
								}
								onDone (result, ht);
						}
				}, null);
		}

		/// <summary>
		/// Only the exact reply "true" counts as a veteran; failures and any other text give false.
		/// </summary>
		public static void isVeteran (List<string> user_id, System.Action<bool> onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("id", Prime31.Json.encode (user_id));

				NetTransporter.SendData ("is_skyfroce_veteran", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								if (data == "true") {
										onDone (true);
								} else {
										onDone (false);
								}
						}
				}, null);
		}

		/// <summary>
		/// Every outcome is reported to onDone as a string: an input error message, the server
		/// reply text, a communication error, or an exception message.
		/// </summary>
		public static void sendCloudFile (string file_name, string file, System.Action<string> onDone)
		{
				if (string.IsNullOrEmpty (file_name)) {
						if (onDone != null) {
								onDone ("Empty File Name");
						}

						return;
				}

				if (string.IsNullOrEmpty (file)) {
						if (onDone != null) {
								onDone ("Empty Data");
						}
						return;
				}

				try {
						Hashtable h = new Hashtable ();
						// The hash covers the file name followed by the contents; getCloudFile
						// recomputes it the same way to check the download.
						string crc_str = file_name + file;
						h.Add ("crc", IDUtils.UtilSHA1.Hash (crc_str));
						h.Add ("filename", file_name);
						h.Add ("filedata", file);
						
						NetTransporter.SendData ("send_cloud_file", Prime31.Json.encode (h), (result, data) => {
								if (onDone != null) {
										if (result) {
												onDone (data);
										} else {
												onDone ("client communication error");
										}
										
								}
						}, null);
				} catch (System.Exception err) {
						if (onDone != null) {
								onDone ("Exception: " + err.Message);
						}
						Debug.LogException (err);
				}
		}

		/// <summary>
		/// Reports false with a message for an empty name, a missing file, an undecodable reply or
		/// a hash mismatch, and true with the file text otherwise.
		/// </summary>
		public static void getCloudFile (string file_name, System.Action<bool,string> onDone)
		{
				if (string.IsNullOrEmpty (file_name)) {
						if (onDone != null) {
								onDone (false, "Empty File Name");
						}
						return;
				}

				Hashtable h = new Hashtable ();
				h.Add ("filename", file_name);
				
				NetTransporter.SendData ("get_cloud_file", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								if (result) {
										// The server signals a missing file with this literal text
										// instead of a JSON object.
										if (data == "file not found") {
												onDone (false, data);
										} else {
												Dictionary<string, object> h1 = null;
												try {
														h1 = Prime31.Json.decode (data) as Dictionary<string, object>;
												} catch (System.Exception err) {
														onDone (false, "Exception " + err.ToString ());
														return;
												}
												if (h1 == null) {
														onDone (false, "Read error");
														return;
												}
												
												string file_data = h1 ["file"].ToString ();
												string crc1 = h1 ["crc"].ToString ();
												string crc_str = file_name + file_data;
												
												// The stored "crc" must equal the hash of the
												// requested name plus the returned contents, else
												// the data is rejected.
												if (crc1 != IDUtils.UtilSHA1.Hash (crc_str)) {
														onDone (false, "Bad CRC");
												} else {
														onDone (true, file_data);
												}
										}
								} else {
										onDone (false, "client communication error");
								}
						}
				}, null);
		}

		/// <summary>
		/// The success flag is not checked; the outcome depends only on whether the reply parses as
		/// a date, and on failure time holds DateTime.MinValue.
		/// </summary>
		public static void getServerNow (System.Action<bool,System.DateTime> onDone)
		{
				Hashtable h = new Hashtable ();


				NetTransporter.SendData ("get_nowUTC", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								System.DateTime time;
								if (System.DateTime.TryParse (data, out time)) {
										onDone (true, time);
								} else {
										onDone (false, time);
								}
						}
				}, null);
		}

		/// <summary>
		/// On stage start: choose the next friend comparison, send the one-time social report, then
		/// log the control type when analytics exists.
		/// </summary>
		private void EvBtnStartStagePressed ()
		{
				PrepareNextStatistics ();
				ReportSocials ();

				if (GoogleAnalyticsV4.instance != null) {
						string cn = "...";
						GoogleAnalyticsV4.instance.LogEvent ("Control Type", cn, GameSettings.ControlType.ToString (), 0);
				}
		}


		#region IDID API...
		/// <summary>
		/// A decode failure passes a null list together with the unchanged result flag.
		/// </summary>
		public static void IDID_Platform2Userdata (List<string> service_id, System.Action<bool,List<string>> onDone)
		{
				NetTransporter.SendData ("idid_platform2userdata", Prime31.Json.encode (service_id), (result, data) => {
						List<string> idid_list = null;
						try {
								idid_list = Prime31.Json.decode<List<string>> (data);
						} catch (System.Exception err) {
								MonoBehaviour.print (err);
						}

						if (onDone != null) {
								onDone (result, idid_list);
						}
				}, null);
		}

		/// <summary>
		/// Same pattern as above but decodes the reply into a dictionary, which is null on failure.
		/// </summary>
		public static void IDID_FB2Userdata (List<string> service_id, System.Action<bool,Dictionary<string,object>> onDone)
		{
				NetTransporter.SendData ("idid_fb2userdata", Prime31.Json.encode (service_id), (result, data) => {
						Dictionary<string, object> idid_dict = null;
						try {
								idid_dict = Prime31.Json.decode<Dictionary<string, object>> (data);
						} catch (System.Exception err) {
								MonoBehaviour.print (err);
						}
						
						if (onDone != null) {
								onDone (result, idid_dict);
						}
				}, null);
		}

		public static void IDID_EditUserdata (string idid, string new_alias, string new_avatar, System.Action<bool,string> onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("id", idid);
				h.Add ("alias", new_alias);
				h.Add ("avatar", new_avatar);

				NetTransporter.SendData ("idid_edituserdata", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								onDone (result, data);
						}
				}, null);
		}

		/// <summary>
		/// Looks up the given service ids in the "idcenter:auths" server hashtable, so the null and
		/// empty list rules of GetServerHashtable apply.
		/// </summary>
		public static void CheckServerIDID (List<string> service_id, System.Action<bool,Hashtable> onDone)
		{
				GetServerHashtable ("idcenter:auths", service_id, (result, data) => {
						if (onDone == null) {
								return;
						}

						onDone (result, data);
				});
		}

		public static void CreateServerIDID (string key, string user_data, System.Action<bool,string> onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("user_guid", key);
				h.Add ("user_data", user_data);
				NetTransporter.SendData ("create_idid", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								onDone (result, data);
						}
				}, null);
		}

		public static void IDID_RegisterFB (string fb_id, string idid_data, System.Action<bool,string> onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("user_fb", fb_id);
				h.Add ("user_idid", idid_data);

				NetTransporter.SendData ("registerfb_idid", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								onDone (result, data);
						}
				}, null);
		}

		/// <summary>
		/// The id is sent as the raw request body rather than as JSON; a "not found" reply is
		/// turned into null.
		/// </summary>
		public static void FindServerIDID (string idid, System.Action<bool,string> onDone)
		{
				NetTransporter.SendData ("find_user_by_idid", idid, (result, data) => {
						if (onDone != null) {
								if (data != null && data == "not found") {
										data = null;
								}
								onDone (result, data);
						}
				}, null);
		}

		/// <summary>
		/// Reads "idcenter:idid2userdata" for the given ids through GetServerHashtable.
		/// </summary>
		public static void GetServerUserData(List<string> idid, System.Action<bool,Hashtable> onDone){
				GetServerHashtable ("idcenter:idid2userdata", idid, (result, data) => {
						if (onDone != null) {
								onDone (result, data);
						}
				});
		}
		#endregion

		#region Key cache

		/// <summary>
		/// The reply text is passed through unchanged, whether or not the request succeeded.
		/// </summary>
		public static void GetKey (string key, System.Action<bool, string> onDone)
		{
				Hashtable h = new Hashtable ();
				h.Add ("uid", key);

				NetTransporter.SendData ("get_key", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								onDone (result, data);
						}
				}, null);
		}

		/// <summary>
		/// Sends the value with its ttl as given; onDone receives only the success flag.
		/// </summary>
		public static void SetKey (string key, string value, int ttl, System.Action<bool> onDone)
		{

				Hashtable h = new Hashtable ();
				h.Add ("uid", key);
				h.Add ("ttl", ttl);
				h.Add ("value", value);

				NetTransporter.SendData ("set_key", Prime31.Json.encode (h), (result, data) => {
						if (onDone != null) {
								onDone (result);
						}

				}, null);
		}
		#endregion

	/// <summary>
	/// Calls are removed at compile time unless the DEBUG_HEROKU_STATISTICS symbol is defined, so
	/// arguments are not evaluated otherwise.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_HEROKU_STATISTICS")]
	public static void Log(string strLog) {
		Debug.Log("HerokuStatistics -> " + strLog);
	}
}
