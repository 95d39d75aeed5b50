// Host example standing in for Unity's scene files: the six scenes, each built from the objects, children
// and field values its scripts use. Only the Test scene brings its own Game_Common when it is started alone.
using UnityEngine;
using ProD;

namespace TorvaVia.Example
{
    /// <summary>
    /// Each scene is registered by name with a builder that fills it; Program loads "Start" unless
    /// it is given another name.
    /// </summary>
    internal static class Scenes
    {
        public static void Register()
        {
            // These names must match the strings scenes are loaded by, such as the "MainScene"
            // that Game_Common is given below.
            Runner.RegisterScene("Start", Start);
            Runner.RegisterScene("Clear", Clear);
            Runner.RegisterScene("MainScene", MainScene);
            Runner.RegisterScene("Loading", Loading);
            Runner.RegisterScene("LevelGameplay", LevelGameplay);
            Runner.RegisterScene("Test", Test);
        }

        private static void Start()
        {
            // Start holds nothing but the manager object, built with bLoadScene true; Test builds
            // the same object with it false.
            Common(true);
        }

        private static void Clear()
        {
            new GameObject("GameDataClear").AddComponent<GameDataClear>();
        }

        private static void Loading()
        {
            new GameObject("LevelStream").AddComponent<LevelStream>();
        }

        /// <summary>
        /// The object that holds every manager and lives across scenes.
        /// </summary>
        private static Game_Common Common(bool theLoadScene)
        {
            // All ten managers sit on this one object, so GetComponent on it reaches any of them,
            // as Test does for TeamSystemManager.
            GameObject theGO = new GameObject("Game_Common");
            Game_Common theCommon = theGO.AddComponent<Game_Common>();
            theCommon.SceneNameStr = "MainScene";
            theCommon.bLoadScene = theLoadScene;
            theGO.AddComponent<DataManager>();
            theGO.AddComponent<DBSystemManager>();
            theGO.AddComponent<TeamSystemManager>();
            theGO.AddComponent<CharacterSystemManager>();
            theGO.AddComponent<WeaponSystemManager>();
            theGO.AddComponent<MonsterSystemManager>();
            theGO.AddComponent<ResourceSystemManager>();
            theGO.AddComponent<StageLevelsSystemManager>();
            theGO.AddComponent<PlayerDataManager>();
            theGO.AddComponent<RewardSystemManager>();
            return theCommon;
        }

        private static GameObject MainCamera()
        {
            GameObject theGO = new GameObject("Main Camera");
            // The "MainCamera" tag is the one Unity's Camera.main looks up. MainScene,
            // LevelGameplay and Test each make their own camera this way.
            theGO.tag = "MainCamera";
            theGO.AddComponent<Camera>();
            return theGO;
        }

        /// <summary>
        /// A null parent gives the panel no hierarchy parent, as for the entry panel and the unit
        /// page.
        /// </summary>
        private static UIGO_Hierarchy Hierarchy(GameObject theGO, UIGO_Hierarchy theParent)
        {
            UIGO_Hierarchy theH = theGO.AddComponent<UIGO_Hierarchy>();
            theH.Parent = theParent;
            return theH;
        }

        private static void AddTestButton(GameObject theParent, string theName, TestButton.ETestUIEvent theEvent)
        {
            TestButton theButton = Make.Add<TestButton>(theParent, theName);
            theButton.TestUIEventEnum = theEvent;
            // The UIButton is added beside the TestButton so that Host's screen lists the test
            // button and "click" can reach it by path, for example "UI Root/TestButtons/Btn_Team".
            theButton.gameObject.AddComponent<UIButton>();
        }

        private static void MainScene()
        {
            GameObject theCam = MainCamera();
            theCam.AddComponent<BlurEffect>();

            GameObject theRoot = new GameObject("UI Root");
            UIGO_MainScene_Manager theMain = theRoot.AddComponent<UIGO_MainScene_Manager>();
            // This is the info popup prefab, built in Prefabs with its own label, item grid and OK
            // button.
            theMain.UIGO_Info_Prefab = Prefabs.Info;

            // Entry panel, the only one open at the start.
            GameObject theEnterGO = Make.Child(theRoot, "Panel_Enter");
            theMain.UIGO_Enter_Manager = theEnterGO.AddComponent<UIGO_Enter_Manager>();
            theMain.UIGO_Enter_Manager.MainCam = theCam.GetComponent<Camera>();
            theMain.UIGO_Enter_Manager.UIBtn_Level = Make.Button(theEnterGO, "UIBtn_Level");
            // Its hierarchy node becomes the parent of the levels, team and bag panels below.
            UIGO_Hierarchy theEnterH = Hierarchy(theEnterGO, null);

            // Levels: nine points a stage page.
            GameObject theLevelsGO = Make.Child(theRoot, "Panel_Levels", false);
            UIGO_Levels_Manager theLevels = theLevelsGO.AddComponent<UIGO_Levels_Manager>();
            theMain.UIGO_Levels_Manager = theLevels;
            Hierarchy(theLevelsGO, theEnterH);
            theLevels.UIGO_NormalPanel = Make.Child(theLevelsGO, "UIGO_NormalPanel");
            theLevels.UIGO_LevelsRoot = Make.Child(theLevels.UIGO_NormalPanel, "Levels");
            // The points are "Level_1" to "Level_9", so once the panel is active the third one is
            // clicked as "UI Root/Panel_Levels/UIGO_NormalPanel/Levels/Level_3". Each carries an
            // empty parameter holder, an index label, a "Clear" label and a "Lock" sprite.
            for (int i = 1; i <= 9; i++)
            {
                UIButton thePoint = Make.Button(theLevels.UIGO_LevelsRoot, "Level_" + i);
                Make.Param(thePoint);
                Make.Label(thePoint.gameObject, "Label_LevelIndex");
                Make.Label(thePoint.gameObject, "Label_Clear", "Clear");
                Make.Sprite(thePoint.gameObject, "Sprite_Lock", "Lock");
            }
            theLevels.UIGO_LevelSelectedSign = Make.Sprite(theLevels.UIGO_NormalPanel, "UIGO_LevelSelectedSign", "SelectedSign").gameObject;
            theLevels.UIBtn_Left = Make.Button(theLevelsGO, "UIBtn_Left");
            theLevels.UIBtn_Right = Make.Button(theLevelsGO, "UIBtn_Right");
            theLevels.UIBtn_GO = Make.Button(theLevelsGO, "UIBtn_GO");
            // The clear-effect OK button starts inactive, so it is neither listed nor clickable
            // until it is switched on.
            theLevels.UIBtn_ClearEffectOK = Make.Button(theLevelsGO, "UIBtn_ClearEffectOK", false);

            // Team: three slots, the models stand on three anchors shown with the panel.
            GameObject theTeamGO = Make.Child(theRoot, "Panel_PlayerTeam", false);
            UIGO_PlayerTeam_Manager theTeam = theTeamGO.AddComponent<UIGO_PlayerTeam_Manager>();
            theMain.UIGO_PlayerTeam_Manager = theTeam;
            UIGO_Hierarchy theTeamH = Hierarchy(theTeamGO, theEnterH);
            theTeam.UIGO_PlayerTeamArray = new GameObject[3];
            theTeam.PlayerTeamTArray = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                UIButton theSlot = Make.Button(theTeamGO, "Slot_" + (i + 1));
                Make.Param(theSlot);
                Make.UnitInfo(theSlot.gameObject);
                theTeam.UIGO_PlayerTeamArray[i] = theSlot.gameObject;
                // The model anchors are inactive roots outside UI Root. Slot i and anchor i share
                // an index in the two arrays.
                theTeam.PlayerTeamTArray[i] = Make.Child(null, "TeamModel_" + (i + 1), false).transform;
            }

            // Bag and change list: thirty items each, made by the panels from the item prefabs.
            GameObject theBagGO = Make.Child(theRoot, "Panel_Bag", false);
            UIGO_TeamUnitBag_Manager theBag = theBagGO.AddComponent<UIGO_TeamUnitBag_Manager>();
            theMain.UIGO_TeamUnitBag_Manager = theBag;
            Hierarchy(theBagGO, theEnterH);
            theBag.SVItem_BagUnitPrefab = Prefabs.BagItem;
            theBag.UIGrid_Bag = Make.Add<UIGrid>(theBagGO, "UIGrid_Bag");

            GameObject theChangeGO = Make.Child(theRoot, "Panel_Change", false);
            UIGO_TeamUnitChange_Manager theChange = theChangeGO.AddComponent<UIGO_TeamUnitChange_Manager>();
            theMain.UIGO_TeamUnitChange_Manager = theChange;
            // The change panel's hierarchy parent is the team panel, not the entry panel.
            Hierarchy(theChangeGO, theTeamH);
            theChange.SVItem_BagUnitPrefab = Prefabs.ChangeItem;
            theChange.UIGrid_Bag = Make.Add<UIGrid>(theChangeGO, "UIGrid_Bag");

            // Unit page: its back target is set by the panel that opens it.
            GameObject thePageGO = Make.Child(theRoot, "Panel_UnitPage", false);
            UIGO_TeamUnitPage_Manager thePage = thePageGO.AddComponent<UIGO_TeamUnitPage_Manager>();
            theMain.UIGO_TeamUnitPage_Manager = thePage;
            Hierarchy(thePageGO, null);
            thePageGO.AddComponent<UIPanel>();
            thePage.TeamUnitT = Make.Child(thePageGO, "TeamUnitT").transform;
            thePage.DetailT = Make.Child(thePageGO, "DetailT").transform;
            thePage.TeamUnitDetailPrefab = Prefabs.TeamUnitDetail;
            thePage.UIBtn_Change = Make.Button(thePageGO, "UIBtn_Change");
            thePage.UIBtn_Upgrade = Make.Button(thePageGO, "UIBtn_Upgrade");
            // The upgrade cost label is a child of the upgrade button, so its path runs through
            // "UIBtn_Upgrade".
            thePage.UILabel_UpgradeCost = Make.Label(thePage.UIBtn_Upgrade.gameObject, "UILabel_UpgradeCost");

            GameObject theBarGO = Make.Child(theRoot, "Panel_PlayerBar");
            UIGO_PlayerBar_Manager theBar = theBarGO.AddComponent<UIGO_PlayerBar_Manager>();
            theBar.UIBtn_Back = Make.Button(theBarGO, "UIBtn_Back");
            theBar.UILabel_Coin = Make.Label(theBarGO, "UILabel_Coin");
            theBar.UILabel_Gem = Make.Label(theBarGO, "UILabel_Gem");
            theBar.UIBtn_PlayerTeam = Make.Button(theBarGO, "UIBtn_PlayerTeam");
            theBar.UIBtn_UnitBag = Make.Button(theBarGO, "UIBtn_UnitBag");
            theBar.UIBtn_FreeMoney = Make.Button(theBarGO, "UIBtn_FreeMoney");

            GameObject theTestGO = Make.Child(theRoot, "TestButtons");
            AddTestButton(theTestGO, "Btn_Add", TestButton.ETestUIEvent.Add);
            // Transform.Find reaches the button just made by its name, and Param then puts the
            // parameters "1" and "1" on that same object.
            Make.Param(theTestGO.transform.Find("Btn_Add"), "1", "1");
            AddTestButton(theTestGO, "Btn_Team", TestButton.ETestUIEvent.OpenPlayerTeam);
            AddTestButton(theTestGO, "Btn_Levels", TestButton.ETestUIEvent.OpenStageLeves);
            AddTestButton(theTestGO, "Btn_Bag", TestButton.ETestUIEvent.OpenBag);

            // The stage is a root, so its path is just "GO3D_Stage", the form the mouse command
            // takes. It is set to open the stage level panel and shares the blank sound.
            GO3D_MainScene theStage = new GameObject("GO3D_Stage").AddComponent<GO3D_MainScene>();
            theStage.UIEventEnum = GO3D_MainScene.EUIEvent.OpenStageLevelPanel;
            theStage.audioClip = Prefabs.Sound;

            // Wheel and QYMiscTest are roots added with no fields set.
            new GameObject("Wheel").AddComponent<SpinWheel>();
            new GameObject("QYMiscTest").AddComponent<QYMiscTest>();
        }

        private static void LevelGameplay()
        {
            GameObject theCam = MainCamera();
            // The level manager is given the coin-drop effect and the camera controller added to
            // this scene's camera.
            LevelGameplayManager theManager = new GameObject("LevelGameplayManager").AddComponent<LevelGameplayManager>();
            theManager.FxCoinDropPrefab = Prefabs.CoinDrop;
            theManager.ARPGCameraController = theCam.AddComponent<ARPGCameraController>();
            // Host's map places tiles and pawns using this ProDManager's tile spacing, so both
            // dungeon scenes add one.
            new GameObject("ProDManager").AddComponent<ProDManager>();
            new GameObject("Materializer").AddComponent<Materializer>();
            new GameObject("HUDRoot").AddComponent<HUDRoot>();

            GameObject theRoot = new GameObject("UI Root");
            UIGO_Gameplay_Main theMain = theRoot.AddComponent<UIGO_Gameplay_Main>();
            // Only the play panel and the player bar start active; the success, draw, no-life and
            // fail panels are built switched off.
            theMain.UIGO_Gameplay_Play = Make.Add<UIGO_Gameplay_Play>(theRoot, "Panel_Play");

            UIGO_Gameplay_Success theSuccess = Make.Add<UIGO_Gameplay_Success>(theRoot, "Panel_Success", false);
            theMain.UIGO_Gameplay_Success = theSuccess;
            theSuccess.UIBtn_OK = Make.Button(theSuccess.gameObject, "UIBtn_OK");
            theSuccess.UIGO_Award = Make.Sprite(theSuccess.gameObject, "UIGO_Award").gameObject;
            // The award count label sits under the award sprite.
            Make.Label(theSuccess.UIGO_Award, "Label_Num");

            UIGO_Gameplay_Draw theDraw = Make.Add<UIGO_Gameplay_Draw>(theRoot, "Panel_Draw", false);
            theMain.UIGO_Gameplay_Draw = theDraw;
            GameObject theDrawGO = theDraw.gameObject;
            theDrawGO.AddComponent<UIPanel>();
            // The extra camera is an inactive root, not a child of the draw panel.
            theDraw.UpUICamera = Make.Add<Camera>(null, "UpUICamera", false);
            theDraw.UILabel_DrawChance = Make.Label(theDrawGO, "UILabel_DrawChance");
            theDraw.FXPrefab = Prefabs.DrawFX;
            theDraw.DetailT = Make.Child(theDrawGO, "DetailT").transform;
            theDraw.TeamUnitDetailPrefab = Prefabs.TeamUnitDetail;
            theDraw.TeamUnitT = Make.Child(theDrawGO, "TeamUnitT").transform;
            theDraw.UIGrid_Draw = Make.Add<UIGrid>(theDrawGO, "UIGrid_Draw");
            theDraw.UIBtn_AwardArray = new UIButton[3];
            // Three award buttons, "UIBtn_Award_1" to "UIBtn_Award_3", sit under the draw grid,
            // each with one empty parameter and a "Card" sprite, and they go into the array in the
            // same order.
            for (int i = 0; i < 3; i++)
            {
                UIButton theAward = Make.Button(theDraw.UIGrid_Draw.gameObject, "UIBtn_Award_" + (i + 1));
                Make.Param(theAward, "");
                Make.Sprite(theAward.gameObject, "Sprite", "Card");
                theDraw.UIBtn_AwardArray[i] = theAward;
            }
            // The draw panel's OK button starts inactive, unlike the award buttons.
            theDraw.UIBtn_OK = Make.Button(theDrawGO, "UIBtn_OK", false);

            UIGO_Gameplay_PlayerNoLife theNoLife = Make.Add<UIGO_Gameplay_PlayerNoLife>(theRoot, "Panel_NoLife", false);
            theMain.UIGO_Gameplay_PlayerNoLife = theNoLife;
            theNoLife.UIBtn_FreeMoney = Make.Button(theNoLife.gameObject, "UIBtn_FreeMoney");
            // The free-money button carries a TweenScale that starts disabled.
            theNoLife.UIBtn_FreeMoney.gameObject.AddComponent<TweenScale>().enabled = false;
            theNoLife.UIBtn_Revive = Make.Button(theNoLife.gameObject, "UIBtn_Revive");
            // The revive button has a child label named "Label".
            Make.Label(theNoLife.UIBtn_Revive.gameObject, "Label");
            theNoLife.UIBtn_GiveUp = Make.Button(theNoLife.gameObject, "UIBtn_GiveUp");

            UIGO_Gameplay_Fail theFail = Make.Add<UIGO_Gameplay_Fail>(theRoot, "Panel_Fail", false);
            theMain.UIGO_Gameplay_Fail = theFail;
            theFail.UIBtn_OK = Make.Button(theFail.gameObject, "UIBtn_OK");

            UIGO_Gameplay_PlayerBar theBar = Make.Add<UIGO_Gameplay_PlayerBar>(theRoot, "PlayerBar");
            theBar.UILabel_Coin = Make.Label(theBar.gameObject, "UILabel_Coin");
            theBar.UILabel_Gem = Make.Label(theBar.gameObject, "UILabel_Gem");

            new GameObject("BackToMain").AddComponent<BackToMain>();
        }

        private static void Test()
        {
            GameObject theCam = MainCamera();
            test theTest = new GameObject("test").AddComponent<test>();
            theTest.MonsterPrafab = Prefabs.Monster;
            theTest.ARPGCameraController = theCam.AddComponent<ARPGCameraController>();
            new GameObject("ProDManager").AddComponent<ProDManager>();
            new GameObject("Materializer").AddComponent<Materializer>();

            // The character whose weapon the U key swaps.
            GameObject theCharacter = (GameObject)Object.Instantiate(Resources.Load("Character/Char_Warrior"));
            theCharacter.name = "TestCharacter";
            // Tagged "PlayerTeam", so Host's map counts it as team and draws it with an upper-case
            // letter.
            theCharacter.tag = "PlayerTeam";
            PawnWeapon thePawnWeapon = theCharacter.GetComponent<PawnWeapon>();
            GameObject theWeapon = (GameObject)Object.Instantiate(Resources.Load("Weapon/Weapon_Sword"));
            // The sword copy goes under WeaponT's parent, the WeaponHolder from the character
            // prefab, and its launcher becomes the pawn's; test_function is then given that same
            // launcher.
            theWeapon.transform.parent = thePawnWeapon.WeaponT.parent;
            thePawnWeapon.WeaponLauncher = theWeapon.GetComponent<WeaponLauncher>();
            new GameObject("test_function").AddComponent<test_function>().Weapon = thePawnWeapon.WeaponLauncher;

            // Started alone, the scene brings the managers itself and loads nothing.
            Game_Common theCommon = null != Game_Common.instance ? Game_Common.instance : Common(false);
            // Whichever Game_Common is used, its team manager receives the instantiated character,
            // not the registered prefab.
            theCommon.GetComponent<TeamSystemManager>().testCharacterPrefab = theCharacter;

            // prefabSaveTest gets the SavePrefab asset, which carries a SavePrefabFile component.
            new GameObject("prefabSaveTest").AddComponent<prefabSaveTest>().Prefab = Prefabs.SavePrefab;
        }
    }
}
