// Host example standing in for Unity's prefabs and art: engine assets holding the children, components and
// field values the scripts use, blank placeholders for models, materials and sounds, registered in Resources.
using System;
using UnityEngine;
using RAIN.Core;
using ProD;

namespace TorvaVia.Example
{
    /// <summary>
    /// Builds objects the way a scene or prefab file holds them.
    /// </summary>
    internal static class Make
    {
        /// <summary>
        /// A null parent leaves the new object as a root. The active flag applies to the object
        /// itself, so a child made inactive stays off even under an active parent.
        /// </summary>
        public static GameObject Child(GameObject theParent, string theName, bool theActive = true)
        {
            GameObject theGO = new GameObject(theName);
            if (null != theParent)
            {
                theGO.transform.parent = theParent.transform;
            }
            theGO.SetActive(theActive);
            return theGO;
        }

        /// <summary>
        /// Makes a new child and returns the component added to it, not the child; callers reach
        /// the object through .gameObject.
        /// </summary>
        public static T Add<T>(GameObject theParent, string theName, bool theActive = true) where T : Component
        {
            return Child(theParent, theName, theActive).AddComponent<T>();
        }

        public static UIButton Button(GameObject theParent, string theName, bool theActive = true)
        {
            return Add<UIButton>(theParent, theName, theActive);
        }

        /// <summary>
        /// Adds the parameter component to the given component's own object rather than to a new
        /// child. With no strings passed, ParamArray is an empty array.
        /// </summary>
        public static UIGO_Param Param(Component theC, params string[] theParams)
        {
            UIGO_Param theParam = theC.gameObject.AddComponent<UIGO_Param>();
            theParam.ParamArray = theParams;
            return theParam;
        }

        public static UILabel Label(GameObject theParent, string theName, string theText = "")
        {
            UILabel theLabel = Add<UILabel>(theParent, theName);
            theLabel.text = theText;
            return theLabel;
        }

        public static UISprite Sprite(GameObject theParent, string theName, string theSpriteName = "")
        {
            UISprite theSprite = Add<UISprite>(theParent, theName);
            theSprite.spriteName = theSpriteName;
            return theSprite;
        }

        /// <summary>
        /// The class icon with class and level labels, as team slots and bag items show a unit.
        /// </summary>
        public static void UnitInfo(GameObject theParent)
        {
            // The two labels hang under the icon sprite, so their paths run through
            // "Sprite_UnitInfo".
            GameObject theInfo = Sprite(theParent, "Sprite_UnitInfo").gameObject;
            Label(theInfo, "Label_Class");
            Label(theInfo, "Label_Lv");
        }

        public static Material Material(string theName)
        {
            Material theMat = new Material();
            theMat.name = theName;
            return theMat;
        }
    }

    internal static class Prefabs
    {
        /// <summary>
        /// Prefix for the tile assets, so Resources holds them under names such as "Blocky
        /// Theme3D/Cells/Wall".
        /// </summary>
        private const string CellsPath = "Blocky Theme3D/Cells/";

        /// <summary>
        /// These fields stay null until Build has run; the scene builders copy them into the fields
        /// of scene objects.
        /// </summary>
        public static GameObject HPBar;
        public static GameObject HUD;
        public static GameObject BagItem;
        public static GameObject ChangeItem;
        public static GameObject GameItem;
        public static GameObject Info;
        public static GameObject TeamUnitDetail;
        public static GameObject CoinDrop;
        public static GameObject DrawFX;
        public static GameObject SavePrefab;
        public static GameObject Monster;
        public static AudioClip Sound;

        /// <summary>
        /// Build is handed to Runner, which decides when it runs.
        /// </summary>
        public static void Create()
        {
            Runner.CreateAssets(Build);
        }

        private static void Build()
        {
            // A single blank clip, shared as every pawn's hit sound and as the stage object's
            // sound in MainScene.
            Sound = new AudioClip();
            Sound.name = "Blank";

            // HPBar, HUD and Sound are made before the characters, because each pawn copies them
            // into its fields.
            HPBar = new GameObject("HPBar");
            Make.Label(HPBar, "Label_Lv");
            Make.Sprite(HPBar, "HP", "HP");

            HUD = new GameObject("HUD");
            HUD.AddComponent<HUDText>();

            // Both list items share one shape: a button with a parameter holder, the unit info and
            // one child button. Only the two names differ.
            BagItem = BagUnitItem("SVItem_BagUnit", "Btn_Sell");
            ChangeItem = BagUnitItem("SVItem_ChangeUnit", "Btn_Change");

            // Built before Info, which takes it as its item prefab; in the other order that field
            // would be set to null.
            GameItem = new GameObject("SVItem_GameItem");
            GameItem.AddComponent<UISprite>();
            Make.Label(GameItem, "Label_Num");

            Info = new GameObject("UIGO_Info");
            UIGO_Info_Manager theInfo = Info.AddComponent<UIGO_Info_Manager>();
            theInfo.UILabel_Info = Make.Label(Info, "UILabel_Info");
            theInfo.UIGrid_Item = Make.Add<UIGrid>(Info, "UIGrid_Item");
            theInfo.SVItem_GameItemPrefab = GameItem;
            theInfo.UIBtn_OK = Make.Button(Info, "UIBtn_OK");

            TeamUnitDetail = new GameObject("TeamUnitDetail");
            TeamUnitDetail.AddComponent<UIPanel>();
            Make.Label(TeamUnitDetail, "Label_Class");
            Make.Label(TeamUnitDetail, "Label_Lv");
            Make.Label(TeamUnitDetail, "Label_Property");
            Make.Label(TeamUnitDetail, "Label_Buff");

            CoinDrop = new GameObject("FX_CoinDrop");
            DrawFX = new GameObject("FX_Draw");

            SavePrefab = new GameObject("SavePrefab");
            SavePrefab.AddComponent<SavePrefabFile>();

            Character("Char_Warrior");
            Character("Char_Archer");
            Character("Char_Mage");
            Character("Char_Priest");
            // Only the monster is kept in a field, for the Test scene; the four class characters
            // are reached through Resources.
            Monster = Character("Char_Monster");

            // Each weapon's missile component list has to include a DamageBase, since Weapon reads
            // one back to set what the missile hurts or heals.
            Weapon("Weapon_Sword", DamageBase.EDamageOperationType.Hurt, DamageBase.EDamageValueType.Physics, typeof(MeleeAttack));
            Weapon("Weapon_Bow", DamageBase.EDamageOperationType.Hurt, DamageBase.EDamageValueType.Physics, typeof(MoverBullet), typeof(Damage));
            // Within the 3 to 6 that the data rolls for a Mage missile's DistanceLock, which a unit rebuilt from the bag keeps.
            Weapon("Weapon_Staff", DamageBase.EDamageOperationType.Hurt, DamageBase.EDamageValueType.Magic, typeof(MoverMissile), typeof(Damage)).GetComponent<MoverMissile>().DistanceLock = 5;
            Weapon("Weapon_Wand", DamageBase.EDamageOperationType.Heal, DamageBase.EDamageValueType.Physics, typeof(RayShoot));

            // Each material is registered under "Materials/" by its name, for example
            // "Materials/MAT_Char_0".
            foreach (string theName in new[] { "MAT_Char_0", "MAT_Char_1", "MAT_Weapon_0", "MAT_Weapon_1" })
            {
                Resources.Register("Materials/" + theName, Make.Material(theName));
            }

            Tiles();
        }

        private static GameObject BagUnitItem(string theName, string theButtonName)
        {
            GameObject theItem = new GameObject(theName);
            theItem.AddComponent<UIButton>();
            theItem.AddComponent<UIGO_Param>();
            Make.UnitInfo(theItem);
            Make.Button(theItem, theButtonName);
            return theItem;
        }

        /// <summary>
        /// A pawn: its AI children wait inactive until the level turns on the side it plays.
        /// </summary>
        private static GameObject Character(string theName)
        {
            GameObject theGO = new GameObject(theName);

            CharacterPawn thePawn = theGO.AddComponent<CharacterPawn>();
            thePawn.Property = new CharacterPawn.CharacterProperty();
            // The head point sits one unit above the pawn's origin.
            thePawn.HeadPos = Make.Child(theGO, "HeadPos").transform;
            thePawn.HeadPos.localPosition = new Vector3(0, 1, 0);
            thePawn.HPBarPrefab = HPBar;
            thePawn.HUDPrefab = HUD;
            thePawn.HitSound = new[] { Sound };

            PawnWeapon theWeapon = theGO.AddComponent<PawnWeapon>();
            GameObject theHolder = Make.Child(theGO, "WeaponHolder");
            // Both weapon transforms hang under WeaponHolder, and the Test scene parents a weapon
            // to WeaponT's parent, which is this holder. The projectile point sits 0.3 forward
            // along z.
            theWeapon.WeaponT = Make.Child(theHolder, "WeaponT").transform;
            theWeapon.WeaponProjectileT = Make.Child(theHolder, "WeaponProjectileT").transform;
            theWeapon.WeaponProjectileT.localPosition = new Vector3(0, 0, 0.3f);

            // The controller's radius is 0.3, the same distance as the projectile point's offset.
            theGO.AddComponent<CharacterController>().radius = 0.3f;

            Make.Add<SkinnedMeshRenderer>(theGO, "BaseCharacter");

            // Each AddSequence call takes its step names in the order given. Both rigs start
            // inactive, and only MonsterAI gets an ActionRadius of 5 in its memory.
            AIRig theAI = Make.Add<AIRig>(theGO, "AI", false);
            theAI.AddSequence("FindShootTarget", "GetActionDistance", "MoveToTargetGO", "GetActionTime", "PawnShoot");
            theAI.AddSequence("FindPlayer", "CalculatePlayerDis", "MoveToPlayer");

            AIRig theMonsterAI = Make.Add<AIRig>(theGO, "MonsterAI", false);
            theMonsterAI.AddSequence("FindActionTargetTag", "GetActionDistance", "FindActionTarget", "MoveToTargetGO", "GetActionTime", "PawnShoot");
            theMonsterAI.SetMemory<float>("ActionRadius", 5f);

            GameObject theSupport = Make.Child(theGO, "AISupport");
            // The two aspect children start inactive, like the rigs.
            Make.Child(theSupport, "Entity_Aspect_PlayerTeam", false);
            Make.Child(theSupport, "Entity_Aspect_Monster", false);

            // Registered as "Character/" plus the name, the path the Test scene loads
            // "Character/Char_Warrior" from.
            Resources.Register("Character/" + theName, theGO);
            return theGO;
        }

        /// <summary>
        /// A launcher whose inactive child is the missile it fires; the missile hurts or heals as given.
        /// Gives back the missile.
        /// </summary>
        private static GameObject Weapon(string theName, DamageBase.EDamageOperationType theOperation, DamageBase.EDamageValueType theValue, params Type[] theMissileComponents)
        {
            GameObject theGO = new GameObject(theName);
            theGO.AddComponent<MeshRenderer>();

            // The missile is created inactive under its launcher, and the given component types
            // are added to it in the order listed.
            GameObject theMissile = Make.Child(theGO, "Missile", false);
            foreach (Type theType in theMissileComponents)
            {
                theMissile.AddComponent(theType);
            }
            // GetComponent takes the first DamageBase among the added types; if none of them
            // derives from it, this line throws. Each missile gets a single damage entry with the
            // given operation and value type.
            theMissile.GetComponent<DamageBase>().TargetDamageType = new[]
            {
                new DamageBase.DamageType { DamageOperationTypeEnum = theOperation, DamageValueTypeEnum = theValue }
            };

            WeaponLauncher theLauncher = theGO.AddComponent<WeaponLauncher>();
            theLauncher.Missile = theMissile;
            theLauncher.bFixedOuter = true;

            Resources.Register("Weapon/" + theName, theGO);
            // The missile rather than the launcher is returned, so a caller can tune it further,
            // as is done with the staff's DistanceLock.
            return theMissile;
        }

        /// <summary>
        /// One tile a ProD cell type, with the noise parts and the prop that PathNoise and WallNoise decorate
        /// with; walls stop pawns.
        /// </summary>
        private static void Tiles()
        {
            // One prop asset serves both walls and paths for their decoration.
            GameObject theProp = new GameObject("Prop");
            theProp.AddComponent<MeshRenderer>();
            Resources.Register(CellsPath + "Prop", theProp);

            // Each tile is named after its cell type, which is how Host's map recognises the
            // materialized clones in the Test scene once "(Clone)" is stripped.
            GameObject theWall = new GameObject("Wall");
            // The BoxCollider is what makes walls block pawns.
            theWall.AddComponent<BoxCollider>();
            theWall.AddComponent<WallNoise>().PropsArray = new[] { theProp };
            Resources.Register(CellsPath + "Wall", theWall);

            GameObject thePath = new GameObject("Path");
            PathNoise theNoise = thePath.AddComponent<PathNoise>();
            theNoise.NoiseMATArray = new[] { Make.Material("MAT_PathNoise") };
            theNoise.PropsArray = new[] { theProp };
            // Four children, "Noise_0" to "Noise_3", each with its own renderer.
            for (int i = 0; i < 4; i++)
            {
                Make.Add<MeshRenderer>(thePath, "Noise_" + i);
            }
            Resources.Register(CellsPath + "Path", thePath);

            // The Entrance and Exit tiles are empty objects; their names alone let Host's map draw
            // them as E and X.
            Resources.Register(CellsPath + "Entrance", new GameObject("Entrance"));
            Resources.Register(CellsPath + "Exit", new GameObject("Exit"));

            GameObject theTop = new GameObject("NoiseTopGO");
            theTop.AddComponent<MeshRenderer>();
            // The wall's top piece and its four top materials are registered under a "Wall/"
            // sub-path.
            Resources.Register(CellsPath + "Wall/NoiseTopGO", theTop);
            for (int i = 0; i < 4; i++)
            {
                Resources.Register(CellsPath + "Wall/MAT_Top_" + i, Make.Material("MAT_Top_" + i));
            }
        }
    }
}
