/*
 * Shows one inventory coupon as a list row and lets the player send a three-part number for it.
 * SetCoupon stores the row's index into the inventory coupon list and sets the status banner from
 * used_yn. OnSendToAdmin reads the coupon back by that index, so SetCoupon must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICouponBlock : MonoBehaviour {

	public Sprite _coffee;
	public Sprite _icecream;
	public Sprite _sweet;
	public Sprite _book;
	public Sprite _cloth;
	public Sprite _event;
	public GameObject _new_spr_ani;

	public Image _coupon_image;
	public Text _desc;

	public InputField _number_1;
	public InputField _number_2;
	public InputField _number_3;
	public Button _send;
	public GameObject msgBg;
	public Text message;

	private int _index;

	public void SetCoupon(int index, PlayerData.stCoupon coupon) {

		_index = index;

		_desc.text = GameLanguage.main["inventory_coupon_name"] + coupon.display_name + "\n" + GameLanguage.main["inventory_coupon_info"];

		msgBg.SetActive (false);
		message.gameObject.SetActive (false);
		// "U" shows the waiting text and "Y" shows the complete text; any other value leaves the
		// banner hidden.
		if( coupon.used_yn == "U" ) {
			msgBg.SetActive (true);
			message.gameObject.SetActive (true);
			message.text = GameLanguage.main ["inventory_coupon_wait"];
		}
		if( coupon.used_yn == "Y" ) {
			msgBg.SetActive (true);
			message.gameObject.SetActive (true);
			message.text = GameLanguage.main ["inventory_coupon_complete"];
		}
	}

	public void RunNewAnimation() {
		_new_spr_ani.SetActive(true);
		_new_spr_ani.GetComponent<UISpriteAnimation>().Run();
	}

	public void OnSendToAdmin() {
		// All three fields must be non-empty before anything is sent.
		if( _number_1.text.Length == 0 || _number_2.text.Length == 0 || _number_3.text.Length == 0 ) {
			return;
		}

		if( Application.internetReachability == NetworkReachability.NotReachable ) {
			Debug.Log("Error. Check internet connection!");
			return;
		}

		// This guards against the coupon list shrinking after SetCoupon stored the index.
		if( _index >= PlayerData.GetInstance().GetInventory().coupon.Count ) {
			return;
		}

		PlayerData.stCoupon coupon =
			PlayerData.GetInstance().GetInventory().coupon[ _index ];

		int id = coupon.id;
		// The parts are joined with hyphens; for example, "12", "34" and "56" become "12-34-56".
		string input_number = _number_1.text + "-" + _number_2.text + "-" + _number_3.text;

		PlayerData.GetInstance().UpdateCouponToInventory( id, input_number );

		msgBg.SetActive (true);
		message.gameObject.SetActive (true);
		message.text = GameLanguage.main ["inventory_coupon_wait"];

		AudioPlayer.GetInstance().effect_03.play();
	}

}
