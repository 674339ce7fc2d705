/*
 * Drives the fighter shop, the store, the menu's pack offers and the casino through Play, then
 * checks both the screen text and the live save. Store payments go through
 * OpenIAB.CompletePurchaseForTest in Complete, so a button press alone shows no grant until a test
 * completes the purchase. Video rewards come from Fyber, whose static CutVideoShort flag makes a
 * video end early. Tests fix UnityEngine.Random seeds where a spin's outcome matters, and they
 * turn the Fyber flag back off in finally so that later tests run with full videos.
 */
using System;
using FyberPlugin;
using OnePF;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        static GameSaveData Save { get { return DataManager.I.saveData; } }

        /// <summary>
        /// Completes a store purchase for the given SKU, then waits one second so that the grant
        /// and its dialog reach the returned screen.
        /// </summary>
        static string Complete(string sku)
        {
            OpenIAB.CompletePurchaseForTest(sku, "");
            return Play.Do("wait 1");
        }

        [Fact]
        public void FighterShopSellsForZeniAndDiamondsAndRefusesWhatYouCannotAfford()
        {
            Play.Menu();
            // A new profile owns every diamond fighter (GameSaveData.InitData); an older save lacks one.
            Save.unlockCharacter.Remove("NEW SAIYAN");
            // These balances cover exactly the two buys below: 60 - 50 leaves 10 zeni, and 100 -
            // 100 leaves 0 diamonds.
            Save.zeni = 60;
            Save.diamond = 100;
            string screen = Play.Do("press BtnShop");
            Assert.Contains("LblPrice: x50 | LblPrice: x300 | LblPrice: x100 | LblViewAds: View total 5 Ads to unlock", screen);

            Assert.Contains("Are you sure you want to buy TOPU 1?", Play.Do("press BtnUnlock#1"));
            Assert.Contains("You have unlocked a new warrior!!", Play.Do("press BtnYes"));
            Play.Do("press BtnOK");
            Assert.Contains("Are you sure you want to buy NEW SAIYAN?", Play.Do("press BtnUnlock#2"));
            screen = Play.Do("press BtnYes");
            Assert.Contains("LblZeni: 10 | LblDiamond: 0", screen);
            Assert.Contains("You have unlocked a new warrior!!", screen);
            // The stored save lists the two new fighters in the order they were bought.
            Assert.Contains("\"TOPU 1\",\"NEW SAIYAN\"", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SAVE_GAME_DATA", ""));

            Play.Do("press BtnOK");
            // Buttons are numbered by position among the fighters still for sale, so after TOPU 1
            // is bought, BtnUnlock#1 names CHAMPA U6.
            Assert.Contains("Are you sure you want to buy CHAMPA U6?", Play.Do("press BtnUnlock#1"));
            // A refused buy leaves zeni at 10 and the fighter locked.
            Assert.Contains("You don't have enough resources to unlock!!", Play.Do("press BtnYes"));
            Assert.Equal(10, Save.zeni);
            Assert.False(DataManager.I.IsUnlockCharacter("CHAMPA U6"));
        }

        [Fact]
        public void AdFightersUnlockByWatchedVideosAndKeepThemAfterARestart()
        {
            Play.Menu();
            Play.Do("wait 10");
            Play.Do("press BtnShop");
            // Fighter #3 opens an achievement dialog instead of a purchase.
            Assert.Contains("dialog AchievementDialog", Play.Do("press BtnUnlock#3"));
            Play.Do("press BtnClose");

            // Each watched video adds one to the fighter's count. FUTURE 17 needs two, so it
            // unlocks on the second video.
            Assert.Contains("View 1/2 Ads", Play.Do("press BtnUnlock#4"));
            Assert.Contains("You have unlocked a new warrior!!", Play.Do("press BtnUnlock#4"));
            Play.Do("press BtnOK");
            for (int i = 0; i < 3; i++)
                Play.Do("press BtnUnlock#4");
            // Five videos in all: FRIEZA GOLD's own three reach its price, the total reaches ZENO's five.
            Assert.Contains("You have unlocked a new warrior through view Ads!!", Play.Do("wait 1"));
            Assert.True(DataManager.I.IsUnlockCharacter("FUTURE 17") && DataManager.I.IsUnlockCharacter("FRIEZA GOLD"));

            // Restarting directly, without closing any offer, reloads the save. ZENO stays
            // unlocked and the count stays at 5, which is 2 videos for FUTURE 17 plus 3 for FRIEZA
            // GOLD.
            Example.Host.Start();
            Assert.True(DataManager.I.IsUnlockCharacter("ZENO"));
            Assert.Equal(5, DataManager.I.saveData.totalAdsWatched);
        }

        [Fact]
        public void AVideoCutShortCountsNothing()
        {
            Play.Menu();
            Play.Do("wait 10");
            Play.Do("press BtnShop");
            // The flag is static, so finally resets it even when the assert fails, keeping it off
            // for the other tests.
            Fyber.CutVideoShort = true;
            try
            {
                Assert.Contains("View 0/2 Ads", Play.Do("press BtnUnlock#4"));
            }
            finally
            {
                Fyber.CutVideoShort = false;
            }
            // A cut-short video moves neither the fighter's count nor the total.
            Assert.Equal(0, Save.totalAdsWatched);
        }

        [Fact]
        public void StoreOnlyFightersLeadToTheStore()
        {
            Play.Menu();
            Play.Do("press BtnShop");
            // A store-only fighter's button opens the IAP shop view.
            Assert.Contains("view IAPShopView", Play.Do("press BtnGoToStore#1"));
        }

        [Fact]
        public void StorePurchasesFailUnpaidAndGrantOnlyWhenTheStoreCompletesThem()
        {
            Play.Menu();
            Play.Do("press BtnShop");
            Play.Do("press BtnIAP");
            // Pressing a pack only starts the store flow: no dialog, no diamonds and no purchase
            // record.
            string screen = Play.Do("press BtnDiamondPack1");
            Assert.Contains("dialog -", screen);
            Assert.Equal(0, Save.diamond);
            Assert.Empty(Save.iapPurchased);

            // Completing the tiny pack shows the balance (60) and the reward (x60). A second
            // completion pays 40 and brings the purchase count to 2.
            screen = Complete("com.dragon.tinydiamond");
            Assert.Contains("LblDiamond: 60", screen);
            Assert.Contains("LblDiamond: x60", screen);
            Play.Do("press BtnOK");
            Assert.Contains("LblDiamond: x40", Complete("com.dragon.tinydiamond"));
            Assert.Equal(2, Save.iapPurchased["com.dragon.tinydiamond"]);
            Play.Do("press BtnOK");

            // The starter pack lifts diamonds from 60 + 40 = 100 to 150, adds 50 zeni and VEGETA,
            // and removes the menu's starter pack button.
            screen = Complete("com.dragon.starterpack");
            Assert.Contains("Starter Pack 1 purchase success", screen);
            Assert.DoesNotContain("BtnStarterPack", screen);
            Assert.True(Save.zeni == 50 && Save.diamond == 150 && DataManager.I.IsUnlockCharacter("VEGETA"));
            Play.Do("press BtnOK");
            Assert.Contains("Buff Win Gold purchase success", Complete("com.dragon.goldbuff"));
            Assert.True(Save.buffgold);
            Play.Do("press BtnOK");
            // Each combo pack unlocks its fighter, and the purchase counts are written to the
            // stored save.
            Assert.Contains("Combo Pack 1 purchase success", Complete("com.dragon.combo5.5"));
            Assert.True(DataManager.I.IsUnlockCharacter("GOD BLACK GOKU"));
            Play.Do("press BtnOK");
            Assert.Contains("Combo Pack 2 purchase success", Complete("com.dragon.combo10.7"));
            Assert.True(DataManager.I.IsUnlockCharacter("BLUE VEGETA"));
            Assert.Contains("\"com.dragon.combo10.7\":1", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SAVE_GAME_DATA", ""));
        }

        [Fact]
        public void DiamondsBuyZeniWhileTheyLast()
        {
            Play.Menu();
            Save.diamond = 40;
            Play.Do("press BtnShop");
            Play.Do("press BtnIAP");
            // BtnZeni100 trades 40 diamonds for 100 zeni. The second press, with 0 diamonds left,
            // is refused, and zeni stays at 100.
            string screen = Play.Do("press BtnZeni100");
            Assert.Contains("LblZeni: 100 | LblDiamond: 0", screen);
            Assert.Contains("LblZeni: x100", screen);
            Play.Do("press BtnOK");
            Assert.Contains("You don't have enough resources to buy!!", Play.Do("press BtnZeni100"));
            Assert.Equal(100, Save.zeni);
        }

        [Fact]
        public void MenuOffersStarterThenComboPacksAsTheyAreBought()
        {
            Play.Menu();
            string screen = Play.Do("press BtnStarterPack");
            Assert.Contains("dialog BuyStarterPackDialog", screen);
            // BtnBuy alone records no purchase; only the completed store purchase counts.
            Assert.Contains("LblLimit: Limit times: 9999", screen);
            screen = Play.Do("press BtnBuy");
            Assert.Contains("dialog -", screen);
            Assert.Empty(Save.iapPurchased);

            Complete("com.dragon.starterpack");
            Play.Do("press BtnOK");
            // After the starter pack is owned, two trips from the shop back to the menu and one
            // second of waiting bring up the first combo offer.
            Play.Do("press BtnShop");
            Play.Do("press BtnBack");
            Play.Do("press BtnShop");
            Play.Do("press BtnBack");
            Assert.Contains("dialog BuyComboPack1Dialog", Play.Do("wait 1"));
            Assert.Contains("dialog -", Play.Do("press BtnClose"));

            // Marking the first combo pack as bought in the save makes the same trips offer the
            // second one.
            Save.iapPurchased["com.dragon.combo5.5"] = 1;
            Play.Do("press BtnShop");
            Play.Do("press BtnBack");
            Play.Do("press BtnShop");
            Play.Do("press BtnBack");
            Assert.Contains("dialog BuyComboPack2Dialog", Play.Do("wait 1"));
            Play.Do("press BtnBuy");
            Assert.Contains("Combo Pack 2 purchase success", Complete("com.dragon.combo10.7"));
        }

        [Fact]
        public void CasinoFreeSpinPaysOncePerThreeHoursAndOffersDoubleByVideo()
        {
            Play.Menu();
            Play.Do("wait 10");
            Assert.Contains("LblFree: FREE", Play.Do("press BtnCasino"));
            // A fixed seed keeps the spin's outcome the same on every run.
            UnityEngine.Random.InitState(0);
            string screen = Play.Do("press BtnFreeSpin");
            // The free spin starts a three-hour countdown, and only Back is shown while the wheel
            // turns.
            Assert.Contains("LblFree: 02:59:5", screen);
            Assert.EndsWith("buttons: BtnBack", screen);
            // The wheel keeps its extra turns: more than a round in the next 60 frames.
            UnityEngine.Transform wheel = UnityEngine.Object.FindObjectOfType<CasinoView>().RotateObject.transform;
            float turned = 0f;
            for (int i = 0; i < 60; i++)
            {
                float last = wheel.eulerAngles.z;
                Play.Do("wait 0.01");
                // Adds the shortest angle between frames. From 350 to 10 degrees, (-340 % 360 +
                // 540) % 360 - 180 = 20, so a wraparound doesn't count as a near-full turn.
                turned += Math.Abs(((wheel.eulerAngles.z - last) % 360f + 540f) % 360f - 180f);
            }
            Assert.True(turned > 360f, "turned " + turned);
            Assert.Contains("Watch ads to x2 your reward (20 Zeni)!!", Play.Do("wait 6"));
            // Taking the offer pays 20 zeni and counts one step on the save's daily task at index
            // 4.
            Assert.Contains("Congratulations! You get 20 Zeni from casino!!", Play.Do("press BtnOption"));
            Assert.Equal(20, Save.zeni);
            Assert.Equal(1, Save.dailyTask[4].number);
            Play.Do("press BtnOK");

            // During the cooldown the free spin doesn't start, so both spin buttons stay on
            // screen.
            Assert.Contains("BtnFreeSpin, BtnBuySpin", Play.Do("press BtnFreeSpin"));
            // Moving the last free spin back three hours ends the cooldown.
            Save.lastFreeCasino = DateTime.Now.AddHours(-3);
            Assert.EndsWith("buttons: BtnBack", Play.Do("press BtnFreeSpin"));
            // Leaving during the spin still pays.
            Assert.Contains("view MenuView", Play.Do("press BtnBack"));
            Assert.Contains("Watch ads to x2", Play.Do("wait 6"));
            Assert.Contains("Congratulations! You get", Play.Do("press BtnBack"));
            Play.Do("press BtnOK");
        }

        [Fact]
        public void CasinoDiamondSpinCostsTenAndCanWinAFighter()
        {
            Play.Menu();
            Play.Do("press BtnCasino");
            // A diamond spin costs 10, so it is refused on a fresh save with no diamonds.
            Assert.Contains("You don't have enough resources to spin!!", Play.Do("press BtnBuySpin"));
            Play.Do("press BtnOK");
            Save.diamond = 10;
            int owned = Save.unlockCharacter.Count;
            // Under seed 146 this spin lands on a fighter, which adds one to the unlocked list.
            UnityEngine.Random.InitState(146);
            Assert.Contains("LblDiamond: 0", Play.Do("press BtnBuySpin"));
            Assert.Contains("Congratulations! You unlock ", Play.Do("wait 6"));
            Assert.Equal(owned + 1, Save.unlockCharacter.Count);
        }

        [Fact]
        public void CasinoVideoSpinNeedsAVideoAndACutShortDoubleCountsNoVideo()
        {
            Play.Menu();
            Play.Do("wait 10");
            Play.Do("press BtnCasino");
            // A reward video count of 20 makes the video spin refuse. At 0 the spin runs and
            // counts one watched video.
            Save.rewardVideoView = 20;
            Assert.Contains("Ads not available! Please come back later!", Play.Do("press BtnAdsSpin"));
            Play.Do("press BtnOK");
            Save.rewardVideoView = 0;
            Play.Do("press BtnAdsSpin");
            Assert.Equal(1, Save.totalAdsWatched);
            Assert.Contains("Watch ads to x2", Play.Do("wait 6"));
            // A cut-short double video still ends in a reward message but adds no watched video,
            // and finally turns the flag back off.
            Fyber.CutVideoShort = true;
            try
            {
                Assert.Contains("Congratulations! You get", Play.Do("press BtnOption"));
            }
            finally
            {
                Fyber.CutVideoShort = false;
            }
            Assert.Equal(1, Save.totalAdsWatched);
        }
    }
}
