/*
 * Drives the main menu scene end to end through the GameTest base. Each test starts the game and
 * sends Run commands: a click on a hierarchy path, a mouse press on a named object, frame steps or
 * a key. It then checks the current scene, panel visibility, PlayerPrefs, the unit database and
 * the Soomla store balances. Screen() text is matched by substring against entries of the form
 * "kind: path: text", so the path constants and suffixes here must match the UI hierarchy exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace TorvaVia.Tests
{
    public class MainMenuJobTests : GameTest
    {
        private const string Bar = "UI Root/Panel_PlayerBar/";
        private const string Levels = "UI Root/Panel_Levels/UIGO_NormalPanel/Levels/";
        /// <summary>
        /// Tests add "[n]" to this path to reach the n-th cloned bag entry, counted from 1.
        /// </summary>
        private const string BagItem = "UI Root/Panel_Bag/UIGrid_Bag/SVItem_BagUnit(Clone)";
        private const string ChangeItem = "UI Root/Panel_Change/UIGrid_Bag/SVItem_ChangeUnit(Clone)";
        private const string Info = "UI Root/UIGO_Info(Clone)/";

        /// <summary>
        /// Read through Game_Common on every access, so it follows whatever manager is current
        /// after a restart.
        /// </summary>
        private static DBSystemManager Db
        {
            get { return Game_Common.DBSystemManager; }
        }

        /// <summary>
        /// Read from the store on every access, so it shows the balance at the moment of the
        /// assert.
        /// </summary>
        private static int Coins
        {
            get { return StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId); }
        }

        private static int Gems
        {
            get { return StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId); }
        }

        /// <summary>
        /// Uses activeInHierarchy, so a panel under an inactive parent counts as hidden; other
        /// checks use activeSelf to test only the object's own flag.
        /// </summary>
        private static bool Shown(string theName)
        {
            return Find(theName).activeInHierarchy;
        }

        /// <summary>
        /// Starts the game and puts theCount units into the bag with the Add test button.
        /// </summary>
        private void StartWithUnits(int theCount)
        {
            StartGame();
            for (int i = 0; i < theCount; i++)
            {
                Run("click UI Root/TestButtons/Btn_Add");
            }
        }

        [Fact]
        public void StartWakesManagersOpensStoreKeepsItselfAndLoadsMainScene()
        {
            StartGame();

            Assert.Equal("MainScene", Runner.CurrentScene);
            Assert.NotNull(Find("Game_Common"));
            // The data manager holds two stages; the level pages later flip between stage 1 and 2.
            Assert.Equal(2, Game_Common.DataManager.StageDataArray.Length);
            // A fresh start has an empty bag, and the first-run flag is already spent by the time
            // the scene is up.
            Assert.Equal(0, Db.GetVaildBagUnitCount());
            Assert.False(ServicePlayerData.IsFirstRun());
            Assert.Equal(0f, Game_Common.TeamSystemManager.GetBuffValue(TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterSystemManager.ECharacterClass.Warrior));

            // The registered currency, not a stand-in made from the id, comes with the event.
            VirtualCurrency theSeen = null;
            // Only the currency argument is kept; the two balance numbers are ignored.
            Action<VirtualCurrency, int, int> theHandler = (c, b, a) => theSeen = c;
            StoreEvents.OnCurrencyBalanceChanged += theHandler;
            StoreInventory.GiveItem(QYStoreAssets.GEM_CURRENCY.ItemId, 3);
            // Unsubscribed before the assert, so a failing check cannot leave the handler attached
            // to the static event.
            StoreEvents.OnCurrencyBalanceChanged -= theHandler;
            Assert.Same(QYStoreAssets.GEM_CURRENCY, theSeen);
        }

        [Fact]
        public void ClearDeletesEveryKeySoTheNextStartIsAFirstRun()
        {
            StartWithUnits(1);
            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, 500);
            // The runner is reset before the Clear scene is loaded on its own, then again before
            // the next StartGame.
            Runner.Reset();

            Load("Clear");
            // One frame is stepped so the Clear scene's work has run before the checks.
            Run("frames 1");
            Assert.False(PlayerPrefs.HasKey(ServicePlayerData.SaveStr_Prefix_FirstRun));
            // The 500 coins given above are gone too, so the store balance is wiped along with the
            // game keys.
            Assert.Equal(0, Coins);

            Runner.Reset();
            StartGame();
            // The unit added before clearing does not come back, and the new start again leaves
            // IsFirstRun false.
            Assert.Equal(0, Db.GetVaildBagUnitCount());
            Assert.False(ServicePlayerData.IsFirstRun());
        }

        [Fact]
        public void LevelButtonAndStageClickOpenLevelsOnlyFromEntry_BlurOffWhileEntryShows()
        {
            StartGame();
            // The blur on the main camera is off while the entry panel shows and turns on once
            // another panel replaces it.
            BlurEffect theBlur = Find("Main Camera").GetComponent<BlurEffect>();
            Assert.False(theBlur.enabled);

            Run("click UI Root/Panel_Enter/UIBtn_Level");
            Assert.True(Shown("Panel_Levels"));
            Assert.False(Shown("Panel_Enter"));
            Assert.True(theBlur.enabled);

            // Back returns to the entry panel, and from there a press on the 3D stage object opens
            // the levels panel again.
            Run("click " + Bar + "UIBtn_Back", "mouse GO3D_Stage");
            Assert.True(Shown("Panel_Levels"));

            // Not while another panel covers the entry panel.
            Run("click " + Bar + "UIBtn_PlayerTeam", "mouse GO3D_Stage");
            Assert.False(Shown("Panel_Levels"));
            Assert.True(Shown("Panel_PlayerTeam"));
        }

        [Fact]
        public void LevelPanelPagesPoints_OpenPointSavesAndLoadsLevel_LockedDoesNothing()
        {
            StartGame();
            // Unlocks index 2 of stage 0. Points are named Level_1 to Level_9 and show
            // "stage-point" from 1, so index 2 is Level_3 "1-3": open but not cleared. Level_2
            // shows Clear, and Level_4 shows only a lock sprite.
            ServicePlayerData.UnLockLevel(0, 2, DataManager.ELevelDifficulty.Easy);
            Run("click UI Root/Panel_Enter/UIBtn_Level");

            string theScreen = Screen();
            Assert.Contains("label: " + Levels + "Level_2/Label_Clear: Clear", theScreen);
            Assert.Contains("label: " + Levels + "Level_3/Label_LevelIndex: 1-3", theScreen);
            Assert.DoesNotContain(Levels + "Level_3/Label_Clear", theScreen);
            Assert.Contains("sprite: " + Levels + "Level_4/Sprite_Lock", theScreen);
            Assert.DoesNotContain(Levels + "Level_4/Label_LevelIndex", theScreen);

            // Right pages to stage 2, whose first point reads "2-1" and is still locked; Left
            // returns to stage 1.
            Run("click UI Root/Panel_Levels/UIBtn_Right");
            Assert.Equal("2-1", Find("Level_1").transform.Find("Label_LevelIndex").GetComponent<UILabel>().text);
            Assert.Contains("sprite: " + Levels + "Level_1/Sprite_Lock", Screen());
            Run("click UI Root/Panel_Levels/UIBtn_Left");
            Assert.Contains("label: " + Levels + "Level_1/Label_LevelIndex: 1-1", Screen());

            // A locked point does nothing: the scene stays MainScene and the saved level index
            // keeps its 0.
            Run("click " + Levels + "Level_4");
            Assert.Equal("MainScene", Runner.CurrentScene);
            Assert.Equal(0, PlayerPrefs.GetInt(ServicePlayerData.SaveStr_Prefix_SelectedLevelIndex));

            // An open point saves stage 0 and level 2 to PlayerPrefs and goes to Loading; two
            // frames later LevelGameplay is the current scene.
            Run("click " + Levels + "Level_3");
            Assert.Equal("Loading", Runner.CurrentScene);
            Assert.Equal(0, PlayerPrefs.GetInt(ServicePlayerData.SaveStr_Prefix_SelectedStageIndex));
            Assert.Equal(2, PlayerPrefs.GetInt(ServicePlayerData.SaveStr_Prefix_SelectedLevelIndex));
            Run("frames 2");
            Assert.Equal("LevelGameplay", Runner.CurrentScene);
        }

        [Fact]
        public void TheLastPointOfAPageShowsClearedOnceTheNextStageOpens()
        {
            StartGame();
            // Index 8 is Level_9, the last of the nine points on a page.
            ServicePlayerData.UnLockLevel(0, 8, DataManager.ELevelDifficulty.Easy);
            Game_Common.StageLevelsSystemManager.SelectedStageLevel(0, 8);
            // As a won level 1-9 unlocks the next one.
            Game_Common.StageLevelsSystemManager.UnLockNextLevel();
            Run("click UI Root/Panel_Enter/UIBtn_Level");

            string theScreen = Screen();
            for (int i = 1; i <= 9; i++)
            {
                // All nine points on page one show Clear, including Level_9 once the next level is
                // unlocked.
                Assert.Contains("label: " + Levels + "Level_" + i + "/Label_Clear: Clear", theScreen);
            }
            Run("click UI Root/Panel_Levels/UIBtn_Right");
            theScreen = Screen();
            Assert.Contains("label: " + Levels + "Level_1/Label_LevelIndex: 2-1", theScreen);
            // The first point of stage 2 is open (no lock sprite) but not yet cleared.
            Assert.DoesNotContain(Levels + "Level_1/Label_Clear", theScreen);
            Assert.DoesNotContain(Levels + "Level_1/Sprite_Lock", theScreen);
        }

        [Fact]
        public void TeamPanelShowsMembers_FilledSlotOpensPageWithChange_EmptyOpensChangeList()
        {
            StartWithUnits(2);
            // The second unit in the bag is put in team slot 1; its class string drives the label,
            // the icon sprite name and the model checks below.
            long theID = Db.LoadTeamUnitID(2);
            string theClass = Db.GetTable_Character(theID).Class;
            Game_Common.TeamSystemManager.SetPlayerTeamUnitID(1, theID);

            Run("click " + Bar + "UIBtn_PlayerTeam");
            string theScreen = Screen();
            Assert.Contains("label: UI Root/Panel_PlayerTeam/Slot_1/Sprite_UnitInfo/Label_Class: " + theClass, theScreen);
            Assert.Contains("label: UI Root/Panel_PlayerTeam/Slot_1/Sprite_UnitInfo/Label_Lv: Lv.1", theScreen);
            Assert.Contains("sprite: UI Root/Panel_PlayerTeam/Slot_1/Sprite_UnitInfo: Icon_" + theClass, theScreen);
            // TeamModel_1 holds a pawn of the slot's class as its first child; the anchor of the
            // empty slot 2 has no children.
            Transform theAnchor = Find("TeamModel_1").transform;
            Assert.True(theAnchor.gameObject.activeSelf);
            Assert.Equal(theClass, theAnchor.GetChild(0).GetComponent<CharacterPawn>().CharacterClassEnum.ToString());
            Assert.Equal(0, Find("TeamModel_2").transform.childCount);

            Run("click UI Root/Panel_PlayerTeam/Slot_1");
            Assert.True(Shown("Panel_UnitPage"));
            Assert.True(Shown("UIBtn_Change"));
            Assert.Equal(theID, UIGO_TeamUnitPage_Manager.TeamUnitID);
            // Opening the unit page hides the team model anchor.
            Assert.False(Find("TeamModel_1").activeSelf);

            // Back returns to the team panel, where an empty slot opens the change list instead of
            // a unit page.
            Run("click " + Bar + "UIBtn_Back", "click UI Root/Panel_PlayerTeam/Slot_2");
            Assert.True(Shown("Panel_Change"));
        }

        [Fact]
        public void ChangeListPutsUnitInChosenSlotAndReturns_ClickOpensUnitPage()
        {
            StartWithUnits(2);
            Run("click " + Bar + "UIBtn_PlayerTeam", "click UI Root/Panel_PlayerTeam/Slot_2");
            string theScreen = Screen();
            // With two units in the bag the list has exactly two entries.
            Assert.Contains("button: " + ChangeItem + "[2]/Btn_Change", theScreen);
            Assert.DoesNotContain(ChangeItem + "[3]", theScreen);

            Run("click " + ChangeItem + "[2]/Btn_Change");
            long theID = Db.LoadTeamUnitID(2);
            // The chosen unit fills only slot 2; slot 1 still reads -1, which marks an empty slot.
            Assert.Equal(theID, Db.LoadPlayerTeamUnitID(2));
            Assert.Equal(-1, Db.LoadPlayerTeamUnitID(1));
            Assert.True(Shown("Panel_PlayerTeam"));
            Assert.Contains("label: UI Root/Panel_PlayerTeam/Slot_2/Sprite_UnitInfo/Label_Class: " + Db.GetTable_Character(theID).Class, Screen());

            // Clicking the list entry itself, not its Btn_Change, opens the unit page with the
            // change button hidden.
            Run("click UI Root/Panel_PlayerTeam/Slot_3", "click " + ChangeItem + "[1]");
            Assert.True(Shown("Panel_UnitPage"));
            Assert.False(Find("UIBtn_Change").activeSelf);
            Assert.Equal(Db.LoadTeamUnitID(1), UIGO_TeamUnitPage_Manager.TeamUnitID);
        }

        [Fact]
        public void BagSellGivesCoinsAndRemovesUnit_RefusedForTeammate_ClickOpensPage()
        {
            StartWithUnits(3);
            long theMate = Db.LoadTeamUnitID(1);
            long theSold = Db.LoadTeamUnitID(2);
            long theLast = Db.LoadTeamUnitID(3);
            // The first bag unit is made a teammate so that selling it is refused.
            Game_Common.TeamSystemManager.SetPlayerTeamUnitID(1, theMate);
            Run("click " + Bar + "UIBtn_UnitBag");

            Run("click " + BagItem + "[1]/Btn_Sell");
            Assert.Contains("label: " + Info + "UILabel_Info: Can't sell teammate", Screen());
            // A refused sale leaves the bag count at 3 and the coins at 0.
            Assert.Equal(3, Db.GetVaildBagUnitCount());
            Assert.Equal(0, Coins);

            Run("click " + Info + "UIBtn_OK", "click " + BagItem + "[2]/Btn_Sell");
            // Selling the second unit pays 200 coins and removes its character row. Bag positions
            // close up, so position 2 now holds the former third unit and the list shows two
            // entries.
            Assert.Equal(200, Coins);
            Assert.Null(Db.GetTable_Character(theSold));
            Assert.Equal(theLast, Db.LoadTeamUnitID(2));
            string theScreen = Screen();
            Assert.Contains("button: " + BagItem + "[2]", theScreen);
            Assert.DoesNotContain(BagItem + "[3]", theScreen);

            Run("click " + BagItem + "[2]");
            Assert.True(Shown("Panel_UnitPage"));
            Assert.False(Find("UIBtn_Change").activeSelf);
            Assert.Equal(theLast, UIGO_TeamUnitPage_Manager.TeamUnitID);
        }

        [Fact]
        public void UnitPageShowsDetails_UpgradeSpendsCoins_MaxAtTheCap()
        {
            StartWithUnits(1);
            long theID = Db.LoadTeamUnitID(1);
            // Levels are read and written by the character uid, which is looked up from the team
            // unit id.
            long theCharacter = Db.LoadCharacterUID(theID);
            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, 250);
            Run("click " + Bar + "UIBtn_UnitBag", "click " + BagItem + "[1]");

            const string Page = "UI Root/Panel_UnitPage/";
            string theScreen = Screen();
            Assert.Contains("label: " + Page + "DetailT/TeamUnitDetail(Clone)/Label_Class: " + Db.GetTable_Character(theID).Class, theScreen);
            Assert.Contains("label: " + Page + "DetailT/TeamUnitDetail(Clone)/Label_Lv: Lv.1", theScreen);
            Assert.Contains("label: " + Page + "DetailT/TeamUnitDetail(Clone)/Label_Property: Health: ", theScreen);
            // At Lv.1 an upgrade costs 200, so 250 coins leave 50 after one upgrade; at Lv.2 the
            // cost shown is 400.
            Assert.Contains("label: " + Page + "UIBtn_Upgrade/UILabel_UpgradeCost: 200", theScreen);
            Assert.NotNull(Find("TeamUnitT").transform.GetChild(0).GetComponent<CharacterPawn>());

            Run("click " + Page + "UIBtn_Upgrade");
            Assert.Equal(2, Db.LoadCharacterLv(theCharacter));
            Assert.Equal(50, Coins);
            theScreen = Screen();
            Assert.Contains("label: " + Page + "DetailT/TeamUnitDetail(Clone)/Label_Lv: Lv.2", theScreen);
            Assert.Contains("label: " + Page + "UIBtn_Upgrade/UILabel_UpgradeCost: 400", theScreen);

            // At the cap the page shows Max.
            Db.SaveCharacterLv(theCharacter, Game_Common.DataManager.CharacterLvUpCostArray.Length - 1);
            Run("click " + Page + "UIBtn_Upgrade");
            Assert.Contains("label: " + Page + "UIBtn_Upgrade/UILabel_UpgradeCost: Max", Screen());
        }

        [Fact]
        public void PlayerBarFollowsBalances_BackReturnsToParent_TeamBagAndFreeMoney()
        {
            StartGame();
            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, 250);
            StoreInventory.GiveItem(QYStoreAssets.GEM_CURRENCY.ItemId, 7);
            string theScreen = Screen();
            Assert.Contains("label: " + Bar + "UILabel_Coin: 250", theScreen);
            Assert.Contains("label: " + Bar + "UILabel_Gem: 7", theScreen);

            Run("click " + Bar + "UIBtn_FreeMoney");
            // The free money button adds 10 gems, so 7 becomes 17, and the bar label follows the
            // new balance.
            Assert.Equal(17, Gems);
            Assert.Contains("label: " + Bar + "UILabel_Gem: 17", Screen());

            Run("click " + Bar + "UIBtn_UnitBag");
            Assert.True(Shown("Panel_Bag"));
            // Opening the team panel from the bag hides the bag. Back then goes to the entry
            // panel, not to the bag.
            Run("click " + Bar + "UIBtn_PlayerTeam");
            Assert.True(Shown("Panel_PlayerTeam"));
            Assert.False(Shown("Panel_Bag"));
            Run("click " + Bar + "UIBtn_Back");
            Assert.True(Shown("Panel_Enter"));
            Assert.False(Shown("Panel_PlayerTeam"));
        }

        [Fact]
        public void InfoPopupShowsItemSpritesAndCounts_ClosedWithOK()
        {
            StartGame();
            // Each pair is an item id and a count. Id 1 shows the coin sprite and id 2 the gem
            // sprite, one grid entry per pair in the given order.
            UIGO_MainScene_Manager.instance.OpenInfo("You get:", new[] { new KeyValuePair<int, int>(1, 150), new KeyValuePair<int, int>(2, 5) });
            // One frame is stepped before the popup's contents are read from the screen.
            Run("frames 1");

            const string Item = Info + "UIGrid_Item/SVItem_GameItem(Clone)";
            string theScreen = Screen();
            Assert.Contains("label: " + Info + "UILabel_Info: You get:", theScreen);
            Assert.Contains("sprite: " + Item + "[1]: Sprite_Coin", theScreen);
            Assert.Contains("label: " + Item + "[1]/Label_Num: 150", theScreen);
            Assert.Contains("sprite: " + Item + "[2]: Sprite_Gem", theScreen);
            Assert.Contains("label: " + Item + "[2]/Label_Num: 5", theScreen);

            Run("click " + Info + "UIBtn_OK");
            Assert.False(Find("UIGO_Info(Clone)").activeSelf);

            // Reopened, the same popup shows only the new item.
            UIGO_MainScene_Manager.instance.OpenInfo("Again", 2, 3);
            // Run returns the text of its commands; after the frame step it carries the screen
            // dump. With one item the clone path has no "[n]" suffix, so the two earlier entries
            // were removed.
            theScreen = Run("frames 1", "screen");
            Assert.Contains("sprite: " + Info + "UIGrid_Item/SVItem_GameItem(Clone): Sprite_Gem", theScreen);
            Assert.Contains("label: " + Info + "UIGrid_Item/SVItem_GameItem(Clone)/Label_Num: 3", theScreen);
        }

        [Fact]
        public void TestButtonsAddLevelOneUnitAndOpenPanels()
        {
            StartWithUnits(1);
            Assert.Equal(1, Db.GetVaildBagUnitCount());
            // Each Add test button click puts one unit at level 1 into the bag.
            Assert.Equal(1, Db.GetTable_Character(Db.LoadTeamUnitID(1)).Lv);

            Run("click UI Root/TestButtons/Btn_Team");
            Assert.True(Shown("Panel_PlayerTeam"));
            Run("click UI Root/TestButtons/Btn_Levels");
            Assert.True(Shown("Panel_Levels"));
            Run("click UI Root/TestButtons/Btn_Bag");
            Assert.True(Shown("Panel_Bag"));
            // Each test button opens its own panel and hides the one opened before.
            Assert.False(Shown("Panel_Levels"));
            Assert.Contains("button: " + BagItem + "[1]/Btn_Sell", Screen());
        }

        [Fact]
        public void QKeyGivesThousandCoins()
        {
            StartGame();
            // After the Q key and three frames the coin balance is exactly 1000, and the bar label
            // shows it.
            Run("key Q", "frames 3");
            Assert.Equal(1000, Coins);
            Assert.Contains("label: " + Bar + "UILabel_Coin: 1000", Screen());
        }

        [Fact]
        public void WheelTurnsBySpeedTimesDeltaRadiansAroundForwardEachFrame()
        {
            StartGame();
            SpinWheel theWheel = Find("Wheel").GetComponent<SpinWheel>();
            Quaternion theBefore = theWheel.transform.localRotation;
            Run("frames 3");

            // RotationSpeed is treated as radians per second, turned about the local forward axis
            // once per frame. With a speed of 2 and a deltaTime of 0.02, three frames give 0.12
            // rad, about 6.88 degrees. Only z and w are compared, to 4 decimals; the last check
            // confirms the wheel turned at all.
            Quaternion theExpected = theBefore * Quaternion.AngleAxis(3 * theWheel.RotationSpeed * Time.deltaTime * Mathf.Rad2Deg, Vector3.forward);
            Quaternion theAfter = theWheel.transform.localRotation;
            Assert.Equal(theExpected.z, theAfter.z, 4);
            Assert.Equal(theExpected.w, theAfter.w, 4);
            Assert.NotEqual(theBefore.z, theAfter.z, 2);
        }
    }
}
