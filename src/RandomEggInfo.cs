using UnityEngine;

/// <summary>
/// One single-play item of RandomEggSpawner: the server's data, its object and its two map markers.
/// </summary>
public class RandomEggInfo
{
	public int itemId;
	public string value;	// category code
	public float la;
	public float lo;
	public GameObject boxObj;
	public OnlineMapsMarker marker;
	public OnlineMapsMarker marker_2;
}
