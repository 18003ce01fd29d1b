/*
 * Sets one label to its translated pattern formatted with a fixed argument. It does this at Start
 * and whenever OnLocalize fires while enabled.
 */
using UnityEngine;

public class UITest : MonoBehaviour
{
    [SerializeField] protected LocalizationText _dynamicText;

    private void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        OnLocalize();
    }

    public void OnLocalize()
    {
        if (_dynamicText)
        {
            // The argument fills {0} in the translation and is assigned through the label's text
            // setter.
            _dynamicText.text = string.Format(Localization.Get(_dynamicText.KeyString),"123456");
        }
    }

    protected void OnEnable()
    {
        LocalizationManager.OnLocalize += OnLocalize;
    }

    protected void OnDisable()
    {
        if (LocalizationManager.OnLocalize != null)
            LocalizationManager.OnLocalize -= OnLocalize;
    }
}
