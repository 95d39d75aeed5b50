// Test support: each test starts the game the way its user does, through the host example, on a fresh
// data folder and a fixed Random seed.
using System;
using System.IO;
using TorvaVia.Example;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorvaVia.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "torvavia-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("TORVAVIA_DATA", DataPath);
            Runner.Reset();
            HUDText.Shown.Clear();
            Host.Setup();
            UnityEngine.Random.seed = 12345;
        }

        /// <summary>
        /// Loads a scene as the host does on its command line.
        /// </summary>
        protected void Load(string theScene)
        {
            Runner.LoadScene(theScene);
        }

        /// <summary>
        /// Starts the game from the Start scene and runs until MainScene is up.
        /// </summary>
        protected void StartGame()
        {
            Load("Start");
            Run("frames 2");
        }

        /// <summary>
        /// Sends host commands (one frame after each) and gives back what the host printed.
        /// </summary>
        protected string Run(params string[] theCommands)
        {
            StringWriter theOut = new StringWriter();
            foreach (string theCommand in theCommands)
            {
                Host.Execute(theCommand, theOut);
            }
            return theOut.ToString();
        }

        protected string Screen()
        {
            return Run("screen");
        }

        protected static GameObject Find(string theName)
        {
            foreach (GameObject theGO in Runner.SceneObjects)
            {
                if (theName == theGO.name)
                {
                    return theGO;
                }
            }
            return null;
        }

        public void Dispose()
        {
            Runner.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
