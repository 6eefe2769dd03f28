/*
 * Grows a plant's exposure while lights shine on it. Reaching requiredIntensity lights it:
 * materials swap and onLitUp fires. With enableBurning, two or more lights on a lit plant build
 * exposure again until it burns for good. SwitchCollectingLight keeps the light count that Update
 * reads. In darkness exposure decays at decreasingRate and the plant may go dark unless
 * remainLitup. A positive fixedRequiredTime turns exposure into seconds in light, reset on leaving
 * it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Plant : MonoBehaviour
{

	public float requiredIntensity;
	public float decreasingRate;
	public Color emissionColor;
	public Color burningColor;
	[SerializeField]
	protected float accumulatedIntensity;
	private bool lit = false;
	public bool enableBurning = false;
	public bool remainLitup = true;
	public float fixedRequiredTime = 0f;
	private bool burnt = false;
	private int currentInLightNum = 0;
	private LightTrigger lightTrigger;

	public SkinnedMeshRenderer[] mRenderer;

	public Material litUpMat;
	public Material normalMat;
	public Material burntMat;

	public UnityEvent onLitUp;
	public UnityEvent onLitDown;
	public UnityEvent onBurnt;
	public UnityEvent onStartBurn;
	public UnityEvent onStopBurn;

	void Awake()
	{
		// Read only when fixedRequiredTime is not positive.
		lightTrigger = this.GetComponent<LightTrigger>();
	}

	void Start()
	{
		if (fixedRequiredTime > 0)
		{
			// E.g. fixedRequiredTime 3 makes the threshold 3 and the rate 1 per second, so the
			// plant lights after 3 seconds in light.
			requiredIntensity = fixedRequiredTime;
		}
	}

	void Update ()
	{
		
		if (currentInLightNum > 0 && !lit && !burnt)
		{
			accumulatedIntensity += (fixedRequiredTime > 0 ? 1 : lightTrigger.totalIntensity) * Time.deltaTime;
			
			if (accumulatedIntensity >= requiredIntensity)
			{
				LightUp ();
			}
		}

		// Burning needs more than one light at once.
		if (currentInLightNum > 1 && lit && enableBurning && !burnt)
		{
			accumulatedIntensity += (fixedRequiredTime > 0 ? 1 : lightTrigger.totalIntensity) * Time.deltaTime;
			
			if (accumulatedIntensity >= requiredIntensity)
			{
				Burn ();
			}
		}

		if (currentInLightNum <= 0 && !burnt)
		{
			// Timed mode drops all progress the moment no light remains; LightDown still returns
			// early for a lit plant with remainLitup.
			if (fixedRequiredTime > 0)
			{
				accumulatedIntensity = 0;
				if (lit)
				{
					LightDown();
				}
			}

			accumulatedIntensity -= decreasingRate * Time.deltaTime;
			
			if (accumulatedIntensity <= 0)
			{
				accumulatedIntensity = 0;
			}
			// LightUp zeroed the exposure, so with a positive threshold a lit plant usually meets
			// this on its first dark frame; only remainLitup keeps it lit.
			if (accumulatedIntensity < requiredIntensity && lit)
			{
				LightDown ();
			}
		}


		// Unlit plants glow toward emissionColor and burning ones toward burningColor. A lit plant
		// with fewer than two lights gets litUpMat back and loses any burn progress.
		if(!lit && !burnt){
			UpdateAnimationForLighting();
		}else if(lit && !burnt && enableBurning && currentInLightNum>1){
			UpdateAnimationForBurning();
		}else if(!burnt && enableBurning){
			foreach(SkinnedMeshRenderer mR in mRenderer){
				mR.material = litUpMat;
			}
			accumulatedIntensity = 0;
		}

	}

	/// <summary>
	/// Start and stop burn events fire only while lit, burnable and not burnt, on every count
	/// change.
	/// </summary>
	public void SwitchCollectingLight (bool turnOn)
	{
		if (turnOn){
			AkSoundEngine.PostEvent("Plant_Warmup",this.gameObject);
			currentInLightNum++;
		}else {
			AkSoundEngine.PostEvent("Plant_Warmup_Stop",this.gameObject);
			currentInLightNum--;
		}

		if (enableBurning && !burnt && lit){
			if (currentInLightNum >= 2 ){
				onStartBurn.Invoke();
			}else{
				onStopBurn.Invoke();
			}
		}

		// Clamps a count pushed below zero by more removals than additions.
		if (currentInLightNum < 0)
		{
			currentInLightNum = 0;

			Debug.LogWarning ("Plant lights number count incorrect");
		}


	}

	public void LightUp ()
	{
		lit = true;
		onLitUp.Invoke();
		AkSoundEngine.PostEvent("Plant_Saved",this.gameObject);

		foreach(SkinnedMeshRenderer mR in mRenderer){
			mR.material = litUpMat;
		}

		accumulatedIntensity = 0;
	}

	public void Burn(){
		burnt = true;
		onBurnt.Invoke();

		foreach(SkinnedMeshRenderer mR in mRenderer){
			mR.material = burntMat;
		}

		accumulatedIntensity = 0;

	}

	public void LightDown ()
	{
		// With remainLitup a lit plant never reverts.
		if (lit && remainLitup)
			return;

		lit = false;
		onLitDown.Invoke();

		foreach(SkinnedMeshRenderer mR in mRenderer){
			mR.material = normalMat;
		}
	}

	private void UpdateAnimationForLighting ()
	{
		// Level runs from 1.2 at no exposure to 2.5 at the threshold, e.g. half way gives 1.85; at
		// zero the plain base colour is used instead.
		float lightLevel = accumulatedIntensity / requiredIntensity * 1.3f + 1.2f;
		Color baseColor = emissionColor;
		Color _emissionColor = baseColor * lightLevel;

		if (accumulatedIntensity <= 0)
		{
			_emissionColor = baseColor;
		}

		foreach (SkinnedMeshRenderer mR in mRenderer)
		{
			mR.material.SetColor ("_EmissionColor", _emissionColor);
		}

	}

	private void UpdateAnimationForBurning ()
	{
		float lightLevel = accumulatedIntensity / requiredIntensity * 1.3f + 1.2f;
		Color baseColor = burningColor;
		Color _emissionColor = baseColor * lightLevel;

		if (accumulatedIntensity <= 0)
		{
			_emissionColor = burningColor;
		}

		foreach (SkinnedMeshRenderer mR in mRenderer)
		{
			mR.material.SetColor ("_EmissionColor", _emissionColor);
		}

	}
}
