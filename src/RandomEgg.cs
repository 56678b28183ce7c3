using UnityEngine;

/// <summary>
/// A coin or an egg of single play, placed by RandomEggSpawner.
/// </summary>
public class RandomEgg : MonoBehaviour
{
	public int _itemId;
	public bool _isUnder5km;
	public UIMeterTextout _meterText;
	public GameObject _anim;

	public GameObject _coinModel;
	public GameObject _eggModel;

	private float _la;
	private float _lo;
	private string _categoryCode;

	// The local origin is the player's position (RandomEggSpawner.createSpawn).
	public void SetPositionGPS(float la, float lo)
	{
		_la = la;
		_lo = lo;
		_isUnder5km = Vector3.Distance(Vector3.zero, GPSEncoder.GPSToUCS(la, lo)) <= 5000f;
	}

	public void ChangeModel(int itemId, string value)
	{
		_itemId = itemId;
		_categoryCode = value;

		GameObject model = Instantiate(value == "000" ? _coinModel : _eggModel, transform.position, Quaternion.identity, transform);
		model.name = itemId.ToString();

		RandomEggSpawner.GetInstance().initEggCount++;
	}

	// 50m 안에서 터치하면 획득
	void OnMouseDown()
	{
		if (_meterText.getEffDistance() > 50f)
		{
			return;
		}

		if (_categoryCode == "000")
		{
			RandomEggSpawner.GetInstance().CheckSingleCoin(int.Parse(name), _itemId);
			return;
		}

		// 알은 쿠폰을 준다
		PlayerData.GetInstance().AddCouponToInventory(_itemId, int.Parse(_categoryCode), string.Empty);
	}
}
