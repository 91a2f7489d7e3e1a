/*
 * Drives one day cell of a check-in grid: setStatus toggles the marker objects, setImage loads the
 * reward icon asynchronously and setMsg sets the caption.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
    /**
     * 签到的一天：奖励图标、说明和状态（已签、漏签、今天、未到）
     */
    public class CheckInItem : MonoBehaviour
    {
        public enum ItemStatus
        {
            OVER_UNGETED,
            OVER_GETED,
            CUR,
            NEXT
        }

        public Image ui_icon;
        public Text ui_msg;
        public GameObject ui_geted;
        public GameObject ui_ungeted;
        public GameObject ui_cur;

        public void setStatus(ItemStatus status)
        {
            // The three past and current states each show exactly one marker, while NEXT hides all
            // three.
            ui_geted.SetActive(status == ItemStatus.OVER_GETED);
            ui_ungeted.SetActive(status == ItemStatus.OVER_UNGETED);
            ui_cur.SetActive(status == ItemStatus.CUR);
        }

        public void setImage(string image)
        {
            // An empty name keeps whatever icon is already set.
            if (image == string.Empty)
            {
                return;
            }
            FileUtil.getInstance().loadfile<Sprite>(image, delegate (Sprite sp)
            {
                // The sprite arrives in a callback, so a failed load (null) leaves the previous
                // icon, and SetNativeSize resizes the image to the new sprite.
                if (sp != null)
                {
                    ui_icon.overrideSprite = sp;
                    ui_icon.SetNativeSize();
                }
            });
        }

        public void setMsg(string msg)
        {
            if (msg != string.Empty)
            {
                ui_msg.text = msg;
            }
        }
    }
}
