/*
 * Holds the static callback raised on a language switch and the defaults given to new labels.
 */
using System;
using UnityEngine;

public class LocalizationManager
{
    public static Action OnLocalize;
    public const string kUILayerName = "UI";
    public static void InitValue(LocalizationText txt)
    {
        // 0x32 is 50, so each channel is about 0.196.
        txt.color = new Color(0x32 / 255.0f, 0x32 / 255.0f, 0x32 / 255.0f);
        txt.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 30);
        txt.gameObject.layer = LayerMask.NameToLayer(kUILayerName);
    }
}
