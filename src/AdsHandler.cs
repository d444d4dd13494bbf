using UnityEngine;
using UnityEngine.Advertisements;

public class AdsHandler : MonoBehaviour
{
    public static AdsHandler instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowBannerAd()
    {
        Advertisement.Banner.Show("banner");
    }

    public void HideBannerAd()
    {
        Advertisement.Banner.Hide();
    }

    /// <summary>
    /// Shows an ad before the level opens. The level opens when the ad ends, whether it was
    /// watched, skipped or failed.
    /// </summary>
    public void ShowAdPlacement(int level)
    {
        Advertisement.Show("video", new ShowOptions { resultCallback = result => UserHandler.instance.ChangeLevel(level) });
    }
}
