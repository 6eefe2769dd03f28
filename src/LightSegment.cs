using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Encapsulates all logic related to light casting
/// </summary>
public class LightSegment : MonoBehaviour
{

    public float startIntensity = 1;
    public float attenuation = 0.001f;
    public readonly float maxDistance = 10000;
    public LayerMask lighthitLayer;
    public Color lightColor;

    /// <summary>
    /// Child segments are reflections spawned by whatever this segment hits; DestroyAll tears them
    /// down recursively.
    /// </summary>
    public List<LightSegment> children;

    private Vector3 startPointField;
    private Vector3 endPointField;
    public Vector3 directionField;
    private LineRenderer lineRenderer;
    private LightInteractive currentInteractedObject;

    public GameObject fromObject;

    /// <summary>
    /// World position
    /// </summary>
    public Vector3 startPoint
    {
        get { return startPointField; }
        set {
            startPointField = value;
            transform.position = startPointField;
            
        }
    }
    public Vector3 endPoint
    {
        get { return endPointField; }
        set
        {
            endPointField = value;
        }
    }

    /// <summary>
    /// World direction
    /// </summary>
    public Vector3 direction
    {
        get { return directionField; }
        set {
            directionField = value;
            // Rotates the transform so its forward axis matches the new direction, relative to its
            // current rotation.
            Quaternion rot = Quaternion.FromToRotation(transform.TransformDirection(Vector3.forward), directionField);
            transform.rotation = transform.rotation * rot;
        }
    }

    public float maxDistanceFromStart
    {
        get
        {
            // The distance at which the linear falloff reaches zero, capped at maxDistance. E.g. 1
            // / 0.001 = 1000.
            float r = startIntensity / attenuation;
            if (r > maxDistance) return maxDistance;
            else
                return r;

        }
    }

    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.sortingOrder = 20;
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        RenderLight();
    }

    /// <summary>
    /// This function renders the LineRenderer from the start point to the end point,
    /// fading its alpha with the light intensity.
    /// </summary>
    public virtual void RenderLight()
    {
        lineRenderer.SetVertexCount(2);
        lineRenderer.SetPosition(0, startPoint);
        lineRenderer.SetPosition(1, endPoint);
        Color startC = lightColor;
        Color endC = lightColor;
        startC.a = GetIntensityAt(0);
        endC.a = GetIntensityAt(1);
        lineRenderer.SetColors(startC, endC);
    }

    /// <summary>
    /// This function recursively updates all light segment.
    /// </summary>
    public void UpdateLightAndChildren()
    {
        // The start is nudged 0.001 forward so the ray does not hit the surface it leaves from.
        RaycastHit[] hits = Physics.RaycastAll(startPoint+direction*0.001f, direction, maxDistanceFromStart, lighthitLayer);
        RaycastHit hit = new RaycastHit();
        bool gotHit = false;
        float minDis = maxDistance;
        // RaycastAll has no set order, so the nearest hit is chosen by hand, skipping fromObject.
        for (int i = hits.Length - 1; i >= 0; i-- )
        {

            if (hits[i].collider.gameObject != fromObject && hits[i].distance < minDis)   // To prevent light self hit on miscalculation
            {
                hit = hits[i];
                gotHit = true;
                minDis = hits[i].distance;
            }
        }

        // With nothing hit, the beam runs to its full range and the last object gets an exit.
        if (hits.Length == 0 || !gotHit)
        {
            if (currentInteractedObject != null)
            {
                currentInteractedObject.OnLightExit(this);
                currentInteractedObject = null;
            }
   
            endPoint = startPoint + maxDistanceFromStart * direction;
        }
        else
        {
            LightInteractive hitObject = hit.collider.gameObject.GetComponent<LightInteractive>();

            // Hit wall
            if (hitObject == null)
            {
                if (currentInteractedObject != null)
                {
                    currentInteractedObject.OnLightExit(this);
                    currentInteractedObject = null;
                }

                endPoint = hit.point;
            }
            // Hit another light interactive obj
            else
            {
                // Light still hits the same light interactive obj as before
                if (hitObject == currentInteractedObject)
                {
                    endPoint = hit.point;
                    currentInteractedObject.OnLightStay(this, hit);
                }
                else
                {
                    // Not none and not the same as hitObject
                    if (currentInteractedObject != null)
                    {
                        // Exit goes to the old target before the new one gets Enter, so spawned
                        // children are cleared first.
                        currentInteractedObject.OnLightExit(this);
                    }

                    endPoint = hit.point;
                    currentInteractedObject = hitObject;
                    currentInteractedObject.OnLightEnter(this, hit);
                    
                }
            }

            // Children only update when something was hit; on a miss they keep their last state.
            foreach (LightSegment ls in children)
            {
                ls.UpdateLightAndChildren();
            }
        }
    }

    /// <summary>
    /// Returns result linear attenuation light intensity for parameter is the point from the start point at 0 to end point as 1
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public float GetIntensityAt(float t)
    {
        // Linear falloff by length. E.g. start 1, attenuation 0.001, length 300 gives 0.7 at t =
        // 1; it can go negative.
        return startIntensity - (endPoint - startPoint).magnitude * attenuation * t;
    }

    /// <summary>
    /// Children are always destroyed. OnLightExit and self destruction only happen when selfDestroy
    /// is true.
    /// </summary>
    public void DestroyAll(bool selfDestroy = true)
    {
        foreach(LightSegment ls in children)
        {
            ls.DestroyAll(true);
        }
        children.Clear();

        if (selfDestroy)
        {
            if(currentInteractedObject)
            {
                currentInteractedObject.OnLightExit(this);
            }
            Destroy(this.gameObject);
        }
    }

}
