using UnityEngine;
using System;
using System.Collections.Generic;

// Gifts: they unlock after a few games (GlobalGameData._GameSessionsBeforeAnniversaryAward), each consumed gift is
// counted (GMNumConsumedGifts, kept in the cloud too) and its day noted for the calendar. The time comes from the
// game's server (get_nowUTC) so that the device clock can't fake a day; the server can also hand out a reset token
// (get_key) that wipes the gifts' record when it changes. Offline both requests fail: the device clock is used and the
// record stays as it is.
public class GiftsManager : TSingleton<GiftsManager>
{
	private const string KEY_NUM_PLAYED_GAMES		= "GMNumPlayedGames";
	private const string KEY_NUM_CONSUMED_GIFTS		= "GMNumConsumedGifts";
	private const string KEY_GIFT_DATES				= "GMGiftDates";
	private const string KEY_CLOUD_RESET_TOKEN		= "GMCloudResetToken";
	private const string SERVER_KEY_RESET_TOKEN		= "gifts_reset_token:";
	private const string DATE_FORMAT				= "yyyy-MM-dd";

	public static event Action EventGiftConsumed;

	private List<DateTime>	m_vGiftDates			= new List<DateTime>();

	private bool			m_bServerTimeKnown		= false;
	private DateTime		m_ServerTime;							// server's time when it answered
	private float			m_fServerTimeRealtime;					// and our clock then
	private bool			m_bRetrievingServerTime	= false;
	private bool			m_bRetrievingResetToken	= false;

	public bool Unlocked
	{
		get
		{
			return	TSingleton<GlobalGameData>.IsSingletonCreated &&
					PlayerPrefsWrapper.GetInt(KEY_NUM_PLAYED_GAMES, 0) >= TSingleton<GlobalGameData>.singleton._GameSessionsBeforeAnniversaryAward;
		}
	}

	// The days a gift was consumed
	public List<DateTime> ListGiftDates
	{
		get { return m_vGiftDates; }
	}

	// The server's time (UTC) moved on by our clock; the device's until the server has answered
	public DateTime ServerTime
	{
		get
		{
			if (m_bServerTimeKnown)
				return m_ServerTime.AddSeconds(Time.realtimeSinceStartup - m_fServerTimeRealtime);

			return DateTime.UtcNow;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (singleton == this)
		{
			LoadGiftDates();
			Stage.EventStartGame += EvStartGame;
		}
	}

	protected override void OnDestroy()
	{
		if (singleton == this)
		{
			Stage.EventStartGame -= EvStartGame;
		}

		base.OnDestroy();
	}

	protected override void SingletonStart()
	{
		base.SingletonStart();
		RetrieveServerTime();
	}

	private void OnApplicationPause(bool bPause)
	{
		if (!bPause && singleton == this)
			RetrieveServerTime();
	}

	// Forgets the games played and the gifts consumed (progress reset)
	public void Reset()
	{
		PlayerPrefsWrapper.DeleteKey(KEY_NUM_PLAYED_GAMES);
		PlayerPrefsWrapper.DeleteKeySecure(KEY_NUM_CONSUMED_GIFTS);
		m_vGiftDates.Clear();
		SaveGiftDates();
	}

	// Asks the server for the player's reset token: a new one resets the gifts (the first one is only kept)
	public void RetrieveCloudResetToken()
	{
		RetrieveServerTime();

		if (m_bRetrievingResetToken || !TSingleton<IDGameCenterWrapper>.IsSingletonCreated || !TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
			return;

		m_bRetrievingResetToken = true;
		HerokuStatistics.GetKey(SERVER_KEY_RESET_TOKEN + TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier, EvResetTokenRetrieved);
	}

	// A queued gift has been collected (GiftQueue)
	internal void ConsumeGift()
	{
		PlayerPrefsWrapper.SetIntSecure(KEY_NUM_CONSUMED_GIFTS, PlayerPrefsWrapper.GetIntSecure(KEY_NUM_CONSUMED_GIFTS, 0) + 1);

		DateTime today = ServerTime.Date;
		if (!m_vGiftDates.Contains(today))
		{
			m_vGiftDates.Add(today);
			SaveGiftDates();
		}

		if (EventGiftConsumed != null)
			EventGiftConsumed();
	}

	private void RetrieveServerTime()
	{
		if (m_bRetrievingServerTime)
			return;

		m_bRetrievingServerTime = true;
		HerokuStatistics.getServerNow(EvServerTimeRetrieved);
	}

	private void EvServerTimeRetrieved(bool bSuccess, DateTime serverTime)
	{
		if (this == null)
			return;

		m_bRetrievingServerTime = false;
		if (bSuccess)
		{
			m_ServerTime = serverTime.Kind == DateTimeKind.Local ? serverTime.ToUniversalTime() : DateTime.SpecifyKind(serverTime, DateTimeKind.Utc);
			m_fServerTimeRealtime = Time.realtimeSinceStartup;
			m_bServerTimeKnown = true;
		}
	}

	private void EvResetTokenRetrieved(bool bSuccess, string strToken)
	{
		if (this == null)
			return;

		m_bRetrievingResetToken = false;
		if (!bSuccess || string.IsNullOrEmpty(strToken) || strToken == "null")
			return;

		string strOldToken = PlayerPrefsWrapper.GetStringSecure(KEY_CLOUD_RESET_TOKEN, string.Empty);
		if (strToken != strOldToken)
		{
			if (!string.IsNullOrEmpty(strOldToken))
				Reset();

			PlayerPrefsWrapper.SetStringSecure(KEY_CLOUD_RESET_TOKEN, strToken);
		}
	}

	private void EvStartGame()
	{
		PlayerPrefsWrapper.SetInt(KEY_NUM_PLAYED_GAMES, PlayerPrefsWrapper.GetInt(KEY_NUM_PLAYED_GAMES, 0) + 1);
	}

	private void LoadGiftDates()
	{
		m_vGiftDates.Clear();

		string strDates = PlayerPrefsWrapper.GetStringSecure(KEY_GIFT_DATES, string.Empty);
		foreach (string strDate in strDates.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			DateTime date;
			if (DateTime.TryParseExact(strDate, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
				m_vGiftDates.Add(date);
		}
	}

	private void SaveGiftDates()
	{
		List<string> vDates = new List<string>();
		for (int i = 0; i < m_vGiftDates.Count; i++)
			vDates.Add(m_vGiftDates[i].ToString(DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));

		PlayerPrefsWrapper.SetStringSecure(KEY_GIFT_DATES, string.Join(";", vDates.ToArray()));
	}
}
