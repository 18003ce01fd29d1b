using System.Collections.Generic;
using AudioEnums;
using PoolEnums;
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace AudioEnums
{
    public enum SoundId
    {
        CoinMusic
    }
}

namespace PoolEnums
{
    public enum PoolId
    {
        FreeCoin,
        FreeGold
    }
}

/// <summary>A piece on the board at a grid cell; a reward box keeps its dog level.</summary>
public class NodeComponent : MonoBehaviour
{
    public int Level;
    private int m_IndexX;
    private int m_IndexY;

    /// <summary>What a tap on the piece does.</summary>
    public virtual NodeComponent TouchBusy()
    {
        return this;
    }

    public void SetIndex(int x, int y)
    {
        m_IndexX = x;
        m_IndexY = y;
    }

    public int GetIndexX()
    {
        return m_IndexX;
    }

    public int GetIndexY()
    {
        return m_IndexY;
    }
}

/// <summary>Pieces put away for reuse: a pooled piece is inactive until it is taken again.</summary>
public static class PoolExtension
{
    private static readonly Dictionary<PoolId, Stack<Transform>> Pools = new Dictionary<PoolId, Stack<Transform>>();

    public static void SetPool(PoolId id, Transform item)
    {
        item.gameObject.SetActive(false);
        if (!Pools.ContainsKey(id))
            Pools[id] = new Stack<Transform>();
        Pools[id].Push(item);
    }

    /// <summary>A pooled piece, active again, or null when there is none.</summary>
    public static Transform GetPool(PoolId id)
    {
        Stack<Transform> pool;
        while (Pools.TryGetValue(id, out pool) && pool.Count > 0)
        {
            Transform item = pool.Pop();
            if (item)
            {
                item.gameObject.SetActive(true);
                return item;
            }
        }
        return null;
    }
}

/// <summary>The board's top bar (Singleton in SceneDev): the coins, and the diamond counter.</summary>
public class UIGameManager : Singleton<UIGameManager>
{
    public Text TxtCoin;
    public Text TxtDiamond;

    protected override void Awake()
    {
        base.Awake();
        TxtCoin = UIRoot.Child<Text>(transform, "TxtCoin");
        TxtDiamond = UIRoot.Child<Text>(transform, "TxtDiamond");
        UpdateCoins();
    }

    public Vector3 GetPositionTextDiamond()
    {
        return TxtDiamond.transform.position;
    }

    public void UpdateCoins()
    {
        TxtCoin.text = Helper.Format(PlayerData.Coins, PlayerData.CoinUnit);
    }
}

/// <summary>Sounds (Singleton in SceneDev). There is no audio device here: a sound is logged.</summary>
public class SoundManager : Singleton<SoundManager>
{
    public void PlaySound(SoundId id)
    {
        Debug.Log("Sound: " + id);
    }
}

/// <summary>One envelope activity of today, its times in seconds of the UTC day.</summary>
public struct mActivtyStruct
{
    public int ActivityId;
    public double StartTime;
    public double EndTime;
}

namespace AssetFrame
{
    /// <summary>Loads sprites through Resources.</summary>
    public class ResManager
    {
        private static ResManager _instance;

        public static ResManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ResManager();
                }
                return _instance;
            }
        }

        public Sprite LoadAsset(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        public Sprite[] LoadAllAsset(string path)
        {
            return Resources.LoadAll<Sprite>(path);
        }
    }

    /// <summary>Game settings. SwitchUpLoad is the review-period switch: off unless set.</summary>
    public class FileHelper
    {
        private static FileHelper _instance;

        public bool SwitchUpLoad;

        public static FileHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileHelper();
                }
                return _instance;
            }
        }

        public bool IsSwitchUpLoad()
        {
            return SwitchUpLoad;
        }
    }
}
