using UnityEngine;

public class ParticleEmitByButton : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Emits one particle every frame the left button is held, so the rate follows the frame
        // rate.
        if (Input.GetMouseButton(0))
        {
            GetComponent<ParticleSystem>().Emit(1);
        }
    }
}
