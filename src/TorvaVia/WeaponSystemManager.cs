/*
 * Builds weapon GameObjects either from a Table_Weapon row with fixed values or randomly for a
 * weapon type within a score window. Both paths instantiate a prefab, put one material on every
 * MeshRenderer in it, and optionally record the prefab and material names on a
 * PawnGenerateSupport. They then set the WeaponLauncher, swap its Missile for an inactive clone
 * parented to the weapon, and configure the clone's RayShoot, MeleeAttack or mover and Damage
 * components, each given the same single target tag. Random values come from per-type
 * WeaponPropertyData, mapping scores onto a value range snapped to MinDataUnit. The class keeps no
 * state of its own.
 */
using UnityEngine;

using static TorvaVia.DataManager;

namespace TorvaVia
{
	public class WeaponSystemManager : MonoBehaviour
	{
		#region Unity
		#endregion

		#region Public
		/// <summary>
		/// Nothing to set up; all data is read through Game_Common on each call.
		/// </summary>
		public void Init()
		{
		}

		public GameObject GenerateWeaponByDB(Table_Weapon theTW, string theTargetTag, PawnGenerateSupport thePGS = null)
		{
			GameObject theResultGO = null;

			// The basic weapon is built first because the property step reads its WeaponLauncher
			// and Missile from this instance.
			theResultGO = GenerateBasicWeaponByDB(theTW, thePGS);
			GenerateWeaponPropertyByDB(theTW, theResultGO, theTargetTag);

			return theResultGO;
		}
		#endregion

		#region Private
		private GameObject GenerateBasicWeaponByDB(Table_Weapon theTW, PawnGenerateSupport thePGS = null)
		{
			GameObject theResultGO = null;
			Material theMat = null;

			// ViewPrefab and ViewMAT are resource names that are looked up through
			// ResourceSystemManager.
			theResultGO = Object.Instantiate(Game_Common.ResourceSystemManager.GetWeaponPrefab(theTW.ViewPrefab)) as GameObject;
			theMat = Game_Common.ResourceSystemManager.GetMaterial(theTW.ViewMAT);

			// Every MeshRenderer in the hierarchy, children included, gets the same material,
			// replacing the prefab's own.
			foreach(MeshRenderer theMR in theResultGO.GetComponentsInChildren<MeshRenderer>())
			{
				theMR.material = theMat;
			}

			// Optional; when it is given, it receives the prefab and material names used, and
			// otherwise nothing is recorded.
			if(null != thePGS)
			{
				thePGS.WeaponViewPrefab = theTW.ViewPrefab;
				thePGS.WeaponViewMAT = theTW.ViewMAT;
			}

			return theResultGO;
		}

		private void GenerateWeaponPropertyByDB(Table_Weapon theTW, GameObject theGO, string theTargetTag)
		{
			GenerateWeaponLauncherPropertyByDB(theTW, theGO, theTargetTag);
			GenerateWeaponProjectileAndDamagePropertyByDB(theTW, theGO, theTargetTag);
		}

		private void GenerateWeaponLauncherPropertyByDB(Table_Weapon theTW, GameObject theGO, string theTargetTag)
		{
			// Expects a WeaponLauncher on the prefab root. Only FireRate, NumBullet and
			// AimDirection come from the row; the other launcher fields keep the prefab's values.
			WeaponLauncher theWL = theGO.GetComponent<WeaponLauncher>();
			
			theWL.TargetTag = new string[1];
			theWL.TargetTag[0] = theTargetTag;
			
			theWL.FireRate = theTW.FireRate;
			// If the row holds a fraction, the cast drops it, e.g. 2.9 gives 2 bullets.
			theWL.NumBullet = (int)theTW.NumBullet;
			theWL.AimDirection = theTW.AimDiction;
		}

		private void GenerateWeaponProjectileAndDamagePropertyByDB(Table_Weapon theTW, GameObject theGO, string theTargetTag)
		{
			WeaponLauncher theWL = theGO.GetComponent<WeaponLauncher>();
			// The launcher's Missile is still the prefab here. It is cloned before anything is
			// written, so the settings land on this weapon's own copy and not on the shared
			// prefab.
			GameObject theMissileGO = GetMissilePrefabInstance(theWL.Missile, theGO);
			MoverBullet theMB = null; 
			MoverMissile theMM = null;
			RayShoot theRS = null;
			MeleeAttack theMA = null;
			Damage theD = null;
			
			theWL.Missile = theMissileGO;
			theMB = theMissileGO.GetComponent<MoverBullet>();
			theMM = theMissileGO.GetComponent<MoverMissile>();
			theRS = theMissileGO.GetComponent<RayShoot>();
			theMA = theMissileGO.GetComponent<MeleeAttack>();
			
			// Only one branch is configured: RayShoot takes precedence over MeleeAttack, which
			// takes precedence over the movers. A missile carrying several of these gets settings
			// for the first one only.
			if(null != theRS)
			{
				theRS.Range = (int)theTW.Range;
				
				theRS.Damage = (int)theTW.Damage;
				theRS.TargetTag = new string[1];
				theRS.TargetTag[0] = theTargetTag;
			}
			else if(null != theMA)
			{
				theMA.Damage = (int)theTW.Damage;
				theMA.TargetTag = new string[1];
				theMA.TargetTag[0] = theTargetTag;
			}
			else
			{
				// Bullet and missile movers both use the row's speed for Speed and SpeedMax; if
				// the clone has neither, only the Damage step below runs.
				if(null != theMB)
				{
					theMB.Speed = theTW.Speed;
					theMB.SpeedMax = theMB.Speed;
					theMB.Lifetime = (int)theTW.LifeTime;
					theMB.TargetTag = new string[1];
					theMB.TargetTag[0] = theTargetTag;
				}
				else if(null != theMM)
				{
					theMM.Speed = theTW.Speed;
					theMM.SpeedMax = theMM.Speed;
					theMM.LifeTime = (int)theTW.LifeTime;
					theMM.TargetTag = new string[1];
					theMM.TargetTag[0] = theTargetTag;
				}

				// Precondition: the cloned projectile carries a Damage component, since its fields
				// are set directly.
				theD = theMissileGO.GetComponent<Damage>();
				theD.Damage = (int)theTW.Damage;
				theD.Explosive = System.Convert.ToBoolean(theTW.Explosive);
				theD.ExplosionRadius = theTW.ExplosiveRadius;
				theD.TimeActive = theTW.TimeActive;
				theD.TargetTag = new string[1];
				theD.TargetTag[0] = theTargetTag;
			}
		}

		#region Weapon Property
		#endregion



		/// <summary>
		/// 隨機生成武器
		/// </summary>
		/// <returns></returns>
		/// <param name="theWT"></param>
		/// <param name="theMaxScore"></param>
		/// <param name="theMinScore"></param>
		/// <param name="theTargetTag"></param>
		/// <param name="thePGS"></param>
		public GameObject GenerateWeapon(EWeaponType theWT, int theMaxScore, int theMinScore, string theTargetTag, PawnGenerateSupport thePGS = null)
		{
			GameObject theResultGO = null;

			// GenerateBasicWeapon picks a prefab and material for the type; the properties are
			// then rolled between theMinScore and theMaxScore.
			theResultGO = GenerateBasicWeapon(theWT, thePGS);
			GenerateWeaponProperty(theWT, theMaxScore, theMinScore, theResultGO, theTargetTag);

			return theResultGO;
		}

		#region Weapon Property
		/// <summary>
		/// 隨機生成武器的屬性 -　主要指武器發射機制，彈射物，傷害的隨機
		/// </summary>
		/// <param name="theWT"></param>
		/// <param name="theMaxScore"></param>
		/// <param name="theMinScore"></param>
		/// <param name="theGO"></param>
		/// <param name="theTargetTag"></param>
		private void GenerateWeaponProperty(EWeaponType theWT, int theMaxScore, int theMinScore, GameObject theGO, string theTargetTag)	
		{
			// Each property is rolled independently against the same score window, so one weapon
			// can get a high fire rate and low damage.
			GenerateWeaponLauncherProperty(theWT, theMaxScore, theMinScore, theGO, theTargetTag);
			GenerateWeaponProjectileAndDamageProperty(theWT, theMaxScore, theMinScore, theGO, theTargetTag);
		}

		private void GenerateWeaponLauncherProperty(EWeaponType theWT, int theMaxScore, int theMinScore, GameObject theGO, string theTargetTag)
		{
			WeaponLauncher theWL = theGO.GetComponent<WeaponLauncher>();

			theWL.TargetTag = new string[1];
			theWL.TargetTag[0] = theTargetTag;

			// Ten launcher fields are rolled here, against three taken from a table row on the
			// other path.
			theWL.FireRate = RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.FireRate, theMaxScore, theMinScore);
			theWL.Spread = RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.Spread, theMaxScore, theMinScore);
			theWL.ForceShoot = RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.ForceShoot, theMaxScore, theMinScore);
			// Integer fields truncate the rolled float, e.g. with a MinDataUnit of 0.5 a roll of
			// 4.5 becomes 4.
			theWL.NumBullet = (int)RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.NumBullet, theMaxScore, theMinScore);
			theWL.AmmoMax = (int)RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.AmmoMax, theMaxScore, theMinScore);
			theWL.ReloadTime = RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.ReloadTime, theMaxScore, theMinScore);
			theWL.MaxAimRange = (int)RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.MaxAimRange, theMaxScore, theMinScore);
			theWL.DistanceLock = RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.DistanceLock, theMaxScore, theMinScore);
			theWL.TimeToLock = RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.TimeToLock, theMaxScore, theMinScore);
			theWL.AimDirection = RandomLauncherPropertyValue(theWT, EWeaponLauncherProperty.AimDirction, theMaxScore, theMinScore);
		}

		/// <summary>
		/// The clone is an inactive template parented under the weapon, so it does not run and
		/// goes with the weapon; the launcher activates each shot.
		/// </summary>
		private GameObject GetMissilePrefabInstance(GameObject thePrefab, GameObject theWeaponGO)
		{
			GameObject theGO = Object.Instantiate(thePrefab) as GameObject;
			theGO.SetActive(false);
			theGO.transform.parent = theWeaponGO.transform;

			return theGO;
		}

		private void GenerateWeaponProjectileAndDamageProperty(EWeaponType theWT, int theMaxScore, int theMinScore, GameObject theGO, string theTargetTag)
		{
			WeaponLauncher theWL = theGO.GetComponent<WeaponLauncher>();
			// The fields below are written to this clone, which then replaces the prefab reference
			// on the launcher.
			GameObject theMissileGO = GetMissilePrefabInstance(theWL.Missile, theGO);
			MoverBullet theMB = null; 
			MoverMissile theMM = null;
			RayShoot theRS = null;
			MeleeAttack theMA = null;
			Damage theD = null;

			theWL.Missile = theMissileGO;
			theMB = theMissileGO.GetComponent<MoverBullet>();
			theMM = theMissileGO.GetComponent<MoverMissile>();
			theRS = theMissileGO.GetComponent<RayShoot>();
			theMA = theMissileGO.GetComponent<MeleeAttack>();
			
			// RayShoot gets range and damage, and MeleeAttack gets only damage; the movers and
			// Damage are touched only when neither exists.
			if(null != theRS)
			{
				theRS.Range = (int)RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.Range, theMaxScore, theMinScore);

				theRS.Damage = (int)RandomDamagePropertyValue(theWT, EWeaponDamageProperty.Damage, theMaxScore, theMinScore);
				theRS.TargetTag = new string[1];
				theRS.TargetTag[0] = theTargetTag;
			}
			else if(null != theMA)
			{
				theMA.Damage = (int)RandomDamagePropertyValue(theWT, EWeaponDamageProperty.Damage, theMaxScore, theMinScore);
				theMA.TargetTag = new string[1];
				theMA.TargetTag[0] = theTargetTag;
			}
			else
			{
				if(null != theMB)
				{
					theMB.Speed = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.Speed, theMaxScore, theMinScore);
					// A bullet's cap equals its rolled start speed, while the missile branch below
					// rolls SpeedMax on its own.
					theMB.SpeedMax = theMB.Speed;
					theMB.SpeedMult = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.SpeedMult, theMaxScore, theMinScore);
					theMB.Lifetime = (int)RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.LifeTime, theMaxScore, theMinScore);
					theMB.TargetTag = new string[1];
					theMB.TargetTag[0] = theTargetTag;
				}
				else if(null != theMM)
				{
					theMM.Damping = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.Damping, theMaxScore, theMinScore);
					theMM.Speed = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.Speed, theMaxScore, theMinScore);
					theMM.SpeedMax = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.SpeedMax, theMaxScore, theMinScore);
					theMM.SpeedMult = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.SpeedMult, theMaxScore, theMinScore);
					theMM.TargetLockDirection = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.TargetLockDirection, theMaxScore, theMinScore);
					// DistanceLock and DurationLock are truncated to int, but LifeTime stays a
					// float here, whereas the bullet's Lifetime is truncated.
					theMM.DistanceLock = (int)RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.DistanceLock, theMaxScore, theMinScore);
					theMM.DurationLock = (int)RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.DurationLock, theMaxScore, theMinScore);
					theMM.LifeTime = RandomProjectilePropertyValue(theWT, EWeaponProjectileProperty.LifeTime, theMaxScore, theMinScore);
					theMM.TargetTag = new string[1];
					theMM.TargetTag[0] = theTargetTag;
				}

				theD = theMissileGO.GetComponent<Damage>();
				
				// Damage is optional on this path; without it the clone still moves, but no damage
				// fields are rolled.
				if(null != theD)
				{
					theD.Damage = (int)RandomDamagePropertyValue(theWT, EWeaponDamageProperty.Damage, theMaxScore, theMinScore);
					// The roll is truncated before conversion, so only values of 1 or more, or -1
					// or less, give true; e.g. 0.8 becomes 0 and so false.
					theD.Explosive = System.Convert.ToBoolean((int)RandomDamagePropertyValue(theWT, EWeaponDamageProperty.Explosive, theMaxScore, theMinScore));
					theD.ExplosionRadius = RandomDamagePropertyValue(theWT, EWeaponDamageProperty.ExplosiveRadius, theMaxScore, theMinScore);
					theD.ExplosionForce = RandomDamagePropertyValue(theWT, EWeaponDamageProperty.ExplosiveForce, theMaxScore, theMinScore);
					theD.TimeActive = RandomDamagePropertyValue(theWT, EWeaponDamageProperty.TimeActive, theMaxScore, theMinScore);
					theD.TargetTag = new string[1];
					theD.TargetTag[0] = theTargetTag;
				}
			}
		}

		/// <summary>
		/// This is a product, not a sum, of the MaxScore of nine chosen properties. One zero makes
		/// the result 0, and scores of 2 and 3 with 1 everywhere else give 6.
		/// </summary>
		private float GetWeaponPropertyMaxScore(EWeaponType theWT)
		{
			float theResult = 1;

			theResult *= Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, EWeaponLauncherProperty.FireRate).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, EWeaponLauncherProperty.NumBullet).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, EWeaponLauncherProperty.AimDirction).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponProjectilePropertyData(theWT, EWeaponProjectileProperty.Speed).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponProjectilePropertyData(theWT, EWeaponProjectileProperty.LifeTime).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.Damage).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.Explosive).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.ExplosiveRadius).MaxScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.TimeActive).MaxScore;

			return theResult;
		}

		/// <summary>
		/// Multiplies the MinScore of the same nine properties as GetWeaponPropertyMaxScore.
		/// </summary>
		private float GetWeaponPropertyMinScore(EWeaponType theWT)
		{
			float theResult = 1;
			
			theResult *= Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, EWeaponLauncherProperty.FireRate).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, EWeaponLauncherProperty.NumBullet).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, EWeaponLauncherProperty.AimDirction).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponProjectilePropertyData(theWT, EWeaponProjectileProperty.Speed).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponProjectilePropertyData(theWT, EWeaponProjectileProperty.LifeTime).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.Damage).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.Explosive).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.ExplosiveRadius).MinScore;
			theResult *= Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, EWeaponDamageProperty.TimeActive).MinScore;

			return theResult;
		}

		/// <summary>
		/// 隨機武器發射機制的屬性值
		/// </summary>
		/// <returns>The launcher property value.</returns>
		/// <param name="theWT">武器種類</param>
		/// <param name="theWLP">屬性種類</param>
		/// <param name="thePropertyMaxParam">屬性最高分數參數</param>
		/// <param name="thePropertyMinParam">屬性最低分數參數</param>
		private float RandomLauncherPropertyValue(EWeaponType theWT, EWeaponLauncherProperty theWLP, float thePropertyMaxParam, float thePropertyMinParam)
		{
			// Looks up the range data for this weapon type and property, then maps the score
			// window to a value through RandomPropertyDataValue.
			WeaponPropertyData theWLPropertyData = Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, theWLP);
			return RandomPropertyDataValue(theWLPropertyData, thePropertyMaxParam, thePropertyMinParam);
		}

		/// <summary>
		/// 隨機武器彈射物機制的屬性
		/// </summary>
		/// <returns>The projectile property value.</returns>
		/// <param name="theWT">武器種類</param>
		/// <param name="theWPP">武器彈射物屬性</param>
		/// <param name="thePropertyMaxParam">最大分數參數</param>
		/// <param name="thePropertyMinParam">最小分數參數</param>
		private float RandomProjectilePropertyValue(EWeaponType theWT, EWeaponProjectileProperty theWPP, float thePropertyMaxParam, float thePropertyMinParam)
		{
			WeaponPropertyData thePropertyData = Game_Common.DataManager.GetWeaponProjectilePropertyData(theWT, theWPP);
			return RandomPropertyDataValue(thePropertyData, thePropertyMaxParam, thePropertyMinParam);
		}

		private float RandomDamagePropertyValue(EWeaponType theWT, EWeaponDamageProperty theWDP, float thePropertyMaxParam, float thePropertyMinParam)
		{
			// Same lookup-then-map as the launcher and projectile helpers, but over damage
			// property data.
			WeaponPropertyData thePropertyData = Game_Common.DataManager.GetWeaponDamagePropertyData(theWT, theWDP);
			return RandomPropertyDataValue(thePropertyData, thePropertyMaxParam, thePropertyMinParam);
		}

		/// <summary>
		/// Maps the score window linearly, from the range MinScore..MaxScore onto
		/// WorestValue..BestValue, and rolls within it. BestValue may be smaller than WorestValue,
		/// in which case the mapping runs downward.
		/// </summary>
		private float RandomPropertyDataValue(WeaponPropertyData theWeaponPropertyData, float thePropertyMaxLv, float thePropertyMinLv)
		{
			float theResult = 0;
			float theRandomMin = 0;
			float theRandomMax = 0;

			// When MaxScore equals MinScore the score span is zero and would divide by zero, so
			// the property is fixed at WorestValue.
			if(theWeaponPropertyData.MaxScore != theWeaponPropertyData.MinScore)
			{
				// Only the upper score is clamped to MaxScore; a min score below MinScore maps
				// past WorestValue.
				thePropertyMaxLv = thePropertyMaxLv > theWeaponPropertyData.MaxScore ? theWeaponPropertyData.MaxScore : thePropertyMaxLv;

				// Example: MinScore 0, MaxScore 10, WorestValue 1 and BestValue 3, with min score
				// 5 and max score 20 (clamped to 10), give 5/10*2+1 = 2 and 10/10*2+1 = 3.
				theRandomMin = (thePropertyMinLv - theWeaponPropertyData.MinScore) / (theWeaponPropertyData.MaxScore - theWeaponPropertyData.MinScore) * (theWeaponPropertyData.BestValue - theWeaponPropertyData.WorestValue) + theWeaponPropertyData.WorestValue;
				theRandomMax = (thePropertyMaxLv - theWeaponPropertyData.MinScore) / (theWeaponPropertyData.MaxScore - theWeaponPropertyData.MinScore) * (theWeaponPropertyData.BestValue - theWeaponPropertyData.WorestValue) + theWeaponPropertyData.WorestValue;
				
				// Float Random.Range includes both ends, here any value from 2 to 3.
				theResult = Random.Range(theRandomMin, theRandomMax);

				// Snaps to whole MinDataUnit steps counted from WorestValue. The int cast
				// truncates toward zero, so the snap always moves toward WorestValue. With a unit
				// of 0.5, a roll of 2.37 gives (int)2.74 = 2, so 2*0.5+1 = 2.0.
				theResult = ((int)((theResult - theWeaponPropertyData.WorestValue) / theWeaponPropertyData.MinDataUnit) * theWeaponPropertyData.MinDataUnit) + theWeaponPropertyData.WorestValue;
			}
			else
			{
				theResult = theWeaponPropertyData.WorestValue;
			}

			return theResult;
		}

		/// <summary>
		/// Picks a random prefab entry for the type and a random material from that entry's
		/// supported list; returns null when WeaponUnitDataDict has no entry for the type.
		/// </summary>
		private GameObject GenerateBasicWeapon(EWeaponType theWT, PawnGenerateSupport thePGS = null)
		{
			GameObject theResultGO = null;
			
			int thePrefabArrayResultIndex = 0;
			int theMATArrayResultIndex = 0;
			Material theMat = null;

			if(Game_Common.DataManager.WeaponUnitDataDict.ContainsKey(theWT))
			{
				// Integer Random.Range excludes the max, so with three prefab entries the index is
				// 0, 1 or 2.
				thePrefabArrayResultIndex = Random.Range(0,Game_Common.DataManager.WeaponUnitDataDict[theWT].Length);
				// The material index is drawn against the chosen entry's own
				// SupportMATResourceStr, so each prefab gets only materials listed for it.
				theMATArrayResultIndex = Random.Range(0,Game_Common.DataManager.WeaponUnitDataDict[theWT][thePrefabArrayResultIndex].SupportMATResourceStr.Length);

				theResultGO = Object.Instantiate(Game_Common.ResourceSystemManager.GetWeaponPrefab(Game_Common.DataManager.WeaponUnitDataDict[theWT][thePrefabArrayResultIndex].PrefabResourceStr)) as GameObject;
				theMat = Game_Common.ResourceSystemManager.GetMaterial(Game_Common.DataManager.WeaponUnitDataDict[theWT][thePrefabArrayResultIndex].SupportMATResourceStr[theMATArrayResultIndex]);

				foreach(MeshRenderer theMR in theResultGO.GetComponentsInChildren<MeshRenderer>())
				{
					theMR.material = theMat;
				}

				// The recorded strings are the same chosen entries, so the stored names match what
				// was instantiated.
				if(null != thePGS)
				{
					thePGS.WeaponViewPrefab = Game_Common.DataManager.WeaponUnitDataDict[theWT][thePrefabArrayResultIndex].PrefabResourceStr;
					thePGS.WeaponViewMAT = Game_Common.DataManager.WeaponUnitDataDict[theWT][thePrefabArrayResultIndex].SupportMATResourceStr[theMATArrayResultIndex];
				}
			}

			return theResultGO;
		}
		#endregion

		#endregion

		#region Test
		/// <summary>
		/// Builds a basic weapon and rolls only FireRate, NumBullet and AmmoMax, uniformly between
		/// WorestValue and BestValue. It ignores scores, MinDataUnit and target tags, and the
		/// missile stays the prefab.
		/// </summary>
		public GameObject GenerateWeapon(EWeaponType theWT)
		{
			GameObject theResultGO = null;
			
			theResultGO = GenerateBasicWeapon(theWT);
			RandomTest(theWT, theResultGO);
			
			return theResultGO;
		}
		
		private void RandomTest(EWeaponType theWT, GameObject theGO)
		{
			WeaponLauncher theWL = theGO.GetComponent<WeaponLauncher>();
			
			theWL.FireRate = RandomPropertyValueTest(theWT, EWeaponLauncherProperty.FireRate);
			theWL.NumBullet = (int)RandomPropertyValueTest(theWT, EWeaponLauncherProperty.NumBullet);
			theWL.AmmoMax = (int)RandomPropertyValueTest(theWT, EWeaponLauncherProperty.AmmoMax);
		}
		
		private float RandomPropertyValueTest(EWeaponType theWT, EWeaponLauncherProperty theWLP)
		{
			return Random.Range(Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, theWLP).WorestValue, Game_Common.DataManager.GetWeaponLauncherPropertyData(theWT, theWLP).BestValue);
		}
		#endregion
	}
}
