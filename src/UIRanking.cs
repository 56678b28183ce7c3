/*
 * Open clears the panel and asks PlayerData for PlayFab leaderboard entries; Update writes them
 * once, on the first frame PlayerData reports them, and again only after another Open.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

public class UIRanking : MonoBehaviour
{
	public Text _list;

	private bool _isListed;

	public void Open()
	{
		gameObject.SetActive(true);
		_list.text = string.Empty;
		_isListed = false;

		PlayerData.GetInstance().UpdateScoreListFromDB();
	}

	void Update()
	{
		// 랭킹을 받으면 한 번 그림
		if (_isListed || !PlayerData.GetInstance().IsUpdateScoreList())
		{
			return;
		}
		_isListed = true;

		// "순위. 이름 점수"
		StringBuilder text = new StringBuilder();
		foreach (PlayerLeaderboardEntry entry in PlayerData.GetInstance().GetScoreList())
		{
			// Position is zero-based, so the top entry reads "1.".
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
