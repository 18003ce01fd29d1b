/*
 * Scales a background transform so a 1080x1920 design fills the current screen along its longer
 * axis.
 */
using UnityEngine;

/// <summary>
/// 背景图拉伸适配，计算开始之间的宽高比，然后拉伸，以保证显示的比例
/// 按照宽度来计算背景图是否全部铺满显示
/// 使用它只需要將此脚本放在相机上即可 相当主相机
/// </summary>
public class ScreenFitBg : MonoBehaviour
{
    /// <summary>
    /// 背景图自身的比例
    /// </summary>
    private const float FixedWidth = 1080.0f;
    private const float FixedHeight = 1920.0f;

	    /// <summary>
		/// 假设背景图对象命名为BackGroud,直接挂在摄像机下面
		/// </summary>
	    [SerializeField]
		private Transform BackGroup;

		void Start () {
			Vector2 wh= CalculateScreenWH();//计算当前设备的比例 
			float tempH = wh.y;
			float tempW = wh.x;
			// Example: a 1080x2340 screen is taller than 9:16, so CalculateScreenWH returns (1080,
			// 2340) and the scale becomes (1, 1.21875, 1).
			float rateHeigth = tempH/(FixedHeight);
			float rateWidth = tempW/(FixedWidth);

			//缩放背景图的比例
        if (BackGroup != null)
        {
            BackGroup.localScale = new Vector3(rateWidth, rateHeigth, 1);
        }
    }

    private Vector2 CalculateScreenWH()
    {
        float fixWidth = FixedWidth;
        float fixHeight = FixedHeight;
        float tempH;
        // A screen axis that is longer than the design ratio is converted to design units through
        // the other axis and floored, while the other axis stays at its design size.
        if (Screen.height / (float)(Screen.width) > fixHeight / fixWidth)
        {
            tempH = Mathf.Floor(fixWidth / (float)(Screen.width) * Screen.height);
        }
        else {
            tempH = fixHeight;
        }

        float tempW;
        if (Screen.width / (float)(Screen.height) > fixWidth / fixHeight)
        {
            tempW = Mathf.Floor(fixHeight / (float)(Screen.height) * Screen.width);
        }
        else {
            tempW = fixWidth;
        }

        return new Vector2(tempW, tempH);
    }
}
