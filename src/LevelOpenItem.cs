/*
 * Drives one feature icon whose lock state is set by LevelOpenManager. Awake registers the icon
 * under its LevelOpenType, and the manager answers by calling UpdateIsShowHui. A click shows a tip
 * while the lock overlay is on, or opens the feature's UI once it is off. When the manager later
 * finds the level reached, IconUnLock plays a fly-in animation of a child object, and its
 * completion clears the lock.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class LevelOpenItem : MonoBehaviour
{
    private bool IsShowHui = false;
    private GameObject mHuiObj;
    public LevelOpenType mLevelOpen;
    private GameObject mUILvUnLockItem;
    private Vector3 mCentrePos = new Vector3(0, 0, 0);
    /// <summary>
    /// One cached delay reused by each unlock animation.
    /// </summary>
    private WaitForSeconds WaitFor = new WaitForSeconds(0.3f);
    private void Awake()
    {
        // Must be found before registering, because RegistLevelOpen calls UpdateIsShowHui, which
        // toggles this object.
        mHuiObj = transform.Find("HuiIcon").gameObject;
        LevelOpenManager.mInstance.RegistLevelOpen(mLevelOpen, this);
        mUILvUnLockItem = transform.Find("UILvUnLockItem").gameObject;
        transform.GetComponent<Button>().onClick.AddListener(ClickIconBtnClick);
    }
    public void UpdateIsShowHui(bool IsShow)
    {
        IsShowHui = IsShow;
        // While IsSwitchUpLoad reports true the icon is always shown unlocked, whatever the caller
        // asked for.
        if (AssetFrame.FileHelper.Instance.IsSwitchUpLoad())
        {
            IsShowHui = false;
        }
        if (IsShowHui)
        {
            mHuiObj.SetActive(true);
        }
        else
        {
            mHuiObj.SetActive(false);
        }

    }
    public bool GetIsShowHui()
    {
        return IsShowHui;
    }
    public void IconUnLock()
    {
        mUILvUnLockItem.SetActive(true);
        mUILvUnLockItem.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        StartCoroutine(PlayMoveAni());
    }

    private IEnumerator PlayMoveAni()
    {
        yield return WaitFor;
        // The child starts enlarged at 1.5x; after the 0.3 s wait it shrinks to the icon's own
        // local scale while moving to the icon's world position over 0.5 s.
        mUILvUnLockItem.transform.DOScale(transform.localScale, 0.5f);
        mUILvUnLockItem.transform.DOMove(transform.position, 0.5f).OnComplete(() =>
        {
            mUILvUnLockItem.SetActive(false);
            // Parks the child at the world origin, which is where the next unlock animation starts
            // from. Clearing the lock here makes GetIsShowHui false, so the manager no longer
            // picks this icon.
            mUILvUnLockItem.transform.position = mCentrePos;
            UpdateIsShowHui(false);
           
        });
    }
    private void ClickIconBtnClick()
    {
        if(IsShowHui)
        {
            SetHuiShowBtnOnclick();
        }
        else
        {
            SetUnHuiShowBtnOnclick();
        }
    }
    private void SetHuiShowBtnOnclick()
    {
        string mUnLock = null;
        // Each listed LevelOpenType gets its own fixed tip text, and any other type falls back to
        // a generic one.
        switch (mLevelOpen)
        {
            case LevelOpenType.SignLevel:
                mUnLock = "等级达到三级才能解锁哦";
                break;
            case LevelOpenType.TaskLevel:
                mUnLock = "等级达到四级才能解锁哦";
                break;
            case LevelOpenType.Lottery:
                mUnLock = "等级达到五级才能解锁哦";
                break;
            case LevelOpenType.WorkLevel:
                mUnLock = "等级达到六级才能解锁哦";
                break;
            case LevelOpenType.ShopLevel:
                mUnLock = "等级达到七级才能解锁哦";
                break;
            case LevelOpenType.SpeedLevel:
                mUnLock = "等级达到八级才能解锁哦";
                break;
            case LevelOpenType.ActivityLevel:
                mUnLock = "等级达到九级才能解锁哦";
                break;
            case LevelOpenType.DogHome:
                mUnLock = "等级达到十级才能解锁哦";
                break;
            default:
                mUnLock = "提示错误";
                break;
        }
        if(mUnLock!=null)
        {
            UICurrencyCollect.Instance.ShowTipUI(mUnLock);
        }

    }
    /// <summary>
    /// 设置引导ui
    /// </summary>
    private void SetGuideUI()
    {
        if(GuideManager.Instance.IsGuide)
        {
            GuideManager.Instance.CloseGuideSingUI();
        }
    }
    private void SetUnHuiShowBtnOnclick()
    {
        // Types with no case here do nothing on click. Shop and DogHome go through UIRoot.Open,
        // and the rest through OpenUI.
        switch (mLevelOpen)
        {
            case LevelOpenType.SignLevel:
                SetGuideUI();
                SignSevenDayMgr.Instance.GetSpecialTaskList(true);
                //引导打点
                SdkTools.ReporterManager.Instance.TrackEvent("gift_click", string.Empty, string.Empty);
                break;
            case LevelOpenType.TaskLevel:
                UIRoot.Instance.OpenUI(UIType.UITask);
                break;
            case LevelOpenType.Lottery:
                UIRoot.Instance.OpenUI(UIType.UILuckyWheel);
                break;
            case LevelOpenType.WorkLevel:
                UIRoot.Instance.OpenUI(UIType.UIDog);
                break;
            case LevelOpenType.ShopLevel:
                UIRoot.Instance.Open(UIType.UIShop);
                break;
            case LevelOpenType.SpeedLevel:
                UIRoot.Instance.OpenUI(UIType.UICombine);
                break;
            case LevelOpenType.ActivityLevel:
                UIRoot.Instance.OpenUI(UIType.UIActivity);
                break;
            case LevelOpenType.DogHome:
                UIRoot.Instance.Open(UIType.UIKennel);
                break;
        }
    }
}
