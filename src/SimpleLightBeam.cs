/*
 * At Start, fills a rectangle with LightSource instances made from a prefab. gridNumWidth columns
 * run along local z and gridNumHeight rows along local y, spanning dimension. Each one gets the
 * same intensity, attenuation and colour, and they are stored column by column.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleLightBeam : MonoBehaviour
{
	public GameObject lightSourcePref;

	public Vector2 dimension = Vector2.zero;
	public int gridNumWidth = 1;
	public int gridNumHeight = 1;
	public float startIntensity = 1.0f;
	public float attenuation = 1e-3f;
	public Color lightColor;

	List<List<LightSource>> lightSources;

	// Use this for initialization
	void Start ()
	{
		InitializeLightSource();
	}

	private void InitializeLightSource ()
	{
		lightSources = new List<List<LightSource>> ();

		float width;
		// Spacing between columns, e.g. 4 units over 5 columns gives 1; a single column gets 0 and
		// sits at the centre.
		if (gridNumWidth > 1)
			width = dimension.x / (gridNumWidth - 1);
		else
			width = 0;

		float height;
		if(gridNumHeight > 1)
			height = dimension.y / (gridNumHeight - 1);
		else
			height = 0;

		for (int i = 0; i < gridNumWidth; i++)
		{
			var columnSource = new List<LightSource> ();

			for (int j = 0; j < gridNumHeight; j++)
			{
				Vector3 pos = Vector3.zero;
				// Rows are centred, running from -dimension.y/2 to +dimension.y/2 when there are two
				// or more; e.g. 3 rows over 2 units sit at -1, 0 and 1, a single row at 0.
				pos.y = pos.y - height * (gridNumHeight - 1) / 2 + height * j;
				pos.z = pos.z - width * (gridNumWidth - 1) / 2 + width * i;


				// The position given here becomes a local offset once SetParent runs with
				// worldPositionStays false, so the grid follows this object's position and
				// rotation.
				var sourceGO = Instantiate (lightSourcePref, pos, Quaternion.identity);
				var source = sourceGO.GetComponent<LightSource> ();


				source.startIntensity = startIntensity;
				source.attenuation = attenuation;
				source.lightColor = lightColor;
				columnSource.Add (source);
				sourceGO.transform.SetParent (this.transform, false);
			}

			lightSources.Add (columnSource);
		}



	}
}
