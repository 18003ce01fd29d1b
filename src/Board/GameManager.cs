using GameFramework;
using PoolEnums;
using Tools;
using UnityEngine;

/// <summary>
/// The board (Singleton in SceneDev): a grid of cells holding pieces, with the free coin and the
/// red bag that turn up on free cells. While the board is up it runs the timed envelope, the
/// bonus bird, the online-time rewards and the envelope activity's icon each frame.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public const int Width = 4;
    public const int Height = 3;
    private const string LimitNumFreeCoinKey = "LimitNumFreeCoin";
    private const string FreeCoinDayKey = "LimitNumFreeCoinDay";

    public NodeComponent[,] Grid = new NodeComponent[Width, Height];

    private void Start()
    {
        EnvelopMgr.Instance.Init();
        FlyCoinMgr.Instance.Init();
        PullFreeCoin(false);
        PullFreeGold();
    }

    private void Update()
    {
        EnvelopMgr.Instance.UpdateEnvelop();
        FlyCoinMgr.Instance.UpdateCheckBird(Time.deltaTime);
        SignSevenDayMgr.Instance.OnUpdate(Time.deltaTime);
        EnvelopeManager envelopes = EnvelopeManager.mInstance;
        if (envelopes != null && envelopes.IsActivity())
            envelopes.UpdateControlIsShowIcon(Time.deltaTime);
    }

    protected override void OnDestroy()
    {
        // The board going away saves the online time and marks; a second copy saves nothing.
        if (Instance == this)
            SignSevenDayMgr.Instance.OnDestory();
        base.OnDestroy();
    }

    public bool IsFreeIndexGrid()
    {
        int x, y;
        return FindFreeCell(out x, out y);
    }

    private bool FindFreeCell(out int x, out int y)
    {
        for (y = 0; y < Height; y++)
        {
            for (x = 0; x < Width; x++)
            {
                if (!Grid[x, y])
                    return true;
            }
        }
        x = y = -1;
        return false;
    }

    private void Place(NodeComponent node, int x, int y)
    {
        node.SetIndex(x, y);
        node.transform.position = new Vector3(x, y, 0);
        Grid[x, y] = node;
    }

    /// <summary>Puts a reward box of the level on the first free cell.</summary>
    public void SetBoxReward(int level)
    {
        int x, y;
        if (!FindFreeCell(out x, out y))
            return;
        NodeComponent box = new GameObject("Box").AddComponent<NodeComponent>();
        box.Level = level;
        Place(box, x, y);
    }

    public void SetNodeInGridFreeCoin(int x, int y, NodeComponent node)
    {
        Grid[x, y] = node;
    }

    public void SetNodeInGridFreeGold(int x, int y, NodeComponent node)
    {
        Grid[x, y] = node;
    }

    /// <summary>A free coin's value, in the unit GetProfit gives.</summary>
    public double GetValue()
    {
        return 100 * PlayerData.LastLevelUnlocked;
    }

    public int GetProfit()
    {
        return 0;
    }

    public string GetReward()
    {
        return Helper.Format(GetValue(), GetProfit());
    }

    /// <summary>Today's red bags are counted under a key of today's date.</summary>
    public string GetlimitNumFreeGoldKey()
    {
        return "LimitNumFreeGold" + TimeManager.GetServerTime().ToString("yyyyMMdd");
    }

    /// <summary>
    /// Puts the next free coin on a free cell and counts it for today, unless it is the one the
    /// board starts with.
    /// </summary>
    public void PullFreeCoin(bool count = true)
    {
        int x, y;
        if (!FindFreeCell(out x, out y))
            return;
        FreeCoinBehaviour coin = PutPiece<FreeCoinBehaviour>(PoolId.FreeCoin, x, y);
        coin.tm = coin.transform.Find("Text").GetComponent<TextMesh>();
        coin.SetCoin(GetReward());
        if (!count)
            return;

        string today = TimeManager.GetServerTime().ToString("yyyyMMdd");
        if (RrPlayerPrefs.GetString(FreeCoinDayKey, string.Empty) != today)
        {
            RrPlayerPrefs.SetString(FreeCoinDayKey, today);
            RrPlayerPrefs.SetInt(LimitNumFreeCoinKey, 0);
        }
        RrPlayerPrefs.SetInt(LimitNumFreeCoinKey, RrPlayerPrefs.GetInt(LimitNumFreeCoinKey, 0) + 1);
    }

    /// <summary>Puts the next red bag on a free cell and counts it for today.</summary>
    public void PullFreeGold()
    {
        int x, y;
        if (!FindFreeCell(out x, out y))
            return;
        FreeGoldBehaviour gold = PutPiece<FreeGoldBehaviour>(PoolId.FreeGold, x, y);
        gold.tm = gold.transform.Find("Text").GetComponent<TextMesh>();
        gold.SetGold("红包");
        RrPlayerPrefs.SetInt(GetlimitNumFreeGoldKey(), RrPlayerPrefs.GetInt(GetlimitNumFreeGoldKey(), 0) + 1);
    }

    // A pooled piece of the kind, or a new one with its text label, put on the cell.
    private T PutPiece<T>(PoolId id, int x, int y) where T : NodeComponent
    {
        Transform pooled = PoolExtension.GetPool(id);
        T piece = pooled ? pooled.GetComponent<T>() : null;
        if (!piece)
        {
            piece = new GameObject(id.ToString()).AddComponent<T>();
            GameObject label = UIRoot.Child(piece.transform, "Text");
            label.AddComponent<MeshRenderer>();
            label.AddComponent<TextMesh>();
        }
        Place(piece, x, y);
        return piece;
    }

    /// <summary>Where a world position shows in the UI (one camera here, so the same point).</summary>
    public Vector3 GetUICameraPos(Vector3 position)
    {
        return position;
    }
}
