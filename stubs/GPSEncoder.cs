// Stand-in for GPSEncoder, a small GPS-to-world converter: does the real work by the equirectangular
// approximation around a local origin (x metres east, y 0, z metres north).
using System;
using UnityEngine;

public static class GPSEncoder
{
	const double MetresPerDegree = 111320;
	static double _lat, _lon;

	// latLon.x is the latitude, latLon.y the longitude.
	public static void SetLocalOrigin(Vector2 latLon) { _lat = latLon.x; _lon = latLon.y; }

	public static Vector3 GPSToUCS(float lat, float lon)
	{
		double east = (lon - _lon) * MetresPerDegree * Math.Cos(_lat * Math.PI / 180), north = (lat - _lat) * MetresPerDegree;
		return new Vector3((float)east, 0f, (float)north);
	}
}
