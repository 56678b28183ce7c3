/*
 * Shows the player's coins and coupons. Open shows the panel and asks PlayerData to refresh.
 * Update rebuilds the list when PlayerData's flag turns true: it destroys the old blocks and
 * copies the template once per coupon, animating those marked "N".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInventory : MonoBehaviour
{
	public GameObject _blockPrefab;
	public Transform _content;
	public Text _coin;

	private List<UICouponBlock> _blocks = new List<UICouponBlock>();
	private bool _isListed;

	public void Open()
	{
		gameObject.SetActive(true);
		// Reset so that a flag still true from an earlier fetch causes a redraw on the next frame.
		_isListed = false;

		PlayerData.GetInstance().UpdateInventory();
	}

	void Update()
	{
		// 인벤토리를 새로 받을 때마다 다시 그림
		bool isUpdated = PlayerData.GetInstance().IsUpdateInventory();
		if (isUpdated && !_isListed)
		{
			ShowInventory();
		}
		// _isListed follows the flag, so flag values true, true draw once, and true, false, true
		// draw twice.
		_isListed = isUpdated;
	}

	private void ShowInventory()
	{
		foreach (UICouponBlock block in _blocks)
		{
			Destroy(block.gameObject);
		}
		_blocks.Clear();

		PlayerData.stInventory inven = PlayerData.GetInstance().GetInventory();
		_coin.text = inven.coin.ToString();

		for (int i = 0; i < inven.coupon.Count; i++)
		{
			GameObject obj = Instantiate(_blockPrefab, Vector3.zero, Quaternion.identity, _content);
			obj.name = "Coupon" + i;

			UICouponBlock block = obj.GetComponent<UICouponBlock>();
			block.SetCoupon(i, inven.coupon[i]);
			// 아직 보내지 않은 쿠폰
			if (inven.coupon[i].used_yn == "N")
			{
				block.RunNewAnimation();
			}
			_blocks.Add(block);
		}
	}

	public void OnBClose()
	{
		AudioPlayer.GetInstance().effect_03.play();
		gameObject.SetActive(false);
	}
}
