// Stand-in for the ad services: banners, interstitials and reward videos are written to the
// console instead of shown.
using System.Collections;
using UnityEngine;

public class AdsHandler : MonoBehaviour {
    public static AdsHandler Instance;

    void Awake () {
        Instance = this;
    }

    public void ShowBanner () {
        Debug.Log ("Ad: banner shown");
    }

    public void HideBanner () {
        Debug.Log ("Ad: banner hidden");
    }

    public void LoadAd () {
        Debug.Log ("Ad: interstitial shown");
    }
}

public class vg_interstitial : MonoBehaviour {
    public IEnumerator loadbanner (int slot) {
        Debug.Log ("Ad: banner " + slot + " loaded");
        yield break;
    }
}

/// <summary>
/// The reward video ends at once as watched and grants what "RewardVideoReward" names: 1 the
/// selected skin, 2 the selected car.
/// </summary>
public class VideoAdHandler : MonoBehaviour {
    public static VideoAdHandler instance;

    void Awake () {
        instance = this;
    }

    public void ShowAdvertisement () {
        int reward = PlayerPrefs.GetInt ("RewardVideoReward");
        Debug.Log ("Ad: reward video watched, reward " + reward);
        GameManager gm = GameManager.Instance;
        if (reward == 1) {
            PlayerPrefs.SetInt ("Skin_" + gm.SelectedMaterial + "_Unlocked", 1);
            gm.SelectOrUnlockSkin (gm.SelectedMaterial);
        }
        else if (reward == 2) {
            PlayerPrefs.SetInt ("Vehicle" + gm.SelectedVehicleNum + "_Unlocked", 1);
            gm.SwitchVehicle (0);
        }
    }
}
