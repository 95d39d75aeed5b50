using UnityEngine;

public class GameDataClear : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Removes every PlayerPrefs key as soon as this object starts.
		PlayerPrefs.DeleteAll();
		Debug.Log("GameDataClear!");
	}
}
