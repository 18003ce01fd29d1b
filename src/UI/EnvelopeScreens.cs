using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coins a timed cash envelope gave. Taking them counts the envelope for today, starts its
/// cool-down, hides the envelope button and flies a coin to the diamond counter.
/// </summary>
public class UIEnvelopTip : MonoBehaviour
{
    public Text TxtCoin;

    private void Awake()
    {
        TxtCoin = UIRoot.Child<Text>(transform, "TxtCoin");
        UIRoot.Child<Button>(transform, "BtnGet").onClick.AddListener(OnClickGet);
    }

    public void SetData(RandomRespone data)
    {
        TxtCoin.text = data.coin.ToString();
    }

    private void OnClickGet()
    {
        EnvelopMgr envelopes = EnvelopMgr.Instance;
        envelopes.AddLimitNum();
        envelopes.SetGetRewardTime();
        envelopes.isShowADBtn = false;
        UIRoot.Instance.uiMain.envObj.SetActive(false);
        envelopes.FxCoinFreeCoin(TxtCoin.text);
        UIRoot.Instance.Close(UIType.UIEnvelopTip);
    }
}

/// <summary>
/// The envelope activity: the countdown to the next one, the claim button while one runs (checked
/// every frame, so an answered claim hides it), and what the player and the others got.
/// </summary>
public class UIEnvelopeShow : MonoBehaviour
{
    public Text TxtTime;
    public Text TxtMyCoin;
    public Text TxtList;
    public Button BtnGet;

    private void Awake()
    {
        TxtTime = UIRoot.Child<Text>(transform, "TxtTime");
        TxtMyCoin = UIRoot.Child<Text>(transform, "TxtMyCoin");
        TxtList = UIRoot.Child<Text>(transform, "TxtList");
        BtnGet = UIRoot.Child<Button>(transform, "BtnGet");
        BtnGet.onClick.AddListener(OnClickGet);
    }

    private void Update()
    {
        JustUIFrefresh();
    }

    private void OnClickGet()
    {
        if (EnvelopeManager.mInstance.IsReallyCanClick() == 0)
            EnvelopeManager.mInstance.RequestmEnveItemInfoList();
    }

    public void RefreshTextUI(double min, double sec)
    {
        TxtTime.text = UIMain.FormatTime(min, sec);
    }

    public void JustUIFrefresh()
    {
        BtnGet.gameObject.SetActive(EnvelopeManager.mInstance.IsReallyCanClick() == 0);
    }

    public void OpenMyItemUI()
    {
        TxtMyCoin.text = EnvelopeManager.mInstance.GetMyEnve().coin.ToString();
        TxtList.text = string.Join("\n", EnvelopeManager.mInstance.GetmyEnveItemList().ConvertAll(item => item.nickname + " " + item.coin));
    }
}

/// <summary>
/// A red bag on the board: its reward, and whether it is today's first. Get or close answers the
/// caller with true or false.
/// </summary>
public class UIRedBagTip : MonoBehaviour
{
    public Text TxtReward;
    public GameObject FirstTag;
    private Action<bool> m_Callback;

    private void Awake()
    {
        TxtReward = UIRoot.Child<Text>(transform, "TxtReward");
        FirstTag = UIRoot.Child(transform, "FirstTag");
        UIRoot.Child<Button>(transform, "BtnGet").onClick.AddListener(() => Finish(true));
        UIRoot.Child<Button>(transform, "BtnClose").onClick.AddListener(() => Finish(false));
    }

    public void SetShowReward(string reward, Action<bool> callback, bool isFirst)
    {
        TxtReward.text = reward;
        m_Callback = callback;
        FirstTag.SetActive(isFirst);
    }

    private void Finish(bool isGet)
    {
        UIRoot.Instance.Close(UIType.UIRedBagTip);
        if (m_Callback != null)
            m_Callback(isGet);
    }
}

public delegate void JustFinishCallBack();

/// <summary>The coins a free coin gave; closing it calls the caller back.</summary>
public class GetFoodTipUI : MonoBehaviour
{
    public Text TxtReward;
    private JustFinishCallBack m_Finish;

    private void Awake()
    {
        TxtReward = UIRoot.Child<Text>(transform, "TxtReward");
        UIRoot.Child<Button>(transform, "BtnClose").onClick.AddListener(Close);
    }

    public void InitGame(string reward, JustFinishCallBack finish)
    {
        TxtReward.text = reward;
        m_Finish = finish;
    }

    private void Close()
    {
        UIRoot.Instance.Close(UIType.UIGetFoodTip);
        if (m_Finish != null)
            m_Finish();
    }
}
