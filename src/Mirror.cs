/*
 * Reflects light. When a segment first hits, OnLightEnter spawns a child segment at the hit point,
 * pointing along the reflected direction and starting at the incoming segment's end intensity.
 * While the light stays, OnLightStay burns the mirror through the base class and re-aims the first
 * child.
 */
using UnityEngine;

public class Mirror : LightInteractive
{
    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public override void OnLightEnter(LightSegment lightSegment, RaycastHit hit)
    {
        GameObject lightObj = GameObject.Instantiate(lightSegmentPref);
        LightSegment newLS = lightObj.GetComponent<LightSegment>();
        
        // Listing the new segment in children lets the parent's update and DestroyAll reach it.
        lightSegment.children.Add(newLS);
        lightObj.transform.SetParent(lightSegment.transform, true);
        
        // Set start to hit point, as later light will update this
        newLS.startPoint = hit.point;

        newLS.direction = Vector3.Reflect(lightSegment.direction, hit.normal);
        // The reflected segment skips hits on this mirror's own object.
        newLS.fromObject = this.gameObject;
        newLS.startIntensity = lightSegment.GetIntensityAt(1);
        newLS.attenuation = lightSegment.attenuation;

        AkSoundEngine.PostEvent("Laser_Hit_Mirror", this.gameObject);
    }

    public override void OnLightStay(LightSegment lightSegment, RaycastHit hit)
    {
        base.OnLightStay(lightSegment, hit);

        // If there is no child to re-aim, only the burn from the base class applies.
        if (lightSegment.children.Count <= 0)
        {
            return;
        }

        lightSegment.children[0].startPoint = hit.point;
        lightSegment.children[0].direction = Vector3.Reflect(lightSegment.direction, hit.normal);
        lightSegment.children[0].startIntensity = lightSegment.GetIntensityAt(1);

    }
}
