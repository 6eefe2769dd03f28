using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class detects light condition and activate/ deactive events according to that
/// Attach to anything you want to have a trigger in the light
/// Don't attach to a child - now incorporated the update light feature.
/// After switch trigger child - trigger will reset total intensity
/// </summary>
public class LightTrigger : LightInteractive
{

	/// <summary>
	/// Add new type here, write functionality in behavioral class
	/// </summary>
	public enum EventType { LightEnter, LightStay, LightExit, IntensityEnough, IntensityNotEnough, DisableTrigger }

	[System.Serializable]
	public class Entry
	{
		public EventType eventID = EventType.LightEnter;
		public UnityEngine.Events.UnityEvent eventToTrigger;
	}
    public Material litUpMat;
    public Material normalMat;

    [SerializeField]
	public List<Entry> events;

	[SerializeField]    // Used for displaythe variable in inspector -debug purpose
	private float totalIntensityField = 0;         // Intensities sum of all light hit this trigger
	private float totalIntensityTemp;
    public float totalIntensity
    {
        get { return totalIntensityField; }
    }

    public float totalIntensityRequestForTrigger = 0.1f;
    private float prevTotalIntensity;

    public override void Update()
	{
        base.Update();
	}

	/// <summary>
	/// Sums from Enter and Stay made during Update are applied here. Events fire only when the
	/// threshold is crossed, not on every frame.
	/// </summary>
	public void LateUpdate()
	{
		totalIntensityField = totalIntensityTemp;

		// Only reset total intensity after cal, not now, so that still can check intensity condition
		if ((totalIntensityField >= totalIntensityRequestForTrigger && prevTotalIntensity < totalIntensityRequestForTrigger)
            || (totalIntensityRequestForTrigger <= 0 && totalIntensityField > 0 && prevTotalIntensity <= 0))
		{
			Execute(EventType.IntensityEnough);
            foreach(MeshRenderer mr in mRenderer)
            {
                mr.material = litUpMat;
            }
		}
		else if ((totalIntensityField < totalIntensityRequestForTrigger && prevTotalIntensity >= totalIntensityRequestForTrigger)
            || (totalIntensityRequestForTrigger <= 0 && totalIntensityField <= 0 && prevTotalIntensity > 0))
		{
			Execute(EventType.IntensityNotEnough);
            foreach (MeshRenderer mr in mRenderer)
            {
                mr.material = normalMat;
            }
        }

		// Cleared for the next frame; the previous total is kept for edge detection.
		totalIntensityTemp = 0;
        prevTotalIntensity = totalIntensityField;
	}

	public override void OnLightEnter(LightSegment lightSegment, RaycastHit hit)
	{
		// Adds the beam's end intensity, so several beams add up toward the threshold.
		totalIntensityTemp += lightSegment.GetIntensityAt(1);
		if (totalIntensityTemp >= totalIntensityRequestForTrigger)
		{
			Execute(EventType.LightEnter);
		}
	}

	public override void OnLightStay(LightSegment lightSegment, RaycastHit hit)
    {
        totalIntensityTemp += lightSegment.GetIntensityAt(1);
        if (totalIntensityTemp >= totalIntensityRequestForTrigger)
		{
			Execute(EventType.LightStay);
		}
	}

	public override void OnLightExit(LightSegment lightSegment)
	{
		// Checks only the running sum so far this frame; no intensity is subtracted.
		if (totalIntensityTemp >= totalIntensityRequestForTrigger)
		{
			Execute(EventType.LightExit);
		}
	}

	public override void Reenable()
	{
	}

	/// <summary>
	/// Invokes every entry with a matching type, in list order; the same type may appear more than
	/// once.
	/// </summary>
	public void Execute(EventType type)
	{
		for (int i = 0; i < events.Count; i++)
		{
			if (events[i].eventID == type && events[i].eventToTrigger != null)
				events[i].eventToTrigger.Invoke();
		}
	}
}
