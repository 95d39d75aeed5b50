/*
 * Two-step scene loader. LoadLevel stores the target name and banner flag in static fields, which
 * survive the scene change, and opens the Loading scene. A LevelStream component in that scene
 * then loads the stored scene asynchronously in its Start.
 */
using UnityEngine;
using System.Collections;
using TorvaVia;

namespace TorvaVia
{
    public class LevelStream : MonoBehaviour
    {
        private static string RealLevelName;
        private static bool AdBannerVisible;
        private static AsyncOperation asyncOperation;

        // Use this for initialization
        void Start()
        {
            StartCoroutine(loadScene(RealLevelName));
        }

        public static void LoadLevel(string theLevelNameStr, bool theAdBannerVisibleBool)
        {
            AdBannerVisible = theAdBannerVisibleBool;
            RealLevelName = theLevelNameStr;
            Application.LoadLevel("Loading");
        }

        IEnumerator loadScene(string sceneName)
        {
            yield return asyncOperation = Application.LoadLevelAsync(sceneName);
        }
    }
}
