/*
 * Extends the base game camera to follow the player. The player's viewport position narrows the
 * field of view as the player rises in view. It also turns the camera's yaw when the player strays
 * sideways past a margin from center. Game over and quit set the turn speed to zero, which freezes
 * the yaw.
 */
using UnityEngine;

public class GameCamera_Arena : GameCamera {
	[Header("Bonus")]
	public float _BonusRotationSpeed = 20.0f;
	public float _BonusRotationMargin = 0.25f;
	public float _BonusMinFovMultiplier = 0.7f;

	protected override void Update() {
		base.Update();

		Vector3 kTargetPosition = Player.singleton.Position;
		if (Time.deltaTime > 0.01f && !m_bGameOver) {
			// At normal time scale, x becomes half the sum of the player, camera and move-target x
			// values; a lower time scale blends back toward the player's own x.
			kTargetPosition.x = Mathf.Lerp(kTargetPosition.x, (kTargetPosition.x +
				Position.x + Player.singleton.MoveTarget.x + Player.singleton.MoveTargetOffset.x) * 0.5f,
				Mathf.Clamp01(Time.timeScale));
		}

		Vector3 kViewportPos = _MainCamera.WorldToViewportPoint(kTargetPosition);
		float fViewX = kViewportPos.x;
		float fViewY = kViewportPos.y;

		float deltaTime = Time.deltaTime;

		// Dolly
		m_fTargetFOV = m_fStartFOV * Mathf.Lerp(1.0f, _BonusMinFovMultiplier, fViewY);
		float fFed = _MainCamera.fieldOfView;
		fFed = Mathf.SmoothDamp(fFed, m_fTargetFOV, ref m_fFovChangeVelocity, m_fFovChangeSmoothTime);
		_MainCamera.fieldOfView = fFed;


		// Trucking and rotate
		float fCamRotDelta = -fViewX * 2 + 1;
		float fMargin = Mathf.Abs(fCamRotDelta);
		if (fMargin > _BonusRotationMargin)
		{
			float fRotDir = Mathf.Sign(fCamRotDelta);
			fMargin = (Mathf.Abs(fCamRotDelta) - _BonusRotationMargin) / (1 - _BonusRotationMargin);

			float fDelta = fRotDir * fMargin * deltaTime;
			fDelta *= _BonusRotationSpeed;
			Quaternion newRot = Quaternion.Euler(0, fDelta, 0);
			CoTransform.rotation = Rotation * newRot;
		}
	}

	protected override void EvQuitGame()
	{
		base.EvQuitGame();
		_BonusRotationSpeed = 0;
	}

	protected override void EvGameOver()
	{
		base.EvGameOver();
		_BonusRotationSpeed = 0;
	}
}
