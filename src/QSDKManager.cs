/*
 * Holds the ad startup sequence and a banner-loaded flag. Init clears the flag, then calls the
 * interstitial, banner and video loaders in that order. An exception in any loader skips the ones
 * after it and is only logged. The flag becomes true only through LoadBannerAdsSus.
 */
using UnityEngine;
using UnityEngine.UI;

public class QSDKManager:MonoSingleton<QSDKManager>
{
    public bool IsLoadBannerAds { get; private set; }

    /// <summary>
    /// 初始化SDK
    /// </summary>
    public void Init()
    {
        IsLoadBannerAds = false;
        try
        {
            LoadInterstialAds();
            LoadBannerAds();//加载banner广告
            LoadVideo();
        }
        catch
        {
            Debug.Log("不是安卓平台");
        }
    }

    public void LoadBannerAdsSus() {
        IsLoadBannerAds = true;
    }

    #region Admob广告

    /// <summary>
    /// 加载Banner广告
    /// </summary>
    private void LoadBannerAds()
    {
    }
   
    /// <summary>
    /// 插屏
    /// </summary>
    private void LoadInterstialAds()
    {
    }

    /// <summary>
    /// 视屏
    /// </summary>
    private void LoadVideo()
    {
    }

    public void StartPlayVideo() {
    }

    private void VideoPlayFinsh() {
    }

    private void VideoPlaFail() {
    }

    /// <summary>
    /// 开始播放admob
    /// </summary>
    /// <param name="_Type"></param>
    public void PlayAdmobAds(eAdsType _Type)
    {
    }
    #endregion
}
