// Host example standing in for Unity's player: registers the scenes and prefabs, turns typed commands into
// clicks, mouse downs and keys (one frame after each), and prints what a player would see as text.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ProD;

namespace TorvaVia.Example
{
    /// <summary>
    /// Keeps no game state of its own beyond the setup flag. Every command and screen dump reads
    /// the live objects through Runner, so a command reaches whatever the current scene holds at
    /// that moment.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// This is set before the registration calls run, so a second Setup returns at once even if
        /// the first one threw partway through.
        /// </summary>
        private static bool bSetup;

        /// <summary>
        /// Registers every scene and asset; later calls do nothing.
        /// </summary>
        public static void Setup()
        {
            if (bSetup)
            {
                return;
            }
            bSetup = true;

            Prefabs.Create();
            Scenes.Register();
        }

        /// <summary>
        /// Runs one command, then one frame (`frames` and `hold` run their own count). False for quit.
        /// </summary>
        public static bool Execute(string theLine, TextWriter theOut)
        {
            // Split with a count of 2 cuts only at the first space, so "hold UpArrow 5" gives the
            // command "hold" and the argument "UpArrow 5". A blank or all-space line becomes a
            // single empty part and lands on the "" case, which still runs one frame.
            string[] theParts = theLine.Trim().Split(' ', 2);
            string theArg = theParts.Length > 1 ? theParts[1].Trim() : string.Empty;
            // Only the hold case reads these words. Two spaces in a row leave an empty word, so
            // the count is no longer 2 and the line falls through to the unknown-command case.
            string[] theWords = theArg.Split(' ');
            int theFrames = 1;
            KeyCode theKey;

            switch (theParts[0])
            {
                case "quit":
                    return false;
                case "":
                    break;
                case "click":
                    Send(theArg, "OnClick", theOut);
                    break;
                case "mouse":
                    Send(theArg, "OnMouseDown", theOut);
                    break;
                // A key name that Enum.TryParse cannot read fails the guard and drops to the
                // default case, which reports the line instead of pressing anything.
                case "key" when Enum.TryParse(theArg, out theKey):
                    Runner.PressKey(theKey);
                    break;
                // "hold UpArrow 5" hands the key and 5 to HoldKey, and theFrames stays 5, so the
                // run below also advances five frames. The three checks run left to right and stop
                // at the first one that fails.
                case "hold" when 2 == theWords.Length && Enum.TryParse(theWords[0], out theKey) && int.TryParse(theWords[1], out theFrames):
                    Runner.HoldKey(theKey, theFrames);
                    break;
                // "frames 10" only changes the count; the frames then run below like those of any
                // other command.
                case "frames" when int.TryParse(theArg, out theFrames):
                    break;
                case "screen":
                    Screen(theOut);
                    break;
                default:
                    theOut.WriteLine("unknown command: " + theLine);
                    // int.TryParse writes 0 to its out value when it fails. A guard that failed on
                    // the number, such as "frames ten", would otherwise leave zero frames to run.
                    theFrames = 1;
                    break;
            }

            // Every command but quit ends here, including unknown ones and screen, so printing the
            // screen also moves the game one frame on.
            Runner.RunFrames(theFrames);
            return true;
        }

        /// <summary>
        /// The scene, the active buttons, labels and sprites, the last frame's GUI boxes, the HUD texts
        /// since the last screen and, in a dungeon, the map with the pawns on it.
        /// </summary>
        public static void Screen(TextWriter theOut)
        {
            // One pass gathers both lists. Roots are kept whether they are active or not, so the
            // [n] indexes that PathOf gives also count hidden roots and stay the same when an
            // object is switched off.
            List<GameObject> theActive = new List<GameObject>();
            List<GameObject> theRoots = new List<GameObject>();
            foreach (GameObject theGO in Runner.SceneObjects)
            {
                if (theGO.activeInHierarchy)
                {
                    theActive.Add(theGO);
                }
                if (null == theGO.transform.parent)
                {
                    theRoots.Add(theGO);
                }
            }

            theOut.WriteLine("scene: " + Runner.CurrentScene);
            // Buttons, labels and sprites print in three separate passes, each in SceneObjects
            // order, so an object carrying two of these components appears once per kind.
            foreach (GameObject theGO in theActive)
            {
                if (null != theGO.GetComponent<UIButton>())
                {
                    theOut.WriteLine("button: " + PathOf(theGO, theRoots));
                }
            }
            foreach (GameObject theGO in theActive)
            {
                UILabel theLabel = theGO.GetComponent<UILabel>();
                if (null != theLabel)
                {
                    // Line breaks become " | " so each label stays on one output line; a null text
                    // prints as nothing after the colon.
                    theOut.WriteLine("label: " + PathOf(theGO, theRoots) + ": " + (theLabel.text ?? string.Empty).Replace("\n", " | "));
                }
            }
            foreach (GameObject theGO in theActive)
            {
                UISprite theSprite = theGO.GetComponent<UISprite>();
                if (null != theSprite)
                {
                    theOut.WriteLine("sprite: " + PathOf(theGO, theRoots) + ": " + theSprite.spriteName);
                }
            }
            foreach ((Rect rect, string text) theBox in Runner.GuiBoxes)
            {
                theOut.WriteLine("gui: " + theBox.text);
            }
            foreach ((string text, Color color) theText in HUDText.Shown)
            {
                theOut.WriteLine("hud: " + theText.text + " " + ColorName(theText.color));
            }
            // The list is emptied after printing, so the next screen shows only HUD texts added
            // after this one.
            HUDText.Shown.Clear();

            Dungeon(theOut, theRoots);
        }

        private static void Send(string thePath, string theMessage, TextWriter theOut)
        {
            // Roots are rebuilt here the same way Screen builds them, so a path copied from the
            // screen output names the same object.
            List<GameObject> theRoots = new List<GameObject>();
            foreach (GameObject theGO in Runner.SceneObjects)
            {
                if (null == theGO.transform.parent)
                {
                    theRoots.Add(theGO);
                }
            }
            foreach (GameObject theGO in Runner.SceneObjects)
            {
                // The first active object whose path matches gets the message, and the search
                // stops there. Inactive objects are never reached, even when their path matches.
                if (theGO.activeInHierarchy && thePath == PathOf(theGO, theRoots))
                {
                    theGO.SendMessage(theMessage);
                    return;
                }
            }
            // The command still counts as run: Execute advances its frame after this.
            theOut.WriteLine("no active object: " + thePath);
        }

        /// <summary>
        /// Names from the root down joined with "/"; a name shared by siblings (or by root objects)
        /// gets its 1-based place among them, e.g. "Monster[2]".
        /// </summary>
        private static string PathOf(GameObject theGO, List<GameObject> theRoots)
        {
            string thePath = null;
            // Walks from the object up to its root, putting each name in front of what has been
            // built so far, so the result reads root first.
            for (Transform theT = theGO.transform; null != theT; theT = theT.parent)
            {
                List<Transform> theSiblings = new List<Transform>();
                if (null != theT.parent)
                {
                    for (int i = 0; i < theT.parent.childCount; i++)
                    {
                        theSiblings.Add(theT.parent.GetChild(i));
                    }
                }
                else
                {
                    // A root has no parent, so its siblings are all the roots, in SceneObjects
                    // order.
                    theRoots.ForEach(r => theSiblings.Add(r.transform));
                }

                int theCount = 0;
                int theIndex = 0;
                // theCount ends as the number of siblings sharing this name, and theIndex as this
                // object's 1-based place among them. For three children named "Monster", the
                // second gets theCount 3 and theIndex 2, hence "Monster[2]". A unique name gets no
                // suffix.
                foreach (Transform theSibling in theSiblings)
                {
                    if (theSibling.name == theT.name)
                    {
                        theCount++;
                        if (theSibling == theT)
                        {
                            theIndex = theCount;
                        }
                    }
                }

                string theName = 1 < theCount ? theT.name + "[" + theIndex + "]" : theT.name;
                thePath = null == thePath ? theName : theName + "/" + thePath;
            }
            return thePath;
        }

        /// <summary>
        /// The level's map, or in the Test scene the materialized tiles, with each pawn on its cell:
        /// W/A/M/P upper-case for the team, lower-case otherwise; then each pawn's HP.
        /// </summary>
        private static void Dungeon(TextWriter theOut, List<GameObject> theRoots)
        {
            Dictionary<(int x, int y), char> theCells = new Dictionary<(int x, int y), char>();
            // With a world map loaded, the current map's cells are drawn. Otherwise, as in the
            // Test scene, root tiles are found by name with "(Clone)" cut off and placed by their
            // world position.
            if (null != GameplayManager.instance && null != GameplayManager.instance.WorldMap)
            {
                foreach (Cell theCell in GameplayManager.instance.GetCurrentMap().cellsOnMap)
                {
                    theCells[(theCell.x, theCell.y)] = CellChar(theCell.type);
                }
            }
            else
            {
                foreach (GameObject theGO in theRoots)
                {
                    char theChar = CellChar(theGO.name.Replace("(Clone)", string.Empty));
                    if (' ' != theChar)
                    {
                        // When two tiles fall on one cell, the character of the later root is
                        // kept.
                        theCells[CellOf(theGO.transform.position)] = theChar;
                    }
                }
            }
            // No known cells means no map and no pawn lines either.
            if (0 == theCells.Count)
            {
                return;
            }

            List<CharacterPawn> thePawns = new List<CharacterPawn>();
            foreach (GameObject theGO in theRoots)
            {
                CharacterPawn thePawn = theGO.GetComponent<CharacterPawn>();
                if (null != thePawn && theGO.activeInHierarchy)
                {
                    thePawns.Add(thePawn);
                }
            }
            // The team is drawn last, so a teammate sharing a cell with a monster shows.
            foreach (bool bTeam in new[] { false, true })
            {
                foreach (CharacterPawn thePawn in thePawns)
                {
                    (int x, int y) theCell = CellOf(thePawn.transform.position);
                    // A pawn counts as team only when its tag is exactly "PlayerTeam". Pawns that
                    // stand off every known cell are not drawn, but they still get an HP line
                    // below.
                    if (bTeam == ("PlayerTeam" == thePawn.tag) && theCells.ContainsKey(theCell))
                    {
                        // The class value picks a letter, clamped so that 4 and above give '?'. A
                        // value of 2 gives 'M', drawn as 'm' for a pawn not on the team.
                        char theLetter = "WAMP?"[Math.Min((int)thePawn.CharacterClassEnum, 4)];
                        theCells[theCell] = bTeam ? theLetter : char.ToLower(theLetter);
                    }
                }
            }

            // This is the bounding box of all cells, so the printed grid spans exactly from the
            // lowest to the highest x and y present.
            int theMinX = int.MaxValue, theMaxX = int.MinValue, theMinY = int.MaxValue, theMaxY = int.MinValue;
            foreach ((int x, int y) theCell in theCells.Keys)
            {
                theMinX = Math.Min(theMinX, theCell.x);
                theMaxX = Math.Max(theMaxX, theCell.x);
                theMinY = Math.Min(theMinY, theCell.y);
                theMaxY = Math.Max(theMaxY, theCell.y);
            }

            // North (+z) at the top, as the Up key moves.
            theOut.WriteLine("map:");
            for (int y = theMaxY; y >= theMinY; y--)
            {
                // Row width is the x span plus one: cells from x -2 to 3 give six characters, with
                // ' ' for any spot that no cell covers.
                char[] theRow = new char[theMaxX - theMinX + 1];
                for (int x = theMinX; x <= theMaxX; x++)
                {
                    char theChar;
                    theRow[x - theMinX] = theCells.TryGetValue((x, y), out theChar) ? theChar : ' ';
                }
                theOut.WriteLine(new string(theRow));
            }

            foreach (CharacterPawn thePawn in thePawns)
            {
                // HP is formatted as a whole number, so 12.6 prints as 13.
                theOut.WriteLine("pawn: " + PathOf(thePawn.gameObject, theRoots) + " " + thePawn.CharacterClassEnum + " " + thePawn.tag
                    + " HP " + thePawn.Property.Health.ToString("0"));
            }
        }

        private static (int x, int y) CellOf(Vector3 thePos)
        {
            // World x and z are divided by ProDManager's tile spacing and rounded. With a spacing
            // of 2, a pawn at x 5.2 lands in column 3. ProDManager.Instance is dereferenced here,
            // so a ProDManager has to be in the scene.
            return (Mathf.RoundToInt(thePos.x / ProDManager.Instance.tileSpacingX), Mathf.RoundToInt(thePos.z / ProDManager.Instance.tileSpacingY));
        }

        private static char CellChar(string theType)
        {
            switch (theType)
            {
                case "Wall": return '#';
                case "Path": return '.';
                case "Entrance": return 'E';
                case "Exit": return 'X';
                default: return ' ';
            }
        }

        private static string ColorName(Color theColor)
        {
            // Only red, green and blue are compared, and exactly, so the alpha of a fading text
            // does not change the name. Any other color prints its own ToString in parentheses.
            foreach ((string name, Color color) theKnown in new[] { ("red", Color.red), ("green", Color.green), ("yellow", Color.yellow), ("white", Color.white) })
            {
                if (theKnown.color.r == theColor.r && theKnown.color.g == theColor.g && theKnown.color.b == theColor.b)
                {
                    return "(" + theKnown.name + ")";
                }
            }
            return "(" + theColor + ")";
        }
    }
}
