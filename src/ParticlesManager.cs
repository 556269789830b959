/*
 * Pools effects and hands them out round-robin: a scene-assigned array of particle systems, plus
 * 60 sprite particles and 10 text particles, each pool cloned from one template in Awake. Each
 * Show method takes the next pooled item, so once a pool wraps, its oldest item is restarted.
 * Particle bursts are recoloured from white to the requested colour. Diamond, note and heart calls
 * launch many sprite particles toward a target, each at a slightly larger z. Other scripts reach
 * this class through the static Instance set in Awake, so Awake must run before they call it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticlesManager : MonoBehaviour
{
	public static ParticlesManager Instance;

	public ParticleSystem[] particlesBuffer;

	public Camera particleCamera;
	public Camera mainCamera;
	public Canvas gameCanvas;

	public SpriteParticleAnim firstSpriteParticle;
	SpriteParticleAnim[] spriteParticleBuffer;

	public ParticlesText firstParticlesText;
    ParticlesText[] particlesTextBuffer;

    public Transform diamondsAnimTarget;
    public Transform heartsAnimTarget;

    int spriteParticleBufforIndex = -1;
    int spriteParticleBufferLength = 60;

	int particlesTextBufferLength = 10;
	
	/// <summary>
	/// Both indexes start at -1 so that the first Get call advances them to slot 0.
	/// </summary>
	int bufforIndex = -1;
	int particlesTextIndex = -1;

	/// <summary>
	/// Advances the ring index, wrapping to 0 at the end of the buffer, then sets that slot's
	/// sprite type and returns it. With 60 slots, the 61st request reuses slot 0 even if it is
	/// still animating.
	/// </summary>
	SpriteParticleAnim GetSpriteParticleAnim(SpriteParticleAnim.SpriteType spriteType){

		spriteParticleBufforIndex ++;
		if (spriteParticleBufforIndex >= spriteParticleBuffer.Length) {
			spriteParticleBufforIndex = 0;
		}

		spriteParticleBuffer[spriteParticleBufforIndex].SetSprite (spriteType);

		return spriteParticleBuffer[spriteParticleBufforIndex];
	}

	void Awake(){
		Instance = this;

		// Slot 0 is the scene template itself and slots 1 to 59 are clones, all reparented under
		// this manager. Init and Hide run in a later pass, after both pools are filled.
		spriteParticleBuffer = new SpriteParticleAnim[spriteParticleBufferLength];
		for (int i = 0; i < spriteParticleBufferLength; i++) {
			if(i == 0){
				spriteParticleBuffer[i] = firstSpriteParticle;
			}else{
				spriteParticleBuffer[i] = Instantiate(firstSpriteParticle.gameObject).GetComponent<SpriteParticleAnim>();
			}

			spriteParticleBuffer[i].transform.SetParent (transform);
		}

		particlesTextBuffer = new ParticlesText[particlesTextBufferLength];
		for (int i = 0; i < particlesTextBufferLength; i++) {
			if(i == 0){
				particlesTextBuffer[i] = firstParticlesText;
			}else{
				particlesTextBuffer[i] = Instantiate(firstParticlesText.gameObject).GetComponent<ParticlesText>();
			}

			particlesTextBuffer[i].transform.SetParent (transform);
		}

		for (int i = 0; i < spriteParticleBufferLength; i++) {
			spriteParticleBuffer[i].Init();
			spriteParticleBuffer[i].Hide();
		}

		for (int i = 0; i < particlesTextBufferLength; i++) {
			particlesTextBuffer[i].Init();
			particlesTextBuffer[i].Hide();
		}
	}

	ParticleSystem GetParticles(){
		
		bufforIndex ++;
		if (bufforIndex >= particlesBuffer.Length) {
			bufforIndex = 0;
		}
		
		return particlesBuffer [bufforIndex];
	}

	ParticlesText GetParticlesText(){
		particlesTextIndex ++;
		if (particlesTextIndex >= particlesTextBuffer.Length) {
			particlesTextIndex = 0;
		}
		
		return particlesTextBuffer [particlesTextIndex];
	}

	
	void Update () {		
		for (int i = 0; i < particlesBuffer.Length; i++) {
			if(particlesBuffer[i].isPlaying){
				return;
			}
		}
	}

	/// <summary>
	/// Both Settings flags must be true or nothing plays. The system is stopped before it is
	/// reconfigured so the burst restarts, and z is forced to 1. The gradient is white at time 0
	/// and reaches targetColor at 0.1 of the lifetime, keeping the input alpha throughout; for
	/// example, alpha 0.5 keeps every particle half transparent.
	/// </summary>
	public void ShowParticles(Color targetColor, Vector3 position,int maxParticles = 100){

		if (!Settings.Instance.debugEnabledEffects) {
			return;
		}

		if (!Settings.Instance.debugEnabledGUI) {
			return;
		}

		ParticleSystem particles = GetParticles ();
		particles.Stop ();
		position.z = 1;
		particles.transform.position = position;

		float alpha = targetColor.a;
		Color whiteColor = new Color (1, 1, 1, alpha);
	
		ParticleSystem.ColorOverLifetimeModule col = particles.colorOverLifetime;
		col.enabled = true;
		Gradient grad = new Gradient ();
		grad.SetKeys (
			new GradientColorKey[] { new GradientColorKey (whiteColor, 0.0f), new GradientColorKey (targetColor, 0.1f)},
			new GradientAlphaKey[] { new GradientAlphaKey (alpha, 0.0f), new GradientAlphaKey (alpha, 0.1f) });
		col.color =  grad;
		particles.maxParticles = maxParticles;

		particles.Play ();
	}

	/// <summary>
	/// Works like ShowParticles, but first converts a screen point to world space through
	/// particleCamera. The input z is used as the distance from that camera during the conversion
	/// and is then replaced by 1.
	/// </summary>
	public void ShowParticlesScreenPosition(Color targetColor, Vector3 screenPosition,int maxParticles = 100){

		if (!Settings.Instance.debugEnabledEffects) {
			return;
		}

		if (!Settings.Instance.debugEnabledGUI) {
			return;
		}
		
		screenPosition = particleCamera.ScreenToWorldPoint (screenPosition);
		
		ParticleSystem particles = GetParticles ();
		particles.Stop ();
		screenPosition.z = 1;
		particles.transform.position = screenPosition;
		
		float alpha = targetColor.a;
		Color whiteColor = new Color (1, 1, 1, alpha);

		ParticleSystem.ColorOverLifetimeModule col = particles.colorOverLifetime;
		col.enabled = true;
		Gradient grad = new Gradient ();
		grad.SetKeys (
			new GradientColorKey[] { new GradientColorKey (whiteColor, 0.0f), new GradientColorKey (targetColor, 0.1f)},
			new GradientAlphaKey[] { new GradientAlphaKey (alpha, 0.0f), new GradientAlphaKey (alpha, 0.1f) });
		col.color =  grad;
		particles.maxParticles = maxParticles;
		
		particles.Play ();
	}

	
	/// <summary>
	/// Maps a point seen by mainCamera to the point at the same pixel seen by particleCamera. The
	/// screen z, which is the depth from mainCamera, is reused as the depth for particleCamera.
	/// </summary>
	public Vector3 MainWorldToCameraWorldPosition(Vector3 worldPos){		
		Vector3 screenPos = mainCamera.WorldToScreenPoint (worldPos);		
		return particleCamera.ScreenToWorldPoint (screenPos);
	}

	/// <summary>
	/// Launches one diamond sprite per 3 diamonds, rounded down by integer division: 10 gives 3
	/// sprites and 2 gives none. Start and target z rise by 0.01 from 1 (1.00, 1.01, 1.02) so the
	/// sprites sit at separate depths. The volume is the value divided by 100 and clamped to 0..1,
	/// so 50 plays at 0.5 and 150 at 1.
	/// </summary>
	public void ShowDiamondsAnim(Vector3 startPosition, int diamondsValue, bool playSound = true){

		float minZ = 0;
		float startLimit = 1;

		Vector3 targetPosition = diamondsAnimTarget.position;
		int spritesCount = diamondsValue / 3;
		for (int j = 0; j < spritesCount; j++) {
			
			startPosition.z = startLimit+minZ;
			targetPosition.z = startLimit+minZ;
			minZ += 0.01f;
			GetSpriteParticleAnim (SpriteParticleAnim.SpriteType.diamond).StartAnim (startPosition, targetPosition, 1);
		}

		float playVolume = Mathf.Clamp01 (diamondsValue * 0.01f);

		if (playSound) {
			StartCoroutine (PlayDiamondSoundCor (playVolume));
		}
	}

	/// <summary>
	/// Waits 0.55 seconds of scaled game time before the counter sound plays, so a zero time scale
	/// holds it back.
	/// </summary>
	IEnumerator PlayDiamondSoundCor(float volume){
		yield return new WaitForSeconds (0.55f);
		SoundManager.Instance.Play (SoundManager.Sound.diamondCounter,volume,false);
	}

	/// <summary>
	/// Uses the same sprite count, depth spread and volume as the overload above, but aims at an
	/// explicit endPosition instead of diamondsAnimTarget.
	/// </summary>
	public void ShowDiamondsAnim(Vector3 startPosition,Vector3 endPosition, int diamondsValue, bool playSound = true){
		
		float minZ = 0;
		float startLimit = 1;
		
		int spritesCount = diamondsValue / 3;
		for (int j = 0; j < spritesCount; j++) {	
			startPosition.z = startLimit+minZ;
			endPosition.z = startLimit+minZ;
			minZ += 0.01f;
			GetSpriteParticleAnim (SpriteParticleAnim.SpriteType.diamond).StartAnim (startPosition, endPosition, 1);
		}

		float playVolume = Mathf.Clamp01 (diamondsValue * 0.01f);
		if(playSound){
			StartCoroutine (PlayDiamondSoundCor (playVolume));
		}
	}

	/// <summary>
	/// The start point is converted from main-camera space to particle-camera space, while the
	/// crown position is used as returned. Launches one note sprite per unit of noteValue with z
	/// starting at 2, passing 0.25 where the diamond calls pass 1. Zero or negative values launch
	/// nothing.
	/// </summary>
	public void ShowNoteAnim(Vector3 startWorldPosition, int noteValue){
		Vector3 endPosition = PerfectTimeManager.Instance.GetActiveCrownPosition ();

		startWorldPosition = MainWorldToCameraWorldPosition (startWorldPosition);

		float minZ = 0;
		float startLimit = 2;
		
		for (int i = noteValue; i > 0; i--) {
			
			startWorldPosition.z = startLimit+minZ;
			endPosition.z = startLimit+minZ;
			minZ += 0.01f;
			GetSpriteParticleAnim (SpriteParticleAnim.SpriteType.note).StartAnim (startWorldPosition, endPosition, 0.25f);
		}
	}

	/// <summary>
	/// Launches one heart sprite per heart, with z starting at 1 and stepping by 0.01. The sound
	/// reuses the diamond counter coroutine at full volume whatever heartsValue is.
	/// </summary>
	public void ShowHeartsAnim(Vector3 startPosition, int heartsValue, bool playSound = true){
		
		float minZ = 0;
		float startLimit = 1;
		
		Vector3 targetPosition = heartsAnimTarget.position;
		for (int i = heartsValue; i > 0; i--) {
			
			startPosition.z = startLimit+minZ;
			targetPosition.z = startLimit+minZ;
			minZ += 0.01f;
			GetSpriteParticleAnim (SpriteParticleAnim.SpriteType.heart).StartAnim (startPosition, targetPosition, 1);
		}

		if(playSound){
			StartCoroutine (PlayDiamondSoundCor (1));
		}
	}
}
