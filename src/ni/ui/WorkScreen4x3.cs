/*
 * Each OnGUI call, projects a world rectangle centred at the origin through the main camera and
 * draws a 2-pixel border around it. The rectangle extends halfScreenHeight up and down, and
 * halfScreenHeight times the 4:3 aspect constant to the left and right. Nothing is drawn while
 * there is no main camera.
 */
using ni.camera;
using ni.utils.draw;
using UnityEngine;

namespace ni.ui
{
    //! Рамка рабочей области экрана 4:3 в редакторе уровней: то, что игрок видит на самом узком экране
    public class WorkScreen4x3 : MonoBehaviour
    {
        private const float halfScreenHeight = 5.4f;
        private static readonly Color myBorderColor = new Color(0.95f, 0.8f, 0.2f, 0.8f);

        void OnGUI()
        {
            Camera camera = Core.mainCamera;
            if (camera == null)
            {
                return;
            }

            float halfScreenWidth = halfScreenHeight * CameraUtils.ASPECT_4_BY_3;
            Vector3 leftBottom = camera.WorldToScreenPoint(new Vector3(-halfScreenWidth, -halfScreenHeight, 0));
            Vector3 rightTop = camera.WorldToScreenPoint(new Vector3(halfScreenWidth, halfScreenHeight, 0));

            Rect rect = DrawUtils.getScreenRect(leftBottom, rightTop);
            DrawUtils.drawScreenRectBorder(rect, 2f, myBorderColor);
        }
    }
}
