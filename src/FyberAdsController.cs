/*
 * Keeps the latest ready ad for each of three formats (rewarded video, interstitial, offer wall)
 * in fields, filled by AdAvailable and cleared by AdNotAvailable or AdStarted through
 * FyberCallback events hooked in OnEnable. The Play and Show methods start a cached ad and store a
 * one-shot callback. OnAdFinished answers the reward video callback, and after a successful offer
 * wall it requests virtual currency, whose response feeds the coin callback. The availability
 * checks only test the cached fields, and the coroutines poll with requests until an ad is cached.
 */
#region

using System;
using System.Collections;
using FyberPlugin;
using UnityEngine;

#endregion

public partial class FyberAdsController
{
    /// <summary>
    /// Set to false on every request failure; no shown code reads it.
    /// </summary>
    private bool _cacheRewardVideoFail;
    /// <summary>
    /// One-shot callback stored by PlayRewardVideo, then called and cleared in OnAdFinished.
    /// </summary>
    private Action<AdsManager.AdsVideoEndError> _rewardCallBack;
    private Action<bool> _rewardOfferWallCallback;
    private Ad _rewardVideo;
    /// <summary>
    /// One-shot callback stored by ShowOfferWall; it receives the coin delta, or 0 on a currency
    /// error.
    /// </summary>
    private Action<int> _upCoinCallback;
    public bool AutoRequestAds = false;
    private Action<bool> interstitialCallBack;
    private Ad interstitialAd;
    private Ad _offerWallAd;

    /// <summary>
    /// Must remove exactly the handlers OnEnable adds, or a re-enable would subscribe them twice
    /// and each event would run its handler twice.
    /// </summary>
    public void OnDisable()
    {
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.NativeError -= OnNativeError;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
        FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
    }

    public void OnEnable()
    {
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.NativeError += OnNativeError;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;
        FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
    }

    public void Init(Action<bool> rewardVideoAvailableCallback, Action<bool> offerWallAvailableCallback)
    {
        string appId = string.Empty, securityToken = string.Empty;

        {
            appId = "YOUR_FYBER_APP_ID";
            securityToken = "YOUR_FYBER_SECURITY_TOKEN";
        }
    }

    // Once an ad is available, cache it.
    private void OnAdAvailable(Ad ad)
    {
        // A newer available ad of the same format replaces the cached one; other formats are
        // ignored.
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                _rewardVideo = ad;
                break;
            case AdFormat.INTERSTITIAL:
                interstitialAd = ad;
                break;
            case AdFormat.OFFER_WALL:
                _offerWallAd = ad;
                break;
            default:
                break;
        }
    }

    private void OnAdNotAvailable(AdFormat adFormat)
    {
        switch (adFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                _rewardVideo = null;
                break;
            case AdFormat.INTERSTITIAL:
                interstitialAd = null;
                break;
            case AdFormat.OFFER_WALL:
                _offerWallAd = null;
                break;
            default:
                break;
        }
    }

    // Handle request fails
    private void OnRequestFail(RequestError error)
    {
        // Runs for a failure of any format and leaves cached ads untouched.
        _cacheRewardVideoFail = false;
    }

    private void OnNativeError(string result)
    {
    }

    // This gets called when an ad is displayed
    private void OnAdStarted(Ad ad)
    {
        // Clearing at start keeps the availability checks false while the ad is on screen and
        // stops the same Ad from being started twice.
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                _rewardVideo = null;
                break;
            case AdFormat.INTERSTITIAL:
                interstitialAd = null;
                break;
            case AdFormat.OFFER_WALL:
                _offerWallAd = null;
                break;
            default:
                break;
        }
    }

    // This gets called when an ad is dismissed
    private void OnAdFinished(AdResult adResult)
    {
        // Other formats are handled only on success; a failed or aborted reward video still calls the
        // stored reward callback, with a user cancel.
        if (adResult.Status == AdStatus.OK || adResult.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            switch (adResult.AdFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    // The reward is granted only when the message is exactly "CLOSE_FINISHED"; a
                    // video closed early or failed pays nothing.
                    AdsManager.AdsVideoEndError result = adResult.Status == AdStatus.OK && "CLOSE_FINISHED" == adResult.Message ? AdsManager.AdsVideoEndError.None : AdsManager.AdsVideoEndError.UserCancel;

                    // With no stored callback the result is dropped and no new video is requested.
                    if (_rewardCallBack != null)
                    {
                        _rewardCallBack(result);
                        // Cleared so a later AdFinished without a new PlayRewardVideo call cannot
                        // invoke it again.
                        _rewardCallBack = null;
                        RequestVideo();
                    }

                    break;
                case AdFormat.OFFER_WALL:
                    // The coins arrive later through OnCurrencyResponse or
                    // OnCurrencyErrorResponse, not here.
                    RequestCurrency();
                    break;
                default:
                    break;
            }
        }
    }

    private void RequestCurrency()
    {
        VirtualCurrencyRequester.Create().Request();
    }

    // handle virtual currency responses
    public void OnCurrencyResponse(VirtualCurrencyResponse response)
    {
        // The id saved in PlayerPrefs stops a repeated response from paying twice: with "a"
        // stored, a response with "a" is skipped and the callback stays pending, while "b" is
        // saved and its DeltaOfCoins is paid.
        if (PlayerPrefs.GetString("OFFER_WALL_LAST_TRANSACTION_ID", string.Empty) != response.LatestTransactionId)
        {
            PlayerPrefs.SetString("OFFER_WALL_LAST_TRANSACTION_ID", response.LatestTransactionId);


            if (_upCoinCallback != null)
            {
                _upCoinCallback((int) response.DeltaOfCoins);
                _upCoinCallback = null;
            }
        }
    }

    public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
    {
        if (_upCoinCallback != null)
        {
            // A currency error still gives the caller one answer, with 0 coins.
            _upCoinCallback(0);
            _upCoinCallback = null;
        }
    }

    /// <summary>
    /// Passes through RequestInterstitial to RequestNextAd, so one request path serves every
    /// format.
    /// </summary>
    public void RequestVideo()
    {
        RequestInterstitial();
    }

    private void RequestInterstitial()
    {
        RequestNextAd();
    }

    // This copy is unused (AdsFyber does the requests), so its requests send nothing.
    private void RequestNextAd()
    {
    }

    private void RequestOfferWall()
    {
    }

    /// <summary>
    /// Returns false and stores nothing when no video is cached; the cached video is cleared later
    /// by OnAdStarted, not here.
    /// </summary>
    public bool PlayRewardVideo(Action<AdsManager.AdsVideoEndError> callback)
    {
        if (_rewardVideo != null)
        {
            _rewardCallBack = callback;

            _rewardVideo.Start();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike PlayRewardVideo, the cached offer wall is cleared here right after Start.
    /// </summary>
    public bool ShowOfferWall(Action<int> callback)
    {
        if (_offerWallAd != null)
        {
            _offerWallAd.Start();
            _upCoinCallback = callback;
            _offerWallAd = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Interstitials get no completion callback; OnAdFinished does nothing for this format.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (interstitialAd != null)
        {
            interstitialAd.Start();
            interstitialAd = null;
            return true;
        }

        return false;
    }

    public bool IsVideoAvaiable()
    {
        return _rewardVideo != null;
    }

    public bool IsOfferWallAvaiable()
    {
        return _offerWallAd != null;
    }

    public bool IsInterstitialAvaiable()
    {
        return interstitialAd != null;
    }

    /// <summary>
    /// Returns at once if a video is already cached; otherwise each 383-second wait is followed by
    /// a new request until one is cached.
    /// </summary>
    private IEnumerator CheckRewardVideoCache()
    {
        while (IsVideoAvaiable() == false)
        {
            yield return new WaitForSeconds(383f);
            RequestVideo();
        }
    }

    /// <summary>
    /// Same polling as CheckRewardVideoCache, but it waits 481 seconds and calls RequestOfferWall.
    /// </summary>
    private IEnumerator CheckOfferWallCache()
    {
        while (IsOfferWallAvaiable() == false)
        {
            yield return new WaitForSeconds(481f);
            RequestOfferWall();
        }
    }

    /// <summary>
    /// Polls every 0.7 seconds, until an interstitial is cached.
    /// </summary>
    private IEnumerator CheckInterstitialCache()
    {
        while (IsInterstitialAvaiable() == false)
        {
            yield return new WaitForSeconds(0.7f);
            RequestInterstitial();
        }
    }
}
