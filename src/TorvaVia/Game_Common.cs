/*
 * Acts as the single persistent hub for the game's managers. Awake stores this component in the
 * static instance, optionally caps the frame rate, and initializes the data, database and team
 * managers. Start sets up the Soomla store with QYStoreAssets, keeps the object across scene loads
 * and optionally loads a first scene. Every static manager property looks its component up on this
 * same GameObject, so each manager must sit beside Game_Common and can only be reached after Awake
 * has run.
 */
using UnityEngine;
using Soomla.Store;


namespace TorvaVia 
{
	public class Game_Common : MonoBehaviour
    {
        /// <summary>
        /// Only read in Awake, so changing it later does not alter the frame rate.
        /// </summary>
        public bool bLimitFrameRate = false;
        public int TargetFrameRate = 300;

        public static Game_Common instance = null;

        public bool bLoadScene = true;
        public string SceneNameStr;

        void Awake()
        {
            instance = this;

            if (bLimitFrameRate)
            {
                Application.targetFrameRate = TargetFrameRate;
            }

            // Init runs in Awake, before this object's Start loads the next scene, so the data,
            // database and team managers are initialized before that switch.
            Init();
        }

        void Start()
		{
			SoomlaStore.Initialize(new QYStoreAssets());
			
			// Keeps this GameObject, and every manager component on it, alive across the scene
			// load below; otherwise the static properties would return null after the switch.
			DontDestroyOnLoad(this);

            // Loads a scene only when a name is set and bLoadScene is on.
            if (string.Empty != SceneNameStr && bLoadScene)
            {
                Application.LoadLevel(SceneNameStr);
            }
		}

        private void Init()
        {
            DataManager.Init();
            DBSystemManager.Init();
            TeamSystemManager.Init();
        }

        public static DataManager DataManager
        {
            get
            {
                return instance != null ? instance.GetComponent<DataManager>() : null;
            }
        }

        public static ResourceSystemManager ResourceSystemManager
        {
            get
            {
                return instance != null ? instance.GetComponent<ResourceSystemManager>() : null;
            }
        }

        public static WeaponSystemManager WeaponSystemManager
        {
            get
            {
                return instance != null ? instance.GetComponent<WeaponSystemManager>() : null;
            }
        }

        public static TeamSystemManager TeamSystemManager
        {
            get
            {
                return instance != null ? instance.GetComponent<TeamSystemManager>() : null;
            }
        }

        public static CharacterSystemManager CharacterSystemManager
        {
            get
            {
                return instance != null ? instance.GetComponent<CharacterSystemManager>() : null;
            }
        }

        public static MonsterSystemManager MonsterSystemManager
        {
            get
            {
                return instance != null ? instance.GetComponent<MonsterSystemManager>() : null;
            }
        }

        public static DBSystemManager DBSystemManager
        { 
            get
            {
                return instance != null ? instance.GetComponent<DBSystemManager>() : null;
            }
        }

        public static StageLevelsSystemManager StageLevelsSystemManager
        {
            get
            {
                return instance != null ? instance.GetComponent<StageLevelsSystemManager>() : null;
            }
        }

        public static PlayerDataManager PlayerDataManager
        {
            get
            {
                return instance != null ? instance.GetComponent<PlayerDataManager>() : null;
            }
        }

        public static RewardSystemManager RewardSystemManager
        {
            get
            {
                return instance != null ? instance.GetComponent<RewardSystemManager>() : null;
            }
        }
    }

}
