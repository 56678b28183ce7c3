/*
 * Copies the device's latitude and longitude into public fields every frame once the location
 * service it starts is running, and recentres the map on them while UIGPS is in position-update
 * mode. GetInstance returns whichever instance ran Awake last.
 */
using UnityEngine;

/// <summary>
/// The player: follows the device's GPS position.
/// </summary>
public class UserPlayer : MonoBehaviour
{
	private static UserPlayer _singleton;

	public float _latitude;
	public float _longitude;

	public static UserPlayer GetInstance()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	void Start()
	{
		Input.location.Start();
	}

	void Update()
	{
		if (!IsRunningGPS())
		{
			return;
		}

		_latitude = Input.location.lastData.latitude;
		_longitude = Input.location.lastData.longitude;

		if (UIGPS.GetInstance().GetGPS_Mode() == eGPS_Mode.GPS_MODE_UPDATE_POSITION)
		{
			UpdateGPS_Position();
		}
	}

	// 지도 중심을 플레이어 위치로
	public void UpdateGPS_Position()
	{
		OnlineMaps.instance.SetPosition(_longitude, _latitude);
	}

	public bool IsRunningGPS()
	{
		return Input.location.status == LocationServiceStatus.Running;
	}
}
