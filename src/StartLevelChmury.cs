/*
 * Scrolls cloud layers toward -z in local space, each at speed times its layer multiplier. Layers
 * wrap from end back to start until the game starts. On game start, the layers stop wrapping and
 * speed up. The wind SfxFade on the same object fades out, and the object is destroyed shortly
 * after the fade. Showing the equip dialog plays the wind sound.
 */
using System;
using UnityEngine;

public class StartLevelChmury : MonoBehaviour
{
    [Serializable]
    public class ChmuraLayer
    {
        public GameObject Chmura;
        public float speed_multiplier = 1.0f;
        
    }
    public ChmuraLayer[] Warstwy;

    public float speed;
    public float start;
    public float end;

	public float _FadeOutTargetVolume;
	public float _FadeOutTargetPitch;
	public float _FadeOutTime;

	private SfxFade m_WindSfx;
    bool close = false;

    private void Awake()
    {
		m_WindSfx = gameObject.GetComponent<SfxFade>();
	}

    private void OnEnable()
    {
        Stage.EventStartGame += EvStartGame;
		DialogConsoleEquipShip.EventDialogShowed += EvEquipDialogVisible;
	}

	private void OnDisable()
	{
		Stage.EventStartGame -= EvStartGame;
		DialogConsoleEquipShip.EventDialogShowed -= EvEquipDialogVisible;
	}

    void EvStartGame()
    {
        close = true;
		m_WindSfx.Fade(_FadeOutTargetVolume, _FadeOutTargetPitch, _FadeOutTime);
        speed = 12f;
        // Destruction waits 0.1 s past the fade time, so the fade can finish first.
        Destroy(gameObject, _FadeOutTime+0.1f);
        for (int i=0;i!=Warstwy.Length;i++)
        {
            // Keeps slower layers at no less than the base speed for the exit.
            Warstwy[i].speed_multiplier = Mathf.Max(Warstwy[i].speed_multiplier,1f);
        }
    }

	void EvEquipDialogVisible(DialogConsoleEquipShip pDialog)
	{
		m_WindSfx.GetComponent<AudioSource>().Play();
	}

    void Update()
    {
        for (int i = 0; i != Warstwy.Length; i++)
        {
            Vector3 localPos = Warstwy[i].Chmura.transform.localPosition;
            localPos.z -= speed * Warstwy[i].speed_multiplier * Time.deltaTime;
            // Wrapping is skipped after start so the clouds fly away instead of looping.
            if (localPos.z < end && !close)
            {
                localPos.z = start;
            } 
            Warstwy[i].Chmura.transform.localPosition = localPos;
        }
    }
}
