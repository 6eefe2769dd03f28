/*
 * Spawns LightSource instances at this object's centre, one for each pair of yaw and roll steps,
 * horizontalNum times VerticalNum in all. This happens at Start, or once AddEnergy brings energy
 * to energyNeeded. The isOn flag makes the creation happen only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimplePointLight : MonoBehaviour
{

	public GameObject lightSourcePref;

	public int horizontalNum = 4;
	public int VerticalNum = 4;
	public bool enabledWhenStart = true;

	public float startIntensity = 1.0f;
	public float attenuation = 1e-3f;
	public Color lightColor;
	[SerializeField]
	int energy = 0;
	[SerializeField]
	int energyNeeded = 60;
	List<LightSource> lightSources;
	bool isOn = false;
	
	// Use this for initialization
	void Start ()
	{
		if (enabledWhenStart)
		{
			InitializeLightSource();

		}
	}

	public void InitializeLightSource ()
	{
		// Repeat calls, including each AddEnergy after the threshold, return here.
		if (isOn)
			return;

		lightSources = new List<LightSource>();

		// Integer division: 4 gives 90 degree steps, while 7 gives 51, so seven steps cover 357
		// degrees.
		var verticalAngle = 360/VerticalNum;
		var horizontalAngle = 360/horizontalNum;

		for (int i = 0; i < horizontalNum; i++)
		{
			

			for (int j = 0; j < VerticalNum; j++)
			{
				Vector3 position = Vector3.zero;
				// Yaw steps by j about y and roll steps by i about z; 4 by 4 makes 16 directions.
				Quaternion rotation = Quaternion.Euler (0, verticalAngle * j, horizontalAngle * i);

				GameObject sourceGO = Instantiate (lightSourcePref, position, rotation);
				// false keeps the zero position and rotation as local values under this object.
				sourceGO.transform.SetParent (this.transform, false);
				LightSource source = sourceGO.GetComponent<LightSource> ();

				lightSources.Add (source);
				source.startIntensity = startIntensity;
				source.attenuation = attenuation;
				source.lightColor = lightColor;
			}
		}

	
		isOn = true;
	}

	public void AddEnergy (int amount)
	{
		energy += amount;

		if (energy >= energyNeeded)
		{
			InitializeLightSource();
		}
	}
}
