/*
 * Expands reward ids from the data tables into flat lists of (game item id, count) pairs and hands
 * them out. GetRewardList does the expansion, and the sprite and count lookups and ObtainReward
 * each call it again, so they follow the current tables.
 */
using UnityEngine;
using System.Collections.Generic;
using TorvaVia;

namespace TorvaVia
{
    public class RewardSystemManager : MonoBehaviour
    {

        // Reward To GameItem's SpriteImageName
        public string GetRewardSpriteName(int theRewardId, int theRewardIndex)
        {
            string RewardItemSpriteName = string.Empty;

            // GameItem List In Reward
            List<KeyValuePair<int, int>> RewardItemDataList = GetRewardList(theRewardId);

            // theRewardIndex is 1-based. An index above the list count gives the empty string, and
            // so does an item id missing from GameItemDict.
            if (theRewardIndex <= RewardItemDataList.Count)
            {
                if (Game_Common.DataManager.GameItemDict.ContainsKey(RewardItemDataList[theRewardIndex - 1].Key))
                {
                    RewardItemSpriteName = Game_Common.DataManager.GameItemDict[RewardItemDataList[theRewardIndex - 1].Key].SpriteImageNameStr;
                }
            }

            return RewardItemSpriteName;
        }

        // Reward To GameItem's Num
        public int GetRewardNum(int theRewardId, int theRewardIndex)
        {
            int RewardItem_Num = 0;

            // GameItem List In Reward
            List<KeyValuePair<int, int>> RewardItemDataList = GetRewardList(theRewardId);

            // Same 1-based lookup; an out-of-range index or an unknown item gives 0.
            if (theRewardIndex <= RewardItemDataList.Count)
            {
                if (Game_Common.DataManager.GameItemDict.ContainsKey(RewardItemDataList[theRewardIndex - 1].Key))
                {
                    RewardItem_Num = RewardItemDataList[theRewardIndex - 1].Value;
                }
            }

            return RewardItem_Num;
        }

        // Get Reward List
        public List<KeyValuePair<int, int>> GetRewardList(int theRewardId)
        {
            DataManager.RewardData tRD = null;

            List<int> RewardDataId = new List<int>();

            // To Save <GameItemId , Num>
            List<KeyValuePair<int, int>> RewardItemDataList = new List<KeyValuePair<int, int>>();

            // Put the tBaseRewardID into List
            RewardDataId.Add(theRewardId);

            // Ids are processed as a stack, last in first out. A GameItem entry appends
            // (ParamArray[i], NumArray[i]); a Reward entry pushes the nested id NumArray[i] times,
            // so that reward is expanded that many times. Example: reward 10 holds GameItem (5, 3)
            // and Reward (11, 2), and reward 11 holds GameItem (7, 1); the result is (5, 3), (7,
            // 1), (7, 1), with pairs not merged. Ids that have no data are skipped.
            while (0 < RewardDataId.Count)
            {
                int tRewardID = RewardDataId[RewardDataId.Count - 1];

                RewardDataId.RemoveAt(RewardDataId.Count - 1);

                // Get Data
                tRD = Game_Common.DataManager.GetRewardData(tRewardID);

                if (tRD != null)
                {
                    for (int i = 0; i < tRD.RewardTypeEnumArray.Length; i++)
                    {
                        // Type is GameItem
                        if (tRD.RewardTypeEnumArray[i] == DataManager.ERewardType.GameItem)
                        {
                            RewardItemDataList.Add(new KeyValuePair<int, int>(tRD.ParamArray[i], tRD.NumArray[i]));
                        }

                        // Type is Reward
                        else if (tRD.RewardTypeEnumArray[i] == DataManager.ERewardType.Reward)
                        {
                            for (int j = 0; j < tRD.NumArray[i]; j++)
                            {
                                RewardDataId.Add(tRD.ParamArray[i]);
                            } // for Num
                        }
                    }
                }
            }

            return RewardItemDataList;
        }

        // Obtain Reward -- GameItem
        public void ObtainReward(int theRewardId)
        {
            // The data we get
            List<KeyValuePair<int, int>> RewardItemDataList = GetRewardList(theRewardId);

            // The info popup appears only when the main-scene UI exists; the items are granted
            // either way.
            if (null != UIGO_MainScene_Manager.instance)
            {
                UIGO_MainScene_Manager.instance.OpenInfo("Congratulations!\nYou get:", RewardItemDataList.ToArray());
            }

            // Add GameItems ~
            Game_Common.PlayerDataManager.ObtainGameItems(RewardItemDataList.ToArray());
        }
    }

}
