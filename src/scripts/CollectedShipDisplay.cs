/*
 * Shows a ship skin's collected parts and reveals the newly collected one. SetStartingMaterials
 * must run first, with skinID and showPartId already set: it builds the full model, assigns part
 * materials and subscribes to the award animation's completion. When that event fires, the shown
 * part gets the skin's lockedMaterial and the new-part sound and particles play. If the whole skin
 * is now collected, the full ship replaces the parts half a second later.
 */
using UnityEngine;
using System.Linq;

public class CollectedShipDisplay : MonoBehaviour 
{
	public Renderer[] 	shipRenderer;
	public Renderer 	fullRenderer;
	
	public GameObject	FullShip;
	public GameObject	ShipParts;
	
	public Material		defaultMaterial;
	
	[HideInInspector]
	public Skin.SkinParts showPartId;
	
	public ParticleSystem 	ParticleEffect;
	public ParticleSystem	WholeSkinEffect;
	
	public GameObject		_SFXNewPart;
	public GameObject		_SFXWholeShip;
	
	/// <summary>
	/// One flag per part, indexed alongside shipRenderer, taken from the skin.
	/// </summary>
	private bool[] collectedParts;
	
	[HideInInspector]
	public string skinID;
	
	private Award2014PlaneRotator AwardPlaneRotator;
	
	
	public void SetShipMaterial( Material newMat )
	{
		
	}
	
	public void SetStartingMaterials( )
	{
		ParticleEffect.Stop();
		WholeSkinEffect.Stop();
		
		FullShip.SetActive(false);
		ShipParts.SetActive(true);
		
		Skin ShowingSkin = TSingleton<SkinsManager>.singleton.GetSkinByID( skinID );
		
		if( ShowingSkin )
			collectedParts = ShowingSkin.CollectedParts;
		
		GameObject shipModel = (GameObject) Resources.Load( ShowingSkin._ModelPath );
		// The skin's model goes under fullRenderer with zero local offset, no rotation and unit
		// scale, on fullRenderer's layer.
		GameObject fs = (GameObject) GameObject.Instantiate(shipModel);
		fs.transform.parent = fullRenderer.transform;
		fs.transform.localPosition = Vector3.zero;
		fs.transform.localRotation = Quaternion.identity;
		fs.transform.localScale = Vector3.one;
		fs.layer = fullRenderer.gameObject.layer;
		
		// Iterating a Transform visits only direct children, so deeper descendants keep their own
		// layer.
		foreach(Transform ft in fs.transform )
		{
			ft.gameObject.layer = fullRenderer.gameObject.layer;
		}
		
		for( int j=0; j<shipRenderer.Length; j++ )
		{
			// Collected parts other than the one being revealed get lockedMaterial; the revealed
			// part stays on defaultMaterial until the animation ends.
			if( collectedParts[j] == true && j != (int)showPartId )
				shipRenderer[j].material = ShowingSkin.lockedMaterial;
			else
				shipRenderer[j].material = defaultMaterial;
		}
		
		// change the particle system creator so that it
		// uses the right mesh renderer to get the skin from..
		ParticleSystem.ShapeModule shape = ParticleEffect.shape;
		// Particles emit from the revealed part's mesh.
		shape.meshRenderer = (MeshRenderer)shipRenderer[ (int)showPartId ];
		shape.enabled = false;
		shape.enabled = true;
			
		Award2014PlaneRotator.EventAwardAnimationCompleted += EvAnimationShowingCompleted;
	}
	
	void SetMipmapBias(Material material, string strTexture, int nBias)
	{
		if(material.HasProperty(strTexture))
		{
			Texture texture = fullRenderer.material.GetTexture(strTexture);
			texture.mipMapBias = nBias;
		}
	}
	
	void EvAnimationShowingCompleted()
	{
		// Unsubscribing first makes the reveal run once per SetStartingMaterials call.
		Award2014PlaneRotator.EventAwardAnimationCompleted -= EvAnimationShowingCompleted;
		
		Skin ShowingSkin = TSingleton<SkinsManager>.singleton.GetSkinByID( skinID );
		
		shipRenderer[ (int)showPartId ].material = ShowingSkin.lockedMaterial;

		// play a sound and a particle effects
		
		TSingleton<SfxManager>.singleton.Play( _SFXNewPart );
		
		ParticleEffect.Play();
		
		if( ShowingSkin.IsCollected == true )
		{
			//check if a player got all the parts meaning full skin unlocked, 
			Invoke("ShowCompletedSkinParticles", 0.5f);
		}
	}
	
	void ShowCompletedSkinParticles()
	{
		TSingleton<SfxManager>.singleton.Play(_SFXWholeShip);
		
		FullShip.SetActive(true);
		ShipParts.SetActive(false);
		
		WholeSkinEffect.Play(true);
	}
	
	public void OnDestroy()
	{
		// Also unsubscribes here in case the animation never completed.
		Award2014PlaneRotator.EventAwardAnimationCompleted -= EvAnimationShowingCompleted;
	}
}
