/*
 * Runs one dungeon level: it builds the map, places the player's three-unit team and the monsters,
 * and then drives the gameplay state and the result panels. Awake registers the object as
 * GameplayManager.instance and sets Prepare. Start calls GenerateRouge, which builds the dungeon
 * first, then the team and the enemies on it, resets DrawAwardCount and switches to Playing.
 * CharacterPawn death events are wired during spawning: the leader's goes to PlayerDead, which
 * pauses and shows the no-life panel, and each monster's goes to EnemeyDead, which pays coins and
 * drops the monster from MonsterGOList. PlayerRevive rebuilds the team, and GetToExit ends the
 * level through GameplaySuccess.
 */
using UnityEngine;
using System.Collections.Generic;

using TorvaVia;

using ProD;

namespace TorvaVia
{
    public class LevelGameplayManager : GameplayManager
    {
        // Prefabs
        public GameObject MonsterPrafab;
        /// <summary>
        /// Effect spawned at each dead monster's position in EnemeyDead.
        /// </summary>
        public GameObject FxCoinDropPrefab;

        protected override void Awake()
        {
            // Set in Awake so other objects can reach this manager through the static instance
            // before any Start runs.
            GameplayManager.instance = this;

            GameplayStateEnum = EGameplayeState.Prepare;
        }

        // Use this for initialization
        void Start()
        {
            GenerateRouge();
        }

        // Generate Rouge
        public void GenerateRouge()
        {
            GenerateDungeon();

            GeneratePlayerTeam();
            GenerateEnemy();

            // Reset at the start of a run; GameplaySuccess later sets it to 1 or 2.
            DrawAwardCount = 0;

            GameplayStateEnum = EGameplayeState.Playing;
        }

        // Generate Dungeon
        public override void GenerateDungeon()
        {
            #region Init ProD

            // The seed is Unity's current random seed as text. If it ever fails to parse as an
            // int, GetIntHashCode turns the string into one, so ProDManager receives an int either
            // way.
            string seed = Random.seed.ToString();
            int result;

            if ( !int.TryParse( seed, out result ) )
            {
                result = GetIntHashCode( seed );
                Debug.Log( "The seed you entered is not a integer. We converted it to an int for you." + System.Environment.NewLine +
                    "You can see how it was converted in the ExampleSceneGUI.cs script, in the GetIntHashCode(string strText) function." );
            }

            ProDManager.Instance.Seed = result;
            // Applies the seed before Generate so the map layout follows from it.
            ProDManager.Instance.ApplySeed();

            // Theme and map size both come from the selected level data, so a level must already
            // be selected when this scene starts.
            Generator_Generic_World.theme = Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MapTheme;

            // Requests a 1 by 1 world of dungeon type; the pathfinder below is built on maps[0,
            // 0].
            WorldMap = Generator_Generic_World.Generate(
                GeneratorType.Dungeon.ToString(),
                1,
                1,
                Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MapX,
                Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MapY
                );

            Materializer.Instance.rotateTiles = true;
            Materializer.Instance.MaterializeWorldMap( WorldMap );

            ProDManager.Instance.ApplySeed();

            #endregion

            PathfindingAlgorithm = new PathfindingAlgorithm( WorldMap.maps[ 0, 0 ] );
            PathfindingAlgorithm.walkableCellTypes = walkableTypes;
        }

        // Generate PlayerTeam
        public override void GeneratePlayerTeam()
        {
            // Team spawn points are set from the entrance cell, with map y used as world z and
            // height 0.2: slot 0 at (x, y-1), slot 1 at (x+1, y-1) and slot 2 at (x+1, y). For an
            // entrance at (4, 7) this gives (4, 0.2, 6), (5, 0.2, 6) and (5, 0.2, 7).
            Address tEntranceAddress = GetEntrance( );
            Vector3[ ] tTeamPosArray = new Vector3[ ]
            {
                new Vector3( tEntranceAddress.x, 0.2f, tEntranceAddress.y - 1 ),
                new Vector3( tEntranceAddress.x + 1, 0.2f, tEntranceAddress.y - 1 ),
                new Vector3( tEntranceAddress.x + 1, 0.2f, tEntranceAddress.y ),
            };

            // Clear Team Buff
            Game_Common.TeamSystemManager.ClearTeamAllBuff( );

            // Generate Team
            for ( int i = 0; i < 3; i++ )
            {
                // Slot numbers passed to the team manager are 1-based, so array slot i asks for
                // slot i + 1. A slot that yields null is skipped here and again in the init loop.
                long tPlayerTeamUnitID = Game_Common.TeamSystemManager.GetPlayerTeamUnitID( i + 1 );
                PlayerTeam[ i ] = Game_Common.TeamSystemManager.GenerateTeamUnitByDB( tPlayerTeamUnitID );

                if ( null != PlayerTeam[ i ] )
                {
                    PlayerTeam[ i ].transform.position = tTeamPosArray[ i ];
                }
            }

            // Init Display
            for ( int i = 0; i < PlayerTeam.Length; i++ )
            {
                if ( null != PlayerTeam[ i ] )
                {
                    PlayerTeam[ i ].GetComponent<CharacterPawn>( ).GameplayDisplayInit( );
                    PlayerTeam[ i ].GetComponent<CharacterPawn>( ).GameplayDataInit( );
                }
            }

            // Leader
            PlayerTeam[ 0 ].AddComponent<PlayerController>( );
            PlayerTeam[ 0 ].transform.Find( "AISupport/Entity_Aspect_PlayerTeam" ).gameObject.SetActive( true );
            // The leader's death goes to PlayerDead. PlayerRevive destroys and rebuilds the team,
            // so each new leader gets its own subscription.
            PlayerTeam[ 0 ].GetComponent<CharacterPawn>( ).OnPawnDead += PlayerDead;
            PlayerTeam[ 0 ].GetComponent<CharacterPawn>( ).Property.Health = 1000000f;

            // Set Target
            ARPGCameraController.target = PlayerTeam[ 0 ].transform;

            // Stooge
            for ( int i = 1; i < 3; i++ )
            {
                // Slots 1 and 2 are followers: they get their AI object enabled instead of a
                // PlayerController, plus the player-team aspect.
                if ( null != PlayerTeam[ i ] )
                {
                    // Ai
                    PlayerTeam[ i ].transform.Find( "AI" ).gameObject.SetActive( true );
                    PlayerTeam[ i ].transform.Find( "AISupport/Entity_Aspect_PlayerTeam" ).gameObject.SetActive( true );
                }
            }
        }

        // Spawn Monster
        void SpawnMonster( GameObject theGO , Vector3 thePos )
        {
            // Init Display
            theGO.GetComponent<CharacterPawn>( ).GameplayDisplayInit( );

            // Tag
            theGO.name = "Monster";

            // SetActive
            theGO.transform.Find( "MonsterAI" ).gameObject.SetActive( true );
            // Monsters get the monster aspect, in contrast to the player-team aspect turned on for
            // the team.
            theGO.transform.Find( "AISupport/Entity_Aspect_Monster" ).gameObject.SetActive( true );

            // Record
            MonsterGOList.Add( theGO );
            // MonsterGOList must already exist; GenerateEnemy creates it before the first spawn.
            // The death handler removes the monster from this list, and GameplaySuccess counts
            // what is left.
            theGO.GetComponent<CharacterPawn>( ).OnPawnDead += EnemeyDead;

            // Set Pos
            theGO.transform.position = thePos;
        }

        // Generate Enemy
        public override void GenerateEnemy()
        {
            #region On Path

            // On-path monsters: random cells are drawn until this many Path cells have been hit.
            // Misses do not count, and the same cell can be hit more than once, which stacks
            // monsters there. A count of 0 or less spawns none.
            int CountOnPath = Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).PathMonsterCount;

            List<Cell> MonsterPosList = new List<Cell>( );

            Map theMap = GetCurrentMap();

            // Recreated here so each generation starts with an empty list.
            MonsterGOList = new List<GameObject>( );

            while ( 0 < CountOnPath )
            {
                // Integer Random.Range excludes the max, so the indexes stay within 0..size-1.
                int tRandomX = Random.Range( 0 , theMap.size_X );
                int tRandomY = Random.Range( 0 , theMap.size_Y );

                if ( theMap.cellsOnMap[ tRandomX , tRandomY ].type.Equals( "Path" ) )
                {
                    // Path monsters are always warriors with warrior weapons, at the level's
                    // MonsterLevel and power range.
                    GameObject tGO = Game_Common.MonsterSystemManager.GenerateMonsterUnit(
                        CharacterSystemManager.ECharacterClass.Warrior ,
                        Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterLevel ,
                        DataManager.EWeaponType.Warrior ,
                        Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterPowerMax ,
                        Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterPowerMin
                        );

                    // Spawn Monster
                    SpawnMonster( tGO , new Vector3(
                         theMap.cellsOnMap[ tRandomX , tRandomY ].address.x ,
                         0.2f ,
                         theMap.cellsOnMap[ tRandomX , tRandomY ].y
                         ) );

                    CountOnPath--;
                }
            }

            #endregion

            #region In room

            // Room monster counts in the order warrior, archer, mage, priest. The Kind index below
            // is cast straight to ECharacterClass and EWeaponType, so this order must match the
            // first four values of both enums.
            int[ ] tRoomMonsterCountArray = new int[ ]
            {
                Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).RoomMonsterrCount_Warrior,
                Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).RoomMonsterCount_Archer,
                Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).RoomMonsterCount_Mage,
                Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).RoomMonsterCount_Priest
            };

            // Offsets of ±0.25 in x and z that place up to four monsters on one cell in a 2×2
            // pattern.
            Vector3[ ] tCellPos = new Vector3[ ]
            {
                    new Vector3( 0.25f , 0 , 0.25f ),
                    new Vector3( 0.25f , 0 , -0.25f),
                    new Vector3( -0.25f , 0 , 0.25f),
                    new Vector3( -0.25f , 0 , -0.25f)
            };


            // Each Room
            foreach ( Room tRoom in theMap.Rooms )
            {
                // Index walks through tPosList across all four kinds and restarts at 0 for each
                // room. For example, counts 2, 1, 1, 0 put warriors in slots 0 and 1, the archer
                // in slot 2 and the mage in slot 3.
                int Index = 0;
                int MonsterCellIndex = 0;

                // Pick out the pathCells in this room (We have already had all in this room)
                MonsterPosList = tRoom.GetCellsInRoom( theMap ).FindAll( r => ( r.type == "Path" ) );
                // Starting from 0, this sets MonsterCellIndex to Count - 2, the second-to-last
                // path cell, so MonsterCellIndex + 1 is the last one. With 4 path cells it uses
                // cells 2 and 3.
                MonsterCellIndex += MonsterPosList.Count - 2;

                // ...When count >= 6
                if ( 6 <= MonsterPosList.Count )
                {
                    // The max is excluded, so MonsterCellIndex falls in 2..Count-2 and
                    // MonsterCellIndex+1 stays in range. For example, Count 6 picks 2, 3 or 4.
                    MonsterCellIndex = Random.Range( 2 , MonsterPosList.Count - 1 );
                }

                // All PathCell PosList
                Vector3[ ] tPosList = new Vector3[ ]
                {
                          new Vector3(MonsterPosList[MonsterCellIndex].address.x , 0.2f , MonsterPosList[MonsterCellIndex].y) + tCellPos[0],
                          new Vector3(MonsterPosList[MonsterCellIndex].address.x , 0.2f , MonsterPosList[MonsterCellIndex].y) + tCellPos[1],
                          new Vector3(MonsterPosList[MonsterCellIndex].address.x , 0.2f , MonsterPosList[MonsterCellIndex].y) + tCellPos[2],
                          new Vector3(MonsterPosList[MonsterCellIndex].address.x , 0.2f , MonsterPosList[MonsterCellIndex].y) + tCellPos[3],

                           new Vector3(MonsterPosList[MonsterCellIndex+1].address.x , 0.2f , MonsterPosList[MonsterCellIndex+1].y) + tCellPos[0],
                          new Vector3(MonsterPosList[MonsterCellIndex+1].address.x , 0.2f , MonsterPosList[MonsterCellIndex+1].y)  + tCellPos[1],
                          new Vector3(MonsterPosList[MonsterCellIndex+1].address.x , 0.2f , MonsterPosList[MonsterCellIndex+1].y)  + tCellPos[2],
                          new Vector3(MonsterPosList[MonsterCellIndex+1].address.x , 0.2f , MonsterPosList[MonsterCellIndex+1].y)  + tCellPos[3]
                };

                // 4 Kind Of Monster
                for ( int Kind = 0; Kind < 4; Kind++ )
                {
                    for ( int j = 0; j < tRoomMonsterCountArray[ Kind ]; j++ )
                    {
                        // Room monsters use the same level and power range as path monsters; only
                        // the class and weapon type change with Kind.
                        GameObject tGO = Game_Common.MonsterSystemManager.GenerateMonsterUnit(
                            (CharacterSystemManager.ECharacterClass)Kind ,
                            Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterLevel ,
                            (DataManager.EWeaponType)Kind ,
                            Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterPowerMax ,
                            Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterPowerMin
                            );

                        // Spawn Monster
                        SpawnMonster( tGO , tPosList[ Index ] );
                        Index++;
                    }
                }
            }

            #endregion
        }

        // Player Dead
        public override void PlayerDead( GameObject theGO )
        {
            // Player death does not end the level; it pauses the game and shows the no-life panel
            // instead.
            PlayerNoLife( );
        }

        // Revive
        public override void PlayerRevive()
        {
            // Destroy All Team Member
            for ( int i = 0; i < PlayerTeam.Length; i++ )
            {
                if ( null != PlayerTeam[ i ] )
                {
                    // DestroyImmediate removes the old units at once, so they are gone before
                    // GeneratePlayerTeam refills the cleared slots.
                    DestroyImmediate( PlayerTeam[ i ] );
                    PlayerTeam[ i ] = null;
                }
            }

            // Generate Team --- Start Gameplay
            GeneratePlayerTeam( );

            // Normal UI
            UIGO_Gameplay_Main.instance.OpenPanelGO( UIGO_Gameplay_Main.instance.UIGO_Gameplay_Play.gameObject );

            // Play
            GameplayStateEnum = EGameplayeState.Playing;
        }

        // Player Arrived
        public override void GetToExit()
        {
            GameplaySuccess( );
        }

        // Monster Dead
        public override void EnemeyDead( GameObject theGO )
        {
            // The coin effect appears at the monster's position, turned -90 degrees about x.
            Instantiate( FxCoinDropPrefab , theGO.transform.position , Quaternion.Euler( new Vector3( -90 , 0 , 0 ) ) );

            // Get Coin
            Soomla.Store.StoreInventory.GiveItem( QYStoreAssets.COIN_CURRENCY.ItemId , Random.Range( Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterCoinMin , Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).MonsterCoinMax ) );

            // We remove it from MonsterGOList
            MonsterGOList.Remove( theGO );
        }

        // Gameplay Success
        public override void GameplaySuccess()
        {
            // Play State
            GameplayStateEnum = EGameplayeState.Success;

            // Get Boss' Award
            DrawAwardCount = 1;

            // All monsters killed
            if ( 0 >= MonsterGOList.Count )
            {
                // The base award is 1, plus one more when MonsterGOList is empty, so killing every
                // monster before reaching the exit gives 2 draws.
                DrawAwardCount++;
            }

            // Add Reward
            Game_Common.RewardSystemManager.ObtainReward( Game_Common.StageLevelsSystemManager.GetSelectedLevelData( ).AwardId );

            // UnLock Level
            Game_Common.StageLevelsSystemManager.UnLockNextLevel( );

            // The reward is granted and the next level unlocked before the success panel opens.
            UIGO_Gameplay_Main.instance.OpenPanelGO( UIGO_Gameplay_Main.instance.UIGO_Gameplay_Success.gameObject );
        }

        // Gameplay Fail
        public override void GameplayFail()
        {
            // Play State
            GameplayStateEnum = EGameplayeState.Fail;

            UIGO_Gameplay_Main.instance.OpenPanelGO( UIGO_Gameplay_Main.instance.UIGO_Gameplay_Fail.gameObject );
        }

        // Player NoLife
        public void PlayerNoLife()
        {
            // The game stays paused until PlayerRevive sets the state back to Playing.
            GameplayStateEnum = EGameplayeState.Pause;

            UIGO_Gameplay_Main.instance.OpenPanelGO( UIGO_Gameplay_Main.instance.UIGO_Gameplay_PlayerNoLife.gameObject );
        }

    }
}
