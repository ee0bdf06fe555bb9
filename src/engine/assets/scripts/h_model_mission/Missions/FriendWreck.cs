/*
 * Runs a collectable friend wreck as a per-frame state machine held in a delegate. It waits in
 * EnabledUpdate until any living player is inside collectRadius on the main plane, then fills a
 * progress ring in PickingUpdate. Leaving the radius returns it to waiting, where progress decays;
 * staying for collectTime collects it, shrinks the ring for one second and then idles. Collection
 * saves a pickup flag, raises EventCollected, spawns an effect and grants rewards 0.4 seconds
 * later. Stage events stop it when the mission ends and destroy it at cleanup.
 */
using StatisticsDefines;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendWreck : MonoBehaviour
{
	public WrecksManager.Wreck wreck;
	public GameObject _Ring;
    public TextMesh Label;
	public Transform _AvatarToCollectRoot;
	public Renderer _AvatarToCollectRenderer;
	public Transform _AvatarToPushRoot;
    public ProgressRing progressRing;
    public AudioClip sfxCollected;
    public AudioClip sfxOutOfRange;
    public AudioClip sfxProgressStart;
    public GameObject CollectFxPrefab;

    public static event Action EventCollected;

	private UnityEngine.AudioSource m_COAudio;

    public float collectRadius = 3;
    public float collectTime = 2f;
	private bool m_bStatus = true;

	public FriendPlayerInfo cInfo;

	private delegate void StateUpdate();
	private StateUpdate state_update;

	private float m_timer;
	private Vector3 m_org_scale;

	void Awake()
	{
		m_COAudio = GetComponent<UnityEngine.AudioSource>();
		// Starts with the collect avatar visible and the push avatar hidden.
		SetStateToPush(false);

		// Captured before any shrink so CollectedUpdate can aim at half of the original size.
		m_org_scale = _Ring.transform.localScale;
		state_update = EnabledUpdate;
		Stage.EventStageCompleted += EvMissionEnd;
		Stage.EventGameOver += EvMissionEnd;
		Stage.EventCleanupStage += EvCleanupStage;
	}

	void OnDestroy()
	{
		Stage.EventStageCompleted -= EvMissionEnd;
		Stage.EventGameOver -= EvMissionEnd;
		Stage.EventCleanupStage -= EvCleanupStage;
	}

	void Start()
	{
		progressRing.SetProgress(0);
	}

	public void SetAvatar(Texture2D pAvatar, string strPlayerID)
	{
		if (_AvatarToCollectRenderer != null && pAvatar != null)
		{
			_AvatarToCollectRenderer.material.mainTexture = pAvatar;

			// The texture is flipped vertically only for a non-empty ID that lacks the "_FHS_"
			// substring.
			if (!string.IsNullOrEmpty(strPlayerID) && !strPlayerID.Contains("_FHS_"))
			{
				_AvatarToCollectRenderer.material.SetTextureScale("_MainTex", new Vector2(1, -1));
			}
		}
	}

	public void SetAvatar(GameObject goAvatar)
	{
		if(_AvatarToCollectRoot != null)
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed while this
			// index loop runs.
			for (int i = 0; i < _AvatarToCollectRoot.childCount; i++)
			{
				Destroy(_AvatarToCollectRoot.GetChild(i).gameObject);
			}
			
			if (goAvatar != null)
			{
				goAvatar.transform.SetParent(_AvatarToCollectRoot, false);
			}
		}
	}

	void EnabledUpdate()
	{
		float sqrDist = CalcDistance();

		float value = 0;
		if (m_timer > Mathf.Epsilon)
		{
			// Decays the timer geometrically: at 60 fps each frame multiplies it by about 1 - 8/60
			// ≈ 0.87.
			m_timer = Mathf.Lerp(m_timer, 0, 8 * Time.deltaTime);

			value = Mathf.InverseLerp(0, collectTime, m_timer);
			progressRing.SetProgress(value);
		}

		if (sqrDist < collectRadius * collectRadius)
		{
			state_update = PickingUpdate;
			SetStateToPush(true);

			// Resumes the loop clip in proportion to the remaining progress; for example, value
			// 0.5 on a 4 s clip starts playback at 2 s.
			m_COAudio.time = m_COAudio.clip.length * value;
			m_COAudio.Play();
			m_COAudio.PlayOneShot(sfxProgressStart);
		}
	}

	void PickingUpdate()
	{
		float sqrDist = CalcDistance();

		// Leaving the radius keeps m_timer, so progress decays in EnabledUpdate instead of
		// resetting at once.
		if (sqrDist >= collectRadius * collectRadius)
		{
			m_COAudio.Stop();
			m_COAudio.PlayOneShot(sfxOutOfRange);
			state_update = EnabledUpdate;
			SetStateToPush(false);
			return;
		}

		m_timer += Time.deltaTime;
		if (m_timer >= collectTime)
		{
			m_COAudio.Stop();
			m_COAudio.PlayOneShot(sfxCollected);
			OnCollected();
			state_update = CollectedUpdate;
			m_timer = 0;
		}

		// After collection m_timer is 0, so this line empties the ring.
		float value = Mathf.InverseLerp(0, collectTime, m_timer);
		progressRing.SetProgress(value);
	}

	void CollectedUpdate()
	{
		// The lerp factor m_timer*2 reaches 1 at 0.5 s, so the ring is at half size well before
		// the state ends at 1 s.
		_Ring.transform.localScale = Vector3.Lerp(_Ring.transform.localScale, m_org_scale * 0.5f, m_timer * 2);

		m_timer += Time.deltaTime;
		if (m_timer >= 1)
		{
			state_update = DisabledUpdate;
			m_timer = 0;
		}
	}

	void DisabledUpdate()
	{
	}

	float CalcDistance()
	{
		Vector3 pos = TSingleton<GameCamera>.singleton.GetMainPlanePosition(transform.position);

		// With no living players the distance stays infinite and no pickup can start.
		float sqrDist = float.PositiveInfinity;
		foreach (Player rPlayer in Player._Players)
		{
			if (!rPlayer.IsDestroyed)
			{
				sqrDist = Mathf.Min(sqrDist, (pos - rPlayer.Position).sqrMagnitude);
			}
		}
		return sqrDist;
	}

	void SetStateToPush(bool bPush)
	{
		_AvatarToCollectRoot.gameObject.SetActive(!bPush);
		_AvatarToPushRoot.gameObject.SetActive(bPush);
	}

	void Update()
	{
		if (state_update != null)
		{
			state_update();
		}
	}

	public void TurnOff()
	{
		// Jumps to the shrink phase without saving, raising events or granting rewards.
		state_update = CollectedUpdate;
	}

	void OnCollected()
	{
		if (wreck != null)
		{
            PlayerPrefsWrapper.SetInt("WreckPickup_" + wreck.GUID, 1);

            // Rewards arrive 0.4 s after collection through a by-name Invoke of EmitReward.
            Invoke("EmitReward", 0.4f);

            if (FriendWreck.EventCollected != null)
                EventCollected();
		}

		if (CollectFxPrefab != null)
		{
			Vector3 position = transform.position;
			position = TSingleton<GameCamera>.singleton.GetMainPlanePosition(position);
			GameObject.Instantiate(CollectFxPrefab, position, Quaternion.identity);
		}
	}

	void EmitReward()
	{
		// Grants five stars per stage number; stage 3 gives 15, both emitted and added to the
		// stage total.
		BonusManager.singleton.EmitStarsBold(transform.position, GameSettings.SelectedStage * 5, 2f, false);
		Stage.singleton.AddExtraStageStars(GameSettings.SelectedStage * 5);

		string strPlayerID = TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier;

		cNewsData stNewsData = new cNewsData();
		string strGuid = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace('+', '_').Replace('/', '-').Replace("=", string.Empty);

		List<string> list = new List<string>();
		List<string> skins = new List<string>();

		list.Add(wreck.ID + ":WRECK");

		HerokuStatistics.PeekServerCache(
			list,
			(Hashtable counts) =>
		{
			list.Clear();
			// Only keys whose cached values parse as integers are pushed back.
			foreach (string key in counts.Keys)
			{
				int count = 1;
				if (int.TryParse((string)counts[key], out count))
				{
					list.Add(key);
				}
			}

			string skin = "Wreck." + TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier + "." + TSingleton<IDGameCenterWrapper>.singleton.PlayerAlias;
			skins.Add(skin);

			HerokuStatistics.PushServerCache(
				list,
				skins, 
				(int)TimeSpan.FromDays(30).TotalSeconds,
				null);
		});
	}

	public void SetLabel(string label)
	{
		if (label != null)
		{
			string playerAlias = label.ToUpper ();
			// Upper-cased labels are cut to 14 characters.
			if (playerAlias.Length > 14) {
				playerAlias = playerAlias.Substring (0, 14);
			}
			Label.text = playerAlias;
		}
	}

	void EvMissionEnd()
	{
		// Disabling the component stops Update, which freezes the state machine wherever it is.
		progressRing.enabled = false;
		m_COAudio.Stop();
		enabled = false;
	}

	void EvCleanupStage()
	{
		Destroy (gameObject);
	}
}
