// Stands in for the Fyber SDK (FyberPlugin): requested ads are available and play to their end, and the offer wall's currency server pays the coins the host or a test sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat
    {
        REWARDED_VIDEO,
        INTERSTITIAL,
        OFFER_WALL
    }

    public enum AdStatus
    {
        OK,
        Error
    }

    public class RequestError
    {
    }

    public class Settings
    {
    }

    public class Fyber
    {
        // Host/test switches: whether requested videos and interstitials are available; whether a started video is
        // closed before its end; the coins the currency server pays on its next request (then 0 again).
        public static bool VideoAvailable = true;
        public static bool CutVideoShort;
        public static double PendingCoins;

        public static Fyber With(string appId)
        {
            return new Fyber();
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            return this;
        }

        public Settings Start()
        {
            FyberGameObject.Init();
            return new Settings();
        }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; internal set; }

        public void Start()
        {
            FyberCallback.Play(this);
        }
    }

    public class AdResult
    {
        public AdStatus Status { get; internal set; }

        public AdFormat AdFormat { get; internal set; }

        public string Message { get; internal set; }
    }

    public class VirtualCurrencyResponse
    {
        public double DeltaOfCoins { get; internal set; }

        public string LatestTransactionId { get; internal set; }
    }

    public class VirtualCurrencyErrorResponse
    {
    }

    // The SDK's answers, raised on later frames by FyberGameObject.
    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<string> NativeError;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
        public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
        public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

        internal static void Request(AdFormat format)
        {
            FyberGameObject.Post(() =>
            {
                if (format == AdFormat.OFFER_WALL || Fyber.VideoAvailable)
                    AdAvailable?.Invoke(new Ad { AdFormat = format });
                else
                    AdNotAvailable?.Invoke(format);
            });
        }

        // Started on the next frame, finished on the one after.
        internal static void Play(Ad ad)
        {
            FyberGameObject.Post(() =>
            {
                AdStarted?.Invoke(ad);
                string message = ad.AdFormat == AdFormat.REWARDED_VIDEO && Fyber.CutVideoShort ? "CLOSE_ABORTED" : "CLOSE_FINISHED";
                FyberGameObject.Post(() => AdFinished?.Invoke(new AdResult { Status = AdStatus.OK, AdFormat = ad.AdFormat, Message = message }));
            });
        }

        // Pays Fyber.PendingCoins under a fresh transaction id; with none pending, 0 under the latest id ("" if none yet).
        // The count of transactions is kept on the device, as the SDK keeps its latest transaction.
        internal static void RequestCurrency()
        {
            FyberGameObject.Post(() =>
            {
                double coins = Fyber.PendingCoins;
                Fyber.PendingCoins = 0;
                int transactions = PlayerPrefs.GetInt("FYBER_TRANSACTIONS", 0) + (coins > 0 ? 1 : 0);
                PlayerPrefs.SetInt("FYBER_TRANSACTIONS", transactions);
                VirtualCurrencySuccess?.Invoke(new VirtualCurrencyResponse { DeltaOfCoins = coins, LatestTransactionId = transactions == 0 ? "" : "TX" + transactions });
            });
        }
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }

        public void Request() { FyberCallback.Request(AdFormat.REWARDED_VIDEO); }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create() { return new InterstitialRequester(); }

        public void Request() { FyberCallback.Request(AdFormat.INTERSTITIAL); }
    }

    public class OfferWallRequester
    {
        public static OfferWallRequester Create() { return new OfferWallRequester(); }

        public OfferWallRequester CloseOnRedirect(bool shouldCloseOnRedirect) { return this; }

        public void Request() { FyberCallback.Request(AdFormat.OFFER_WALL); }
    }

    public class VirtualCurrencyRequester
    {
        public static VirtualCurrencyRequester Create() { return new VirtualCurrencyRequester(); }

        public void Request() { FyberCallback.RequestCurrency(); }
    }

    // The SDK's hidden object: delivers the queued answers in its Update.
    public class FyberGameObject : MonoBehaviour
    {
        static readonly List<Action> answers = new List<Action>();
        static FyberGameObject instance;

        public static void Init()
        {
            if (instance != null)
                return;
            answers.Clear();
            GameObject go = new GameObject("FyberGameObject");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<FyberGameObject>();
        }

        internal static void Post(Action answer)
        {
            Init();
            answers.Add(answer);
        }

        void Update()
        {
            foreach (Action answer in answers.ToArray())
            {
                answers.Remove(answer);
                answer();
            }
        }
    }

    internal partial class FyberVideoCache
    {
        // The video cache is native; nothing to do here.
        void Cache(string action)
        {
        }
    }
}
