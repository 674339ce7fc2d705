/*
 * Exercises rewarded videos, the interstitial, the offer wall, event logging, cheat detection and
 * the leak overlay through the Play driver, which takes text commands such as "press" or "wait"
 * and returns the screen as text. Each test starts from the menu with Play.Menu, drives the UI,
 * then checks both the screen text and the saved GameSaveData. Static switches on Fyber
 * (CutVideoShort, VideoAvailable, PendingCoins) decide how the ad calls answer, so tests set them
 * inside try and restore false, true and 0 in finally, keeping later tests unaffected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CodeStage.AntiCheat.Detectors;
using FyberPlugin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AdsTests
    {
        /// <summary>
        /// Resolved through the singleton on each access rather than cached, so every assertion
        /// reads the save data the current DataManager holds.
        /// </summary>
        static GameSaveData Save { get { return SingletonMono<DataManager>.I.saveData; } }

        [Fact]
        public void DailyTaskDoubleVideoWatchedToTheEndPays()
        {
            Play.Menu();
            // Lets game time pass so a video can be ready when the double reward is requested.
            Play.Do("wait 10");
            Play.Do("press BtnDailyMission");
            string screen = Play.Do("press BtnDoubleReward");
            // A finished video doubles the shown reward to x40, removes the button, sets the saved
            // flag and counts exactly one view.
            Assert.Contains("LblReward: x40", screen);
            Assert.DoesNotContain("BtnDoubleReward", screen);
            Assert.True(Save.doubleDailyTaskReward);
            Assert.Equal(1, Save.rewardVideoView);
        }

        [Fact]
        public void VideoCutShortNoneReadyOrPastTheDailyCapPaysNothing()
        {
            Play.Menu();
            Play.Do("wait 10");
            try
            {
                Fyber.CutVideoShort = true;
                Fyber.VideoAvailable = false;
                // The first press still plays a video but, cut short, it pays nothing; with
                // VideoAvailable false nothing replaces it, so the second press reports that no
                // ads are available.
                Assert.DoesNotContain("Ads not available", Play.Do("press BtnDoubleReward"));
                Assert.False(Save.doubleDailyTaskReward);
                Assert.Contains("Ads not available!", Play.Do("press BtnDoubleReward"));
            }
            finally
            {
                Fyber.CutVideoShort = false;
                Fyber.VideoAvailable = true;
            }
            Play.Do("press BtnOK");
            // The request loop asks again within 25 s.
            Play.Do("wait 26");
            // Twenty views counts as past the daily cap: a video is ready, yet the press is
            // refused and the count stays at 20.
            Save.rewardVideoView = 20;
            Assert.Contains("Ads not available!", Play.Do("press BtnDoubleReward"));
            Assert.True(AdsManager.I.IsVideoAvaiable());
            Assert.False(Save.doubleDailyTaskReward);
            Assert.Equal(20, Save.rewardVideoView);
        }

        [Fact]
        public void BoosterVideoPaysAfterARestartDuringACasinoVideo()
        {
            Play.Menu();
            Play.Do("press BtnCasino");
            // Starts the casino's video spin directly instead of through a button.
            UnityEngine.Object.FindObjectOfType<CasinoView>().AdsSpin();
            // The video has ended and the next one is requested when the game restarts.
            EngineHost.Step();
            EngineHost.Step();
            Play.Menu();
            Play.Do("wait 10");
            foreach (string button in new[] { "BtnStartGame", "BtnAdventure", "BtnGo", "BtnFight", "BtnPower" })
                Play.Do("press " + button);
            // One view in total across both videos, and the booster bought by the video is saved
            // as 3.
            Assert.DoesNotContain("Ads not available", Play.Do("press BtnOption"));
            Assert.Equal(3, Save.boostPower);
            Assert.Equal(1, Save.rewardVideoView);
        }

        [Fact]
        public void InterstitialRequestedAtStartShowsOnce()
        {
            Play.Menu();
            Play.Do("wait 55");
            Assert.True(AdsManager.I.ShowInterstitial());
            // The loaded interstitial is used up by the first show, so the second call finds none.
            Assert.False(AdsManager.I.ShowInterstitial());
        }

        [Fact]
        public void OfferWallPaysTheReportedCoinsOncePerTransaction()
        {
            Play.Menu();
            string screen;
            try
            {
                Fyber.PendingCoins = 30;
                screen = Play.Do("press BtnFreeDiamond");
            }
            finally
            {
                Fyber.PendingCoins = 0;
            }
            Assert.Contains("You get 30 diamond from free diamond!!", screen);
            Assert.Equal(30, Save.diamond);
            Play.Do("press BtnOK");
            // The same pending transaction is not paid twice, so diamonds stay at 30.
            Assert.DoesNotContain("You get", Play.Do("press BtnFreeDiamond"));
            Assert.Equal(30, Save.diamond);
        }

        [Fact]
        public void TrackedEventsReachTheLog()
        {
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            // Standard error is captured because the tracked events are written there; the
            // original writer is restored in finally.
            Console.SetError(log);
            try
            {
                Play.Menu();
                Play.Do("press BtnFreeDiamond");
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.Contains("[FB] ActivateApp", log.ToString());
            Assert.Contains("[FB] LogAppEvent BUTTON_OFFER_WALL {have_offer_wall=1}", log.ToString());
        }

        [Fact]
        public void CheatDetectionShowsTheCheatMask()
        {
            Assert.DoesNotContain("CHEAT DETECTED", Play.Menu());
            InjectionDetector.SimulateDetection();
            Assert.Contains("LblCheat: CHEAT DETECTED", Play.Do("wait 1"));
        }

        [Fact]
        public void LeakOverlayCountsLiveObjectsEverySecond()
        {
            Play.Menu();
            new GameObject("Leak");
            new GameObject("Leak");
            Play.Do("wait 1");
            // Reads the overlay's private per-type counters by reflection, since DetectLeaks
            // exposes no accessor for them.
            var counts = (Dictionary<Type, LeakCounter>)typeof(DetectLeaks)
                .GetField("objectInstances", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(UnityEngine.Object.FindObjectOfType<DetectLeaks>());
            Assert.Equal(2, counts[typeof(GameObject)].objectInstances["Leak"]);
            // After one second the counters hold 2 for the name "Leak" and a total equal to every
            // live GameObject.
            Assert.Equal(UnityEngine.Object.FindObjectsOfType<GameObject>().Length, counts[typeof(GameObject)].allCounters);
        }
    }
}
