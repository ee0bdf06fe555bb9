/*
 * Tints a ship's mesh renderers and runs a glow particle effect according to a fury intensity.
 * Start, or SetSkinMaterials for a new model, pairs each renderer's shared material with a copy
 * that has FLASH_HIT_ON enabled. SetFury swaps in those copies and sets their colour, or puts the
 * originals back when the intensity is zero or less.
 */
using UnityEngine;

public class PlayerFuryGlow : MonoBehaviour
{

	public UnityEngine.Renderer[]	TargetRenderers = null;
	public ParticleSystem			FuryGlowFX = null;
	
	[Header("Glow settings")]
	public Gradient					GlowColor;
	public AnimationCurve			GlowIntensityOverTime;
	
	[Header("Particle settings")]
	public AnimationCurve			ParticleRateOverTime;		// how many particles shoud be present for specific script intensity
	public float					ParticleCount;

	private bool					flash = false;
	
	private Material[]				original_materials;
	private Material[]				flash_materials;
	
	// Use this for initialization
	void Start () 
	{
		// TargetRenderers must be set before Start; each renderer's current shared material is
		// what SetToNormal restores.
		int materialsCount = TargetRenderers.Length;
		
		original_materials = new Material[ materialsCount ];
		flash_materials = new Material[ materialsCount ];
		
		for( int i = 0; i < materialsCount; ++i )
		{
			original_materials[ i ] = TargetRenderers[ i ].sharedMaterial;
			flash_materials[ i ] = new Material( original_materials[ i ] );
			flash_materials[ i ].EnableKeyword( "FLASH_HIT_ON" );
		}
	}
	
	/// <summary>
	/// Restores the originals before destroying the copies made with new Material, since Unity does
	/// not free runtime materials on its own.
	/// </summary>
	private void	OnDestroy()
	{
		SetToNormal();
		if( flash_materials != null )
		{
			for( int i = 0; i < flash_materials.Length; ++i )
			{
				if( flash_materials[ i ] != null )
				{
					Destroy( flash_materials[ i ] );

					flash_materials[ i ] = null;
				}
			}
		}
	}

	public void		SetSkinMaterials( GameObject model )
	{
		// Rebuilds both arrays from the model's MeshRenderers, so later SetFury calls act on the
		// new model.
		TargetRenderers = model.GetComponentsInChildren< MeshRenderer >();
		
		int materialsCount = TargetRenderers.Length;
		
		original_materials = new Material[ materialsCount ];
		flash_materials = new Material[ materialsCount ];

		for( int i = 0; i < materialsCount; ++i )
		{
			original_materials[ i ] = TargetRenderers[ i ].sharedMaterial;
			flash_materials[ i ] = new Material( original_materials[ i ] );
			flash_materials[ i ].EnableKeyword( "FLASH_HIT_ON" );
		}
	}

	/// <summary>
	/// Emission is ParticleCount × ParticleRateOverTime(intensity), and cooldown keeps the glow but
	/// stops new particles. The flash colour is the gradient colour scaled by the intensity curve.
	/// </summary>
	public void		SetFury( float intensity, bool cooldown = false )
	{
		if( intensity <= 0.0f )
		{
			SetToNormal();
		}
		else
		{
			SetToFlash();
			
			if( cooldown )
				FuryGlowFX.emissionRate = 0.0f;
			else
				FuryGlowFX.emissionRate = ParticleCount * ParticleRateOverTime.Evaluate( intensity );

			Color targetColor = GlowColor.Evaluate( intensity );
			float targetIntesity = GlowIntensityOverTime.Evaluate( intensity );
			
			for( int i = 0; i != flash_materials.Length; ++i )
			{
				flash_materials[ i ].SetColor( "_FlashColor", targetColor * targetIntesity );
			}
		}
	}

	private void	SetToFlash()
	{
		FuryGlowFX.gameObject.SetActive( true );

		for( int i = 0; i != flash_materials.Length; ++i )
		{
			TargetRenderers[ i ].material = flash_materials[ i ];
		}
		
		flash = true;
	}
	
	private void	SetToNormal()
	{
		FuryGlowFX.gameObject.SetActive( false );

		// Renderers destroyed in the meantime are skipped; each remaining one gets its original
		// shared material back.
		if( original_materials != null )
		{
			for( int i = 0; i != original_materials.Length; ++i )
			{
				if( TargetRenderers[ i ] )
				{
					TargetRenderers[ i ].material = null;
					TargetRenderers[ i ].sharedMaterial = original_materials[ i ];
				}
			}
		}

		flash = false;
	}
}
