/*
 * Wraps the Fyber SDK to preload and show three ad formats: reward video, interstitial and offer
 * wall. Init starts the SDK and, when AutoRequestAds is set, launches polling coroutines on
 * AdsManager that keep requesting ads. The SDK's static callback events must be wired through
 * OnEnable or SubscribeCallbacks; the handlers cache each ready Ad and clear a single in-flight
 * flag that all formats share. The show methods start a cached ad and keep a one-shot callback.
 * OnAdFinished completes reward videos, while offer wall payouts arrive later through the currency
 * callbacks and are de-duplicated by a transaction ID kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using FyberPlugin;

// ReSharper disable once CheckNamespace
public class AdsFyber : Singleton<AdsFyber>
{
    /// <summary>
    /// Set when any request is sent and cleared by the available, not-available and request-fail
    /// answers, so at most one request of any format is outstanding.
    /// </summary>
    private bool _fyberRequestingAd;
    /// <summary>
    /// One-shot: set by PlayRewardVideo, then invoked and cleared in OnAdFinished so a later finish
    /// cannot report to an earlier caller.
    /// </summary>
    private Action<AdsManager.AdsVideoEndError> _rewardVideoCallback;
    /// <summary>
    /// Multicast: Init and InitSecondary each add with +=, so after both calls every availability
    /// change notifies each added delegate.
    /// </summary>
    private Action<bool> _rewardVideoAvailableCallback;
    /// <summary>
    /// Cached ready ads, null meaning none. Each is set by OnAdAvailable and cleared by
    /// OnAdNotAvailable, OnAdStarted or the matching show method.
    /// </summary>
    private Ad _interstitialVideoAd;
    private Ad _offerWallAd;

    /// <summary>
    /// Set by ShowOfferWall; receives the coin delta on currency success, or 5 on currency error,
    /// and is then cleared.
    /// </summary>
    private Action<int> _offerWallCallback;
    private Action<bool> _offerWallAvailableCallback;
    /// <summary>
    /// Besides marking a ready video, this also gates CanSendAdsRequest, so no reward video is
    /// requested while one is cached.
    /// </summary>
    private Ad _rewardVideoAd;
    /// <summary>
    /// Read only inside Init and InitSecondary, so it must be set before they run.
    /// </summary>
    public bool AutoRequestAds = true;

    public void Init(Action<bool> rewardVideoAvailableCallback, Action<bool> offerWallAvailableCallback)
    {
        var appId = string.Empty;
        var appToken = string.Empty;

        appId = "YOUR_FYBER_APP_ID";
        appToken = "YOUR_FYBER_SECURITY_TOKEN";
        
        if (appId == string.Empty)
            return;
           
        _rewardVideoAvailableCallback += rewardVideoAvailableCallback;
        _offerWallAvailableCallback += offerWallAvailableCallback;

        Fyber
            .With(appId)
            .WithSecurityToken(appToken)
            .Start();
        // A fresh SDK start has no request in flight; a flag left by an answer that never came
        // would block every later request.
        _fyberRequestingAd = false;

        if (AutoRequestAds)
        {
            // The loops run on AdsManager and never exit, so they are tied to that object's
            // lifetime rather than this one.
            SingletonMono<AdsManager>.I.StartCoroutine(RequestRewardVideoWorking());
            SingletonMono<AdsManager>.I.StartCoroutine(RequestInterstitialWorking());
            // The offer wall has no polling loop. Because both coroutines first wait 10 seconds,
            // this request normally takes the shared flag first.
            RequestOfferWall();
        }
    }
    
    /// <summary>
    /// FyberCallback events are static and hold this instance until OnDisable. SubscribeCallbacks
    /// adds the same handlers, so using both makes each event run twice.
    /// </summary>
    public void OnEnable()
    {
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnAdRequestFail;
        FyberCallback.NativeError += OnNativeError;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;
        
        FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
    }
    
    public void OnDisable()
    {
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnAdRequestFail;
        FyberCallback.NativeError -= OnNativeError;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
        
        FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
    }

    private void OnNativeError(string error)
    {
    }

    // Currency response callback
    // See documentation for payload for the response
    public void OnCurrencyResponse(VirtualCurrencyResponse response)
    {
        // A response whose LatestTransactionId equals the stored one pays nothing and leaves the
        // callback pending. Example: stored "A", response "A" is skipped; response "B" stores "B"
        // and pays DeltaOfCoins.
        if (PlayerPrefs.GetString("OFFER_WALL_LAST_TRANSACTION_ID", string.Empty) != response.LatestTransactionId)
        {
            PlayerPrefs.SetString("OFFER_WALL_LAST_TRANSACTION_ID", response.LatestTransactionId);
            _offerWallCallback?.Invoke((int) response.DeltaOfCoins);
            // Cleared so that one ShowOfferWall yields at most one payout.
            _offerWallCallback = null;
        }
    }

    // Currency error callback
    // This callback is called when the currency transaction fails. See VirtualCurrencyErrorResponse for details
    public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
    {
        // The error path still completes the pending callback, so the caller is not left waiting;
        // no transaction ID is stored.
        _offerWallCallback?.Invoke(5);
        _offerWallCallback = null;
    }

    /// <summary>
    /// Passes through the same gate, so it may send nothing.
    /// </summary>
    public void RequestVideo()
    {
        RequestRewardVideo();
    }
    
    /// <summary>
    /// Same body as OnCurrencyErrorResponse, but it is subscribed nowhere here; a caller must route
    /// errors to it.
    /// </summary>
    public void HandleCurrencyError(VirtualCurrencyErrorResponse vcsError)
    {
        _offerWallCallback?.Invoke(5);
        _offerWallCallback = null;
    }

    /// <summary>
    /// Only the flag is cleared; with the cache still empty, the polling loops retry on their next
    /// tick.
    /// </summary>
    private void OnAdRequestFail(RequestError requestError)
    {
        _fyberRequestingAd = false;
    }
    
    /// <summary>
    /// A started ad is single-use. Dropping the reference makes the availability checks false and
    /// lets the loops request a replacement.
    /// </summary>
    private void OnAdStarted(Ad ad)
    {
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                _rewardVideoAd = null;
                
                break;
            
            case AdFormat.INTERSTITIAL:
                _interstitialVideoAd = null;
                break;
            
            case AdFormat.OFFER_WALL:
                _offerWallAd = null;
                break;
        }
    }
    
    private void OnAdFinished(AdResult result)
    {
        // Only a reward video with status OK and message "CLOSE_FINISHED" turns this into None.
        var rewardVideoAdError = AdsManager.AdsVideoEndError.UserCancel;
        
        // Non-OK results are ignored except for reward video, which always reaches its callback.
        // Example: a reward video ending in error reports UserCancel and is re-requested; an
        // interstitial ending in error does nothing.
        if (result.Status == AdStatus.OK || result.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            switch (result.AdFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    if (result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED")
                        rewardVideoAdError = AdsManager.AdsVideoEndError.None;

                    _rewardVideoCallback?.Invoke(rewardVideoAdError);
                    _rewardVideoCallback = null;

                    // Requests again at once rather than waiting for the loop, but it is skipped
                    // if another format's request holds the flag.
                    RequestRewardVideo();
                    break;
            
                case AdFormat.INTERSTITIAL:
                    break;
            
                case AdFormat.OFFER_WALL:
                    // Finishing the offer wall asks the server for the currency balance; the
                    // payout arrives later through the currency callbacks. The next wall is
                    // requested at once, as for the reward video.
                    RequestCurrency();
                    RequestOfferWall();
                    break;
            }
        }
    }
    
    private void RequestRewardVideo()
    {
        if (!CanSendAdsRequest()) 
            return;

        // Set before the request, so a second call made before the SDK answers is dropped by the
        // gate.
        _fyberRequestingAd = true;
        RewardedVideoRequester.Create()
            .Request();
    }

    private bool CanSendAdsRequest()
    {
        // One shared flag blocks all formats: while any request is in flight, no reward video,
        // interstitial or offer wall request is sent. The flag is cleared by the available,
        // not-available and request-fail callbacks, and by Init.
        return !(Application.internetReachability == NetworkReachability.NotReachable || _fyberRequestingAd || _rewardVideoAd != null);
    }

    /// <summary>
    /// First check after 10 s. When a request is sent, the next check comes 10 s later; when
    /// blocked (offline, in flight or already cached) it waits 25 s. A cached video is thus
    /// rechecked every 25 s until started.
    /// </summary>
    private IEnumerator RequestRewardVideoWorking()
    {
        yield return new WaitForSecondsRealtime(10f);

        
        while (true)
        {
            if (CanSendAdsRequest())
            {
                RequestRewardVideo();
                yield return new WaitForSecondsRealtime(10f);
                continue;
            }
            
            yield return new WaitForSecondsRealtime(25f);
        }
#pragma warning disable 162
        // ReSharper disable once FunctionNeverReturns
    }
#pragma warning restore 162

    /// <summary>
    /// With a cached video, returns true and leaves the callback to OnAdFinished. Otherwise it
    /// triggers a request and invokes the callback with UserCancel synchronously, before returning
    /// false.
    /// </summary>
    public bool PlayRewardVideo(Action<AdsManager.AdsVideoEndError> callback)
    {
        if (_rewardVideoAd != null)
        {
            // Stored before Start so it is in place whenever the finish event arrives. The cached
            // ad itself is cleared by OnAdStarted, not here.
            _rewardVideoCallback = callback;
            _rewardVideoAd.Start();
            return true;
        }
        else
        {
            RequestVideo();
            callback?.Invoke(AdsManager.AdsVideoEndError.UserCancel);
            return false;
        }
    }

    public bool IsVideoAvaiable()
    {
        return _rewardVideoAd != null;
    }

    // Ad availability callback
    // Called when any ad is preloaded/available
    private void OnAdAvailable(Ad ad)
    {
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                _rewardVideoAd = ad;
                break;
            
            case AdFormat.INTERSTITIAL:
                _interstitialVideoAd = ad;
                break;
            
            case AdFormat.OFFER_WALL:
                _offerWallAd = ad;
                break;
        }

        // Any answer frees the shared flag, whatever its format.
        _fyberRequestingAd = false;

        // Both callbacks fire on every answer, whatever its format: an interstitial arriving also
        // re-reports the unchanged reward and offer wall states, so listeners must tolerate
        // repeated values.
        _rewardVideoAvailableCallback?.Invoke(_rewardVideoAd != null);
        _offerWallAvailableCallback?.Invoke(_offerWallAd != null);
    }

    private void OnAdNotAvailable(AdFormat adFormat)
    {
        switch (adFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                _rewardVideoAd = null;
                break;
            
            case AdFormat.INTERSTITIAL:
                _interstitialVideoAd = null;
                break;
            
            case AdFormat.OFFER_WALL:
                _offerWallAd = null;
                break;
        }

        _fyberRequestingAd = false;

        _rewardVideoAvailableCallback?.Invoke(_rewardVideoAd != null);
        _offerWallAvailableCallback?.Invoke(_offerWallAd != null);
    }
    
    /// <summary>
    /// Same rule as CanSendAdsRequest, but it checks the cached interstitial; it still shares the
    /// in-flight flag.
    /// </summary>
    private bool CanSendInterstitialRequest()
    {
        return !(Application.internetReachability == NetworkReachability.NotReachable || _fyberRequestingAd || _interstitialVideoAd != null);
    }

    private void RequestInterstitial()
    {
        if (!CanSendInterstitialRequest())
            return;

        _fyberRequestingAd = true;
        InterstitialRequester.Create()
            .Request();
    }
    
    private IEnumerator RequestInterstitialWorking()
    {
        // Interstitial loop: 10 s initial wait, 20 s after a sent request, 45 s while blocked.
        yield return new WaitForSecondsRealtime(10f);

        while (true)
        {
            if (CanSendInterstitialRequest())
            {
                RequestInterstitial();
                yield return new WaitForSecondsRealtime(20f);
                continue;
            }
            
            yield return new WaitForSecondsRealtime(45f);
        }
#pragma warning disable 162
        // ReSharper disable once FunctionNeverReturns
    }
#pragma warning restore 162

    public bool IsInterstitialAvaiable()
    {
        return _interstitialVideoAd != null;
    }

    public bool ShowInterstitial()
    {
        if (_interstitialVideoAd != null)
        {
            _interstitialVideoAd.Start();
            // Cleared at once, so a second call returns false. Interstitials take no callback, and
            // OnAdFinished ignores their results.
            _interstitialVideoAd = null;
            return true;
        }
        else
            return false;
    }

    private bool CanSendOfferWallRequest()
    {
        return !(Application.internetReachability == NetworkReachability.NotReachable || _fyberRequestingAd || _offerWallAd != null);
    }

    private void RequestOfferWall()
    {
        if (!CanSendOfferWallRequest()) 
            return;

        _fyberRequestingAd = true;
        OfferWallRequester
            .Create()
            .CloseOnRedirect(true)
            .Request();
    }

    /// <summary>
    /// The callback is kept only when a wall starts and is completed by the currency callbacks. If
    /// no wall is cached, a request is made and the callback is never invoked, unlike
    /// PlayRewardVideo.
    /// </summary>
    public bool ShowOfferWall(Action<int> callback)
    {
        if (_offerWallAd != null)
        {
            _offerWallAd.Start();
            _offerWallCallback = callback;
            _offerWallAd = null;
            return true;
        }
        else
        {
            RequestOfferWall();
            return false;
        }
    }

    public bool IsOfferWallAvaiable()
    {
        return _offerWallAd != null;
    }
    
    private void RequestCurrency()
    {
        // The answer arrives through VirtualCurrencySuccess or VirtualCurrencyError. The shared
        // flag is not touched, so this can run alongside an ad request.
        VirtualCurrencyRequester.Create()
            .Request();
    }

#region Secondary

    /// <summary>
    /// Like Init with another app ID, but it neither resets the flag nor requests an offer wall.
    /// After Init, it starts a second pair of polling loops.
    /// </summary>
    public void InitSecondary(Action<bool> rewardVideoAvailableCallback, Action<bool> offerWallAvailableCallback)
    {
        var appId = string.Empty;
        var appToken = string.Empty;

        appId = "YOUR_SECONDARY_FYBER_APP_ID";
        appToken = "YOUR_SECONDARY_FYBER_SECURITY_TOKEN";

        if (appId == string.Empty)
            return;

        _rewardVideoAvailableCallback += rewardVideoAvailableCallback;
        _offerWallAvailableCallback += offerWallAvailableCallback;

        Fyber
            .With(appId)
            .WithSecurityToken(appToken)
            .Start();

        if (AutoRequestAds)
        {
            SingletonMono<AdsManager>.I.StartCoroutine(RequestRewardVideoWorking());
            SingletonMono<AdsManager>.I.StartCoroutine(RequestInterstitialWorking());
        }
    }

    /// <summary>
    /// Same set as OnEnable, for callers that wire events by hand; pair it with
    /// UnsubscribeCallbacks.
    /// </summary>
    public void SubscribeCallbacks()
    {
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnAdRequestFail;
        FyberCallback.NativeError += OnNativeError;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;

        FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
    }

    public void UnsubscribeCallbacks()
    {
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnAdRequestFail;
        FyberCallback.NativeError -= OnNativeError;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;

        FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
    }

    public void HandleCurrencySuccess(VirtualCurrencyResponse response)
    {
        // Shares the PlayerPrefs key with OnCurrencyResponse, so a transaction paid through either
        // path is not paid again through the other.
        if (PlayerPrefs.GetString("OFFER_WALL_LAST_TRANSACTION_ID", string.Empty) != response.LatestTransactionId)
        {
            PlayerPrefs.SetString("OFFER_WALL_LAST_TRANSACTION_ID", response.LatestTransactionId);
            _offerWallCallback?.Invoke((int) response.DeltaOfCoins);
            _offerWallCallback = null;
        }
    }

    /// <summary>
    /// Same behavior as ShowInterstitial.
    /// </summary>
    public bool ShowInterstitialSecondary()
    {
        if (_interstitialVideoAd != null)
        {
            _interstitialVideoAd.Start();
            _interstitialVideoAd = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same as PlayRewardVideo, including the immediate UserCancel callback when nothing is cached.
    /// </summary>
    public bool PlayRewardVideoWithCallback(Action<AdsManager.AdsVideoEndError> callback)
    {
        if (_rewardVideoAd != null)
        {
            _rewardVideoCallback = callback;
            _rewardVideoAd.Start();
            return true;
        }

        RequestVideo();
        callback?.Invoke(AdsManager.AdsVideoEndError.UserCancel);
        return false;
    }

    public bool IsRewardVideoAvailable()
    {
        return _rewardVideoAd != null;
    }

    /// <summary>
    /// Same as ShowOfferWall: the callback is kept only when a wall actually starts.
    /// </summary>
    public bool ShowOfferWallWithCallback(Action<int> callback)
    {
        if (_offerWallAd != null)
        {
            _offerWallAd.Start();
            _offerWallCallback = callback;
            _offerWallAd = null;
            return true;
        }

        RequestOfferWall();
        return false;
    }

    public bool IsInterstitialAvailableCheck()
    {
        return _interstitialVideoAd != null;
    }

    /// <summary>
    /// Same gated request as RequestVideo.
    /// </summary>
    public void RequestVideoManual()
    {
        RequestRewardVideo();
    }

    public bool IsOfferWallAvailableCheck()
    {
        return _offerWallAd != null;
    }
#endregion
}
