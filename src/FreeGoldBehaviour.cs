/*
 * Shows a gold amount on a grid node, pulses it every few seconds, and opens a reward popup when
 * touched. On success the node recycles itself, clears its grid cell, tells the game manager, and
 * requests a reward whose id depends on a stored flag. The response callbacks are registered just
 * before the request and removed by whichever one fires.
 */
using DG.Tweening;
using PoolEnums;
using UnityEngine;

public class FreeGoldBehaviour : NodeComponent
{
    /// <summary>
    /// Label whose text is set by SetGold and passed to the popup as the reward amount.
    /// </summary>
    public TextMesh tm;
    private float times;
    /// <summary>
    /// Seconds between pulses; times collects elapsed frame time toward it.
    /// </summary>
    private float inval = 5;
    public override NodeComponent TouchBusy()
    {
        if (!gameObject.activeSelf)
        {
            return this;
        }
        // A stored value of 1 passes true to the popup and later picks reward id 1733; any other
        // value passes false and picks 1734.
        if (RrPlayerPrefs.GetInt(Singleton<GameManager>.Instance.GetlimitNumFreeGoldKey(), 0) == 1)
        {
            UIRedBagTip tip = UIRoot.Instance.Open(UIType.UIRedBagTip) as UIRedBagTip;
            tip.SetShowReward(tm.text, ClickFreeGold, true);
        }
        else
        {
            UIRedBagTip tip = UIRoot.Instance.Open(UIType.UIRedBagTip) as UIRedBagTip;
            tip.SetShowReward(tm.text, ClickFreeGold, false);
        }
        return this;
    }
    public void ClickFreeGold(bool IsSuccess)
    {
        if (IsSuccess)
        {
            // Removing before adding keeps a single registration if the reward is claimed again.
            NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, CompleteSuccess, CompleteFailed);
            NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, CompleteSuccess, CompleteFailed);
            string rewardId = string.Empty;
            if (RrPlayerPrefs.GetInt(Singleton<GameManager>.Instance.GetlimitNumFreeGoldKey(), 0) == 1)
            {
                rewardId="1733";
            }
            else
            {
                rewardId="1734";
            }
            // The node is recycled and removed from the grid before the server request goes out.
            SuccessCallBack();
            if (rewardId != null)
            {
                NetManager.Instance.RequestServer.TaskServer_GetRewardNormal(rewardId);
                Debug.LogError("领取到了天降红包的ID为: " + rewardId);
            }
        }
    }
    private void SuccessCallBack()
    {
        PoolExtension.SetPool(PoolId.FreeGold, gameObject.transform);
        Singleton<GameManager>.Instance.SetNodeInGridFreeGold(GetIndexX(), GetIndexY(), null);
        Singleton<GameManager>.Instance.PullFreeGold();
    }

    private void CompleteSuccess(string jsonData)
    {
        // Either handler removes both callbacks, so only one response is handled.
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, CompleteSuccess, CompleteFailed);
    }

    private void CompleteFailed(string msg)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, CompleteSuccess, CompleteFailed);
    }

    public int GetLevel()
    {
        return -3;
    }

    public FreeGoldBehaviour SetGold(string Gold)
    {
        MeshRenderer rer = tm.gameObject.GetComponent<MeshRenderer>();
        rer.sortingLayerName = "BotUI";
        rer.sortingOrder = 0;
        tm.text = Gold;
        return this;
    }

    public void PlayAnim()
    {
        // Scales up to 1.1 over 0.2 seconds, then back to 1 over 0.3 seconds.
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).onComplete = delegate ()
        {
            transform.DOScale(Vector3.one, 0.3f);
        };
    }

    void OnDisable()
    {
        // Stops running tweens so a pooled, disabled object does not keep scaling.
        transform.DOKill();
    }
    private void Update()
    {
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
