/*
 * Fades the scene's linear fog and the main camera's background from the RenderSettings values
 * found at Start toward this component's fog color and distances over transitionDuration seconds.
 * It stops, along with any Animation on the object, on game over or stage completion; the events
 * are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Animates linear fog settings
/// </summary>
public class AnimateLinearFog : MonoBehaviour
{
	public bool _Fog;
	public Color _FogColor;
	public float _FogStart;
	public float _FogEnd;
	public float transitionDuration = 2f;

    public bool _IgnoreCameraOffset = false;

	private Color startingFogColor;
	private float startingFogStart;
	private float startingFogEnd;
	private float transitionTimer;

	private void Awake()
	{
		Stage.EventGameOver += StopAnimating;
		Stage.EventStageCompleted += StopAnimating;
	}

	private void Start() 
	{
		Animation anim = this.GetComponent<Animation>();
		// Above Normal difficulty, the clip plays faster by the ratio of that difficulty's
		// scrollMultiplier to Normal's, e.g. 1.5 over 1.0 gives speed 1.5.
		if(anim != null && GameSettings.SelectedDifficulty > EGameDifficulty.Normal)
		{
			DifficultyLevel dli = null;
			switch(GameSettings.SelectedDifficulty)
			{
			case EGameDifficulty.Hard:
				dli = TSingleton<GlobalGameData>.singleton.difficultyHard;
				break;
			case EGameDifficulty.Insane:
				dli = TSingleton<GlobalGameData>.singleton.difficultyInsane;
				break;
			case EGameDifficulty.Nightmare:
				dli = TSingleton<GlobalGameData>.singleton.difficultyNightmare;
				break;
			default:
				dli = TSingleton<GlobalGameData>.singleton.difficultyNormal;
				break;
			}
		
			anim[anim.clip.name].speed = dli.scrollMultiplier / TSingleton<GlobalGameData>.singleton.difficultyNormal.scrollMultiplier;						
		}

		startingFogColor = RenderSettings.fogColor;
		startingFogStart = RenderSettings.fogStartDistance;
		startingFogEnd = RenderSettings.fogEndDistance;		
        // The inspector values of _FogStart and _FogEnd are replaced here, so unless
        // _IgnoreCameraOffset is set the target is the starting distance shifted by how much
        // cameraFogOffset has changed since Start.
        _FogStart = startingFogStart - TSingleton<GameCamera>.singleton.cameraFogOffset;
        _FogEnd = startingFogEnd - TSingleton<GameCamera>.singleton.cameraFogOffset;
		transitionTimer = 0.0f;
	}
	
	void Update()
	{
		transitionTimer += Time.deltaTime;
		
		float t = 1.0f;
		// A duration of zero or less jumps straight to the target (t = 1).
		if(transitionDuration > 0.0f)
		{
			t = Mathf.Min(1.0f, transitionTimer/transitionDuration);
		}

        float fogOffset = TSingleton<GameCamera>.singleton.cameraFogOffset;

		RenderSettings.fog = _Fog;
		RenderSettings.fogColor = Color.Lerp(startingFogColor, _FogColor, t);
		RenderSettings.fogStartDistance = Mathf.Lerp(startingFogStart, _FogStart + (_IgnoreCameraOffset ? 0.0f : fogOffset), t);
		RenderSettings.fogEndDistance = Mathf.Lerp(startingFogEnd, _FogEnd + (_IgnoreCameraOffset ? 0.0f : fogOffset), t);

		if(Camera.main != null)
		{
			Camera.main.backgroundColor = Color.Lerp(startingFogColor, _FogColor, t);
		}
	}

	private void StopAnimating()
	{
		enabled = false;

		Animation anim = this.GetComponent<Animation>();
		if(anim != null)
		{
			anim.Stop();
		}
	}

	private void OnDestroy()
	{
		Stage.EventGameOver -= StopAnimating;
		Stage.EventStageCompleted -= StopAnimating;
	}

}
