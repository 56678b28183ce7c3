/*
 * Each frame, shows the cloak item's usable button when the player has at least 3 coins and the
 * disabled one otherwise; the disabled handler explains the item through the main message box.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateItemAbleCloak : MonoBehaviour
{ 
    public GameObject _able;
    public GameObject _disable;

    private void Update()
    {
        // With 3 coins the usable button shows; with 2 the disabled one does.
        if (PlayerData.GetInstance().GetCoin() >= 3)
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
        UIMain.GetInstance().ShowMessageBox(GameLanguage.main["item_cloak_info"]);
    }
}
