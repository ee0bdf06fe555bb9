/*
 * Holds an inspector-filled array of placeholder leaderboard entries, each a name ID, score and
 * avatar texture, and reports how many there are.
 */
using UnityEngine;

public class FakeHiScoreManager : MonoBehaviour {

    [System.Serializable]
    public class FakeHiScoreEntryLeaderboards {
        public string		_NameID		= string.Empty;
        public int			_Score		= 0;
        public Texture2D	_Avatar		= null;
    }

    public FakeHiScoreEntryLeaderboards[] _FakeHiScores;
	
    public int	NumFakeScores   { get { return _FakeHiScores.Length; } }
}
