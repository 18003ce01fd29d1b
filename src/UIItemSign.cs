/*
 * Inspector-wired texts, groups, claimed marker and re-sign button for one sign-in day cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemSign : MonoBehaviour
{
    public Text TxtCoin;
    public Text TxtDay;
    public GameObject Group2;
    public GameObject Group3;
    public GameObject Already;

    [HideInInspector]
    public int ID;

    public Button ReBtn;
}
