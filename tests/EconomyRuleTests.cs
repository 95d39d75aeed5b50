/*
 * Checks the coin economy and the bag on a started game. Units are made with the team generator
 * and stored in the bag through DBSystemManager. They are addressed by their bag slot's team unit
 * id, or, for upgrades, by the character UID that TeamSystemManager gives for that id. Coin and
 * gem balances are read and given through the store inventory, so each test sets its own funds.
 * The last two tests drive the level button and the revive panel through the host's click and
 * frame commands.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;
using CC = TorvaVia.CharacterSystemManager.ECharacterClass;

namespace TorvaVia.Tests
{
    /// <summary>
    /// Upgrade, sell, the bag's order and cap, and the revive price, on units stored in the bag.
    /// </summary>
    public class EconomyRuleTests : GameTest
    {
        public EconomyRuleTests()
        {
            StartGame();
        }

        private static DBSystemManager DB
        {
            get { return Game_Common.DBSystemManager; }
        }

        private static CharacterSystemManager CSM
        {
            get { return Game_Common.CharacterSystemManager; }
        }

        private static int Coins
        {
            // Reads the store's coin balance at each access, so it reflects spending between
            // reads.
            get { return StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId); }
        }

        private static GameObject Unit(CC theClass, int theLv)
        {
            // Casts the class to the weapon type by its number, so each class gets the weapon type
            // with the same enum value.
            return Game_Common.TeamSystemManager.GenerateTeamUnit(theClass, theLv, 0, 1f, (DataManager.EWeaponType)(int)theClass, 100, 0);
        }

        /// <summary>
        /// Puts a new unit in the bag and gives back its team unit id.
        /// </summary>
        private static long Stored(CC theClass, int theLv)
        {
            // The unit just added sits in the last slot, whose number equals the bag count, with
            // slots counted from 1; this relies on the bag keeping the order of adding.
            DB.AddTeamUnitToBag(Unit(theClass, theLv));
            return DB.LoadTeamUnitID(DB.GetVaildBagUnitCount());
        }

        [Fact]
        public void Upgrade_ChargesTheShownPrice_RefusedWithoutCoins()
        {
            // Upgrades work on the character UID, not on the team unit id that Stored returns.
            long theUID = Game_Common.TeamSystemManager.GetCharacterUID(Stored(CC.Warrior, 1));
            // The price to reach level 2 is 200, so 199 coins is one short.
            Assert.Equal(200, CSM.GetUpGradeCost(2));
            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, 199);

            Assert.False(CSM.CanCharacterUpgrade(theUID));
            // The refusal charges nothing and leaves the level at 1.
            Assert.False(CSM.UpgradeCharacter(theUID));
            Assert.Equal(199, Coins);
            Assert.Equal(1, DB.LoadCharacterLv(theUID));

            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, 1);
            // With exactly 200 coins the upgrade goes through and takes all 200, leaving 0.
            Assert.True(CSM.UpgradeCharacter(theUID));
            Assert.Equal(0, Coins);
            Assert.Equal(2, DB.LoadCharacterLv(theUID));
        }

        [Fact]
        public void Upgrade_StopsAtTheCap_WithoutCharging()
        {
            // An Archer at level 8 with 5000 coins can afford the step to 9.
            long theUID = Game_Common.TeamSystemManager.GetCharacterUID(Stored(CC.Archer, 8));
            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, 5000);

            Assert.Equal(2000, CSM.GetUpGradeCost(9));
            // 5000 - 2000 = 3000.
            Assert.True(CSM.UpgradeCharacter(theUID));
            Assert.Equal(3000, Coins);

            int theTargetLv, theMaxLv;
            // At level 9 the unit counts as capped. GetUpGradeCost gives -1 for level 10, which
            // marks no price, and both the check and the upgrade refuse without charging.
            Assert.True(CSM.IfCharacterMaxLv(theUID, out theTargetLv, out theMaxLv));
            Assert.Equal(10, theMaxLv);
            Assert.Equal(-1, CSM.GetUpGradeCost(10));
            Assert.False(CSM.CanCharacterUpgrade(theUID));
            Assert.False(CSM.UpgradeCharacter(theUID));
            Assert.Equal(3000, Coins);
            Assert.Equal(9, DB.LoadCharacterLv(theUID));
        }

        [Fact]
        public void Sell_GivesTheLevelsUpgradeTotal_AndDeletesOnlyThatUnit()
        {
            long theLv4 = Stored(CC.Warrior, 4);
            long theLv1 = Stored(CC.Mage, 1);

            // 200 + cost[1] + cost[2].
            Game_Common.TeamSystemManager.SellTeamUnit(theLv4);
            // Selling the level 4 unit pays 800: 200 for reaching level 2, and the two later steps
            // make up the other 600.
            Assert.Equal(800, Coins);
            // The sold unit's character row is gone, and the Mage, stored second, has moved up to
            // bag slot 1.
            Assert.Null(DB.GetTable_Character(theLv4));
            Assert.Equal(theLv1, DB.LoadTeamUnitID(1));
        }

        [Fact]
        public void Bag_InTheOrderAdded_MinusOnePastItsEnd_LaterUnitsMoveUpAfterDelete()
        {
            long theA = Stored(CC.Warrior, 1);
            long theB = Stored(CC.Archer, 1);
            long theC = Stored(CC.Mage, 1);

            // Slots 1 to 3 hold the units in the order added, and slot 4, past the end, gives -1.
            Assert.Equal(new[] { theA, theB, theC, -1 }, new[] { DB.LoadTeamUnitID(1), DB.LoadTeamUnitID(2), DB.LoadTeamUnitID(3), DB.LoadTeamUnitID(4) });
            // The character row stores the class as its name string.
            Assert.Equal("Archer", DB.GetTable_Character(DB.LoadTeamUnitID(2)).Class);

            DB.DeleteTeamUnitData(theB);
            // Deleting the middle unit moves C from slot 3 to slot 2, and slot 3 now gives -1.
            Assert.Equal(new[] { theA, theC, -1 }, new[] { DB.LoadTeamUnitID(1), DB.LoadTeamUnitID(2), DB.LoadTeamUnitID(3) });
        }

        [Fact]
        public void LevelPoint_ShowsSellMessageWith88Units_LoadsWith87()
        {
            GameObject theUnit = Unit(CC.Warrior, 1);
            // Adding the same GameObject 88 times still makes 88 bag entries, the count that
            // blocks entering a level.
            for (int i = 0; i < 88; i++)
            {
                DB.AddTeamUnitToBag(theUnit);
            }

            // Opens the level list and clicks level 1. With a full bag the scene stays MainScene,
            // and the screen shows the sell message with its NGUI color markup.
            Run("click UI Root/Panel_Enter/UIBtn_Level", "click UI Root/Panel_Levels/UIGO_NormalPanel/Levels/Level_1");
            Assert.Equal("MainScene", Runner.CurrentScene);
            Assert.Contains("[ff0000]Sell[-] some character in your bag", Screen());

            // With one unit fewer, 87, the same click starts the Loading scene.
            DB.DeleteTeamUnitData(DB.LoadTeamUnitID(1));
            Run("click UI Root/Panel_Levels/UIGO_NormalPanel/Levels/Level_1");
            Assert.Equal("Loading", Runner.CurrentScene);
        }

        [Fact]
        public void Revive_PaidWithExactlyThePrice_RedWhenShort_LastPriceHolds()
        {
            // Fills team slots 1 to 3 with stored level 1 Warriors, then loads LevelGameplay
            // directly and runs two frames so the level starts.
            for (int i = 1; i <= 3; i++)
            {
                Game_Common.TeamSystemManager.SetPlayerTeamUnitID(i, Stored(CC.Warrior, 1));
            }
            Load("LevelGameplay");
            Run("frames 2");
            // 10 gems is exactly the first revive price.
            StoreInventory.GiveItem(QYStoreAssets.GEM_CURRENCY.ItemId, 10);
            UIGO_Gameplay_PlayerNoLife theNoLife = UIGO_Gameplay_Main.instance.UIGO_Gameplay_PlayerNoLife;
            UILabel thePrice = theNoLife.UIBtn_Revive.transform.Find("Label").GetComponent<UILabel>();

            KillLeader();
            // The price label is black when the balance covers the price.
            Assert.Equal(Color.black, thePrice.color);
            Run("click UI Root/Panel_NoLife/UIBtn_Revive");
            // Paying 10 of 10 gems leaves 0 and closes the panel.
            Assert.Equal(0, StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId));
            Assert.False(theNoLife.gameObject.activeSelf);

            KillLeader();
            // The second death raises the price to 20, and with 0 gems the label turns red.
            Assert.Equal("20", thePrice.text);
            Assert.Equal(Color.red, thePrice.color);

            Assert.Equal(80, Game_Common.DataManager.GetRevieCost(3));
            // Index 7 costs the same 80 as index 3, so the price stops rising.
            Assert.Equal(80, Game_Common.DataManager.GetRevieCost(7));
        }

        /// <summary>
        /// A hit below 0 HP on the leader, as a monster's weapon sends it.
        /// </summary>
        private void KillLeader()
        {
            // Sets the leader to 1 health and hits it with 5 real damage, taking it to -4, below
            // zero. The hit has no Owner, so no attacker is healed or hurt. One frame lets the
            // no-life panel come up.
            GameObject theLeader = GameplayManager.instance.PlayerTeam[0];
            theLeader.GetComponent<CharacterPawn>().Property.Health = 1;
            DamageBase theHit = new GameObject("Hit").AddComponent<DamageBase>();
            theHit.Damage = 5;
            theHit.TargetTag = new[] { "PlayerTeam" };
            theHit.TargetDamageType = new[] { new DamageBase.DamageType { DamageOperationTypeEnum = DamageBase.EDamageOperationType.Hurt, DamageValueTypeEnum = DamageBase.EDamageValueType.Real } };
            theLeader.SendMessage("ApplyDamage", theHit);
            Run("frames 1");
        }
    }
}
