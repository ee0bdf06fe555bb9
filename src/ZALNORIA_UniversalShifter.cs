/*
 * Scrolls textures or mesh UVs on this object at a constant speed. Start resolves each ShiftData
 * entry to either a material or this object's mesh; the material is the shared asset or a
 * per-renderer instance. Update adds _ShiftSpeed times the frame delta to the texture offset, or
 * to every UV in channel uv or uv2. OnDestroy destroys the instanced materials.
 */
using UnityEngine;


[System.Serializable]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ShiftData
{
	public ZALNORIA_Enums.EShiftChannels _Shift;
	public Vector2 _ShiftSpeed;
	public int _MaterialIndex;
	public ZALNORIA_Enums.EMaterialInstance _MaterialType;
	public string _TextureChannel = "_MainTex";
	public ZALNORIA_Enums.EUVChannel _UVChannel;
	public Renderer[] _CopyToRenderers;

	[HideInInspector]
	public Material m_Material;
}


public class ZALNORIA_UniversalShifter : MonoBehaviour
{
	public ShiftData[] _Shifts;

	private Renderer m_CoRenderer;
	private MeshFilter m_CoMeshFilter;
	private Mesh m_Mesh;


	// Use this for initialization
	void Start ()
	{
		m_CoRenderer = GetComponent<Renderer>();
		m_CoMeshFilter = GetComponent<MeshFilter>();

		if(m_CoRenderer != null)
		{
			foreach(var shift in _Shifts)
			{
				if(shift._Shift == ZALNORIA_Enums.EShiftChannels.TEXTURE)
				{
                    if (shift._MaterialType == ZALNORIA_Enums.EMaterialInstance.SHARED)
                    {
                        // A shared material is the asset itself, so scrolling it moves every
                        // renderer that uses it.
                        shift.m_Material = m_CoRenderer.sharedMaterials[shift._MaterialIndex];
                    }
                    else
                    {
                        // Reading materials gives this renderer its own copies; the chosen copy is
                        // also assigned to each of _CopyToRenderers so they scroll in step.
                        shift.m_Material = m_CoRenderer.materials[shift._MaterialIndex];

                        if (shift._CopyToRenderers != null && shift._CopyToRenderers.Length > 0)
                        {
                            foreach (var otherRenderer in shift._CopyToRenderers)
                            {
                                otherRenderer.material = shift.m_Material;
                            }
                        }
					}
				}
				else
				{
					if(m_CoMeshFilter != null)
						m_Mesh = m_CoMeshFilter.mesh;
				}
			}
		}
	}
	
	
	void Update ()
	{
		foreach(var shift in _Shifts)
		{
			if(shift._Shift == ZALNORIA_Enums.EShiftChannels.TEXTURE)
			{
				Vector2 m_MatOffset = shift.m_Material.GetTextureOffset(shift._TextureChannel);
				m_MatOffset += shift._ShiftSpeed * Time.deltaTime;
				
				// The % operator keeps the sign, so (1.2, -0.4) becomes (0.2, -0.4); both axes are
				// wrapped once either one leaves the range -1 to 1.
				if(m_MatOffset.x > 1.0f || m_MatOffset.x < -1.0f || m_MatOffset.y > 1.0f || m_MatOffset.y < -1.0f)
				{
					m_MatOffset.x %= 1;
                    m_MatOffset.y %= 1;
                }
				
				shift.m_Material.SetTextureOffset(shift._TextureChannel, m_MatOffset);		
			}
            else if(shift._UVChannel == ZALNORIA_Enums.EUVChannel.UV)
			{
				Vector2[] m_UVs = m_Mesh.uv;

				for(int t = 0; t < m_UVs.Length; t++)
				{
					m_UVs[t] += shift._ShiftSpeed * Time.deltaTime ;
				}

				m_Mesh.uv = m_UVs;
				m_CoMeshFilter.mesh =  m_Mesh;
			}
			else
			{
				Vector2[] m_UVs = m_Mesh.uv2;

				for(int t = 0; t < m_UVs.Length; t++)
				{
					m_UVs[t] += shift._ShiftSpeed * Time.deltaTime ;
				}

				m_Mesh.uv2 = m_UVs;
				m_CoMeshFilter.mesh =  m_Mesh;
			}
		}
	}

	void OnDestroy()
	{
		if(m_CoRenderer)
		{
			foreach(var shift in _Shifts)
			{
				if(shift._Shift == ZALNORIA_Enums.EShiftChannels.TEXTURE && shift._MaterialType == ZALNORIA_Enums.EMaterialInstance.INSTANCE)
				{
					// Only instanced materials are destroyed, since shared ones are assets not
					// owned by this component.
					DestroyImmediate(shift.m_Material);
				}
			}
		}
	}
}
