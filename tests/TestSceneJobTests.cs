/*
 * Loads the Test scene and checks what its scripts set up: a player team with a controller and
 * camera, the dungeon's tiles and monsters, a weapon swap on the U key, and a prefab value that is
 * raised and then shown in a GUI box. Run advances frames or sends keys before each check.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace TorvaVia.Tests
{
    public class TestSceneJobTests : GameTest
    {
        [Fact]
        public void TestDungeon_RandomTeamWithControllerAndCamera_TenMonstersOnPaths()
        {
            Load("Test");
            Run("frames 1");
            // The scene's test component holds the player team. Its first member must have the
            // PlayerController and must be the camera controller's target.
            test theTest = Find("test").GetComponent<test>();
            Assert.All(theTest.PlayerTeam, m => Assert.NotNull(m.GetComponent<CharacterPawn>()));
            Assert.NotNull(theTest.PlayerTeam[0].GetComponent<PlayerController>());
            Assert.Same(theTest.PlayerTeam[0].transform, theTest.ARPGCameraController.target);

            int theTiles = 0;
            HashSet<(float, float)> thePaths = new HashSet<(float, float)>();
            int theMonsters = 0;
            // Path tile positions are gathered in a first pass, so that the second pass can
            // require each monster to stand on the x and z of some path tile.
            foreach (GameObject theGO in Runner.SceneObjects)
            {
                if (0 <= System.Array.IndexOf(new[] { "Wall(Clone)", "Path(Clone)", "Entrance(Clone)", "Exit(Clone)" }, theGO.name))
                {
                    theTiles++;
                    if ("Path(Clone)" == theGO.name)
                    {
                        thePaths.Add((theGO.transform.position.x, theGO.transform.position.z));
                    }
                }
            }
            foreach (GameObject theGO in Runner.SceneObjects)
            {
                if ("Char_Monster(Clone)" == theGO.name)
                {
                    theMonsters++;
                    Assert.Contains((theGO.transform.position.x, theGO.transform.position.z), thePaths);
                }
            }
            // Every cell of the 29 by 29 grid is one of the four tile kinds, and exactly ten
            // monsters are placed.
            Assert.Equal(29 * 29, theTiles);
            Assert.Equal(10, theMonsters);
        }

        [Fact]
        public void UKeySwapsTheTestCharactersWeapon()
        {
            Load("Test");
            Run("frames 1");
            PawnWeapon theWeapon = Find("TestCharacter").GetComponent<PawnWeapon>();
            WeaponLauncher theOld = theWeapon.WeaponLauncher;
            // Pressing U replaces the launcher. The old one must be destroyed within the frame,
            // and the new one must share its parent with the weapon's WeaponT.
            Run("key U", "frames 1");
            Assert.NotSame(theOld, theWeapon.WeaponLauncher);
            Assert.False(theOld);
            Assert.Same(theWeapon.WeaponT.parent, theWeapon.WeaponLauncher.transform.parent);
        }

        [Fact]
        public void PrefabValueRaisedOnceAndShownInAGUIBox()
        {
            Load("Test");
            // The value is read before any frame runs. After three frames it must have risen by
            // exactly one, so the raise happens only once, and the GUI must show the new value.
            SavePrefabFile thePrefab = Find("prefabSaveTest").GetComponent<prefabSaveTest>().Prefab.GetComponent<SavePrefabFile>();
            int theValue = thePrefab.SaveValue;
            Run("frames 3");
            Assert.Equal(theValue + 1, thePrefab.SaveValue);
            Assert.Contains("gui: " + (theValue + 1), Screen());
        }
    }
}
