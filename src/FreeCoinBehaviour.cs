/*
 * Handles a free-coin node on the grid. A touch credits coins, returns the node to its pool,
 * clears its grid cell, asks GameManager for another free coin, reports analytics at certain
 * counts and opens a tip UI. While active, the node pulses its scale every few seconds.
 */
using UnityEngine;
using DG.Tweening;
using GameFramework;
using Tools;
public class FreeCoinBehaviour : NodeComponent
{
    public TextMesh tm;
    public FreeCoinBehaviour()
    {
    }
    private float times = 0;
    private float inval = 5;
    public override NodeComponent TouchBusy()
    {
        // A touch on an inactive node only returns the node, with no coins or side effects.
        if (!gameObject.activeSelf)
        {
            return this;
        }
        Helper.AddValue(ref PlayerData.Coins, ref PlayerData.CoinUnit, Singleton<GameManager>.Instance.GetValue(),Singleton<GameManager>.Instance.GetProfit());
        PoolExtension.SetPool(PoolEnums.PoolId.FreeCoin, this.transform);
        Singleton<GameManager>.Instance.SetNodeInGridFreeCoin(GetIndexX(),GetIndexY(),null);
        Singleton<GameManager>.Instance.PullFreeCoin();
        // Events fire only when the stored count is exactly 1, 3 or 10.
        if (RrPlayerPrefs.GetInt("LimitNumFreeCoin", 0) == 1)
        {
            SdkTools.ReporterManager.Instance.TrackEvent("random_gold_times_1", string.Empty, string.Empty);
        }
        else if (RrPlayerPrefs.GetInt("LimitNumFreeCoin", 0) == 3)
        {
            SdkTools.ReporterManager.Instance.TrackEvent("random_gold_times_3", string.Empty, string.Empty);
        }
        else if (RrPlayerPrefs.GetInt("LimitNumFreeCoin", 0) == 10)
        {
            SdkTools.ReporterManager.Instance.TrackEvent("random_gold_times_10", string.Empty, string.Empty);
        }
        var uiAni = UIRoot.Instance.Open(DataDefinition.UI.UIType.UIGetFoodTip) as GetFoodTipUI;
        // ClickFree is the callback, refreshing the displayed coin total once the tip finishes.
        uiAni.InitGame(Singleton<GameManager>.Instance.GetReward(),new JustFinishCallBack(ClickFree));
        return this;
    }
    public void ClickFree(){
        Singleton<UIGameManager>.Instance.UpdateCoins();
    }

    public int GetLevel()
    {
        return -2;
    }

    public FreeCoinBehaviour SetCoin(string coin)
    {
        var mr = tm.gameObject.GetComponent<MeshRenderer>();
        // Layer and order are set on every call so the text draws on the "BotUI" layer at order 0.
        mr.sortingLayerName = "BotUI";
        mr.sortingOrder = 0;
        tm.text = coin;
        return this;
    }

    //震动效果
    public void PlayAnim()
    {
        // Scales up to 1.1 over 0.2 seconds, then back to 1 over 0.3 seconds.
        transform.DOScale(new Vector3(1.1f,1.1f,1.1f), 0.2f).onComplete = () =>
        {
            transform.DOScale(Vector3.one, 0.3f);
        };
    }

    private void OnDisable()
    {
        // Tweens are killed on disable so a pooled node does not keep animating while hidden.
        transform.DOKill(false);
    }

    void Update()
    {
        // Pulses once each time the summed frame time reaches inval (5 seconds).
        if (times >= inval)
        {
            PlayAnim();
            times = 0;
        }
        times += Time.deltaTime;
    }

    void OnEnable()
    {
    }
}
