/*
 * Plays level 1-1 end to end through the host. StartLevel clicks the main menu's test buttons to
 * add units, fill the team slots and enter the level, then steps frames until GameplayManager
 * reports Playing. Each test then moves pawns, switches monsters on or off, and sends hits as a
 * weapon would. It reads back GameplayManager state, RAIN working memory, store balances, scene
 * objects found by name and the host's screen text. The helpers read GameplayManager.instance, so
 * they need a started level.
 */
using System.Linq;
using ProD;
using RAIN.Core;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace TorvaVia.Tests
{
    public class GameplayJobTests : GameTest
    {
        private static GameplayManager GM
        {
            get { return GameplayManager.instance; }
        }

        private static CharacterPawn Pawn(GameObject theGO)
        {
            return theGO.GetComponent<CharacterPawn>();
        }

        private static WorkingMemory Memory(GameObject theGO, string theRig)
        {
            // theRig names the child that holds the AIRig: "AI" on team pawns and "MonsterAI" on
            // monsters in these tests. Its working memory holds the keys the AI writes, such as
            // ActionTargetGO.
            return theGO.transform.Find(theRig).GetComponent<AIRig>().AI.WorkingMemory;
        }

        private static int Coins()
        {
            return StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId);
        }

        /// <summary>
        /// theMembers Add units put in the first team slots, then level 1-1 until it plays.
        /// </summary>
        private void StartLevel(int theMembers = 3)
        {
            StartGame();
            // Each Btn_Add click puts one new unit in the bag, so there is one unit for each
            // member to be placed.
            for (int i = 1; i <= theMembers; i++)
            {
                Run("click UI Root/TestButtons/Btn_Add");
            }
            Run("click UI Root/TestButtons/Btn_Team");
            for (int i = 1; i <= theMembers; i++)
            {
                // Opens slot i, then presses Change on the i-th entry of the bag grid, so slot i
                // gets the i-th bag unit.
                Run("click UI Root/Panel_PlayerTeam/Slot_" + i, "click UI Root/Panel_Change/UIGrid_Bag/SVItem_ChangeUnit(Clone)[" + i + "]/Btn_Change");
            }
            Run("click UI Root/TestButtons/Btn_Levels", "click UI Root/Panel_Levels/UIGO_NormalPanel/Levels/Level_1");
            // Runs at most 10 single frames, stopping as soon as LevelGameplay is current and the
            // state is Playing. The scene check comes first, and || skips reading GM until the
            // level scene is loaded.
            for (int i = 0; i < 10 && ("LevelGameplay" != Runner.CurrentScene || GameplayManager.EGameplayeState.Playing != GM.GameplayStateEnum); i++)
            {
                Run("frames 1");
            }
            // Fails the test if ten frames were not enough.
            Assert.Equal(GameplayManager.EGameplayeState.Playing, GM.GameplayStateEnum);
        }

        /// <summary>
        /// A hurt of one kind for the target's own tag, sent as a weapon's hit sends it.
        /// </summary>
        private static void Hit(GameObject theTarget, int theDamage, DamageBase.EDamageValueType theKind = DamageBase.EDamageValueType.Real)
        {
            // The tag is the target's own, so the one tag always matches and the hurt applies. No
            // Owner is set, so no attacker gains steal or loses return. The default Real kind
            // skips armor and resist.
            DamageBase theD = new GameObject("Hit").AddComponent<DamageBase>();
            theD.Damage = theDamage;
            theD.TargetTag = new[] { theTarget.tag };
            theD.TargetDamageType = new[] { new DamageBase.DamageType { DamageOperationTypeEnum = DamageBase.EDamageOperationType.Hurt, DamageValueTypeEnum = theKind } };
            theTarget.SendMessage("ApplyDamage", theD);
        }

        private void KillAllMonsters()
        {
            // Iterates a copy, since each killed monster is taken out of MonsterGOList, and
            // changing a List breaks a foreach over it.
            foreach (GameObject theM in GM.MonsterGOList.ToArray())
            {
                Hit(theM, 100000);
            }
            // One frame lets the killed monsters go before the test goes on.
            Run("frames 1");
        }

        /// <summary>
        /// Puts the leader on a path cell beside the Exit and walks it onto the Exit along the corridor.
        /// </summary>
        private void WalkToExit()
        {
            foreach (Cell theCell in GM.GetCurrentMap().cellsOnMap)
            {
                if ("Exit" == theCell.type)
                {
                    // Each neighbour offset comes with the arrow that points from that neighbour
                    // to the Exit: the cell at x - 1 lies left of it, so RightArrow. Cell y maps
                    // to world z, and UpArrow increases z.
                    foreach ((int theX, int theY, string theKey) in new[] { (-1, 0, "RightArrow"), (1, 0, "LeftArrow"), (0, -1, "UpArrow"), (0, 1, "DownArrow") })
                    {
                        Cell theBeside = GM.GetCurrentMap().GetCell(theCell.x + theX, theCell.y + theY);
                        if (null != theBeside && "Path" == theBeside.type)
                        {
                            // Stands the leader 0.7 of a cell from the Exit centre, inside the
                            // neighbour. For an Exit at (10, 5) with a Path at (9, 5), that is x
                            // 9.3, z 5; six frames of the arrow carry it onto the Exit.
                            GM.PlayerTeam[0].transform.position = new Vector3(theCell.x + theX * 0.7f, 0.2f, theCell.y + theY * 0.7f);
                            Run("hold " + theKey + " 6");
                            // Stops at the first Exit with a Path beside it. If there is none, the
                            // leader is not moved.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The centre of a path cell 1.5 to 2.5 away from thePos, where a pawn stands clear of walls.
        /// </summary>
        private static Vector3 PathCellNear(Vector3 thePos)
        {
            foreach (Cell theCell in GM.GetCurrentMap().cellsOnMap)
            {
                // Takes y from thePos, so only the x and z distance counts.
                Vector3 theCentre = new Vector3(theCell.x, thePos.y, theCell.y);
                float theDistance = Vector3.Distance(theCentre, thePos);
                if ("Path" == theCell.type && theDistance >= 1.5f && theDistance <= 2.5f)
                {
                    // The first matching cell in map order wins. If none matches, thePos itself
                    // comes back.
                    return theCentre;
                }
            }
            return thePos;
        }

        /// <summary>
        /// The HP bar fill of a team member: the bars are made in team order.
        /// </summary>
        private static float HPBarFill(int theMember)
        {
            int theIndex = 0;
            foreach (GameObject theGO in Runner.SceneObjects)
            {
                // theIndex counts HP bars only: && stops at a failed name check, so theIndex++
                // runs only for bars. Member 2 is the third bar made.
                if ("HPBar(Clone)" == theGO.name && theMember == theIndex++)
                {
                    return theGO.transform.Find("HP").GetComponent<UISprite>().fillAmount;
                }
            }
            // Gives -1 when there are fewer bars than theMember + 1.
            return -1;
        }

        [Fact]
        public void LevelStart_DungeonTeamBesideEntranceAndMonstersOfTheLevel()
        {
            StartLevel();
            DataManager.LevelData theLevel = Game_Common.StageLevelsSystemManager.GetSelectedLevelData();
            Map theMap = GM.GetCurrentMap();
            // The generated map takes its size and theme from the selected level's data.
            Assert.Equal(theLevel.MapX, theMap.size_X);
            Assert.Equal(theLevel.MapY, theMap.size_Y);
            Assert.Equal(theLevel.MapTheme, Generator_Generic_World.theme);
            Assert.NotNull(Find("Path(Clone)"));

            Address theE = GM.GetEntrance();
            // Where each team member stands in x and z relative to the entrance, at y 0.2: member
            // 0 at (0, -1), member 1 at (1, -1), member 2 at (1, 0).
            Vector3[] theOffsets = { new Vector3(0, 0.2f, -1), new Vector3(1, 0.2f, -1), new Vector3(1, 0.2f, 0) };
            for (int i = 0; i < 3; i++)
            {
                GameObject theGO = GM.PlayerTeam[i];
                Assert.Equal("PlayerTeam", theGO.tag);
                // Team slots are counted from 1 and PlayerTeam from 0, so member i comes from slot
                // i + 1.
                Assert.Equal(Game_Common.DBSystemManager.GetTable_Character(Game_Common.TeamSystemManager.GetPlayerTeamUnitID(i + 1)).Class, Pawn(theGO).CharacterClassEnum.ToString());
                Assert.True(Vector3.Distance(new Vector3(theE.x, 0, theE.y) + theOffsets[i], theGO.transform.position) < 0.3f);
                // Only the leader, member 0, is player driven: it has a PlayerController and its
                // AI child is off, and the other members are the reverse.
                Assert.Equal(0 < i, theGO.transform.Find("AI").gameObject.activeSelf);
                Assert.Equal(0 == i, null != theGO.GetComponent<PlayerController>());
            }
            Assert.Same(GM.PlayerTeam[0].transform, GM.ARPGCameraController.target);

            int theRoom = theLevel.RoomMonsterrCount_Warrior + theLevel.RoomMonsterCount_Archer + theLevel.RoomMonsterCount_Mage + theLevel.RoomMonsterCount_Priest;
            // Path monsters plus the four per-room class counts for each room.
            Assert.Equal(theLevel.PathMonsterCount + theMap.Rooms.Count * theRoom, GM.MonsterGOList.Count);
            Assert.All(GM.MonsterGOList, m => Assert.True("Enemy" == m.tag && m.transform.Find("MonsterAI").gameObject.activeSelf));
        }

        [Fact]
        public void AnEmptyThirdSlotLeavesTwoPawnsAndTheLevelPlays()
        {
            StartLevel(2);
            Assert.NotNull(GM.PlayerTeam[1]);
            // The empty third slot gives a null entry rather than a pawn.
            Assert.Null(GM.PlayerTeam[2]);
            Assert.Equal(2, Runner.SceneObjects.Count(g => "PlayerTeam" == g.tag));
            Assert.NotEmpty(GM.MonsterGOList);

            Vector3 theStart = GM.PlayerTeam[0].transform.position;
            // Five frames of RightArrow move the leader of the two-member team.
            Run("hold RightArrow 5");
            Assert.NotEqual(theStart, GM.PlayerTeam[0].transform.position);
        }

        [Fact]
        public void ArrowKeysMoveTheLeader_ExitWins()
        {
            StartLevel();
            Transform theLeader = GM.PlayerTeam[0].transform;
            // One frame's move at the leader's MoveSpeed. Ten frames right add 10 steps to x, and
            // five frames up add 5 steps to z, checked to 3 decimals.
            float theStep = Pawn(theLeader.gameObject).Property.MoveSpeed * Time.deltaTime;
            Vector3 theStart = theLeader.position;
            Run("hold RightArrow 10", "hold UpArrow 5");
            Assert.Equal(theStart.x + 10 * theStep, theLeader.position.x, 3);
            Assert.Equal(theStart.z + 5 * theStep, theLeader.position.z, 3);

            WalkToExit();
            // Reaching the Exit with monsters still alive wins with one draw; the all-dead test
            // below gets two.
            Assert.Equal(GameplayManager.EGameplayeState.Success, GM.GameplayStateEnum);
            Assert.True(Find("Panel_Success").activeSelf);
            Assert.False(Find("Panel_Play").activeSelf);
            Assert.Equal(1, GM.DrawAwardCount);
        }

        [Fact]
        public void TeammateGoesForAnEnemyAndHits_FollowsTheLeaderWithout_BumpFlag()
        {
            StartLevel();
            GameObject theW = GM.PlayerTeam[2];
            // Member 2 is confirmed to be the Warrior so that its sword is the only weapon at
            // work; member 1 is switched off next.
            Assert.Equal(CharacterSystemManager.ECharacterClass.Warrior, Pawn(theW).CharacterClassEnum);
            GameObject theP = GM.PlayerTeam[1];
            theP.SetActive(false);
            GameObject theM = GM.MonsterGOList[0];
            // Only theM stays active, and with its MonsterAI off it stands still 2 units right of
            // the Warrior.
            GM.MonsterGOList.ForEach(m => m.SetActive(m == theM));
            theM.transform.Find("MonsterAI").gameObject.SetActive(false);
            theM.transform.position = theW.transform.position + new Vector3(2, 0, 0);
            Run("frames 100");
            // After 100 frames the Warrior's AI has picked the monster and closed to within 0.5 of
            // it.
            Assert.Same(theM, Memory(theW, "AI").GetItem<GameObject>("ActionTargetGO"));
            Assert.True(Vector3.Distance(theW.transform.position, theM.transform.position) <= 0.5f);
            // Only the Warrior's sword can have hurt it.
            Assert.True(Pawn(theM).Property.Health < 190);

            // No enemy left: it walks to the leader.
            Hit(theM, 100000);
            Transform theLeader = GM.PlayerTeam[0].transform;
            // The leader is put 3 units off, and 60 frames bring the Warrior within 1 unit of it.
            theLeader.position = theW.transform.position + new Vector3(3, 0, 0);
            Run("frames 60");
            Assert.True(Vector3.Distance(theW.transform.position, theLeader.position) < 1f);

            // Moving into a teammate raises the flag.
            theLeader.position = theW.transform.position + new Vector3(3, 0, 0);
            // The leader is moved off again so the Warrior sets out toward it, and member 1 is
            // switched on at the Warrior's spot. One frame then sets CrashWithTeamMate in the
            // Warrior's memory.
            theP.SetActive(true);
            theP.transform.position = theW.transform.position;
            Run("frames 1");
            Assert.True(Memory(theW, "AI").GetItem<bool>("CrashWithTeamMate"));
        }

        [Fact]
        public void MonsterTargetsTheTeamTagWithinItsRadiusAndAttacks()
        {
            StartLevel();
            // The last monster in the list, checked to start more than 8 units from the leader,
            // with the other members off.
            GameObject theM = GM.MonsterGOList[GM.MonsterGOList.Count - 1];
            GM.PlayerTeam[1].SetActive(false);
            GM.PlayerTeam[2].SetActive(false);
            Assert.True(Vector3.Distance(theM.transform.position, GM.PlayerTeam[0].transform.position) > 8);
            Run("frames 5");
            Assert.Equal("PlayerTeam", Memory(theM, "MonsterAI").GetItem<string>("ActionTargetTag"));
            // After 5 frames the monster aims at the PlayerTeam tag but has no target object,
            // since no member is near.
            Assert.Null(Memory(theM, "MonsterAI").GetItem<GameObject>("ActionTargetGO"));

            GameObject theLeader = GM.PlayerTeam[0];
            // Puts the leader on a path cell 1.5 to 2.5 units from the monster, clear of walls and
            // within its reach.
            theLeader.transform.position = PathCellNear(theM.transform.position);
            float theHP = Pawn(theLeader).Property.Health;
            Run("frames 60");
            Assert.Same(theLeader, Memory(theM, "MonsterAI").GetItem<GameObject>("ActionTargetGO"));
            // Within 60 frames the monster targets the leader, and its hits lower the leader's
            // health.
            Assert.True(Pawn(theLeader).Property.Health < theHP);
        }

        [Fact]
        public void HitsHurtByKind_HUDNumbers_DeathOnlyBelowZero()
        {
            StartLevel();
            CharacterPawn theM = Pawn(GM.MonsterGOList[0]);
            theM.Property.Health = 1000;
            // The teammate Warrior's sword missile: physical, against armor.
            DamageBase theSword = GM.PlayerTeam[2].GetComponent<PawnWeapon>().WeaponLauncher.Missile.GetComponent<DamageBase>();
            // The Missile template's DamageBase is sent directly, so it hits without flying.
            theM.SendMessage("ApplyDamage", theSword);
            // Expected physical damage: Damage over 1 + Armor / 100, truncated to int.
            int thePhysical = (int)(theSword.Damage / (1 + theM.Property.Armor / 100));
            Assert.Equal(1000 - thePhysical, theM.Property.Health);
            Hit(theM.gameObject, 100, DamageBase.EDamageValueType.Magic);
            // The magic hit is reduced by resist in the same way and is truncated too.
            Assert.Equal(1000 - thePhysical - (int)(100 / (1 + theM.Property.MagicResist / 100)), theM.Property.Health);
            // Damage on a monster shows as a white number.
            Assert.Contains((thePhysical.ToString(), Color.white), HUDText.Shown);

            theM.Property.Health = 50;
            // 50 damage on 50 health leaves exactly 0, and after a frame the monster still exists.
            Hit(theM.gameObject, 50);
            Run("frames 1");
            Assert.True(theM);
            Assert.Equal(0, theM.Property.Health);
            // One more point takes it below zero: a frame later it is destroyed and out of
            // MonsterGOList.
            Hit(theM.gameObject, 1);
            Run("frames 1");
            Assert.False(theM);
            Assert.DoesNotContain(theM.gameObject, GM.MonsterGOList);
        }

        [Fact]
        public void HPRegenEachSecond_HPBarFill()
        {
            StartLevel();
            // With all monsters off, only regen changes health.
            GM.MonsterGOList.ForEach(m => m.SetActive(false));
            CharacterPawn theW = Pawn(GM.PlayerTeam[2]);
            // Health over the cap drops to it at the next regen.
            theW.Property.Health = 1000000;
            // 32 frames cover at least one regen tick, and the health after it is the cap, checked
            // to be under 1000.
            Run("frames 32");
            float theMax = theW.Property.Health;
            Assert.True(theMax < 1000);

            theW.Property.Health = 10;
            // Steps single frames, up to 31, until the next tick moves health off 10.
            for (int i = 0; i < 31 && 10 == theW.Property.Health; i++)
            {
                Run("frames 1");
            }
            // One tick adds the pawn's HealthRegen plus the team's HP regen buff for this pawn.
            float theRegen = theW.Property.HealthRegen + Game_Common.TeamSystemManager.GetBuffValue(theW.gameObject, TeamSystemManager.EBuff.CharacterProperty_HPRegen);
            Assert.Equal(10 + theRegen, theW.Property.Health);
            // 29 more frames bring no tick, and 2 more bring the second one, so the ticks come 30
            // or 31 frames apart.
            Run("frames 29");
            Assert.Equal(10 + theRegen, theW.Property.Health);
            Run("frames 2");
            Assert.Equal(10 + 2 * theRegen, theW.Property.Health);
            // The third HP bar belongs to member 2, and its fill is health over the cap: (10 + 2 ×
            // regen) / theMax.
            Assert.Equal(theW.Property.Health / theMax, HPBarFill(2), 4);
        }

        [Fact]
        public void MonsterDeathDropsCoinEffectAndGivesCoins()
        {
            StartLevel();
            DataManager.LevelData theLevel = Game_Common.StageLevelsSystemManager.GetSelectedLevelData();
            GameObject theM = GM.MonsterGOList[0];
            int theCount = GM.MonsterGOList.Count;
            Hit(theM, 100000);
            // The coin effect appears at the dead monster's position.
            GameObject theFx = Find("FX_CoinDrop(Clone)");
            Assert.NotNull(theFx);
            Assert.Equal(theM.transform.position, theFx.transform.position);
            // Coins are 0 at the start of a level, so the balance is the drop itself, checked to
            // lie from MonsterCoinMin to MonsterCoinMax - 1.
            Assert.InRange(Coins(), theLevel.MonsterCoinMin, theLevel.MonsterCoinMax - 1);
            Assert.Equal(theCount - 1, GM.MonsterGOList.Count);

            // Hit again before it is gone at the end of the frame, it dies only once.
            int theCoins = Coins();
            Hit(theM, 100000);
            // The second hit in the same frame pays no coins and makes no second effect.
            Assert.Equal(theCoins, Coins());
            Assert.Single(Runner.SceneObjects, go => "FX_CoinDrop(Clone)" == go.name);
        }

        [Fact]
        public void LeaderDeath_ReviveForGemsAtRisingPrice_TooFewPulses_GiveUpFailsToMain()
        {
            StartLevel();
            string theGem = QYStoreAssets.GEM_CURRENCY.ItemId;
            // 2000000 real damage takes the leader below zero. After one frame the game pauses,
            // and the no-life panel offers revive for 10.
            Hit(GM.PlayerTeam[0], 2000000);
            Run("frames 1");
            Assert.Equal(GameplayManager.EGameplayeState.Pause, GM.GameplayStateEnum);
            Assert.True(Find("Panel_NoLife").activeSelf);
            Assert.Contains("UIBtn_Revive/Label: 10", Screen());

            // With 0 gems the revive click only starts the free money button's TweenScale, and the
            // game stays paused.
            Run("click UI Root/Panel_NoLife/UIBtn_Revive");
            Assert.True(Find("UIBtn_FreeMoney").GetComponent<TweenScale>().enabled);
            Assert.Equal(GameplayManager.EGameplayeState.Pause, GM.GameplayStateEnum);

            StoreInventory.GiveItem(theGem, 15);
            // 15 gems pay the price of 10, leaving 5. Play resumes with every member alive and the
            // leader still player driven.
            Run("click UI Root/Panel_NoLife/UIBtn_Revive");
            Assert.Equal(5, StoreInventory.GetItemBalance(theGem));
            Assert.Equal(GameplayManager.EGameplayeState.Playing, GM.GameplayStateEnum);
            Assert.True(Find("Panel_Play").activeSelf);
            Assert.All(GM.PlayerTeam, m => Assert.True(m));
            Assert.NotNull(GM.PlayerTeam[0].GetComponent<PlayerController>());

            Hit(GM.PlayerTeam[0], 2000000);
            Run("frames 1");
            // The second death shows a price of 20.
            Assert.Contains("UIBtn_Revive/Label: 20", Screen());
            // Giving up fails the level, and OK on the fail panel returns to MainScene after two
            // frames.
            Run("click UI Root/Panel_NoLife/UIBtn_GiveUp");
            Assert.Equal(GameplayManager.EGameplayeState.Fail, GM.GameplayStateEnum);
            Assert.True(Find("Panel_Fail").activeSelf);
            Run("click UI Root/Panel_Fail/UIBtn_OK", "frames 2");
            Assert.Equal("MainScene", Runner.CurrentScene);
        }

        [Fact]
        public void SuccessAllDead_TwoDrawsRewardUnlockAwardShown_OKOpensDraw()
        {
            StartLevel();
            // Before the win, the level checked by IfLevelUnLock(0, 1, Easy) is locked.
            Assert.False(Game_Common.StageLevelsSystemManager.IfLevelUnLock(0, 1, DataManager.ELevelDifficulty.Easy));
            KillAllMonsters();
            // The balance is taken after the kills, so the monsters' drops are not counted in the
            // reward.
            int theCoins = Coins();
            WalkToExit();
            // With every monster dead, the exit gives two draws, a 100 coin reward and the unlock.
            // The success panel's award shows a coin sprite and 100.
            Assert.Equal(2, GM.DrawAwardCount);
            Assert.Equal(theCoins + 100, Coins());
            Assert.True(Game_Common.StageLevelsSystemManager.IfLevelUnLock(0, 1, DataManager.ELevelDifficulty.Easy));
            string theScreen = Screen();
            Assert.Contains("sprite: UI Root/Panel_Success/UIGO_Award: Sprite_Coin", theScreen);
            Assert.Contains("label: UI Root/Panel_Success/UIGO_Award/Label_Num: 100", theScreen);

            // OK opens the draw panel with the two chances.
            Run("click UI Root/Panel_Success/UIBtn_OK", "frames 1");
            Assert.True(Find("Panel_Draw").activeSelf);
            Assert.Contains("UILabel_DrawChance: Chance:2", Screen());
        }

        [Fact]
        public void DrawEachButtonOnce_UnitInBagAndShown_OKCloses_LastReturnsToMain()
        {
            StartLevel();
            KillAllMonsters();
            WalkToExit();
            Run("click UI Root/Panel_Success/UIBtn_OK", "frames 1");
            const string Draw = "UI Root/Panel_Draw/";
            // Bag count before drawing; a drawn unit goes to the next slot.
            int theBag = Game_Common.DBSystemManager.GetVaildBagUnitCount();

            // A draw adds one unit at the end of the bag, shows its class in the detail panel, and
            // puts a child under TeamUnitT.
            Run("click " + Draw + "UIGrid_Draw/UIBtn_Award_1");
            Assert.Equal(theBag + 1, Game_Common.DBSystemManager.GetVaildBagUnitCount());
            Table_Character theUnit = Game_Common.DBSystemManager.GetTable_Character(Game_Common.DBSystemManager.LoadTeamUnitID(theBag + 1));
            Assert.Contains(Draw + "DetailT/TeamUnitDetail(Clone)/Label_Class: " + theUnit.Class, Screen());
            Assert.NotNull(Find("Panel_Draw").transform.Find("TeamUnitT").GetChild(0));

            // OK closes the detail, and one chance remains.
            Run("click " + Draw + "UIBtn_OK");
            Assert.False(Find("TeamUnitDetail(Clone)").activeSelf);
            Assert.Contains("Chance:1", Screen());
            // A button already used adds nothing.
            Run("click " + Draw + "UIGrid_Draw/UIBtn_Award_1");
            Assert.Equal(theBag + 1, Game_Common.DBSystemManager.GetVaildBagUnitCount());
            // The second button uses the last chance; after its OK the scene is still
            // LevelGameplay.
            Run("click " + Draw + "UIGrid_Draw/UIBtn_Award_2", "click " + Draw + "UIBtn_OK");
            Assert.Equal(theBag + 2, Game_Common.DBSystemManager.GetVaildBagUnitCount());
            Assert.Equal("LevelGameplay", Runner.CurrentScene);

            // OK with no chances left goes back to MainScene.
            Run("click " + Draw + "UIBtn_OK", "frames 2");
            Assert.Equal("MainScene", Runner.CurrentScene);
        }

        [Fact]
        public void GameplayBarFollowsCoinAndGemBalances()
        {
            StartLevel();
            // The bar shows 0 coins at the start of the level.
            Assert.Contains("label: UI Root/PlayerBar/UILabel_Coin: 0", Screen());
            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, 250);
            StoreInventory.GiveItem(QYStoreAssets.GEM_CURRENCY.ItemId, 7);
            // No frames run between the gifts and Screen, so the labels follow balance changes at
            // once.
            string theScreen = Screen();
            Assert.Contains("label: UI Root/PlayerBar/UILabel_Coin: 250", theScreen);
            Assert.Contains("label: UI Root/PlayerBar/UILabel_Gem: 7", theScreen);
            StoreInventory.TakeItem(QYStoreAssets.GEM_CURRENCY.ItemId, 3);
            // Taking 3 of 7 gems shows 4.
            Assert.Contains("label: UI Root/PlayerBar/UILabel_Gem: 4", Screen());
        }

        [Fact]
        public void EscapeReturnsToMainScene()
        {
            StartLevel();
            // Escape during play, then two frames, ends in MainScene.
            Run("key Escape", "frames 2");
            Assert.Equal("MainScene", Runner.CurrentScene);
        }
    }
}
