using UnityEngine;

public class TStagesMover : TDialogComponent
{
	/**
	 *실시간으로 이동
	 * @param vPos : 목적지 
	 */
	public virtual void SetFocus(Vector3 vLocalPos)
	{
	}

	/**
	 *애니매이션을 주며 이동 - 필요할 때
	 * @param vPos : 목적지 
	 */
	public virtual void MoveTo(Vector3 vLocalPos)
	{
	}

	/**
	 * 어떤 축으로 이동할 지 설정 후 해당 축의 값을 반환
	 */
	protected virtual float GetChangingValue(ref Vector3 vValue)
	{
		// The default moving axis is x. Subclasses override these three methods together to move
		// along another axis.
		return vValue.x;
	}

	/**
	 * 움직이는 Value에 좌표로 반환
	 */
	protected virtual void SetChangingValue(ref Vector3 vValue, float fValue)
	{
		vValue.x = fValue;
	}

	/**
	 * 움직이지 않는 값 강제로 0
	 */
	protected virtual void ClearNotChangingValue(ref Vector3 vValue)
	{
		// Only the moving axis is kept, so y and z never feed into movement.
		vValue.y = 0f;
		vValue.z = 0f;
	}
}
