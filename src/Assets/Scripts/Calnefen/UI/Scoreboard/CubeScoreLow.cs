/*
 * TextMesh fallback for the score. It follows the same flow as CubeScore but writes grouped digits
 * into a text and a shadow mesh. It uses fixed smoothing of 0.5 and a shake of 6. On Start it
 * moves to the top center of the main camera's view.
 */
using UnityEngine;

public class CubeScoreLow : MonoBehaviour {

	private int currently_visible = 0;

	private float set_points = 0.0f;
	private float target_points = 0.0f;
	private float vel;
	private float anim_speed;
	private string score = null;
	
	public TextMesh _ScoreText;
	public TextMesh _ScoreShadowText;
	public Transform _RotationPivot;
    public Color _ScoreColor;
    public Color _ScoreShadowColor;

	private AnimationState m_CubePointsPop;
	private AnimationState CubePointsPop {
		get {
			if (!m_CubePointsPop) {
				m_CubePointsPop = GetComponent<Animation>()["Cube Points Pop"];
			}
			return m_CubePointsPop;
		}
	}

	void Start() {
        _ScoreText.color = _ScoreColor;
        _ScoreShadowText.color = _ScoreShadowColor;

        // Keeps the current distance from the camera as the viewport z, so the object moves only
        // within its existing depth.
        float fRange = Vector3.Distance(TSingleton<GameCamera>.singleton.MainCamera.transform.position, this.transform.position);
        this.transform.position = TSingleton<GameCamera>.singleton.MainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.972f, fRange));
        show_me = false;
		// The camera event is subscribed only when the selected quality turns off pixel scores.
		if(QualityManager._Selected != null && !QualityManager._Selected.ParticlePixelScore) {
			GameCamera.EventGameCameraEnabled += EvGameCameraEnabled;
		}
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

	#region Helper

	private void PrintScore(int nScore) {
		// Pads to nine digits and groups them in threes, so 12345 becomes "000 012 345". Output
		// longer than nine characters, such as a tenth digit or a minus sign, loses its last
		// character.
		string sScore = nScore.ToString("D9");
		string sScoreConvert = sScore.Substring(0, 3) + " " + sScore.Substring(3, 3) + " " + sScore.Substring(6, 3);

		this._ScoreText.text = sScoreConvert;
		this._ScoreShadowText.text = sScoreConvert;
	}

	#endregion


	#region Handle Events

	private void EvShowScore(Player coPlayer) {
		PrintScore(0);
		currently_visible = 0;
		set_points = 0.0f;
		target_points = 0.0f;
		show_me = true;
	}

	#endregion
	

	private bool show_me = false;
	void Update () {
		if (!show_me) {
			return;
		}

		int int_points = Mathf.RoundToInt(set_points);

		set_points = Mathf.SmoothDamp(set_points,target_points,ref vel, 0.5f);
		
		if (currently_visible != int_points) {
			PrintScore(int_points);
			currently_visible = int_points;
		}

		_RotationPivot.localRotation =
			Quaternion.AngleAxis(Mathf.Sin((Time.time * 0.18f) * anim_speed) * 6.0f, Vector3.right) *
				Quaternion.AngleAxis(Mathf.Sin((Time.time * 0.10f) * anim_speed) * 3.0f, Vector3.forward);

		// Cube Popper
		CubePointsPop.normalizedSpeed = Mathf.Lerp(CubePointsPop.normalizedSpeed, anim_speed, (10 * Time.deltaTime));
		// Decays by a fixed 10% per frame, not scaled by time, so 6 becomes 5.4 and then 4.86.
		anim_speed = Mathf.Lerp(anim_speed, 0,  0.1f);
	}

	
	void onPointsChanged(int new_points, bool bAnimScore) {
		target_points = new_points;
		if (bAnimScore) {
			anim_speed = 6;
		}
	}

	void EvGameCameraEnabled(bool bEnabled) {
		if (bEnabled && show_me) {
			int int_points = Mathf.RoundToInt(set_points);
			PrintScore(int_points);
			anim_speed = 6.0f;
		}
	}

}
