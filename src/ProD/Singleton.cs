/*
 * Lazily finds and caches the scene's object of type T; Instance searches again only while the
 * cache is null, logging an error when none exists.
 */
using UnityEngine;

namespace ProD
{
	public class Singleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour {
		protected static T instance;

		public static T Instance {
			get
			{
				if (instance == null)
				{
					instance = (T)FindObjectOfType(typeof(T));
					
					if (instance == null)
					{
						Debug.LogError("An instance of " + typeof(T) + 
						               " is needed in the scene, but there is none.");
					}
				}
				
				return instance;
			}
		}
	}
}
