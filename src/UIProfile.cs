/*
 * Opens a panel with the nickname and coin count stored in PlayerPrefs, which show as empty and 0
 * when unset; closing plays a sound and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfile : MonoBehaviour
{
	public Text _nickname;
	public Text _coin;

	public void Open()
	{
		gameObject.SetActive(true);

		_nickname.text = PlayerPrefs.GetString("NickNm", string.Empty);
		_coin.text = PlayerPrefs.GetInt("MoneyCoins", 0).ToString();
	}

	public void OnBClose()
	{
		AudioPlayer.GetInstance().effect_03.play();
		gameObject.SetActive(false);
	}
}
