/*
 * Builds one team pawn and one monster pawn through the game's unit generators, overwrites their
 * properties with small known numbers, and sends them ApplyDamage with a freshly made DamageBase,
 * as a weapon hit arrives. Each test then checks the victim's health, the attacker's health after
 * steal and return, death, and the HUD numbers. The constructor runs the game to MainScene and
 * adds a HUD root before every test. Pawn and Hit are the only helpers, and Hit's tag and type
 * arrays have to line up one to one or the hit is dropped.
 */
using UnityEngine;
using Xunit;
using DT = DamageBase.EDamageValueType;
using OT = DamageBase.EDamageOperationType;

namespace TorvaVia.Tests
{
    /// <summary>
    /// CharacterPawn.ApplyDamage on pawns built by the game's managers, hit as the weapons hit.
    /// </summary>
    public class CombatRuleTests : GameTest
    {
        /// <summary>
        /// xUnit builds a fresh instance for each test, so every test starts from its own game
        /// start. The HUD root is added after StartGame, and one test destroys it again to check
        /// hits without HUD numbers.
        /// </summary>
        public CombatRuleTests()
        {
            StartGame();
            // MainScene has no HUD root; LevelGameplay brings one.
            new GameObject("HUDRoot").AddComponent<HUDRoot>();
        }

        /// <summary>
        /// theTeam picks the generator: true gives a team unit, false a monster, both a level 1
        /// Warrior with the Warrior weapon. Property is set after GameplayDisplayInit, so the
        /// values a test passes are the ones the hit reads.
        /// </summary>
        private static CharacterPawn Pawn(bool theTeam, CharacterPawn.CharacterProperty theProperty)
        {
            CharacterSystemManager.ECharacterClass theW = CharacterSystemManager.ECharacterClass.Warrior;
            GameObject theGO = theTeam
                ? Game_Common.TeamSystemManager.GenerateTeamUnit(theW, 1, 0, 1f, DataManager.EWeaponType.Warrior, 100, 0)
                : Game_Common.MonsterSystemManager.GenerateMonsterUnit(theW, 1, DataManager.EWeaponType.Warrior, 100, 0);
            CharacterPawn thePawn = theGO.GetComponent<CharacterPawn>();
            thePawn.GameplayDisplayInit();
            thePawn.Property = theProperty;
            return thePawn;
        }

        /// <summary>
        /// Builds the hit on a new GameObject. theTags and theTypes are parallel, so the i-th type
        /// applies to the i-th tag, and a null theOwner leaves Owner null so no attacker is
        /// credited. SendMessage calls ApplyDamage at once, so its results can be asserted on the
        /// next line.
        /// </summary>
        private static void Hit(CharacterPawn theTarget, CharacterPawn theOwner, int theDamage, string[] theTags, params (OT op, DT value)[] theTypes)
        {
            DamageBase theD = new GameObject("Hit").AddComponent<DamageBase>();
            theD.Damage = theDamage;
            theD.Owner = null == theOwner ? null : theOwner.gameObject;
            theD.TargetTag = theTags;
            theD.TargetDamageType = System.Array.ConvertAll(theTypes, t => new DamageBase.DamageType { DamageOperationTypeEnum = t.op, DamageValueTypeEnum = t.value });
            theTarget.gameObject.SendMessage("ApplyDamage", theD);
        }

        [Fact]
        public void PhysicalHit_ArmorReduces_LifeStealAndReturnFromReducedDamage_FloorOfOne()
        {
            CharacterPawn theAttacker = Pawn(true, new CharacterPawn.CharacterProperty { Health = 100, AttackDamage = 30, LifeSteal = 10 });
            CharacterPawn theVictim = Pawn(false, new CharacterPawn.CharacterProperty { Health = 500, Armor = 50, Return = 0.5f });

            // (120 + 30) / (1 + 50/100) = 100; steal 10% of 100; return 0.5% of 100 floored to 1.
            Hit(theVictim, theAttacker, 120, new[] { "Enemy" }, (OT.Hurt, DT.Physics));
            Assert.Equal(400f, theVictim.Property.Health);
            // 100 + 10 stolen - 1 returned = 109.
            Assert.Equal(109f, theAttacker.Property.Health);

            // No life steal still heals 1.
            theAttacker.Property.LifeSteal = 0;
            // The same 100 damage again takes the victim from 400 to 300. The attacker gains the
            // minimum 1 and loses the returned 1, so it stays at 109.
            Hit(theVictim, theAttacker, 120, new[] { "Enemy" }, (OT.Hurt, DT.Physics));
            Assert.Equal(300f, theVictim.Property.Health);
            Assert.Equal(109f, theAttacker.Property.Health);
        }

        [Fact]
        public void MagicHit_ResistReduces_TruncatedToInt_SpellVampFloorOfOne()
        {
            CharacterPawn theAttacker = Pawn(true, new CharacterPawn.CharacterProperty { Health = 100, AttackPower = 20 });
            // Armor 1000 is set only to show that a magic hit ignores it. The resist of 200 gives
            // the divisor 1 + 200/100 = 3.
            CharacterPawn theVictim = Pawn(false, new CharacterPawn.CharacterProperty { Health = 500, Armor = 1000, MagicResist = 200, Return = 60 });

            // (80 + 20) / 3 = 33.3 takes 33; vamp 0% heals 1; return 60% of 33.3 = 20.
            Hit(theVictim, theAttacker, 80, new[] { "Enemy" }, (OT.Hurt, DT.Magic));
            // 500 - 33 = 467: the victim loses the truncated value.
            Assert.Equal(467f, theVictim.Property.Health);
            // 100 + 1 healed - 20 returned = 81. The return is 60% of the untruncated 33.3; 60% of
            // 33 would give 19.8.
            Assert.Equal(81f, theAttacker.Property.Health, 3);
            // The HUD numbers come in this order: the attacker's heal, the victim's damage, then
            // the return.
            Assert.Equal(new[] { "1", "33", "20" }, HUDText.Shown.ConvertAll(t => t.text).ToArray());
        }

        [Fact]
        public void TeamVictim_ArmorBuffCounts_MonsterAttackerGetsNoBuff_RedNumber()
        {
            CharacterPawn theAttacker = Pawn(false, new CharacterPawn.CharacterProperty { Health = 100 });
            CharacterPawn theVictim = Pawn(true, new CharacterPawn.CharacterProperty { Health = 500, Armor = 50 });
            // The armor buff is pushed for the Warrior class, which is the victim's class, and
            // adds 50 to its own 50 armor.
            Game_Common.TeamSystemManager.PushBuffValue(TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterSystemManager.ECharacterClass.Warrior, 50);
            // Were this buff added to the monster's hit, (100 + 100) / 2 = 100 would leave 400
            // instead of 450.
            Game_Common.TeamSystemManager.PushBuffValue(TeamSystemManager.EBuff.CharacterProperty_AttackDamage, CharacterSystemManager.ECharacterClass.Buff, 100);

            // 100 / (1 + (50 + 50)/100) = 50; the AD buff is the team's, not the monster's.
            Hit(theVictim, theAttacker, 100, new[] { "PlayerTeam" }, (OT.Hurt, DT.Physics));
            Assert.Equal(450f, theVictim.Property.Health);
            // Damage to a team pawn shows as a red number.
            Assert.Contains(("50", Color.red), HUDText.Shown);
        }

        [Fact]
        public void RealHit_AddsApAndAd_IgnoresDefences_ZeroHpSurvives_BelowZeroDies()
        {
            CharacterPawn theAttacker = Pawn(true, new CharacterPawn.CharacterProperty { Health = 100, AttackPower = 5, AttackDamage = 7 });
            // 10 + 5 AP + 7 AD = 22, exactly the victim's health, with armor and resist ignored.
            CharacterPawn theVictim = Pawn(false, new CharacterPawn.CharacterProperty { Health = 22, Armor = 100, MagicResist = 100 });
            GameObject theDead = null;
            // Records the GameObject that the death event passes, to check that it fires only on
            // the second hit.
            theVictim.OnPawnDead += go => theDead = go;

            Hit(theVictim, theAttacker, 10, new[] { "Enemy" }, (OT.Hurt, DT.Real));
            // One frame lets any death handling of the hit run before the checks.
            Run("frames 1");
            Assert.Equal(0f, theVictim.Property.Health);
            // UnityEngine.Object converts to true while the object is not destroyed.
            Assert.True(theVictim.gameObject);
            Assert.Null(theDead);
            Assert.Equal(99f, theAttacker.Property.Health);

            Hit(theVictim, theAttacker, 10, new[] { "Enemy" }, (OT.Hurt, DT.Real));
            Run("frames 1");
            // The second 22 takes health to -22, below zero: the death event passes the victim's
            // GameObject, and a frame later the object is destroyed.
            Assert.Same(theVictim.gameObject, theDead);
            Assert.False(theVictim.gameObject);
        }

        [Fact]
        public void WithoutAHUDRoot_HitLifeStealAndReturnStillApply_NoNumbers()
        {
            // Removes the HUD root made in the constructor before any pawn or hit is made.
            Object.DestroyImmediate(HUDRoot.go);
            CharacterPawn theAttacker = Pawn(true, new CharacterPawn.CharacterProperty { Health = 100, AttackDamage = 30, LifeSteal = 10 });
            CharacterPawn theVictim = Pawn(false, new CharacterPawn.CharacterProperty { Health = 50, Armor = 50, Return = 0.5f });

            // 100 damage kills; steal 10, return 1.
            Hit(theVictim, theAttacker, 120, new[] { "Enemy" }, (OT.Hurt, DT.Physics));
            Run("frames 1");
            Assert.False(theVictim.gameObject);
            // The attacker still gets 100 + 10 - 1 = 109 with no HUD root.
            Assert.Equal(109f, theAttacker.Property.Health);
            // No HUD number was recorded at all, not even for the heal or the return.
            Assert.Empty(HUDText.Shown);
        }

        [Fact]
        public void Heal_AddsDamageAndAp_ClampedAtMaxHealth()
        {
            // AP 5 is added to the 50 heal: 100 + 55 = 155.
            CharacterPawn theHealer = Pawn(true, new CharacterPawn.CharacterProperty { Health = 100, AttackPower = 5 });
            CharacterPawn theAlly = Pawn(true, new CharacterPawn.CharacterProperty { Health = 100 });
            // The cap is the level 1 Warrior health from the class table, the same class and level
            // that Pawn generates.
            float theMax = Game_Common.CharacterSystemManager.GetPropertyByLevel(CharacterSystemManager.ECharacterClass.Warrior, 1).Health;

            Hit(theAlly, theHealer, 50, new[] { "PlayerTeam" }, (OT.Heal, DT.Physics));
            Assert.Equal(155f, theAlly.Property.Health);
            Hit(theAlly, theHealer, 50, new[] { "PlayerTeam" }, (OT.Heal, DT.Physics));
            // A second 55 would pass the cap, so health is cut to theMax.
            Assert.Equal(theMax, theAlly.Property.Health);
            // A heal gives the healer nothing back and costs it nothing.
            Assert.Equal(100f, theHealer.Property.Health);
        }

        [Fact]
        public void Hit_IgnoredOnLengthMismatch_AndOnOtherTag()
        {
            // AttackDamage 50 would make a real hit of 100 deal 150, so any applied hit would
            // show.
            CharacterPawn theAttacker = Pawn(true, new CharacterPawn.CharacterProperty { Health = 100, AttackDamage = 50 });
            CharacterPawn theVictim = Pawn(false, new CharacterPawn.CharacterProperty { Health = 500 });

            // Two tags but one type: the lengths differ, and the hit is dropped.
            Hit(theVictim, theAttacker, 100, new[] { "Enemy", "PlayerTeam" }, (OT.Hurt, DT.Real));
            // Monsters carry the Enemy tag, not PlayerTeam, so this hit is dropped too.
            Hit(theVictim, theAttacker, 100, new[] { "PlayerTeam" }, (OT.Hurt, DT.Real));
            Assert.Equal(500f, theVictim.Property.Health);
            Assert.Equal(100f, theAttacker.Property.Health);
            // Neither dropped hit showed a number or touched the attacker.
            Assert.Empty(HUDText.Shown);
        }
    }
}
