#pragma warning disable 1591

using System;

using MyHashtable = System.Collections.Generic.Dictionary<string, object>;
using MyArrayList = System.Collections.Generic.List<object>;

using MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;

using DWORD = System.UInt32;
using QWORD = System.UInt64;

//*************************************************
// Custom Entry data for Leaders Board
//*************************************************
public class HiScoreEntryLeaderboards : HiScoreEntryStageFriendToBeat {

    /// <summary>
    /// Sealed, so no subclass can change how a leaderboard entry is set up. Every argument goes to
    /// the base initialisation unchanged.
    /// </summary>
    public sealed override void InitForGC (int nIndex, string strName, int nScore, int nBgrColorIndex, bool bIsPlaying, string strPlayerID) {

        // Init regular score stuff...
        base.InitForGC(nIndex, strName, nScore, nBgrColorIndex, bIsPlaying, strPlayerID);
    }

	//-----------------------------------------------
	public sealed override void EvSwipeLeft () {
		// DO NOTHING...
	}

	//-----------------------------------------------
	public sealed override void EvSwipeRight () {
		// DO NOTHING...
	}

    //-----------------------------------------------
    public override void InitEmpty() {
        // Only the base reset runs; the leaderboard entry adds no state of its own to clear.
        base.InitEmpty();
    }
}
