using System.Collections;
using System.Collections.Generic;

// Base of the game-center actions: a system action (queued by IDSystemActionManager) that asks the platform's
// social service for something and tells its listeners, with itself, whether it succeeded or failed. The answer
// comes on a later frame, as Steam's callbacks do.
// T is the action's own class, so that the events hand it over typed.
public abstract class IDGCAction<T> : IDSystemAction where T : IDGCAction<T>
{
	public IDEvent<T> EventSuccess;
	public IDEvent<T> EventFailed;

	protected override void ActionStartedTypeSpecific()
	{
		TSingleton<IDGameCenterWrapper>.singleton.StartCoroutine(AskNextFrame());
	}

	private IEnumerator AskNextFrame()
	{
		yield return null;
		Ask();
	}

	// Asks the platform and answers with EvActionSuccess or EvActionFailed
	protected abstract void Ask();

	protected override void ActionSuccessTypeSpecific()
	{
		EventSuccess.FastInvoke((T)this);
	}

	protected override void ActionFailedTypeSpecific(string strError)
	{
		EventFailed.FastInvoke((T)this);
	}

	public override void Dispose()
	{
		EventSuccess.Dispose();
		EventFailed.Dispose();

		base.Dispose();
	}

	// Fails the action when no one is signed in to the platform; true when it may go on
	protected bool CheckSignedIn()
	{
		if (!SteamSocial.IsSignedIn)
		{
			EvActionFailed(IDGCError.EErrorCode.NOT_LOGGED_IN.ToString());
			return false;
		}
		return true;
	}

	// The signed-in user's friends, by id
	protected static HashSet<string> GetFriendIds()
	{
		return new HashSet<string>(SteamSocial.GetFriendIds() ?? new string[0]);
	}

	// The distinct, non-empty ids of a request
	protected static List<string> GetDistinctIds(string[] tIds)
	{
		List<string> vIds = new List<string>();
		if (tIds != null)
		{
			for (int i = 0; i < tIds.Length; ++i)
			{
				if (!string.IsNullOrEmpty(tIds[i]) && !vIds.Contains(tIds[i]))
				{
					vIds.Add(tIds[i]);
				}
			}
		}
		return vIds;
	}

	// Sorts users by score, the best first, and ranks them from 1
	protected static void RankByScore(List<IDSocialUserData> vUsers)
	{
		vUsers.Sort(IDGameCenterWrapper.SortAppFriends);
		for (int i = 0; i < vUsers.Count; ++i)
		{
			vUsers[i]._Rank = i + 1;
		}
	}
}
