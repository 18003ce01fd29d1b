using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen: the timed cash envelope button, the envelope activity icon with its
/// countdown, and the node fly-coin effects start from.
/// </summary>
public class UIMain : MonoBehaviour
{
    public GameObject envObj;
    public GameObject effectCoin;
    public Transform effectNode;
    public GameObject envelopeIcon;
    public Text TxtEnvelopeTime;

    private void Awake()
    {
        envObj = UIRoot.Child(transform, "BtnEnvelop");
        envObj.AddComponent<Button>().onClick.AddListener(EnvelopMgr.Instance.OpenRandomHongBao);
        envObj.SetActive(false);
        effectCoin = UIRoot.Child(transform, "EffectCoin");
        effectNode = UIRoot.Child(transform, "EffectNode").transform;
        envelopeIcon = UIRoot.Child(transform, "BtnEnvelopeActivity");
        envelopeIcon.AddComponent<Button>().onClick.AddListener(() => UIRoot.Instance.Open(UIType.UIEnvelopeShow));
        TxtEnvelopeTime = UIRoot.Child<Text>(envelopeIcon.transform, "TxtTime");
        envelopeIcon.SetActive(false);
    }

    public void ShowEnv()
    {
        envObj.SetActive(true);
    }

    public void ControlEnveLopeIconActive(bool active)
    {
        envelopeIcon.SetActive(active);
    }

    public void ReFreshEnveLopeIconText(double min, double sec)
    {
        TxtEnvelopeTime.text = FormatTime(min, sec);
    }

    public static string FormatTime(double min, double sec)
    {
        return ((int)min).ToString("00") + ":" + ((int)sec).ToString("00");
    }
}

/// <summary>
/// Short tips over the screens (a locked feature, an alert), each shown for two seconds.
/// </summary>
public class UICurrencyCollect : MonoBehaviour
{
    public Text TxtTip;

    public static UICurrencyCollect Instance
    {
        get { return UIRoot.Instance.GetComponent<UICurrencyCollect>(); }
    }

    private void Awake()
    {
        TxtTip = UIRoot.Child<Text>(transform, "TxtTip");
        TxtTip.gameObject.SetActive(false);
    }

    public void ShowTipUI(string tip)
    {
        TxtTip.text = tip;
        TxtTip.gameObject.SetActive(true);
        Invoke("HideTip", 2);
    }

    private void HideTip()
    {
        TxtTip.gameObject.SetActive(false);
    }
}

/// <summary>Alerts of the application (Singleton in SceneDev).</summary>
public class ApplicationManager : Singleton<ApplicationManager>
{
    public void AlertNoMorePark(string text)
    {
        UICurrencyCollect.Instance.ShowTipUI(text);
    }
}

/// <summary>The new-player guide: whether one shows, and which guide and step.</summary>
public class GuideManager
{
    private static GuideManager _instance;

    public bool IsGuide;
    public int GuideId;
    public int Step;

    public static GuideManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GuideManager();
            }
            return _instance;
        }
    }

    public void OpenGuideUI(int guide, int step)
    {
        IsGuide = true;
        GuideId = guide;
        Step = step;
    }

    public void CloseGuideSingUI()
    {
        IsGuide = false;
    }
}
