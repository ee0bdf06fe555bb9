/*
 * Fires camera shakes of random strength at random intervals until a time budget is used up. It
 * starts from Start when _Autoplay is set and the budget is positive.
 */
using UnityEngine;

public class RandomCameraShakes : MonoBehaviour
{
    public CameraFX.ShakeType _MaxShakePower;
    public float _Duration;
    public float _MinInterval;
    public float _MaxInterval;
    public bool _Autoplay;

    private void Start()
    {
        if (_Autoplay && _Duration > 0.0f)
        {
            ShakeCamera();
        }
    }

    private void ShakeCamera()
    {
        // The integer Random.Range excludes its upper bound, so levels run from 0 to one below the
        // cast value of _MaxShakePower.
        switch (Random.Range(0, (int)_MaxShakePower))
        {
            case 0:
                TSingleton<CameraFX>.singleton.CallSmallShake();
                break;
            case 1:
                TSingleton<CameraFX>.singleton.CallMediumShake();
                break;
            case 2:
                TSingleton<CameraFX>.singleton.CallBigShake();
                break;
            case 3:
                TSingleton<CameraFX>.singleton.CallHugeShake();
                break;
        }

        // _Duration is spent as the budget. For example, 3 with intervals 1.2, 1.5 and 0.8 leaves
        // 1.8, then 0.3, then −0.5, giving shakes at 0, 1.2, 2.7 and 3.5 s.
        if (_Duration > 0.0f)
        {
            float rand = Random.Range(_MinInterval, _MaxInterval);
            Invoke("ShakeCamera", rand);
            _Duration -= rand;
        }

    }
    
}
