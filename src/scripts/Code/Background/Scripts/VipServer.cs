/*
 * When the promotions singleton exists, reports a VIP available, and its VIP stage matches the
 * selected stage, Start spawns VipPrefab at one random child; the children are the candidate spots
 * and are drawn as gizmo icons.
 */
using UnityEngine;

public class VipServer : MonoBehaviour
{
	public GameObject VipPrefab;
	
	// Start is called before the first frame update
	void Start()
    {
        if (TSingleton<Promocje>.IsSingletonCreated == true && TSingleton<Promocje>.singleton.isVipAvailable())
        {
			int vipStage = TSingleton<Promocje>.singleton.getVipStage();
			
			if (GameSettings.SelectedStage == vipStage)
			{
				PlaceVip();
			}
        }
    }

	void PlaceVip() 
	{
		if (gameObject.transform.childCount == 0)
			return;
			
		// The upper bound is exclusive: with 3 children the index is 0, 1 or 2.
		int RandomStageIndex = UnityEngine.Random.Range(0, gameObject.transform.childCount);
		
		GameObject vip = GameObject.Instantiate(VipPrefab, gameObject.transform.GetChild(RandomStageIndex).position, Quaternion.identity);
	}
    
    void OnDrawGizmos()
    {
        for (int i = 0; i != gameObject.transform.childCount; ++i)
        {
            Gizmos.DrawIcon(gameObject.transform.GetChild(i).position, "vip_icon.png");
        }
    }
}
