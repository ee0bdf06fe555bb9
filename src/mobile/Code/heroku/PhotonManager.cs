/*
 * Static helpers for server leaderboards, each sending a JSON request through NetTransporter. Init
 * caches the device country code once as region, which regional reports append to the leaderboard
 * id and score queries send along. reportScoreCompare uploads all sixteen stage high scores
 * through HerokuStatistics.SetServerHashtable, and DecodeGetScores turns a score reply into a list
 * of entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class IDLeaderboards : MonoBehaviour
{
        public const string LID_GLOBAL_HS = "SFR_GlobalHS";
        /// <summary>
        /// Empty until Init runs; later calls keep the first value read.
        /// </summary>
        public static string region = String.Empty;
        private static bool initialized = false;

        public static void Init()
        {
                if (!initialized) {
                        region = IDEtceteraWrapper.GetCountryCode();
                        initialized = true;
                }
        }

        /// <summary>
        /// Reads stages 1 to 16, storing -1 where no high score exists, and writes them as one JSON
        /// string under the player id in "all_leaderboards"; nScore is not sent, only handed back
        /// to onDone.
        /// </summary>
        public static void reportScoreCompare (string strPlayerID, int nScore, Action<bool, string, int> onDone)
        {
                Hashtable ht = new Hashtable();
                
                Dictionary<string, int> dictHighScores = new Dictionary<string, int>();
                for (int i = 1; i<=16; i++) {
                        int ss = PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + i + "_HiS", -1);                        
                        dictHighScores.Add("SFR_HS_" + i, ss);
                }
                
                ht.Add(strPlayerID, Prime31.Json.encode(dictHighScores));
		HerokuStatistics.SetServerHashtable("all_leaderboards", ht, (r,d) => {
                        if(onDone!=null) {
                                onDone(r, d, nScore);
                        }
                });
        }

        /// <summary>
        /// The region text is appended directly to the id, for example LID_GLOBAL_HS followed by
        /// the region code; when not logged in nothing is sent and onComplete is never called.
        /// </summary>
        public static void reportScoreRegional (int score, string leaderboardID, string strPlayerID, Action<bool,string,int,string> onComplete)
        {
                if (TSingleton<IDGameCenterWrapper>.IsSingletonCreated && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn) {
                        Init();
                        reportScore(score, leaderboardID+region, strPlayerID, onComplete);
                }
        }

        public static void reportScore (int score, string leaderboardID, string strPlayerID, System.Action<bool,string,int,string> onComplete )
        {
                Hashtable h = new Hashtable ();
                h.Add ("score", score);
                h.Add ("uid", strPlayerID);
                h.Add ("lid", leaderboardID);

                NetTransporter.SendData ("set_highscore", Prime31.Json.encode (h), (result, data) => {
                        if (onComplete != null) {
                                onComplete (result, leaderboardID, score, data);
                        }
                }, null);
        }

        /// <summary>
        /// Init runs before the login check; the friends string is sent as given and the raw reply
        /// goes to onComplete.
        /// </summary>
        public static void getAllScore (string leaderboardID, string friends, Action<bool,string> onComplete)
        {
                Init();
                if (TSingleton<IDGameCenterWrapper>.IsSingletonCreated && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn) {

                        Hashtable ht = new Hashtable();
                        ht.Add("uids", friends);
                        ht.Add("lid", leaderboardID);
                        ht.Add("reg", region);
			ht.Add("playerid", TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier);

                        NetTransporter.SendData("get_highallscores", Prime31.Json.encode(ht), onComplete, null);
                } else {
                        if (onComplete != null) {
                                onComplete(false, "Tournaments Disabled");
                        }
                }
        }

        /// <summary>
        /// Unlike getAllScore this sends no region or player id, but marks the request with version
        /// "v2".
        /// </summary>
        public static void getFriendsScore (string leaderboardID, string friends, System.Action<bool,string> onComplete )
        {
                Init();
                if (TSingleton<IDGameCenterWrapper>.IsSingletonCreated && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn) {
                        Hashtable ht = new Hashtable ();
                        ht.Add ("uids", friends);
                        ht.Add ("lid", leaderboardID);
                        ht.Add ("ver", "v2");

                        NetTransporter.SendData ("get_highscores", Prime31.Json.encode (ht), onComplete, null);
                } else {
                        if(onComplete!=null) {
                                onComplete(false, "Log in To IDServiceGameCenter");
                        }
                }
        }


        /// <summary>
        /// entries is replaced only when decoding succeeds; on failure it keeps what the caller
        /// passed, so the result is true whenever that list was not null, and leaderboard_id is
        /// never written.
        /// </summary>
        public static bool DecodeGetScores(string strData, ref string leaderboard_id, ref List<object> entries) {
                Prime31.JsonArray objData = null;
                try {
                        objData = Prime31.Json.decode<Prime31.JsonArray>(strData);
                } catch(System.Exception err) {
			Debug.LogError("DecodeGetScores -> " + err.ToString());
                }

		if(objData!=null) {
			entries = new List<object>((objData as List<object>).ToArray());
                }

                return entries != null;
        }
}
