/*
 * Chooses a day or night material set once, in Awake, based on the selected stage number.
 * SwitchMaterials later gives the first material of that set to every MeshRenderer under this
 * object, and GetPlayerMaterials returns the whole chosen array.
 */
using UnityEngine;

public class PlayerSkinMaterialSetup : MonoBehaviour {
    [System.Serializable]
    public class PlayerMaterialContainer
    {
        public Material[] _PlayerMaterials;
    }

    public PlayerMaterialContainer _Daytime;
    public PlayerMaterialContainer _Night;

    PlayerMaterialContainer m_SelectedMaterials;

    public bool _DroneIsRound;

    void Awake()
    {
        // The set is chosen only once; a later change of GameSettings.SelectedStage does not
        // switch it.
        if(NightStage())
        {
            m_SelectedMaterials = _Night;
        }
        else
        {
            m_SelectedMaterials = _Daytime;
        }
    }

    void Start () {
		
	}
	
	public void SwitchMaterials () {

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

        for(int i = 0; i < renderers.Length; ++i) {
            // Every renderer gets element 0 only, so the array must not be empty.
            renderers[i].material = m_SelectedMaterials._PlayerMaterials[0];
        }
	}

    bool NightStage()
    {
        // Stages 2, 4, 6, 9, 11 and 15 count as night; stage 3, for example, falls through to
        // false.
        if(GameSettings.SelectedStage == 2 || 
           GameSettings.SelectedStage == 4 || 
           GameSettings.SelectedStage == 6 ||
           GameSettings.SelectedStage == 9 ||
           GameSettings.SelectedStage == 11 || 
           GameSettings.SelectedStage == 15)
        {
            return true;
        }
        return false;
    }

    public Material[] GetPlayerMaterials()
    {
        // This is null until Awake has run.
        if(m_SelectedMaterials != null)
            return m_SelectedMaterials._PlayerMaterials;
        return null;
    }
}
