/*
 * Fetches single-play egg spots from the server, places a 3D box and two map markers for each, and
 * refreshes their distance labels on a timer. GetSpawnData starts RequestSingleItemList, which
 * fills _randomEggList and calls createSpawn; createSpawn builds the objects and starts the
 * updater through coroutineUpdater. The updater waits for initEggCount, hides the loading screens,
 * then refreshes distances every 5 seconds and periodically rebuilds everything through
 * ResetSpawn. CheckSingleCoin asks the server whether a pickup counts before crediting it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RandomEggSpawner : MonoBehaviour {

	/// <summary>
	/// Set by Awake, so the most recently awakened instance wins; GetInstance returns null before
	/// any Awake has run.
	/// </summary>
	private static RandomEggSpawner _singleton;
	public GameObject _boxObject;

	public Texture2D _itemMarker;
	public Texture2D _blinkMarker;

	private GameObject _boxParent;

	[HideInInspector] 
	public List<RandomEggInfo> _randomEggList = new List<RandomEggInfo>();

	public GameObject effect_screen;
	public GameObject effect;

	public static RandomEggSpawner GetInstance()
	{
		return _singleton;
	}
	
	void Awake()
	{
		_singleton = this;
	}

	/// <summary>
	/// Tracks the running updater so coroutineUpdater can stop it before starting a new one,
	/// keeping a single refresh loop alive.
	/// </summary>
	private Coroutine updater_Coroutine = null;

	/// <summary>
	/// Counts updater passes; at 5 seconds per pass, going past 200 means about 1005 seconds before
	/// a full reload.
	/// </summary>
	private int checkCount = 0;
	/// <summary>
	/// Removes both map markers and the box object of every entry, then empties the list; with
	/// isReload true it fetches and rebuilds the spots from the server.
	/// </summary>
	public void ResetSpawn(bool isReload) {
		Debug.Log("=========================== ResetSpawn ===================== : ");
		foreach(RandomEggInfo itemData in _randomEggList) {
			Debug.Log("------------- RemoveMarker -----------");
			OnlineMaps.instance.RemoveMarker(itemData.marker, true);
			if(itemData.marker_2!=null) {
				OnlineMaps.instance.RemoveMarker(itemData.marker_2, true);
			}
			Destroy(itemData.boxObj);
		}
		_randomEggList.Clear();
		
			if(isReload) {
				SpawnAll();
			}
	}
	// Use this for initialization
	void Start () {
		if(_boxParent==null) {
			_boxParent = new GameObject("Box_List");
		}
	}

	public void coroutineUpdater() {
			if(updater_Coroutine!=null) {
				StopCoroutine(updater_Coroutine);
				updater_Coroutine = null;
				updater_Coroutine = StartCoroutine(updater());
			} else
				updater_Coroutine = StartCoroutine(updater());
	}

	private IEnumerator updater()
	{
		// Polls every 2 seconds until initEggCount is at least 1; only then does music start,
		// isInitEgg become true and the loading screens hide.
		while(initEggCount<1) {
			yield return new WaitForSeconds (2f);
		}

		AudioPlayer.GetInstance().gamePlaying= true;
		AudioPlayer.GetInstance().playBgm(0);
		isInitEgg = true;
		m_background.SetActive(false);
		m_loading.SetActive(false);
		yield return new WaitForSeconds (1f);
		
			while(_randomEggList!=null && _randomEggList.Count > 0) {
				// ResetSpawn clears the list and requests fresh data, so this loop ends; when the
				// reply arrives createSpawn starts a new updater.
				if(checkCount > 200) {
					checkCount = 0;
					ResetSpawn(true);
					Debug.Log("!!!!!!!!!!!!!!!!! --------------- updater reset!!!!!!!!!!!!!!!!");
				} else {
					DisplayEggDistance();
					checkCount++;
					Debug.Log("!!!!!!!!!!!!!!!!! --------------- updater DisplayEggDistance!! --------------- "+initEggCount);
				}
			
			yield return new WaitForSeconds (5f);
			}
	}

	/// <summary>
	/// Runs once per updater pass. Eggs flagged under 5 km with a meter text get their label,
	/// animation, model scale and blink marker refreshed; any other egg loses its box object while
	/// its entry and markers stay.
	/// </summary>
	public void DisplayEggDistance() {
		foreach(RandomEggInfo itemData in _randomEggList) {
				string distanceStr = string.Empty;
			float distanceFloat = 0f;
			if(itemData!=null && itemData.boxObj!=null) {
				
				if(itemData.boxObj.GetComponent<RandomEgg>()._isUnder5km && itemData.boxObj.GetComponent<RandomEgg>()._meterText!=null) {
						if(itemData.boxObj.GetComponent<RandomEgg>()._meterText!=null) {
						distanceFloat = itemData.boxObj.GetComponent<RandomEgg>()._meterText.getEffDistance();
							// A distance of 0 or over 5000 m leaves the label empty. Beyond 2000 m
							// the animation object is hidden, and shown again once nearer.
							if(distanceFloat>0f && distanceFloat <= 5000.0f) {
								distanceStr =  GetMeterString(distanceFloat);
							if(itemData.boxObj!=null)
									itemData.boxObj.GetComponent<RandomEgg>()._anim.gameObject.SetActive(distanceFloat <= 2000.0f);
							}
						Debug.Log("333-------------------"+itemData.boxObj.GetComponent<RandomEgg>()._itemId+","+itemData.boxObj.GetComponent<RandomEgg>()._isUnder5km+","+distanceFloat);

						// The child named after the item id is shown at scale 40 within 50 m and
						// shrunk to zero otherwise; a distance of 0 also counts as within 50 m.
						if(distanceFloat <= 50.0f) {
								if(itemData.boxObj.transform.Find(itemData.boxObj.GetComponent<RandomEgg>()._itemId+string.Empty).gameObject!=null)
									itemData.boxObj.transform.Find(itemData.boxObj.GetComponent<RandomEgg>()._itemId+string.Empty).gameObject.transform.localScale = new Vector3(40f, 40f, 40f);
						} else {
								if(itemData.boxObj.transform.Find(itemData.boxObj.GetComponent<RandomEgg>()._itemId+string.Empty).gameObject!=null)
									itemData.boxObj.transform.Find(itemData.boxObj.GetComponent<RandomEgg>()._itemId+string.Empty).gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
							}
						}

					// The blink marker is replaced each pass so its label shows the new distance
					// string, empty when out of range; its rotation is then flipped between 0 and
					// 0.001.
					if(itemData.marker_2!=null) {
						OnlineMaps.instance.RemoveMarker(itemData.marker_2, true);
						itemData.marker_2 = OnlineMaps.instance.AddMarker(itemData.lo, itemData.la, _blinkMarker, distanceStr);
						if(itemData.marker_2.rotation==0f)
							itemData.marker_2.rotation = 0.001f;
						else
							itemData.marker_2.rotation = 0f;
					}
				} else if(itemData.boxObj!=null) {
					Destroy(itemData.boxObj);
				}
			}	
		}
	}

	/// <summary>
	/// Under 1000 m it rounds to whole metres, otherwise it converts to km with two decimals: 456.7
	/// gives "457m", and 1234.5 becomes 1.2345 and then "1.23km".
	/// </summary>
	public string GetMeterString(float distance) {
		string suffix = (distance<1000.0f) ? "m":"km";
		if(distance>=1000.0f) {
			distance = distance/1000.0f;
			distance = (float)System.Math.Round(distance, 2);
		} else {
			distance = Mathf.RoundToInt(distance);
		}
		return distance+suffix;
	}

	public void SpawnAll()
	{
		GetInstance().GetSpawnData();
	}

	public void createSpawn()
	{
		Debug.Log("=========================== creaet box ===================== : ");
		
		float lati = UserPlayer.GetInstance()._latitude;
		float longi = UserPlayer.GetInstance()._longitude;
		
		// Makes the player's current position the local origin, so GPSToUCS below yields world
		// positions relative to the player.
		GPSEncoder.SetLocalOrigin(new Vector2(lati, longi));
		
		// Destroy is deferred to the end of the frame, so the children stay in place and indexing
		// by childCount visits each one.
		for(int i = 0; i < _boxParent.transform.childCount; i++) {
			Destroy(_boxParent.transform.GetChild(i).gameObject);
		}
		
		int count = 0;
		foreach(RandomEggInfo itemData in _randomEggList) {
			
			Vector3 position = GPSEncoder.GPSToUCS(itemData.la, itemData.lo);
			position.y = 20f;
			
			itemData.boxObj = Instantiate(_boxObject, position, Quaternion.identity, _boxParent.transform);
			
			itemData.boxObj.name = count.ToString();
			
			RandomEgg egg = itemData.boxObj.GetComponent<RandomEgg>();
			
			egg.SetPositionGPS(itemData.la, itemData.lo);	
			
			egg.ChangeModel(itemData.itemId, itemData.value);
			
			itemData.marker = OnlineMaps.instance.AddMarker(itemData.lo, itemData.la, _itemMarker, string.Empty);
			itemData.marker_2 = OnlineMaps.instance.AddMarker(itemData.lo, itemData.la, _blinkMarker, string.Empty);
			
			count++;
		}
		coroutineUpdater();
	}

	public void GetSpawnData()
	{	
		Debug.Log("====================== GetSpawnData ===================");
		m_background.SetActive(true);
		m_loading.SetActive(true);
			StartCoroutine(RequestSingleItemList());
	}

	
	private IEnumerator RequestSingleItemList() {
		// Clears the list before the reply arrives. If the request fails or brings no lists, it is
		// made again 5 seconds later, while the loading screens shown by GetSpawnData stay up.
		_randomEggList.Clear();
		
		string userId = PlayerPrefs.GetString("UserId", string.Empty);
		
		var form = new WWWForm();
		form.AddField("userId", userId);
		
		string url = string.Format (RunGameData.Instance.urlPrefix, "json_item_single_list");
		var www = new WWW (url, form);
		yield return www;
		
		Debug.Log("json_single_list www.text : "+www.text);
		
		Debug.Log("www.error : "+www.error);
		
		if (www.isDone && www.error == null) {
			RunGameData.Instance.ConvertDataSingleList(www.text);
			// A non-null but empty lists array still reaches createSpawn, which then places
			// nothing and starts an updater that stops after the loading wait.
			if(RunGameData.Instance.singleListObj.lists!=null) {
			foreach(SingleList mList in RunGameData.Instance.singleListObj.lists) {
					string id = mList.list.id;
					string category_code = mList.list.category_code;
					string la = mList.list.latitude;
					string lo = mList.list.longitude;
					Debug.Log("id : "+id+","+la+","+lo);
					RandomEggInfo item = new RandomEggInfo();
					
					_randomEggList.Add(item);

					item.value = category_code;
					item.itemId = Int32.Parse(id);
					
					// The server sends dotted coordinates whatever the device's culture.
					item.la = float.Parse(la, CultureInfo.InvariantCulture);
					item.lo = float.Parse(lo, CultureInfo.InvariantCulture);
				}
				
				createSpawn();
				yield break;
			}
		}
		yield return new WaitForSeconds (5f);
		GetSpawnData();
	}

		public void CheckSingleCoin(int index, int itemId)
		{	
			StartCoroutine(checkSingleCoin(index, itemId));
		}
		
		/// <summary>
		/// Posts only the user id; itemId matters only when the reply is "Y".
		/// </summary>
		private IEnumerator checkSingleCoin(int index, int itemId) {
			string userId = PlayerPrefs.GetString("UserId", string.Empty);
			var form = new WWWForm();
			form.AddField("userId", userId);
			
			string url = string.Format (RunGameData.Instance.urlPrefix, "json_run_coin_check");
			
			var www = new WWW (url, form);
			yield return www;
			
			Debug.Log("json_run_coin_free www.text : "+www.text);
			Debug.Log("www.error : "+www.error);
			
			if (www.isDone && www.error == null) {
				
				RunGameData.Instance.ConvertResultFlag(www.text);
				string result_flag = RunGameData.Instance.resultFlag.result_flag;
				
				Debug.Log("checkSingleCoin : "+result_flag);
				// "N" does nothing, "O" reports the single-play limit stored under SingleLimit and
				// rebuilds all eggs, and "Y" credits the coin; other replies and network errors
				// are ignored.
				switch (result_flag) {
				case "N": 
					break;
				case "O": 
					UIMain.GetInstance().ShowMessageBox(string.Format(GameLanguage.main["game_getcoin_info"], PlayerPrefs.GetInt("SingleLimit",0)));
						ResetSpawn(true);
					break;
				case "Y":
					SinglePlayMarker.GetInstance().AddCoin(itemId);

					// 획득 이펙트 생성
					PickupEffect();
					break;
				}
			}
		}

	public GameObject m_background;
	public GameObject m_loading;

	/// <summary>
	/// The screen effect spawns 10 units ahead of the main camera, and the particle effect 1 unit
	/// above this spawner's own position.
	/// </summary>
	public void PickupEffect() {
			// 스크린 획득 이팩트 생성
			Vector3 effectPos = Camera.main.transform.position + Camera.main.transform.forward * 10.0f;
			Instantiate(effect_screen, effectPos, Quaternion.identity);

			// 파티클 획득 이펙트 생성
		Instantiate(effect, transform.position + new Vector3(0f, 1f, 0f), Quaternion.identity);
	}

	public int initEggCount = 0;
	public bool isInitEgg = false;
	
}
