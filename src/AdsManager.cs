/*
 * Fronts the AdsFyber singleton for rewarded video, interstitial and offer wall ads, and most
 * public methods forward one call to it and return its result unchanged. Start gives AdsFyber two
 * private relay handlers, and AdsFyber reports availability changes through them. The handlers
 * rebroadcast to subscribers of a private video event and a public offer reward event. The
 * OnEnable and OnDisable lifecycle calls are passed straight through to AdsFyber. Several method
 * pairs, such as ShowVideo and ShowRewardVideo, forward to the same AdsFyber call.
 */
using System;
using UnityEngine;

public class AdsManager : SingletonMono<AdsManager>
{
    public bool AutoRequestVideo = true;
    /// <summary>
    /// Type of the result argument given to callbacks passed through ShowVideo and ShowRewardVideo.
    /// </summary>
    public enum AdsVideoEndError
    {
        UserCancel,
        None
    }

    /// <summary>
    /// Private, so outside code can subscribe only through RegisterAdsAvailableCallback or
    /// AttachAdsAvailableCallback, and each of those also requests a video.
    /// </summary>
    private event Action<bool> OnAdsVideoAvaiable;
    public event Action<bool> OnOfferRewardAvaiable;


    public bool CanShowOfferWall()
    {
        return Singleton<AdsFyber>.I.IsOfferWallAvaiable();
    }

    void Start()
    {
        // Availability changes reach this class's events only through the two handlers passed
        // here.
        Singleton<AdsFyber>.I.Init(OnVideoAvailabilityChanged, OnOfferRewardAvailabilityChanged);
    }

    private void OnEnable()
    {
        Singleton<AdsFyber>.I.OnEnable();
    }

    private void OnDisable()
    {
        Singleton<AdsFyber>.I.OnDisable();
    }

    public void RequestVideo()
    {
        Singleton<AdsFyber>.I.RequestVideo();
    }

    public bool ShowVideo(Action<AdsVideoEndError> callback)
    {
        return Singleton<AdsFyber>.I.PlayRewardVideo(callback);
    }
    void OnVideoAvailabilityChanged(bool available)
    {
        // An event with no subscribers is null, and invoking it would throw
        // NullReferenceException.
        if (OnAdsVideoAvaiable != null)
            OnAdsVideoAvaiable(available);
    }

    public bool IsVideoAvaiable()
    {
        return Singleton<AdsFyber>.I.IsVideoAvaiable();
    }
    
    public void RegisterAdsAvailableCallback(Action<bool> callback)
    {
        OnAdsVideoAvaiable += callback;
        // Each registration also requests a video, so registering the same handler twice adds it
        // twice and requests twice.
        RequestVideo();
    }

    public void DetachAdsAvailableCallback(Action<bool> callback)
    {
        // Removes one instance of the handler, and removing a handler that is not subscribed
        // leaves the event unchanged.
        OnAdsVideoAvaiable -= callback;
    }

   
    void OnOfferRewardAvailabilityChanged(bool available)
    {
        // Same null guard as the video relay.
        if (OnOfferRewardAvaiable != null)
            OnOfferRewardAvaiable(available);
    }

    public bool IsInterstitialAvaiable()
    {
        return Singleton<AdsFyber>.I.IsInterstitialAvaiable();
    }

    public bool ShowInterstitial()
    {
        return Singleton<AdsFyber>.I.ShowInterstitial();
    }

    public bool IsOfferWallAvaiable()
    {
        return Singleton<AdsFyber>.I.IsOfferWallAvaiable();
    }

    public bool ShowOfferWall(Action<int> callback)
    {
        return Singleton<AdsFyber>.I.ShowOfferWall(callback);
    }

    public void RemoveOfferRewardAvailableHandler(Action<bool> value)
    {
        OnOfferRewardAvaiable -= value;
    }

    public void AddOfferRewardAvailableHandler(Action<bool> value)
    {
        OnOfferRewardAvaiable += value;
    }

    public bool ShowRewardVideo(Action<AdsVideoEndError> callback)
    {
        return Singleton<AdsFyber>.I.PlayRewardVideo(callback);
    }

    public void LoadVideoAd()
    {
        Singleton<AdsFyber>.I.RequestVideo();
    }

    public void AttachAdsAvailableCallback(Action<bool> callback)
    {
        // Adds to the same event as RegisterAdsAvailableCallback, so either detach method can
        // remove handlers added by either attach method.
        OnAdsVideoAvaiable += callback;
        RequestVideo();
    }

    public void UnRegisterAdsAvailableCallback(Action<bool> callback)
    {
        OnAdsVideoAvaiable -= callback;
    }


    public bool HasVideoReady()
    {
        return Singleton<AdsFyber>.I.IsVideoAvaiable();
    }
    public bool HasInterstitialReady()
    {
        return Singleton<AdsFyber>.I.IsInterstitialAvaiable();
    }
    public bool PlayInterstitial()
    {
        return Singleton<AdsFyber>.I.ShowInterstitial();
    }
    public bool PlayOfferWall(Action<int> callback)
    {
        return Singleton<AdsFyber>.I.ShowOfferWall(callback);
    }
}
