/*
 * Each frame, shows the glass item's usable button only when the player has at least 3 coins and
 * holds no egg, and the disabled one otherwise. The disabled handler picks its message by reason:
 * one text while an egg is held, another when it isn't.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateItemAbleGlass : MonoBehaviour
{
    public GameObject _able;
    public GameObject _disable;

    private void Update()
    {
        // With 5 coins but an egg held, the first test passes and the second fails, so the
        // disabled button shows.
        if (PlayerData.GetInstance().GetCoin() >= 3 && !GameManager.GetInstance().IsHaveEgg())
        {
            _able.GetComponent<Button>().interactable = true;
            _disable.GetComponent<Button>().interactable = false;
            _able.SetActive(true);
            _disable.SetActive(false);
        }
        else
        {
            _able.GetComponent<Button>().interactable = false;
            _disable.GetComponent<Button>().interactable = false;
            _able.SetActive(false);
            _disable.SetActive(true);
        }
    }

    public void OnBItemDisable()
    {
        // The egg message takes priority, so it appears even when coins are also short.
        if (GameManager.GetInstance().IsHaveEgg())
            UIMain.GetInstance().ShowMessageBox(GameLanguage.main["item_glass_info"]);
        else
            UIMain.GetInstance().ShowMessageBox(GameLanguage.main["item_glass_use_info"]);
    }
}
