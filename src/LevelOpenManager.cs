/*
 * Keeps a registry from LevelOpenType to its icon. It decides locked or unlocked by comparing
 * PlayerData.LastLevelUnlocked with the enum value of the icon's own mLevelOpen.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelOpenManager
{
    private static LevelOpenManager Instance;
    public Dictionary<LevelOpenType, LevelOpenItem> mLevelOpenDic = new Dictionary<LevelOpenType, LevelOpenItem>();
    //最后开启的功能等级

    private LevelOpenManager()
    {

    }
    public static LevelOpenManager mInstance
    {
        get
        {
            if(Instance == null)
            {
                Instance = new LevelOpenManager();
            }
            return Instance;
        }
    }
    private int mLastLevel = 1;
    public void RegistLevelOpen(LevelOpenType openType,LevelOpenItem mItem)
    {
         mLastLevel = PlayerData.LastLevelUnlocked;
        // A second registration for the same type is ignored and leaves the first icon's state
        // untouched. Example: a last level of 4 and a type whose value is 5 gives locked.
        if (!mLevelOpenDic.ContainsKey(openType))
        {
            mLevelOpenDic.Add(openType, mItem);
            if (mLastLevel < (int)mItem.mLevelOpen)
            {
                mLevelOpenDic[openType].UpdateIsShowHui(true);
            }
            else
            {
                mLevelOpenDic[openType].UpdateIsShowHui(false);
            }
        }
    }
    /// <summary>
    /// 有同等级开启的，进行进行一遍
    /// </summary>
    public void UpdateLevelOpen()
    {
        if (AssetFrame.FileHelper.Instance.IsSwitchUpLoad())   //判断是否是突破期
        {
            return;
        }
        if (mLevelOpenDic == null)
        {
            return;
        }
        if (mLevelOpenDic != null)
        {
            // At most one icon unlocks per call: the first locked one in dictionary order whose
            // level is now reached, after which the method returns.
            foreach (KeyValuePair<LevelOpenType, LevelOpenItem> mOpenItem in mLevelOpenDic)
            {
                if (mOpenItem.Value.GetIsShowHui() && PlayerData.LastLevelUnlocked >= (int)mOpenItem.Value.mLevelOpen)
                {
                   
                    mOpenItem.Value.IconUnLock();
                    return;
                }
            }
        }       
    }
}
