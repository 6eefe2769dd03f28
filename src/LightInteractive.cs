using UnityEngine;

/// <summary>
/// Base class for all light interactable object.
/// Default: Can react with light in every way.
/// </summary>
public class LightInteractive : MonoBehaviour
{
    private float lightToReceivedBeforeBurnField;

    public float maxLightReceivedBeforeBurn = 5;
    public GameObject lightSegmentPref;
    public SpawnPoint respawnPoint;
    public Transform rootObjectTransform;

    public MeshRenderer[] mRenderer;

    public float lightToReceivedBeforeBurn
    {
        get { return lightToReceivedBeforeBurnField; }
        set { lightToReceivedBeforeBurnField = value; }
    }

    public virtual void Start ()
    {
        lightToReceivedBeforeBurn = maxLightReceivedBeforeBurn;
    }

    public virtual void Update()
    {
        // Exact zero is reachable because OnLightStay clamps at 0.
        if (lightToReceivedBeforeBurn == 0)
        {
            SelfDestroy();
        }

        // Tints blue and green by the remaining fraction, so the object turns toward red as it
        // burns; a max of 0 or less leaves the colour as it is.
        if (maxLightReceivedBeforeBurn > 0)
        {
            foreach (MeshRenderer mr in mRenderer)
            {
                Color c = mr.material.color;
                c.b = lightToReceivedBeforeBurn / maxLightReceivedBeforeBurn;
                c.g = lightToReceivedBeforeBurn / maxLightReceivedBeforeBurn;
                mr.material.color = c;
            }
        }
            

    }

    public virtual void OnLightEnter(LightSegment lightSegment, RaycastHit hit)
    {

    }

    public virtual void OnLightStay(LightSegment lightSegment, RaycastHit hit)
    {
        if (lightToReceivedBeforeBurn > 0)
        {
            // Drains by the beam's intensity at its end point per second.
            lightToReceivedBeforeBurn -= lightSegment.GetIntensityAt(1) * Time.deltaTime;

            if (lightToReceivedBeforeBurn < 0) lightToReceivedBeforeBurn = 0;
        }
    }

    public virtual void OnLightExit(LightSegment lightSegment)
    {
        lightSegment.DestroyAll(false);
    }

    public virtual void SelfDestroy()
    {
        // The large value keeps Update from destroying the object again during the 0.5 s delay;
        // moving it far off takes it out of beams first.
        lightToReceivedBeforeBurn = 10000000;
        rootObjectTransform.position = Vector3.one * 10000;
        respawnPoint.SpawnNew(this.gameObject);
        GameObject.Destroy(rootObjectTransform.gameObject, 0.5f);
    }

    public virtual void Reenable() { }
}
