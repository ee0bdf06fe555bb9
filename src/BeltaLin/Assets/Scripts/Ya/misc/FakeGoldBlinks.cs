/*
 * Scatters sparkle particles over the bright parts of what a camera sees. The _EmitBlinks
 * coroutine renders the camera once into a half-resolution texture and tiles the screen with
 * copies of the _Delaunay point pattern. Each frame it then tests up to 65 random points against
 * the texture and emits one particle at each point that is bright enough. It ends when the points
 * run out, after 300 frames, after two seconds, or when Abort is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class FakeGoldBlinks2 : MonoBehaviour 
{  
    public Camera _Camera;
    public Vector2 [] _Delaunay;

    private ParticleSystem m_ParticleSystem;   
    private ParticleSystem.EmitParams m_EmitParams = new ParticleSystem.EmitParams();
    public Texture2D t;

    public bool Abort
    {
        get;
        set;
    }

    [ContextMenu("Emuit")]
    public void EmitBlinks()
    {
        // The coroutine is started by its method name, so renaming _EmitBlinks breaks this call.
        StartCoroutine("_EmitBlinks");
    }

    public IEnumerator _EmitBlinks() 
	{
		Abort = false;

		m_ParticleSystem = GetComponent<ParticleSystem>();
		yield return new WaitForEndOfFrame();

		// The snapshot is half the screen size, e.g. 1920×1080 gives 960×540, so later lookups
		// halve the screen coordinates.
		int width = Mathf.RoundToInt(Screen.width/2f);
		int height  = Mathf.RoundToInt(Screen.height/2f);

		RenderTexture rt = RenderTexture.GetTemporary(width, height);
		RenderTexture old_target = _Camera.targetTexture;
		_Camera.targetTexture = rt;
		_Camera.Render();
		RenderTexture.active = rt;

		t = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);   
		t.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		t.Apply(); 

		RenderTexture.active = null;
		_Camera.targetTexture = old_target;
		rt.Release();

		// The screen is covered by 100-pixel tiles, rounded up: 1920×1080 gives 20×11 = 220 tiles,
		// each receiving every pattern point.
		int tiles_X = Mathf.CeilToInt(Screen.width / 100f);
		int tiles_Y = Mathf.CeilToInt(Screen.height / 100f);

		List<Vector3> shape = new List<Vector3>();

		for (int j = 0; j < tiles_Y; j++)
		{
			for (int i = 0; i < tiles_X; i++)
			{				
				Vector3 v_off = new Vector3(i * 100, j * 100, 0);

                for(int v = 0; v != _Delaunay.Length; v++) {
                    // A z of 1 places each particle one unit in front of the camera when
                    // ScreenToWorldPoint converts the point.
                    var p = new Vector3(_Delaunay[v].x, _Delaunay[v].y, 1f);
                    p += v_off;
                    shape.Add(p);
                }
			}
		}

		int watch_dog = 0;
		float start_time = Time.time; 

		while (shape.Count > 0 && watch_dog < 300 && !Abort)
		{
			for(int i = 0; i != 65; i++) {				

                if (shape.Count > 0)
                {
                    int rand = Random.Range(0, shape.Count); 

                    // Coordinates are halved to match the half-size snapshot. Only points brighter
                    // than 0.5 grayscale emit, but every tested point is removed, so none is tried
                    // twice.
                    if (t.GetPixel(Mathf.RoundToInt(shape[rand].x/2), Mathf.RoundToInt(shape[rand].y/2)).grayscale > .5f) {
                        m_EmitParams.position = _Camera.ScreenToWorldPoint(shape[rand]);
                        m_ParticleSystem.Emit(m_EmitParams, 1);
                    }

                    shape.RemoveAt(rand);
                }
            }

			watch_dog++;

			if (Time.time - start_time > 2f) {
				Abort = true;
			}

			yield return new WaitForEndOfFrame();
		}
	}

}
