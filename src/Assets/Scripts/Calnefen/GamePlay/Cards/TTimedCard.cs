/// <summary>
/// A card that is timed with _ActiveTime (3600 by default) and never counts as maxed, so the
/// inherited IsAvailable always returns true.
/// </summary>
public class TTimedCard : TCard {

	[UnityEngine.Header("Time Settings")]
	public float _ActiveTime = 3600;


	public override bool IsTimedActive {
		get {
			return true;
		}
	}


	public override float TimeActive {
		get {
			return _ActiveTime;
		}
	}


	public override bool IsMaxNumber {
		get {
			return false;
		}
	}

}
