// Stand-in for Online Maps (the map renderer): keeps the markers and the map position; draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class OnlineMapsMarker { public Vector2 position; public Texture2D texture; public string label; public float rotation; }

public class OnlineMaps : MonoBehaviour
{
	public static OnlineMaps instance;
	public List<OnlineMapsMarker> markers = new List<OnlineMapsMarker>();
	double _lng, _lat;

	void Awake() { instance = this; }

	public OnlineMapsMarker AddMarker(double lng, double lat, Texture2D texture, string label)
	{
		var m = new OnlineMapsMarker { position = new Vector2((float)lng, (float)lat), texture = texture, label = label };
		markers.Add(m);
		return m;
	}

	/// <summary>
	/// The disposeMarker flag is ignored here, and the marker is only dropped from the list; in
	/// Online Maps, passing true also disposes the removed marker.
	/// </summary>
	public void RemoveMarker(OnlineMapsMarker marker, bool disposeMarker) { markers.Remove(marker); }
	public void RemoveAllMarkers() { markers.Clear(); }
	public void SetPosition(double lng, double lat) { _lng = lng; _lat = lat; }
	public void GetPosition(out double lng, out double lat) { lng = _lng; lat = _lat; }
}

public class OnlineMapsGUITextureControl : MonoBehaviour
{
	public static OnlineMapsGUITextureControl instance;
	public bool _isUserInput;

	void Awake() { instance = this; }
	// The user dragging the map.
	public void OnMouseDrag() { _isUserInput = true; }
}
