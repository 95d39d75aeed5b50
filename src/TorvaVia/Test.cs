/*
 * Builds a test scene at startup. It seeds ProD from Unity's random seed, then generates and
 * materializes a dungeon. It then creates a random three-unit player team, points the camera at
 * the first unit and scatters monster prefabs on path cells. Start drives this whole sequence in
 * order. CreateWaypointNetwork chains objects tagged Path into a waypoint graph.
 */
using UnityEngine;
using ProD;
using System.Security.Cryptography;
using System.Text;
using RAIN.Core;
using RAIN.Navigation.Waypoints;

namespace TorvaVia
{
	public class test : MonoBehaviour {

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

		public GameObject		MonsterPrafab;
		public ARPGCameraController ARPGCameraController;
		public GameObject[]	PlayerTeam = new GameObject[3];
		// Use this for initialization
		void Start () {

			string seed = Random.seed.ToString();
			int num;
			if (!int.TryParse(seed, out num))
			{
				// MD5-hashes the text so any string still yields a repeatable int seed.
				num = GetIntHashCode(seed);
				Debug.Log("The seed you entered is not a integer. We converted it to an int for you." + System.Environment.NewLine + "You can see how it was converted in the ExampleSceneGUI.cs script, in the GetIntHashCode(string strText) function.");
			}
			
			ProDManager.Instance.Seed = num;
			ProDManager.Instance.ApplySeed();

			Generator_Generic_World.theme = "Blocky Theme3D";
			WorldMap generatedMap = Generator_Generic_World.Generate(GeneratorType.Dungeon.ToString(), 1, 1, 29, 29);
			
			Materializer.Instance.rotateTiles = true;
			Materializer.Instance.MaterializeWorldMap(generatedMap);
			ProDManager.Instance.ApplySeed();

			Gameplay();
			// PlayerTeam[0] is filled by Gameplay just above, so this must come after that call.
			this.ARPGCameraController.target = PlayerTeam[0].transform;

			// Uses the map at [0,0] of the generated world and places ten monsters on cells whose
			// type is Path.
			AddMonster(generatedMap.maps[0,0], string.Empty, "Path",10);
		}
		private void Gameplay() 
		{
			for (int i = 0; i < 3; i++) 
			{
				// Integer Random.Range excludes its maximum, so class and weapon indices fall in 0
				// to 3 and the second argument in 0 to 99.
				PlayerTeam[i] = Game_Common.TeamSystemManager.GenerateTeamUnit((CharacterSystemManager.ECharacterClass)Random.Range(0,4), Random.Range(0,100), 5, 1.0f, (DataManager.EWeaponType)Random.Range(0,4), 3000, 1);
				
			}
			PlayerTeam[0].AddComponent<PlayerController>();
			
		}
		
		
		/// <summary>
		/// Encodes the text as UTF-16, hashes it with MD5 and reads the first four hash bytes as an
		/// int; null or empty text gives 0.
		/// </summary>
		private static int GetIntHashCode(string strText)
		{
			int hashCode = 0;
			if (!string.IsNullOrEmpty(strText))
			{
				byte[] byteContents = Encoding.Unicode.GetBytes(strText);
				MD5 hash = new MD5CryptoServiceProvider();
				byte[] hashText = hash.ComputeHash(byteContents);
				hashCode = System.BitConverter.ToInt32(hashText, 0);
			}
			return hashCode;
		}

		public void AddMonster(Map map, string type, string typeToPlaceOn, int repeat = 0)
		{
			// Draws random cells until repeat matches are found; only cells of the requested type
			// lower the count, and a cell can be picked more than once.
			while (repeat > 0)
			{
				int kx = UnityEngine.Random.Range(0,map.size_X);
				int ky = UnityEngine.Random.Range(0,map.size_Y);
				if (map.cellsOnMap[kx,ky].type.Equals(typeToPlaceOn))
				{
					GameObject monsterGO = Instantiate(MonsterPrafab) as GameObject;
					monsterGO.transform.position = new Vector3(map.cellsOnMap[kx,ky].address.x,1,map.cellsOnMap[kx,ky].y);
					repeat--;
				}
			}
		}
		private void CreateWaypointNetwork()
		{
			GameObject me = new GameObject("My Waypoint Network");
			me.transform.position = Vector3.zero;
			WaypointRig wprig = me.AddComponent<WaypointRig>();
			// Do this to turn on editor visualization and enable some other things...
			wprig.WaypointSet.SetType = WaypointSet.WaypointSetType.Graph;
			wprig.WaypointSet.NetworkColor = Color.red;
			wprig.Serialize();
			GameObject[] Paths = GameObject.FindGameObjectsWithTag ("Path");
			for (int i = 0; i < Paths.Length; i++) {
				Waypoint NewPoint = new Waypoint ();
				NewPoint.position = Paths [i].transform.position;
				wprig.WaypointSet.AddWaypoint (NewPoint);		//should be ordered by indexes

				// Links each waypoint only to the next one, so the network is a single chain in
				// Paths order.
				if(i < Paths.Length-1)
				{
					wprig.WaypointSet.AddConnection(i,i+1,true); 
				}
			}
			
			wprig.WaypointSet.GenerateWaypointGraph ();
		}
		// Update is called once per frame
		void Update () {
		
			if(Input.GetKeyUp(KeyCode.A))
			{
				Debug.Log("Up A");
			}
		}
	}
}
