using UnityEngine;
using UnityEngine.UI;
using System;

[AddComponentMenu("UI/Text_Local", 10)]
public class LocalizationText : Text
{
    public string KeyString;
    public bool IsOpenLocalize = true;
    private string m_Translation;

    /// <summary>
    /// Translates only in play mode, so text typed in the editor stays as typed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (Application.isPlaying)
        {
            OnLocalize();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribing here and unsubscribing in OnDisable means only enabled labels follow a
        // language switch; a label that was hidden during one takes the new translation now.
        if (IsOpenLocalize)
        {
            LocalizationManager.OnLocalize += OnLocalize;
            if (Application.isPlaying && Localization.Get(KeyString) != m_Translation)
                OnLocalize();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (IsOpenLocalize && LocalizationManager.OnLocalize != null)
            LocalizationManager.OnLocalize -= OnLocalize;
    }

    public void OnLocalize()
    {
        if (IsOpenLocalize)
        {
            string str = Localization.Get(KeyString);
            m_Translation = str;
            // An empty translation leaves the current text in place.
            if (!string.IsNullOrEmpty(str))
            {
                text = str;
            }
        }
    }
    public override string text
    {
        get
        {
            // In play mode a label with no text yet reads the translation of KeyString; assigned
            // text is kept.
            if (IsOpenLocalize && Application.isPlaying && String.IsNullOrEmpty(m_Text))
            {
                m_Text = Localization.Get(KeyString);
                return m_Text;
            }
            return m_Text;
        }
        set
        {
            // Empty input only dirties the mesh when there was text to clear, and unchanged text
            // skips the rebuild.
            if (String.IsNullOrEmpty(value))
            {
                if (String.IsNullOrEmpty(m_Text))
                    return;
                m_Text = "";
                SetVerticesDirty();
            }
            else if (m_Text != value)
            {
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
    }


}
