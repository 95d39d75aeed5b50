using UnityEngine;

namespace TorvaVia
{
    public static class UI_Utility
    {
        /// <summary>
        /// Screen position of a world point, where the HP bar is placed. Without a main camera the
        /// point is returned as it is.
        /// </summary>
        public static Vector3 WorldToUI(Vector3 thePos)
        {
            if (null == Camera.main)
            {
                return thePos;
            }

            return Camera.main.WorldToScreenPoint(thePos);
        }

        public static GameObject AddUIGridItemByPrefab(UIGrid theGrid, GameObject thePrefab)
        {
            GameObject theItemGO = NGUITools.AddChild(theGrid.gameObject, thePrefab);
            theGrid.Reposition();

            return theItemGO;
        }

        /// <summary>
        /// theIndex counts from 1, so 1 is the grid's first item.
        /// </summary>
        public static GameObject GetUIGridItemGO(UIGrid theGrid, int theIndex)
        {
            return theGrid.transform.GetChild(theIndex - 1).gameObject;
        }

        public static class TeamUnitDetail
        {
            /// <summary>
            /// Writes the unit's class, level, properties and buffs into the labels Label_Class,
            /// Label_Lv, Label_Property and Label_Buff under the detail panel.
            /// </summary>
            public static void SetDetail(GameObject theDetailPanelGO, GameObject theTeamUnitGO)
            {
                CharacterPawn theCP = theTeamUnitGO.GetComponent<CharacterPawn>();
                Transform theT = theDetailPanelGO.transform;

                theT.Find("Label_Class").GetComponent<UILabel>().text = theCP.CharacterClassEnum.ToString();
                theT.Find("Label_Lv").GetComponent<UILabel>().text = "Lv." + theCP.CharacterLevel.ToString();
                theT.Find("Label_Property").GetComponent<UILabel>().text = GetPropertyStr(theCP.Property);
                theT.Find("Label_Buff").GetComponent<UILabel>().text = GetBuffStr(theCP.BuffPropertyArray);
            }

            public static string GetClassSpriteName(CharacterSystemManager.ECharacterClass theECC)
            {
                return "Icon_" + theECC.ToString();
            }

            /// <summary>
            /// theClassStr is the class as the database stores it, the ECharacterClass name.
            /// </summary>
            public static string GetClassSpriteName(string theClassStr)
            {
                return "Icon_" + theClassStr;
            }

            private static string GetPropertyStr(CharacterPawn.CharacterProperty theProperty)
            {
                return "Health: " + theProperty.Health + "\n"
                    + "HealthRegen: " + theProperty.HealthRegen + "\n"
                    + "MoveSpeed: " + theProperty.MoveSpeed + "\n"
                    + "AttackDamage: " + theProperty.AttackDamage + "\n"
                    + "AttackPower: " + theProperty.AttackPower + "\n"
                    + "Armor: " + theProperty.Armor + "\n"
                    + "MagicResist: " + theProperty.MagicResist + "\n"
                    + "Return: " + theProperty.Return + "\n"
                    + "LifeSteal: " + theProperty.LifeSteal + "\n"
                    + "SpellVamp: " + theProperty.SpellVamp;
            }

            /// <summary>
            /// One line per buff; a unit generated with no buffs has a null array and gets an
            /// empty string.
            /// </summary>
            private static string GetBuffStr(CharacterPawn.BuffProperty[] theBuffArray)
            {
                string theStr = string.Empty;

                if (null == theBuffArray)
                {
                    return theStr;
                }

                for (int i = 0; i < theBuffArray.Length; i++)
                {
                    if (i > 0)
                    {
                        theStr += "\n";
                    }
                    theStr += theBuffArray[i].GetBuffPropertyName() + " +" + theBuffArray[i].Value + " (" + theBuffArray[i].CharacterClass + ")";
                }

                return theStr;
            }
        }
    }
}
