/*
 * Button handlers switching the localization language to "ch" or "en".
 */
using UnityEngine;

public class UGUITest : MonoBehaviour
{
    public void ChangeCN()
    {
        Localization.SwitchLanguage("ch");
    }

    public void ChangeEN()
    {
        Localization.SwitchLanguage("en");
    }
}
