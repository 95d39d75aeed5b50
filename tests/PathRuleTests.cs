using System;
using System.Collections.Generic;
using System.Linq;
using ProD;
using Xunit;

namespace TorvaVia.Tests
{
    public class PathRuleTests : GameTest
    {
        // A team of three in the slots, then the selected level (stage 0, level 0).
        private GameplayManager LoadLevel()
        {
            StartGame();
            for (int i = 1; i <= 3; i++)
            {
                Game_Common.DBSystemManager.AddTeamUnitToBag(Game_Common.TeamSystemManager.GenerateTeamUnit(
                    CharacterSystemManager.ECharacterClass.Warrior, 1, 0, 1.0f, DataManager.EWeaponType.Warrior, 10, 0));
                Game_Common.TeamSystemManager.SetPlayerTeamUnitID(i, Game_Common.DBSystemManager.LoadTeamUnitID(i));
            }
            Load("LevelGameplay");
            Run("frames 1");
            return GameplayManager.instance;
        }

        private static Cell FirstOfType(Map theMap, string theType)
        {
            return theMap.cellsOnMap.Cast<Cell>().First(c => theType == c.type);
        }

        // Steps of the shortest walk over the same cell types, by breadth-first search.
        private static int ShortestSteps(Map theMap, List<string> theWalkable, Cell theStart, Cell theEnd)
        {
            Dictionary<Cell, int> theSteps = new Dictionary<Cell, int> { { theStart, 0 } };
            Queue<Cell> theQueue = new Queue<Cell>(new[] { theStart });
            while (theQueue.Count > 0 && !theSteps.ContainsKey(theEnd))
            {
                Cell theCell = theQueue.Dequeue();
                foreach (Cell theNext in new[] { theMap.GetCell(theCell.x + 1, theCell.y), theMap.GetCell(theCell.x - 1, theCell.y), theMap.GetCell(theCell.x, theCell.y + 1), theMap.GetCell(theCell.x, theCell.y - 1) })
                {
                    if (null != theNext && theWalkable.Contains(theNext.type) && !theSteps.ContainsKey(theNext))
                    {
                        theSteps[theNext] = theSteps[theCell] + 1;
                        theQueue.Enqueue(theNext);
                    }
                }
            }
            return theSteps[theEnd];
        }

        [Fact]
        public void AStar_EntranceToExit_ShortestChainOfWalkableNeighbours_TopNextToStartBottomTarget()
        {
            GameplayManager theGM = LoadLevel();
            Map theMap = theGM.GetCurrentMap();
            Cell theStart = FirstOfType(theMap, "Entrance");
            Cell theEnd = FirstOfType(theMap, "Exit");

            Cell[] thePath = theGM.GetPath(theStart, theEnd).ToArray();

            Assert.NotEmpty(thePath);
            Assert.Same(theEnd, thePath[thePath.Length - 1]);
            Cell thePrevious = theStart;
            foreach (Cell theCell in thePath)
            {
                Assert.Same(theMap.GetCell(theCell.x, theCell.y), theCell);
                Assert.Contains(theCell.type, new[] { "Path", "Entrance", "Exit" });
                Assert.Equal(1, Math.Abs(theCell.x - thePrevious.x) + Math.Abs(theCell.y - thePrevious.y));
                thePrevious = theCell;
            }
            Assert.Equal(ShortestSteps(theMap, theGM.walkableTypes, theStart, theEnd), thePath.Length);
        }

        [Fact]
        public void AStar_ToAWall_GivesTheEmptyPath()
        {
            GameplayManager theGM = LoadLevel();
            Map theMap = theGM.GetCurrentMap();
            Cell theStart = FirstOfType(theMap, "Entrance");
            // A wall right beside floor, so only its type keeps it off the path.
            Cell theWall = theMap.cellsOnMap.Cast<Cell>().First(c => "Wall" == c.type && "Path" == (theMap.GetCell(c.x + 1, c.y) ?? c).type);

            Assert.Empty(theGM.GetPath(theStart, theWall));
            Assert.Empty(theGM.GetPath(theStart, theMap.GetCell(0, 0)));
        }
    }
}
