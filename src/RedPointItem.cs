/*
 * Binds a child dot object named RedPoint to the tree node for mRedCurrentType. It then forces an
 * immediate update, so the dot shows at once whenever pointNum is above zero.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 红点类型
/// </summary>
public class RedPointItem : MonoBehaviour
{
    public RedPointType mRedCurrentType;
    private GameObject mRedobj;
    void Start()
    {
        mRedobj = transform.Find("RedPoint").gameObject;
        RedPointSystem.mInstance.SetRedPointNodeCallBack(RedPointSystem.mInstance.GetRedPointConstByIndex(mRedCurrentType), RedPointCallBack);
        RedPointSystem.mInstance.UpdateRedPointByRedType(mRedCurrentType);
    }
   

    private void RedPointCallBack(RedPointNode node)
    {
        mRedobj.SetActive(node.pointNum>0);
    }
   
}
