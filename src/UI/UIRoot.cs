using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of the game's UI, kept across scenes: the main screen, the tips, and the screens it
/// opens by type. A screen's own script builds its children (there are no prefabs here).
/// </summary>
public class UIRoot : MonoBehaviour
{
    private static UIRoot _instance;

    // Screens with a script of their own; any other type opens as a plain UIScreen.
    private static readonly Dictionary<UIType, Type> Scripts = new Dictionary<UIType, Type>
    {
        { UIType.UIEnvelopTip, typeof(UIEnvelopTip) },
        { UIType.UIEnvelopeShow, typeof(UIEnvelopeShow) },
        { UIType.UISignSeven, typeof(UISignSeven) },
        { UIType.UISignTip, typeof(UISignTip) },
        { UIType.UIRedBagTip, typeof(UIRedBagTip) },
        { UIType.UIGetFoodTip, typeof(GetFoodTipUI) },
    };

    private readonly Dictionary<UIType, MonoBehaviour> m_Open = new Dictionary<UIType, MonoBehaviour>();

    public UIMain uiMain;

    public static UIRoot Instance
    {
        get
        {
            if (!_instance)
            {
                GameObject go = new GameObject("UIRoot");
                DontDestroyOnLoad(go);
                go.AddComponent<UIRoot>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
        gameObject.AddComponent<UICurrencyCollect>();
        uiMain = Child<UIMain>(transform, "UIMain");
    }

    /// <summary>The screen of that type, opened if it was not.</summary>
    public MonoBehaviour Open(UIType type)
    {
        MonoBehaviour ui = GetUIByType(type);
        if (ui == null)
        {
            Type script;
            if (!Scripts.TryGetValue(type, out script))
                script = typeof(UIScreen);
            ui = (MonoBehaviour)Child(transform, type.ToString()).AddComponent(script);
            m_Open[type] = ui;
        }
        return ui;
    }

    public void OpenUI(UIType type)
    {
        Open(type);
    }

    public void Close(UIType type)
    {
        MonoBehaviour ui = GetUIByType(type);
        m_Open.Remove(type);
        if (ui != null)
            Destroy(ui.gameObject);
    }

    /// <summary>The open screen of that type, or null.</summary>
    public MonoBehaviour GetUIByType(UIType type)
    {
        MonoBehaviour ui;
        m_Open.TryGetValue(type, out ui);
        return ui ? ui : null;
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    public static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }
}

/// <summary>A screen with nothing of its own to fill.</summary>
public class UIScreen : MonoBehaviour
{
}
