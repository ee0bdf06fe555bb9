/*
 * Marker that emits a burst of stars once the game camera comes within SpawnDistance of it along
 * z, then destroys itself. The star count is StarsToSpawn scaled by the difficulty multiplier, and
 * by the card bonus multiplier when that card is active.
 */
using UnityEngine;

public class StarsGenerator : MonoBehaviour
{
	public int StarsToSpawn;
	public float SpawnDistance = 5;
	public float StarsSpread = 1;

    /// <summary>
    /// The marker's position converted by the game camera into the same units as
    /// GameCamera.FastPos. It is refreshed on Start and on re-enable.
    /// </summary>
    int fast_pos;

	private void Start()
	{
        fast_pos = GameCamera.singleton.DistanceToFastPos(transform.position.z);
        
	}

    private void OnEnable()
    {
        if (GameCamera.IsSingletonCreated)
        {
            // Guarded because OnEnable can run before the camera singleton exists. Start then sets
            // the value unconditionally.
            fast_pos = GameCamera.singleton.DistanceToFastPos(transform.position.z);

        }
    }

    private void Update()
	{
        int fast_dist = fast_pos - GameCamera.singleton.FastPos;

        if (fast_dist > 15) return;  // daleko do tego pz

		if ( transform.position.z - GameCamera.singleton.Position.z < SpawnDistance )
		{
			BonusManager.singleton.EmitStarsBold(
				transform.position, 
				GetStartNo(), 
				StarsSpread, 
				true);
			// Destroying after emitting makes the burst happen once.
			Destroy(gameObject);
        }
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.5f);
		// The line points back along -z to where the camera must be for the stars to emit.
		Gizmos.DrawLine(transform.position, transform.position - Vector3.forward*SpawnDistance);
		Gizmos.DrawSphere(transform.position - Vector3.forward*SpawnDistance, 0.1f);
	}

	public int GetStartNo()
	{
		if(CardsManager.singleton.IsMoreStarsFromEnemiesActive)
		{
			// Floors the product. For example, 10 × 1.5 × 2 = 30, and 10 × 1.25 = 12.5 becomes 12.
			return Mathf.FloorToInt(StarsToSpawn*GlobalGameData.singleton.GetDifficultyLevel(GameSettings.SelectedDifficulty).starsMultiplier * CardsManager.singleton.MoreStarsFromEnemiesMultiplier);
		}
		else
		{
			return Mathf.FloorToInt(StarsToSpawn*GlobalGameData.singleton.GetDifficultyLevel(GameSettings.SelectedDifficulty).starsMultiplier);
		}
	}

	public int DebugGetStartNo(float fStarsMultiplier)
	{
		return Mathf.FloorToInt(StarsToSpawn*fStarsMultiplier);
	}
}
