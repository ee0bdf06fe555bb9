/*
 * Shows and records friends' ship wrecks for a stage. On Start it asks the server, through
 * NetTransporter, for wrecks of the player's app friends, keeps those on the selected stage,
 * requests their avatars and spawns wreck objects for the current sub-stage. NextSubStage advances
 * the sub-stage and spawns the next batch. When a player is destroyed, SendWreck compares the
 * current stage, sub-stage and distance d with the furthest point saved locally. If the new point
 * is further, it uploads a wreck and saves that point. Avatar textures that arrive later are
 * pushed into both stored records and spawned FriendWreck components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using System;

public class WrecksManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last WrecksManager to wake replaces any earlier one.
    /// </summary>
    public static WrecksManager singleton;

    public GameObject WreckPrefab;

    /// <summary>
    /// stage is read from GameSettings in Start. sub_stage starts at 0 and rises in NextSubStage. d
    /// is the distance travelled in the current sub-stage: AddDistance adds to it and NextSubStage
    /// resets it.
    /// </summary>
    int stage;
    int sub_stage;
    float d;

    /// <summary>
    /// wrecks holds every friend wreck received for this stage. wreck_instances holds the spawned
    /// components so that avatars arriving later can reach them.
    /// </summary>
    List<Wreck> wrecks = new List<Wreck>();
    List<FriendWreck> wreck_instances = new List<FriendWreck>();

    /// <summary>
    /// A single wreck as decoded from the server. stage, sub_stage and position come from the s, ss
    /// and d fields, while ID and text come from the matching app friend.
    /// </summary>
    public class Wreck
    {
        public int stage;
        public int sub_stage;
        public float position;
        public string text;
        public GameObject avatar;
        public Texture2D avatar_texture;
        public string ID;
        public string GUID;
    }

    void Awake()
    {
        WrecksManager.singleton = this;
    }

    /// <summary>
    /// Pending avatar request. It is cleared when the request succeeds or fails, and OnDestroy
    /// detaches its callbacks.
    /// </summary>
    IDGCActionRetrieveAvatars m_pActionRetieveAvatars = null;

    void OnDestroy()
    {
        if (m_pActionRetieveAvatars != null)
        {
            m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
            m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
            m_pActionRetieveAvatars = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        stage = GameSettings.SelectedStage;
        GetWrecks();
    }

    /// <summary>
    /// Matches by friend ID, so every wreck from the same friend gets the texture, including wrecks
    /// already spawned.
    /// </summary>
    void HandleEventFriendAvatarLoaded(string id, Texture2D pAvatar)
    {
        for (int i = 0; i != wrecks.Count; ++i)
        {
            if (wrecks[i].ID == id)
            {
                wrecks[i].avatar_texture = pAvatar;
            }
        }

        for (int i = 0; i != wreck_instances.Count; i++)
        {
            if (wreck_instances[i].wreck.ID == id)
                wreck_instances[i].SetAvatar(pAvatar, id);
        }
    }

    void OnEnable()
    {
        Player.EventPlayerDestroyed += SendWreck;
    }

    void OnDisable()
    {
        Player.EventPlayerDestroyed -= SendWreck;
    }

    void GetWrecks()
    {
        // Normal stages share the postfix n, while each tournament stage gets its own, such as tt5
        // for stage 5. This keeps both the request and the saved keys in SendWreck separate per
        // tournament stage.
        string postfix = "n";
        if (GameSettings.IsSelectedTournamentStage)
        {
            postfix = "tt" + GameSettings.SelectedStage.ToString();
        }
        wrecks.Clear();
        var users = IDGameCenterWrapper.singleton.GetAppFriends();

        // With no app friends, no request is sent and wrecks stays empty.
        if (users == null || users.Count <= 0)
            return;

        var keys = new List<string>(users.Keys);


        Hashtable hashtable = new Hashtable();
        hashtable.Add("postfix", postfix);
        hashtable.Add("list", Json.encode(keys));
        // The request body is a JSON object holding the postfix and the friend IDs, with the IDs
        // encoded as a JSON array string.
        NetTransporter.SendData("get_wrecks", Json.encode(hashtable), (ok, json) => onWrecksReceived(ok, json));
    }

    void onWrecksReceived(bool ok, string json)
    {
        // Unity's overloaded comparison makes this == null true when the manager was destroyed
        // before the response arrived.
        if (this == null || !ok)
            return;

        JsonArray results = null;
        try
        {
            // A response that cannot be decoded as a JSON array leaves results null, and the
            // method returns.
            results = (JsonArray)Json.decode(json);
        }
        catch (Exception)
        {

        }
        if (results == null)
            return;

        List<string> users = new List<string>();

        foreach (var result in (List<System.Object>)results)
        {
            JsonObject job = null;
            try
            {
                // Each array element is itself a JSON string that has to be decoded again.
                // Elements that fail to decode are skipped.
                job = (JsonObject)Json.decode(result as string);
            }
            catch (Exception)
            {
            }
            if (job != null)
            {
                Wreck wreck = new Wreck();

                bool res1 = Int32.TryParse(job["s"].ToString(), out wreck.stage);
                bool res2 = Int32.TryParse(job["ss"].ToString(), out wreck.sub_stage);
                bool res3 = float.TryParse(job["d"].ToString(), out wreck.position);
                // A wreck is kept only when s, ss and d all parse, its stage is the selected one,
                // and its id belongs to a known app friend.
                if (res1 == true && res2 == true && res3 == true)
                {
                    wreck.GUID = job["guid"].ToString();
                    if (job["id"] != null && wreck.stage == GameSettings.SelectedStage)
                    {
                        IDSocialUserData data = IDGameCenterWrapper.singleton.GetAppFriend(job["id"].ToString());
                        if (data != null)
                        {
                            wreck.text = data.Alias;
                            wreck.ID = data.Id;
                            wrecks.Add(wreck);
                            users.Add(data.Id);
                        }
                    }
                }
            }
        }

        // Detaching from the previous request keeps its late callbacks from reaching this object
        // after a new request replaces it.
        if (m_pActionRetieveAvatars != null)
        {
            m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
            m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
        }

        // Wrecks are spawned right away without waiting for avatars. Textures that arrive later
        // reach them through HandleEventFriendAvatarLoaded.
        IDGameCenterWrapper.singleton.RetrieveUsersAvatar(users.ToArray(),
            out m_pActionRetieveAvatars, IDGameCenterWrapper.EAvatarSize.BIG,
            EvRetrieveAvatarsSuccess, EvRetrieveAvatarsFailed);

        CreateWrecksForSubStage();
    }

    private void EvRetrieveAvatarsFailed(IDGCActionRetrieveAvatars pAction)
    {
        m_pActionRetieveAvatars = null;
    }

    private void EvRetrieveAvatarsSuccess(IDGCActionRetrieveAvatars pAction)
    {
        m_pActionRetieveAvatars = null;

        for (int i = 0; i < pAction.Users.Count; i++)
        {
            HandleEventFriendAvatarLoaded(pAction.Users[i]._Id, pAction.Users[i].Avatar);
        }
    }

    //-------------------------------------------------
    public void SetLayerRecursive(GameObject o, int layer)
    {
        // Applies the layer to the object and then, depth first, to every descendant.
        SetLayerInternal(o.transform, layer);
    }
    //-------------------------------------------------
    private void SetLayerInternal(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        foreach (Transform child in t)
        {
            SetLayerInternal(child, layer);
        }
    }

    void CreateWrecksForSubStage()
    {
        // Horizontal slot from -4 to 3, because the int overload of Random.Range excludes its
        // upper bound. Each slot shifts a wreck 0.8 units right.
        int horizontal = UnityEngine.Random.Range(-4, 4);
        int iwreckNum = 0;
        foreach (Wreck wreck in wrecks)
        {
            if (wreck.stage == stage && wreck.sub_stage == sub_stage)
            {
                GameObject go = null;
                bool wreckDisabled = false;
                // The player's own wreck, and wrecks already picked up (saved under WreckPickup_
                // plus the GUID), are still spawned but switched off with TurnOff.
                if (IDGameCenterWrapper.singleton.IsLoggedIn &&
                    wreck.ID == IDGameCenterWrapper.singleton.PlayerIdentifier)
                {
                    wreckDisabled = true;
                }
                if (PlayerPrefsWrapper.GetInt("WreckPickup_" + wreck.GUID, 0) == 1)
                {
                    wreckDisabled = true;
                }
                go = (GameObject)Instantiate(WreckPrefab);
                iwreckNum++;

                FriendWreck wreck_component = go.GetComponent<FriendWreck>();
                if (wreck_component != null)
                {
                    if (wreckDisabled)
                        wreck_component.TurnOff();
                    wreck_component.wreck = wreck;
                    // A loaded texture takes priority over an avatar object. With neither, the
                    // wreck waits for HandleEventFriendAvatarLoaded.
                    if (wreck.avatar_texture != null)
                    {

                        wreck_component.SetAvatar(wreck.avatar_texture, wreck.ID);
                    }
                    else if (wreck.avatar != null)
                    {
                        wreck_component.SetAvatar(wreck.avatar);
                    }

                    if (wreck.text != null)
                    {
                        wreck_component.SetLabel(wreck.text);
                    }
                    wreck_instances.Add(wreck_component);
                }
                // Placed at this manager's position, then moved up by the stored distance plus up
                // to 2 units of jitter either way, rounded to a whole unit. For example, a stored
                // 14.3 with a jitter of 1.4 gives 15.7, so the wreck is placed 16 up.
                go.transform.position = this.transform.position;
                wreck.position += UnityEngine.Random.Range(-2f, 2f);
                int position = Mathf.RoundToInt(wreck.position);
                go.transform.Translate(Vector3.up * (float)position);
                go.transform.Translate(Vector3.right * (float)horizontal * 0.8f);
                // Each wreck moves the next one 1 or 2 slots right. Past slot 4, the slot restarts
                // somewhere from -4 to -1; for example, slot 3 plus 2 gives 5, which triggers the
                // restart.
                horizontal += UnityEngine.Random.Range(1, 3);

                if (horizontal > 4)
                {
                    horizontal = UnityEngine.Random.Range(-4, 0);
                }
                // Spawning stops after 21 wrecks in one sub-stage.
                if (iwreckNum > 20)
                    return;
            }
        }
    }

    public void NextSubStage()
    {
        // Moves spawning to the next sub-stage and restarts its distance count at zero.
        sub_stage = sub_stage + 1;
        d = 0f;
        CreateWrecksForSubStage();
    }

    public void AddDistance(float distance)
    {
        d += distance;
    }

    public void onLevelCompleted()
    {
    }

    void SendWreck(Player player)
    {
        // The friend player's destruction never uploads a wreck.
        if (player == Player.friendPlayer)
            return;
        bool send = false;
        string key;

        string postfix = "n";
        if (GameSettings.IsSelectedTournamentStage)
        {
            postfix = "tt" + GameSettings.SelectedStage.ToString();
        }

        key = "wreck_stage_" + postfix;
        // A stage value of 0 sends nothing.
        if (stage == 0)
        {
            return;
        }
        // Uploads only when the current point is further than the saved one: a later stage, the
        // same stage with a later sub-stage, or the same stage and sub-stage with a greater d. For
        // example, with stage 4, sub-stage 2 and distance 30 saved, dying at 4, 2, 35 sends, while
        // dying at 4, 1 never does.
        if (IDGameCenterWrapper.IsSingletonCreated && IDGameCenterWrapper.singleton.IsLoggedIn)
        {
            int current_stage = PlayerPrefsWrapper.GetInt(key, 0);
            if (stage == current_stage)
            {
                key = "wreck_sub_stage_" + postfix;
                int current_sub_stage = PlayerPrefsWrapper.GetInt(key, 0);
                if (sub_stage == current_sub_stage)
                {
                    key = "wreck_distance_" + postfix;
                    float current_distance = PlayerPrefsWrapper.GetFloat(key, 0f);
                    if (d > current_distance)
                    {
                        send = true;
                    }
                }
                else if (sub_stage > PlayerPrefsWrapper.GetInt("wreck_sub_stage_" + postfix, 0))
                {
                    send = true;
                }
            }
            else if (stage > PlayerPrefsWrapper.GetInt("wreck_stage_" + postfix, 0))
            {
                send = true;
            }
        }
        // On normal stages, a saved Stage13Status of 2 sends the wreck regardless of the
        // furthest-point check.
        if (!GameSettings.IsSelectedTournamentStage && PlayerPrefsWrapper.GetInt("Stage13Status", 0) == 2)
        {
            send = true;
        }
        if (send)
        {
            string guid = System.Guid.NewGuid().ToString();
            // Without a logged-in IDGameCenterWrapper player, nothing is sent, even when the
            // status check above set send.
            if (IDGameCenterWrapper.singleton.IsLoggedIn)
            {
                Hashtable hashtable = new Hashtable();
                hashtable.Add("guid", guid);
                hashtable.Add("gc_id", IDGameCenterWrapper.singleton.PlayerIdentifier);
                hashtable.Add("s", stage);
                hashtable.Add("ss", sub_stage);
                hashtable.Add("postfix", postfix);
                // Past the first sub-stage, d is raised to at least 12 and given up to 2 units of
                // jitter either way before sending. For example, a d of 5 becomes 12 plus jitter,
                // such as 13.1, and this adjusted value is also what gets saved.
                if (sub_stage > 0)
                {
                    d = Mathf.Clamp(d, 12f, 100000f) + UnityEngine.Random.Range(-2f, 2f);
                }
                // The distance is sent as text with two decimals.
                hashtable.Add("d", d.ToString("0.00"));
                string message = Json.encode(hashtable);
                // The local furthest point is saved at send time. The upload has no callback, so
                // its result does not affect the saved values.
                key = "wreck_stage_" + postfix;
                PlayerPrefsWrapper.SetInt(key, stage);
                key = "wreck_sub_stage_" + postfix;
                PlayerPrefsWrapper.SetInt(key, sub_stage);
                key = "wreck_distance_" + postfix;
                PlayerPrefsWrapper.SetFloat(key, d);
                NetTransporter.SendData("send_wreck", message, null);
            }
        }
    }
}
