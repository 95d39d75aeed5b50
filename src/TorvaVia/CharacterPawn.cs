/*
 * Keeps one combatant's current and capped stats and resolves combat against them.
 * InitCharacterProperty fills both stat sets from class and level and must run before
 * GameplayDataInit, which adds the max-HP team buff and refills health, and before the per-frame
 * updates, which read the cap. ApplyDamage turns each hit entry matching this object's tag into a
 * heal or a mitigated hurt, then calls back into the attacker's pawn for life steal, spell vamp
 * and reflected damage. Health falling below zero runs Dead once, which raises OnPawnDead and
 * destroys the pawn and its HP bar.
 */
using UnityEngine;
using System;
using ProD;
using RAIN.Core;

namespace TorvaVia
{
    /// <summary>
    /// 角色棋子
    /// </summary>
    public class CharacterPawn : MonoBehaviour
    {
        public int CharacterLevel;

        /// <summary>
        /// 当前状态
        /// </summary>
        public CharacterProperty Property;

        /// <summary>
        /// 上限状态
        /// </summary>
        private CharacterProperty MaxProperty;

        public CharacterSystemManager.ECharacterClass CharacterClassEnum;

        /// <summary>
        /// A flat set of stats used both for the pawn's current values and for their caps; the
        /// operators build new objects and leave their operands unchanged.
        /// </summary>
        [System.Serializable]
        public class CharacterProperty
        {
            /// <summary>
            /// HP
            /// </summary>
            public float Health;
            /// <summary>
            /// HP再生
            /// </summary>
            public float HealthRegen;
            /// <summary>
            /// 移动速度
            /// </summary>
            public float MoveSpeed;
            /// <summary>
            /// 物理攻击
            /// </summary>
            public float AttackDamage;
            /// <summary>
            /// 魔法攻击
            /// </summary>
            public float AttackPower;
            /// <summary>
            /// 护甲
            /// </summary>
            public float Armor;
            /// <summary>
            /// 魔法防御
            /// </summary>
            public float MagicResist;
            /// <summary>
            /// 反伤
            /// </summary>
            public float Return;
            /// <summary>
            /// 生命偷取物理伤害
            /// </summary>
            public float LifeSteal;
            /// <summary>
            /// 吸血魔法伤害
            /// </summary>
            public float SpellVamp;

            /// <summary>
            /// Sums the two sets field by field into a new object, e.g. Health 100 plus Health 20
            /// gives Health 120.
            /// </summary>
            public static CharacterProperty operator+(CharacterProperty thePropertyA, CharacterProperty thePropertyB)
            {
                return new CharacterProperty()
                {
                    Health = thePropertyA.Health + thePropertyB.Health,
                    HealthRegen = thePropertyA.HealthRegen + thePropertyB.HealthRegen,
                    MoveSpeed = thePropertyA.MoveSpeed + thePropertyB.MoveSpeed,
                    AttackDamage = thePropertyA.AttackDamage + thePropertyB.AttackDamage,
                    AttackPower = thePropertyA.AttackPower + thePropertyB.AttackPower,
                    Armor = thePropertyA.Armor + thePropertyB.Armor,
                    MagicResist = thePropertyA.MagicResist + thePropertyB.MagicResist,
                    Return = thePropertyA.Return + thePropertyB.Return,
                    LifeSteal = thePropertyA.LifeSteal + thePropertyB.LifeSteal,
                    SpellVamp = thePropertyA.SpellVamp + thePropertyB.SpellVamp,
                };
            }
            /// <summary>
            /// Scales every field by an integer factor, e.g. Armor 5 times 3 gives 15; a factor of
            /// 0 zeroes every stat.
            /// </summary>
            public static CharacterProperty operator *(CharacterProperty thePropertyA, int theMultiple)
            {
                return new CharacterProperty()
                {
                    Health = thePropertyA.Health * theMultiple,
                    HealthRegen = thePropertyA.HealthRegen * theMultiple,
                    MoveSpeed = thePropertyA.MoveSpeed * theMultiple,
                    AttackDamage = thePropertyA.AttackDamage * theMultiple,
                    AttackPower = thePropertyA.AttackPower * theMultiple,
                    Armor = thePropertyA.Armor * theMultiple,
                    MagicResist = thePropertyA.MagicResist * theMultiple,
                    Return = thePropertyA.Return * theMultiple,
                    LifeSteal = thePropertyA.LifeSteal * theMultiple,
                    SpellVamp = thePropertyA.SpellVamp * theMultiple,
                };
            }
        }
        [System.Serializable]
        public class BuffProperty
        {
            public TeamSystemManager.EBuff BuffEnum;
            public CharacterSystemManager.ECharacterClass CharacterClass;
            public float Value;
            /// <summary>
            /// Returns the text after the first underscore of the enum name, so
            /// CharacterProperty_Armor gives Armor and CharacterProperty_HP_MAX gives only HP; a
            /// name with no underscore makes the index throw.
            /// </summary>
            public string GetBuffPropertyName()
            {
                return BuffEnum.ToString().Split('_')[1];
            }
        }


        public BuffProperty[] BuffPropertyArray;

        #region 战斗
        /// <summary>
        /// One clip is picked at random on every accepted ApplyDamage call; an empty array plays
        /// nothing.
        /// </summary>
        public UnityEngine.AudioClip[] HitSound;
        public GameObject DeadEffect;
        #endregion

        #region HP
        /// <summary>
        /// 头部位置
        /// </summary>
        public Transform HeadPos;
        /// <summary>
        /// 与主角摄像机的距离
        /// </summary>
        private float DisHPBarCam = 0;
        /// <summary>
        /// HPBar预设
        /// </summary>
        public GameObject HPBarPrefab;
        /// <summary>
        /// GameObject
        /// </summary>
        private GameObject HPBarGO;
        #endregion

        #region HUD
        /// <summary>
        /// Spawned under HUDRoot.go; floating numbers appear only if a HUDText sits somewhere
        /// beneath it.
        /// </summary>
        public GameObject HUDPrefab;
        public event System.Action<GameObject> OnPawnDead;
        private bool IsDead;
        private HUDText mText;
        /// <summary>
        /// 计时
        /// </summary>
        private float TimePass = 0; 
        #endregion
        
        /// <summary>
        /// Both stat sets come from the same class and level lookup, so health starts equal to the
        /// cap until GameplayDataInit adds the max-HP buff.
        /// </summary>
        public void InitCharacterProperty(CharacterSystemManager.ECharacterClass theECC, int theLv)
        {
            CharacterLevel = theLv;
            CharacterClassEnum = theECC;
            MaxProperty = Game_Common.CharacterSystemManager.GetPropertyByLevel(theECC, theLv);
            Property = Game_Common.CharacterSystemManager.GetPropertyByLevel(theECC, theLv);
        }

        public void GameplayDisplayInit()
        { 
            InitHPBar();
            InitHUDText();
        }
        public void GameplayDataInit()
        {
            // Each call adds the buff to the cap again; e.g. a cap of 100 with a buff of 20
            // becomes 120 and health is set to 120, and a second call would make it 140.
            MaxProperty.Health += Game_Common.TeamSystemManager.GetBuffValue(gameObject, TeamSystemManager.EBuff.CharacterProperty_HP_MAX);
            Property.Health = MaxProperty.Health;
        }

        private void InitHPBar()
        {
            if (null == HPBarGO)
            {
                // Instantiated without a parent, so it is not removed with the pawn; Dead and
                // OnDestroy destroy it explicitly.
                HPBarGO = (GameObject)GameObject.Instantiate(HPBarPrefab, HeadPos.position, HeadPos.rotation);
                HPBarGO.transform.Find("Label_Lv").GetComponent<UILabel>().text = "Lv." + CharacterLevel;
            }
        }
        
        private void InitHUDText()
        {
            // Without a HUD root mText stays null, and the damage and heal paths show no numbers.
            if (HUDRoot.go == null)
            {
                return;
            }
            // Adds the HUD prefab under the shared HUD root and makes it follow the head
            // transform.
            GameObject HUDObj = NGUITools.AddChild(HUDRoot.go, HUDPrefab);
            mText = HUDObj.GetComponentInChildren<HUDText>();
            HUDObj.AddComponent<UIFollowTarget>().target = HeadPos;
        }


        /// <summary>
        /// Reads from the given object's pawn, not this one: AD gives AttackDamage, AP gives
        /// AttackPower, and a null object or any other key gives 0. Buffs are excluded; callers add
        /// them separately.
        /// </summary>
        public float GetCharacterProperty(GameObject theCharacterGO, string thePropertyStr)
        {
            if (null == theCharacterGO)
                return 0;
            if ("AD" == thePropertyStr)
            {
                return theCharacterGO.GetComponent<CharacterPawn>().Property.AttackDamage;
            }
            else if ("AP" == thePropertyStr)
            {
                return theCharacterGO.GetComponent<CharacterPawn>().Property.AttackPower;
            }
            return 0;
        }

        /// <summary>
        /// 结算技能伤害
        /// </summary>
        /// <param name="theD">技能基础信息</param>
        public void ApplyDamage(DamageBase theD)
        {
            // Types and tags are paired by index, so mismatched lengths drop the whole hit, sound
            // included.
            if (theD.TargetDamageType.Length != theD.TargetTag.Length)
            {
                return;
            }
            // Plays before the tag check, so a hit whose entries match none of this pawn's tags
            // still makes a sound.
            if (HitSound.Length > 0)
            {
                UnityEngine.AudioSource.PlayClipAtPoint(HitSound[UnityEngine.Random.Range(0, HitSound.Length)], this.transform.position);
            }
            for (int i = 0; i < theD.TargetDamageType.Length; ++i)
            {
                // Every entry whose tag equals this object's tag applies, so two matching entries
                // apply twice.
                if (this.gameObject.tag == theD.TargetTag[i])
                {
                    switch (theD.TargetDamageType[i].DamageOperationTypeEnum)
                    {
                        case DamageBase.EDamageOperationType.Heal:   //治疗
                            float thehealvalue = 0;
                            // Heals ignore resistances: base Damage plus the owner's AP and AP
                            // buff, e.g. 20 + 30 + 10 = 60.
                            thehealvalue = theD.Damage + GetCharacterProperty(theD.Owner, "AP") + Game_Common.TeamSystemManager.GetBuffValue(theD.Owner, TeamSystemManager.EBuff.CharacterProperty_AttackPower);
                            Property.Health += thehealvalue;
                            // Clamped to the cap: 90 health healed by 60 with a cap of 120 ends at
                            // 120, though 60 is still shown.
                            Property.Health = Property.Health <= MaxProperty.Health ? Property.Health : MaxProperty.Health;
                            if (null != mText)
                                mText.Add(thehealvalue.ToString("0"), Color.green, 0);
                            break;
                        case DamageBase.EDamageOperationType.Hurt:   //伤害
                            float thedamagevalue = 0;
                            Color theTextColor = Color.white;
                            switch (theD.TargetDamageType[i].DamageValueTypeEnum)
                            {
                                case DamageBase.EDamageValueType.Physics://物理
                                    // Owner's base damage plus AD and AD buff, divided by 1 +
                                    // (armor + armor buff)/100; e.g. 50 + 30 = 80 against armor 60
                                    // plus buff 40 gives 80 / 2 = 40.
                                    thedamagevalue = (theD.Damage + GetCharacterProperty(theD.Owner, "AD") + Game_Common.TeamSystemManager.GetBuffValue(theD.Owner, TeamSystemManager.EBuff.CharacterProperty_AttackDamage)) / (1 + (Property.Armor + Game_Common.TeamSystemManager.GetBuffValue(this.gameObject, TeamSystemManager.EBuff.CharacterProperty_Armor)) / 100);
                                    
                                    if (null != theD.Owner)
                                    {
                                        theD.Owner.GetComponent<CharacterPawn>().ApplyLifeSteal(thedamagevalue);
                                    }
                                    break;
                                case DamageBase.EDamageValueType.Magic://魔法
                                    // Same shape as physical, using AP and magic resist; resist 0
                                    // with no buff leaves the sum unreduced.
                                    thedamagevalue = (theD.Damage + GetCharacterProperty(theD.Owner, "AP") + Game_Common.TeamSystemManager.GetBuffValue(theD.Owner, TeamSystemManager.EBuff.CharacterProperty_AttackPower)) / (1 + (Property.MagicResist + Game_Common.TeamSystemManager.GetBuffValue(this.gameObject, TeamSystemManager.EBuff.CharacterProperty_MagicResist)) / 100);
                                    
                                    if (null != theD.Owner)
                                    {
                                        theD.Owner.GetComponent<CharacterPawn>().ApplySpellVamp(thedamagevalue);
                                    }
                                    break;
                                case DamageBase.EDamageValueType.Real://真实
                                    // True damage adds the owner's AP and AD to the base, with no
                                    // buffs, no mitigation and no life steal or spell vamp.
                                    thedamagevalue = theD.Damage + GetCharacterProperty(theD.Owner, "AP") + GetCharacterProperty(theD.Owner, "AD");
                                    break;
                            }
                            // The int cast drops the fraction before subtracting, so 39.7 removes
                            // 39, matching the number shown.
                            Property.Health -= (int)thedamagevalue;
                            if ("PlayerTeam" == this.gameObject.tag)
                            {
                                theTextColor = Color.red;
                            }
                            if (null != mText)
                                mText.Add(((int)thedamagevalue).ToString("0"), theTextColor, 0);
                            if (null != theD.Owner)
                            {
                                // Runs ApplyReturn on the attacker's pawn, passing this object so
                                // the reflected share comes from this pawn's Return stat and is
                                // dealt to the attacker.
                                theD.Owner.GetComponent<CharacterPawn>().ApplyReturn(thedamagevalue, this.gameObject);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Death is checked once after all entries; health of exactly 0 survives, only a
            // negative value kills.
            if (0.0f > Property.Health)
            {
                Dead();
            }
        }

        /// <summary>
        /// 生命偷取
        /// </summary>
        /// <param name="theDamage"></param>
        public void ApplyLifeSteal(float theDamage)
        {
            float thehealvalue = 0;
            // Heal is the damage times the percentage of LifeSteal plus its buff; e.g. 40 damage
            // at 10% heals 4.
            thehealvalue = theDamage * (Property.LifeSteal + Game_Common.TeamSystemManager.GetBuffValue(this.gameObject, TeamSystemManager.EBuff.CharacterProperty_LifeSteal))/100;
            // Raised to at least 1, so 5 damage at 10% gives 0.5 and then 1, and even zero life
            // steal heals 1.
            thehealvalue = thehealvalue > 1 ? thehealvalue : 1;
            Property.Health += thehealvalue;
            Property.Health = Property.Health <= MaxProperty.Health ? Property.Health : MaxProperty.Health;
            if (null != mText)
                mText.Add(thehealvalue.ToString("0"), Color.green, 0);
        }

        /// <summary>
        /// 法术吸血
        /// </summary>
        /// <param name="theDamage"></param>
        public void ApplySpellVamp(float theDamage)
        {
            float thehealvalue = 0;
            // Same as life steal but with SpellVamp and its buff; the result is likewise raised to
            // at least 1 and clamped to the cap.
            thehealvalue = theDamage * (Property.SpellVamp + Game_Common.TeamSystemManager.GetBuffValue(this.gameObject, TeamSystemManager.EBuff.CharacterProperty_SpellVamp))/100;
            thehealvalue = thehealvalue > 1 ? thehealvalue : 1;
            Property.Health += thehealvalue;
            Property.Health = Property.Health <= MaxProperty.Health ? Property.Health : MaxProperty.Health;
            if (null != mText)
                mText.Add(thehealvalue.ToString("0"), Color.green, 0);
        }

        /// <summary>
        /// Runs on the attacker: theActionGO is the pawn that was hit, and its Return stat sets the
        /// share of theDamage bounced back.
        /// </summary>
        public void ApplyReturn(float theDamage, GameObject theActionGO)
        {
            float thedamagevalue = 0;
            Color theTextColor = Color.yellow;
            CharacterPawn theActionPawn = theActionGO.GetComponent<CharacterPawn>();
            // E.g. 40 damage against a pawn with Return 20 and no buff deals 40 * 20 / 100 = 8 to
            // the attacker.
            thedamagevalue = theDamage * (theActionPawn.Property.Return + Game_Common.TeamSystemManager.GetBuffValue(theActionGO, TeamSystemManager.EBuff.CharacterProperty_Return))/100;
            // At least 1 is reflected on every hurt hit, even when the hit pawn has no Return.
            thedamagevalue = thedamagevalue > 1 ? thedamagevalue : 1;
            Property.Health -= thedamagevalue;
            if ("PlayerTeam" == this.gameObject.tag)
            {
                theTextColor = Color.red;
            }
            if (null != mText)
                mText.Add(thedamagevalue.ToString("0"), theTextColor, 0);
            if (0.0f > Property.Health)
            {
                Dead();
            }
        }

        void Update()
        {
            if (null!=GameplayManager.instance)
            {
                UpdateHPRegen();
                UpateHPBar();
            }
        }

        private void UpateHPBar()
        {
            if (null != HPBarGO)
            {
                HPBarGO.transform.position = UI_Utility.WorldToUI(HeadPos.position);
                // Fill is current over capped health, e.g. 30 of 120 gives 0.25.
                HPBarGO.transform.Find("HP").GetComponent<UISprite>().fillAmount = Property.Health / MaxProperty.Health;
                
            }
            
        }

        /// <summary>
        /// 对角色HP进行再生
        /// </summary>
        private void UpdateHPRegen()
        {
            TimePass += UnityEngine.Time.deltaTime;
            // The timer restarts at 0 instead of keeping the surplus, so with 0.4-second frames a
            // tick lands at 1.2 s, every third frame.
            if (1.0f < TimePass)
            {
                // Adds the regen stat plus its team buff once per tick, then clamps to the cap; no
                // death check runs here.
                Property.Health += Property.HealthRegen + Game_Common.TeamSystemManager.GetBuffValue(this.gameObject, TeamSystemManager.EBuff.CharacterProperty_HPRegen);
                Property.Health = Property.Health <= MaxProperty.Health ? Property.Health : MaxProperty.Health;
                TimePass = 0;
            }
        }
        /// <summary>
        /// 自身死亡
        /// </summary>
        private void Dead()
        {
            // A pawn hit again before it is destroyed at the end of the frame dies only once.
            if (IsDead)
            {
                return;
            }
            IsDead = true;
            // Subscribers receive the still-live GameObject, since the destroy calls come after.
            if (null != OnPawnDead)
            {
                OnPawnDead(this.gameObject);
            }
            if (null != HPBarGO)
            {
                GameObject.Destroy(HPBarGO);
            }
            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// When the character controller bumps an object with the same tag, sets CrashWithTeamMate
        /// in the AI working memory of the child AI for PlayerTeam or MonsterAI for Enemy; other
        /// tags are ignored.
        /// </summary>
        void OnControllerColliderHit(ControllerColliderHit hit)
        {
            if (hit.gameObject.tag == this.gameObject.tag)
            {
                RAIN.Core.AIRig rig = null;
                if ("PlayerTeam" == this.gameObject.tag)
                {
                    rig = this.gameObject.transform.Find("AI").GetComponent<AIRig>();
                    rig.AI.WorkingMemory.SetItem<bool>("CrashWithTeamMate", true);
                }
                else if ("Enemy" == this.gameObject.tag)
                {
                    rig = this.gameObject.transform.Find("MonsterAI").GetComponent<AIRig>();
                    rig.AI.WorkingMemory.SetItem<bool>("CrashWithTeamMate", true);
                }
            }
        }
        void OnDestroy()
        {
            // Removes the HP bar however the pawn is destroyed, since the unparented bar would
            // otherwise stay on screen.
            if (null != HPBarGO)
            {
                GameObject.Destroy(HPBarGO);
            }
        }
    }
}
