/*
 * Bends LightSegments hitting this surface by Snell's law. On enter it computes the refracted
 * direction and, if there is one, spawns a child segment at the hit point under the incoming
 * segment. On stay it updates the first child each frame, or destroys children when refraction
 * fails. On exit it destroys them. CheckInLightFace returns true, so the ratio used is always
 * relativeRefractiveIndex.
 */
using UnityEngine;

public class SimpleRefractionSurface : LightInteractive
{
	public float relativeRefractiveIndex = 1.2f;

	/// <summary>
	/// Empty overrides replace the base Start and Update behaviour.
	/// </summary>
	public override void Start ()
	{
	}
	
	public override void Update ()
	{
	}

	public override void OnLightEnter (LightSegment lightSegment, RaycastHit hit)
	{
		float refractiveRatio;
		if (CheckInLightFace(lightSegment, hit))
		{
			refractiveRatio = relativeRefractiveIndex;
		}
		else
		{
			refractiveRatio = 1/relativeRefractiveIndex;
		}

		
		// n1 is 1 and n2 the ratio, so inside RefractionDirection the ratio is 1 over
		// relativeRefractiveIndex; total internal reflection then needs an index below 1.
		Vector3 refractDir = RefractionDirection (1, refractiveRatio, lightSegment.direction, hit.normal);

		if (refractDir!=Vector3.zero)
		{
			GameObject child = Instantiate (lightSegmentPref);
			LightSegment childSeg = child.GetComponent<LightSegment> ();

			lightSegment.children.Add (childSeg);

			child.transform.SetParent (lightSegment.transform, true);

			childSeg.startPoint = hit.point;
			childSeg.direction = refractDir;
			childSeg.fromObject = this.gameObject;
			childSeg.startIntensity = lightSegment.GetIntensityAt (1.0f);
			childSeg.attenuation = lightSegment.attenuation;
		}
	}

	public override void OnLightStay (LightSegment lightSegment, RaycastHit hit)
	{
		float refractiveRatio;
		if (CheckInLightFace(lightSegment, hit))
		{
			refractiveRatio = relativeRefractiveIndex;
		}
		else
		{
			refractiveRatio = 1/relativeRefractiveIndex;
		}

		Vector3 refractDir = RefractionDirection (1, refractiveRatio, lightSegment.direction, hit.normal);

		if (refractDir!=Vector3.zero)
		{
			// A beam that entered past the critical angle has no child yet: refract as on enter.
			if (lightSegment.children.Count == 0)
				OnLightEnter (lightSegment, hit);
			// Only the first child is moved; the child carries on along the new direction each
			// frame.
			LightSegment childSeg = lightSegment.children [0];

			childSeg.startPoint = hit.point;
			childSeg.direction = refractDir;
			childSeg.startIntensity = lightSegment.GetIntensityAt (1.0f);
		}
		else
			lightSegment.DestroyAll (false);
	}

	public override void OnLightExit (LightSegment lightSegment)
	{
		lightSegment.DestroyAll (false);
	}

	bool CheckInLightFace (LightSegment lightSegment, RaycastHit hit)
	{
		return true;
	}

	public static Vector3 RefractionDirection(float n1, float n2, Vector3 I, Vector3 N)
	{
		float ratio = n1 / n2;
		float dotIN = -Vector3.Dot (I, N);

		float a = 1 - ratio * ratio * ( 1 - dotIN * dotIN );

		if (a < 0)
			return Vector3.zero;
		else
			return ratio*I+(ratio*dotIN - Mathf.Sqrt (a))*N;
	}
}
