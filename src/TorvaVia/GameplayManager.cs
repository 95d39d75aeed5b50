using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using ProD;

namespace TorvaVia
{
    /// <summary>
    /// Base of a running level. Pawns and AI actions reach the level, its map and its state
    /// through instance.
    /// </summary>
    public abstract class GameplayManager : MonoBehaviour
    {
        public static GameplayManager instance;

        public enum EGameplayeState
        {
            Prepare,
            Playing,
            Pause,
            Success,
            Fail,
        }

        /// <summary>
        /// ProD's generator names; ToString() gives the name Generator_Generic_World takes.
        /// </summary>
        public enum GeneratorType
        {
            Cavern,
            Dungeon,
            AlternativeDungeon,
            DungeonRuins,
            Maze,
            ObstacleBiome,
            PerlinLikeBiome,
            RockyHill,
            StickBiome,
            StickDungeon,
            RoundRooms,
            DwarfTown,
            Castle,
        }

        public EGameplayeState GameplayStateEnum;

        /// <summary>
        /// Slot 0 is the player-controlled leader.
        /// </summary>
        public GameObject[] PlayerTeam = new GameObject[3];
        public List<GameObject> MonsterGOList = new List<GameObject>();
        public int DrawAwardCount;

        public WorldMap WorldMap;
        public PathfindingAlgorithm PathfindingAlgorithm;
        /// <summary>
        /// The cell types pawns walk on.
        /// </summary>
        public List<string> walkableTypes = new List<string> { "Path", "Entrance", "Exit" };

        public ARPGCameraController ARPGCameraController;

        protected virtual void Awake()
        {
            instance = this;
        }

        public abstract void GenerateDungeon();
        public abstract void GeneratePlayerTeam();
        public abstract void GenerateEnemy();
        public abstract void PlayerDead(GameObject theGO);
        public abstract void PlayerRevive();
        public abstract void GetToExit();
        public abstract void EnemeyDead(GameObject theGO);
        public abstract void GameplaySuccess();
        public abstract void GameplayFail();

        /// <summary>
        /// The address of the current map's Entrance cell.
        /// </summary>
        public Address GetEntrance()
        {
            foreach (Cell tCell in GetCurrentMap().cellsOnMap)
            {
                if ("Entrance" == tCell.type)
                {
                    return tCell.address;
                }
            }
            return null;
        }

        /// <summary>
        /// The world is one map wide and high, so the current map is the one at [0, 0].
        /// </summary>
        public Map GetCurrentMap()
        {
            return WorldMap.maps[0, 0];
        }

        public WorldMap GetWorldMap()
        {
            return WorldMap;
        }

        /// <summary>
        /// The top of the stack is the first cell to walk to.
        /// </summary>
        public Stack<Cell> GetPath(Cell theStart, Cell theEnd)
        {
            return PathfindingAlgorithm.GetFastestPath(theStart, theEnd);
        }

        /// <summary>
        /// MD5 of the UTF-16 bytes, with the first four hash bytes read as an int in machine byte
        /// order. Null or empty text gives 0.
        /// </summary>
        protected static int GetIntHashCode(string theText)
        {
            int hashCode = 0;
            if (!string.IsNullOrEmpty(theText))
            {
                byte[] byteContents = Encoding.Unicode.GetBytes(theText);
                MD5 hash = new MD5CryptoServiceProvider();
                byte[] hashText = hash.ComputeHash(byteContents);
                hashCode = System.BitConverter.ToInt32(hashText, 0);
            }
            return hashCode;
        }
    }
}
