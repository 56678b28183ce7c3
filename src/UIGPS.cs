/*
 * Switches the map between following the player's GPS position and free browsing, and exposes the
 * current mode through a static instance set in Awake. Any user input on the map while following
 * switches back to the no-update mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGPS : MonoBehaviour {
	
	private static UIGPS _singleton;

	public static UIGPS GetInstance() {
		return _singleton;
	}


	public GameObject _bhere;
	public GameObject _bcompass;

	private eGPS_Mode _gps_mode;

	void Awake() {
		_singleton = this;
	}

	public eGPS_Mode GetGPS_Mode() {
		return _gps_mode;
	}


	/// <summary>
	/// The input flag is cleared after each check, so one touch is handled only once.
	/// </summary>
	void Update () {
		if( OnlineMapsGUITextureControl.instance._isUserInput == true) {

			if( _gps_mode == eGPS_Mode.GPS_MODE_UPDATE_POSITION) {
				OnBCompass();
			}

			OnlineMapsGUITextureControl.instance._isUserInput = false;
		}
	}

	public void OnBHere() {
		_gps_mode = eGPS_Mode.GPS_MODE_UPDATE_POSITION;

		_bhere.SetActive(false);
		_bcompass.SetActive(true);
		UserPlayer.GetInstance().UpdateGPS_Position();
	}
	
	public void OnBCompass() {
		_gps_mode = eGPS_Mode.GPS_MODE_NO_UPDATE_POSITION;
		_bhere.SetActive(true);
		_bcompass.SetActive(false);
	}
	
}
