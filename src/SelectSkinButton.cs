/*
 * Skin-shop button. It reads a 1-based skin number from the digits in its object name and labels
 * itself Select or Unlock from the saved flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
public class SelectSkinButton : MonoBehaviour
{
    int Num;
    bool Unlocked;
    public Text SelectUnlockButtonText;
    void OnEnable()
    {

        string[] numbers = Regex.Split(transform.name, @"\D+");
        foreach (string value in numbers)
        {
            if (value != "")
                int.TryParse(value, out Num);
        }
        // The name number is 1-based, so button 1 checks Skin_0_Unlocked.
        if (PlayerPrefs.GetInt("Skin_" + (Num - 1) + "_Unlocked") == 1)
        {
            Unlocked = true;
            SelectUnlockButtonText.text = "Select";
        }
        else
        {
            Unlocked = false;
            SelectUnlockButtonText.text = "Unlock";
        }

    }

    public void SelectOrUnlockSkin()
    {

        GameManager.Instance.SelectOrUnlockSkin(Num - 1);
        // Returns to the in-game panel whether the skin was applied or a rewarded video was
        // requested.
        GameManager.Instance.ShowGameUI();

    }
}
