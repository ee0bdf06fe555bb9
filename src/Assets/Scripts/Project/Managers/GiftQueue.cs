using UnityEngine;
using System;
using System.Collections.Generic;

// Gifts waiting to be collected, each with where it came from and what it holds. Once the card or skin part of a
// gift has been shown (CardsManager, SkinsManager), a gift of that source leaves the queue and GiftsManager counts
// it as consumed. Nothing queues a gift in this build: friends' gifts and ad awards are cut out
// (SkinsManager.RetrieveFriendSkins, AwardMostWantedSkinPart), so RemoveGift finds none.
public class GiftQueue : TSingleton<GiftQueue>
{
	public enum GiftSource
	{
		Friend,
		AdAward,
	}

	public enum GiftType
	{
		Card,
		SkinPart,
	}

	private struct Gift
	{
		public GiftSource	eSource;
		public GiftType		eType;
	}

	public static event Action<GiftSource, GiftType> EventGiftAddedToQueue;

	private List<Gift> m_vGifts = new List<Gift>();

	// The oldest gift of that source is collected
	public void RemoveGift(GiftSource eSource)
	{
		int nIndex = m_vGifts.FindIndex(g => g.eSource == eSource);
		if (nIndex < 0)
			return;

		m_vGifts.RemoveAt(nIndex);

		if (TSingleton<GiftsManager>.IsSingletonCreated)
			TSingleton<GiftsManager>.singleton.ConsumeGift();
	}
}
