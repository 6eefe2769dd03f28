using UnityEngine;

/// <summary>
/// Generates the first light segment and update it every frame
/// </summary>
public class LightSource : MonoBehaviour {

    public float startIntensity = 1;
    public float attenuation = 0.001f;
    public GameObject lightPref;
    public Color lightColor;

    LightSegment initLight;
    
    // Use this for initialization
    void Start ()
    {
        // The light segment is parented to this source, so it moves with it.
        GameObject lightObj = GameObject.Instantiate(lightPref, transform);
        initLight = lightObj.GetComponent<LightSegment>();
        initLight.startIntensity = startIntensity;
        initLight.attenuation = attenuation;
        initLight.lightColor = lightColor;
    }
	
	// Update is called once per frame
	void Update ()
    {
        initLight.startPoint = transform.position;
        // The beam is cast along the source's local +X axis.
        initLight.direction = this.transform.rotation * Vector3.right;
        initLight.startIntensity = startIntensity;
        initLight.attenuation = attenuation;
        initLight.lightColor = lightColor;
        // Intensity settings are copied every frame so inspector edits take effect live.
        initLight.UpdateLightAndChildren();
	}
}
