using UnityEngine;

namespace TorvaVia
{
    public class BackToMain : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
        // The Escape key returns to MainScene through the Loading scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TorvaVia.LevelStream.LoadLevel("MainScene", false);
        }
	}
    }
}
