/*
 * Particle-based scoreboard. If the selected quality turns off pixel scores, Start swaps it for
 * the low-quality object and destroys itself; otherwise it destroys that object. After the
 * player's fly-in event, Update eases the shown value toward the points from
 * Stage.EventPointsChanged. It redraws through CubeFonts only when the rounded value changes. It
 * also wobbles the particle transform and pop animation by anim_speed, which decays every frame.
 */
using UnityEngine;

public class CubeScore : MonoBehaviour {
	
	private int currently_visible = 0;
	
	private float set_points = 0.0f;
	private float target_points = 0.0f;
    private float vel;
	private float anim_speed;
	private string score = null;

	public float _Size = 0.001f;
	public ParticleSystem ps;
    public GameObject _LowQualityScore;
    public bool _EnableShaking;

	public float _AnimSpeedTargetPoints = 0.5f;

	[Header("Anim Shake")]
	public float _AnimSpeedShaking = 6;
	public float _AnimSpeedShakeLerp = 10;
	public float _AnimSpeedShakeDamping = 50;

	[Header("Digits")]
	public Mesh[] digits;

    private AnimationState m_CubePointsPop;
	/// <summary>
	/// Lazily cached. The Animation component must contain a state named "Cube Points Pop".
	/// </summary>
	private AnimationState CubePointsPop {
		get {
			if (!m_CubePointsPop) {
				m_CubePointsPop = GetComponent<Animation>()["Cube Points Pop"];
			}
			return m_CubePointsPop;
		}
	}

    private Transform m_coParticleSysTransf;
    private Transform CoParticleSysTransf {
        get {
            if (!m_coParticleSysTransf) {
                m_coParticleSysTransf = ps.transform;
            }
            return m_coParticleSysTransf;
        }
    }

    private bool show_me = false;

    void Start() {
        // When no quality level is selected, the particle version is kept.
        if(QualityManager._Selected != null && !QualityManager._Selected.ParticlePixelScore) {
            _LowQualityScore.SetActive(true);
            Destroy(this.gameObject);
            return;
        }
        Destroy(_LowQualityScore);

		// Unlike the points events, which follow enable and disable, this subscription lasts until
		// OnDestroy.
		GameCamera.EventGameCameraEnabled += EvGameCameraEnabled;
        show_me = false;
	}

	void OnEnable() {
		Stage.EventPointsChanged += onPointsChanged;
		Player.EventEndAnimFlyIntoStage += this.EvShowScore;
	}

	void OnDisable() {
		Stage.EventPointsChanged -= onPointsChanged;
		Player.EventEndAnimFlyIntoStage -= this.EvShowScore;
	}

	void OnDestroy() {
		GameCamera.EventGameCameraEnabled -= this.EvGameCameraEnabled;
	}
	#region Handle Events

	private void EvShowScore(Player coPlayer) {
        CubeFonts.singleton.PrintNumber(0, this._Size, ps);
		currently_visible = 0;
		set_points = 0.0f;
		target_points = 0.0f;
		show_me = true;
	}

	#endregion


	void Update () {
        if (!show_me) {
            return;
        }

		// This is rounded before SmoothDamp runs, so the drawn number trails the eased value by
		// one frame.
		int int_points = Mathf.RoundToInt(set_points);

		// _AnimSpeedTargetPoints is the SmoothDamp smoothing time, 0.5 by default.
		set_points = Mathf.SmoothDamp(set_points,target_points,ref vel,_AnimSpeedTargetPoints);
		
		if (currently_visible != int_points) {
			CubeFonts.singleton.PrintNumber(int_points, _Size, ps);
			currently_visible = int_points;
		}

        // With anim_speed at 0, both sine terms are 0 and the rotation is identity.
        CoParticleSysTransf.localRotation =
        Quaternion.AngleAxis(Mathf.Sin((Time.time * 0.18f) * anim_speed) * 6.0f, Vector3.right) *
		Quaternion.AngleAxis(Mathf.Sin((Time.time * 0.10f) * anim_speed) * 3.0f, Vector3.forward);

		// Cube Popper
		CubePointsPop.normalizedSpeed = Mathf.Lerp(CubePointsPop.normalizedSpeed, anim_speed, (_AnimSpeedShakeLerp * Time.deltaTime));
		// Decays toward 0 by _AnimSpeedShakeDamping * deltaTime. With 50 at 60 fps that is about
		// 0.83 per frame, and Lerp clamps any factor above 1 to an instant stop.
		anim_speed = Mathf.Lerp(anim_speed, 0, (_AnimSpeedShakeDamping * Time.deltaTime));
	}


	void PrintNumber(int number) {
		int current_width = 0;
		int total_width = 0;
		
		Vector3 position = Vector3.zero;
		
		for(int ii=0;ii!=9;++ii) {
			int num = number % 10;
			number /= 10;
		}
	}

	void onPointsChanged(int new_points, bool bAnimScore) {
		target_points = new_points;
        // Shaking starts only when the event asks for it and _EnableShaking is on.
        if (bAnimScore && _EnableShaking) {
            anim_speed = _AnimSpeedShaking;
        }

	}


	void OnDrawGizmos() {
		Gizmos.DrawCube(this.transform.position, Vector3.one * 0.1f);
	}

	/// <summary>
	/// Redraws the current rounded value and restarts the shake at 6, once the score has been
	/// shown.
	/// </summary>
	void EvGameCameraEnabled(bool bEnabled) {
		if (bEnabled && show_me) {
			int int_points = Mathf.RoundToInt(set_points);
            CubeFonts.singleton.PrintNumber(int_points, _Size, ps);
			anim_speed = 6.0f;
		}
	}
}
