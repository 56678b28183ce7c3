using System.Text;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

public class UIRanking : MonoBehaviour
{
	public Text _list;

	public void Open()
	{
		gameObject.SetActive(true);
		_list.text = string.Empty;

		PlayerData.GetInstance().UpdateScoreListFromDB();
	}

	void Update()
	{
		if (!PlayerData.GetInstance().IsUpdateScoreList())
		{
			return;
		}

		// "순위. 이름 점수"
		StringBuilder text = new StringBuilder();
		foreach (PlayerLeaderboardEntry entry in PlayerData.GetInstance().GetScoreList())
		{
			text.AppendLine((entry.Position + 1) + ". " + entry.DisplayName + " " + entry.StatValue);
		}
		_list.text = text.ToString();
	}

	public void OnBClose()
	{
		AudioPlayer.GetInstance().effect_03.play();
		gameObject.SetActive(false);
	}
}
