/*
 * Schedules a "ShowBird" message, caps how many birds appear per calendar day, and turns a reward
 * into boxes that go to free grid cells or wait in a saved cache. UpdateCheckBird is polled with
 * frame time, and every interval it calls ShowBird. ShowBird resets the daily count when the
 * stored date string differs from today, then checks level, cooldown, daily cap and the in-memory
 * isHasBird flag. DisenableBird clears that flag and stamps the time used for the cooldown. Init
 * must run first because it loads cacheReward from prefs; GetReward and CheckIsPushReward write it
 * back after each change.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using SdkTools;
using UnityEngine;

public class FlyCoinMgr
{
    private static FlyCoinMgr _instance;
    /// <summary>
    /// Set when a bird is shown and cleared only by DisenableBird, so IsShowBird refuses a second
    /// bird while one is out.
    /// </summary>
    private bool isHasBird;
    /// <summary>
    /// Frame time summed since the last ShowBird attempt.
    /// </summary>
    private float timersBird;

    private int startLevel = 4;
    private string getBirdTimeKey = "GetBirdTimeKey";
    private string limitNumBirdKey = "LimitNumBirdKey";
    private string newDayBirdKey = "NewDayBirdKey";

    private int limitNumBird = 10;
    /// <summary>
    /// Cooldown, compared against the difference of two TimeUtil.GetTimeStamp values, so it is in
    /// that function's units.
    /// </summary>
    private int CD = 180;
    private float intervalBird = 10;

    /// <summary>
    /// Maps a box level to how many boxes of that level are waiting for a free grid cell.
    /// </summary>
    private Dictionary<int, int> cacheReward = new Dictionary<int, int>();
    private string cacheRewardKey = "CacheRewardKey";

    private FlyCoinMgr()
    {
    }

    /// <summary>
    /// 获取飞行金币实例
    /// </summary>
    public static FlyCoinMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FlyCoinMgr();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each prefs key is seeded only when absent, so stored progress survives restarts; the pending
    /// boxes are then loaded.
    /// </summary>
    public void Init()
    {
        if (!RrPlayerPrefs.HasKey(getBirdTimeKey))
        {
            RrPlayerPrefs.SetInt(getBirdTimeKey, 0);
        }

        if (!RrPlayerPrefs.HasKey(limitNumBirdKey))
        {
            RrPlayerPrefs.SetInt(limitNumBirdKey, 0);
        }

        if (!RrPlayerPrefs.HasKey(newDayBirdKey))
        {
            // The date is stored, so a new day is detected by it changing.
            RrPlayerPrefs.SetString(newDayBirdKey, DateTime.Now.ToString("yyyyMMdd"));
        }

        LoadCacheReward();
    }

    //根据当天鸟的序号取随机宝箱的等级
    private int GetRewardDogLevelByNum(int num)
    {
        // The first bird of the day gives a box one level lower than later birds, and the result
        // is clamped to 2..30. For example, LastLevelUnlocked 10 gives 4 for num 1 and 5
        // otherwise, and 40 gives 30.
        var level=0;
        if (num == 1)
        {
            level=PlayerData.LastLevelUnlocked - 6;
        } else
        {
            level = PlayerData.LastLevelUnlocked - 5;
        }

        if (level < 2)
        {
            return 2;
        }else if (level > 30)
        {
            return 30;
        }
        else
        {
            return level;
        }
    }

    private int GetRewardDogCountByNum(int num =0)
    {
       // Every reward yields four boxes whatever num is.
       return 4;
    }

    public bool IsShowAD()
    {
        // Returns false only when the stored daily bird count is exactly 1.
        if (RrPlayerPrefs.GetInt(limitNumBirdKey,0) == 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void GetReward()
    {
        int birdCount = GetRewardDogCountByNum();
        var bCount = birdCount;
        //获取今天是第几只鸟
        var level = GetRewardDogLevelByNum(RrPlayerPrefs.GetInt(limitNumBirdKey,0));
        // Each of the four boxes goes to a free grid cell when one exists; otherwise it is added
        // to the cache under the same level.
        for (int i = 0; i < bCount; i++)
        {
            var isHaveGrid = Singleton<GameManager>.Instance.IsFreeIndexGrid();
            if (isHaveGrid)
            {
                Singleton<GameManager>.Instance.SetBoxReward(level);
                birdCount--;
            }
            else
            {
                if (cacheReward.ContainsKey(level))
                {
                    cacheReward[level]++;
                }
                else
                {
                    cacheReward.Add(level,1);
                }
            }
        }

        // Saved after the loop so boxes cached in this call survive a restart.
        SaveCacheReward();
    }

    public void CheckIsPushReward()
    {
        // Each pass places one cached box while a free cell remains, and the loop stops when
        // either the cells or the cache run out.
        while (true)
        {
            var isHaveGrid = Singleton<GameManager>.Instance.IsFreeIndexGrid();
            if (!isHaveGrid)
            {
                break;
            }
            else
            {
                isHaveGrid = Singleton<GameManager>.Instance.IsFreeIndexGrid();
                if (isHaveGrid)
                {
                    if (cacheReward.Count <= 0)
                    {
                        break;
                    }else if (cacheReward.Count > 0)
                    {
                        int level=0;
                        int value=0;
                        // Takes only the first entry the dictionary enumerates, then leaves the
                        // loop.
                        foreach (var myVar in cacheReward)
                        {
                            level = myVar.Key;
                            value = myVar.Value;
                            break;
                        }

                        if (level > 0 && value > 0)
                        {
                            Singleton<GameManager>.Instance.SetBoxReward(level);
                            // Removing the key at one, rather than storing zero, brings Count to
                            // zero once all boxes are placed, which ends the outer loop.
                            if (value == 1)
                            {
                                cacheReward.Remove(level);
                            }
                            else
                            {
                                cacheReward[level] = value - 1;
                            }
                            
                            SaveCacheReward();
                        }
                        
                    }
                }
            }
        }
    }

    private void SaveCacheReward()
    {
        // Writes "level,count" pairs joined by '|'; for example {5:2, 7:1} becomes "5,2|7,1". The
        // trailing separator is trimmed only when something was written, and an empty cache stores
        // an empty string.
        string result = string.Empty;
        foreach (var myVar in cacheReward)
        {
            result += myVar.Key + "," + myVar.Value + "|";
        }

        if (result.Length - 1 >= 0)
        {
            result = result.Substring(0, result.Length - 1);
        }
        RrPlayerPrefs.SetString(cacheRewardKey,result);
    }

    private void LoadCacheReward()
    {
        // Parses the format SaveCacheReward writes; a missing or empty string leaves the cache
        // untouched.
        var data = RrPlayerPrefs.GetString(cacheRewardKey,string.Empty);
        if(string.IsNullOrEmpty(data))
        {
            return;
        }
        var datas = data.Split('|');
        for (int i = 0; i < datas.Length; i++)
        {
            var info = datas[i].Split(',');
            cacheReward.Add(Convert.ToInt32(info[0]),Convert.ToInt32(info[1]));
        }
    }

    private void ShowBird()
    {
        //新的一天来了
        if (RrPlayerPrefs.GetString(newDayBirdKey, string.Empty) != DateTime.Now.ToString("yyyyMMdd"))
        {
            // The count is reset before IsShowBird reads it, so the cap applies per local calendar
            // date.
            RrPlayerPrefs.SetInt(limitNumBirdKey, 0);
            RrPlayerPrefs.SetString(newDayBirdKey, DateTime.Now.ToString("yyyyMMdd"));
        }

        if (IsShowBird())
        {
            MsgDispatcher.SendMessage("ShowBird");
            // The daily count rises when the message is sent, not when the reward is taken.
            RrPlayerPrefs.SetInt(limitNumBirdKey,RrPlayerPrefs.GetInt(limitNumBirdKey,0)+1);
            isHasBird = true;
        }
    }

    public void DisenableBird()
    {
        isHasBird = false;
        // The cooldown runs from this dismissal, not from when the bird appeared.
        RrPlayerPrefs.SetInt(getBirdTimeKey, TimeUtil.GetTimeStamp(DateTime.Now));
    }

    //是否可以飞金币
    private bool IsShowBird()
    {
        if ((PlayerData.LastLevelUnlocked >= startLevel) &&
            !IsCD() && RrPlayerPrefs.GetInt(limitNumBirdKey,0) < limitNumBird &&
            !isHasBird)
        {
            return true;
        }
        return false;
    }

    //是否处于cd
    private bool IsCD()
    {
        var nowTime = TimeUtil.GetTimeStamp(DateTime.Now);
        // Out of cooldown only when strictly more than CD has passed since the stored stamp.
        if ((nowTime - RrPlayerPrefs.GetInt(getBirdTimeKey, 0)) > CD)
        {
            return false;
        }
        return true;
    }

    public void UpdateCheckBird(float deatTime)
    {
        // ShowBird runs at most once per intervalBird of summed deatTime. The check comes before
        // the add, so the first attempt happens on the call after the total exceeds 10.
        if (timersBird > intervalBird)
        {
            ShowBird();
            timersBird = 0;
        }
        timersBird += deatTime;
    }
}
