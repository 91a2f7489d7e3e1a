/*
 * show moves the bubble under the root of ui_point's hierarchy at ui_point's position, shows the
 * text and schedules hide, which clears bShowing so that the next message can be shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
	/// <summary>
	/// 牌桌上玩家头像旁的说话气泡，显示 3 秒；显示中再来的话不显示
	/// </summary>
	public class TableUserDialog : MonoBehaviour
	{
		public Transform ui_point;
		public Text ui_text;

		private const float SHOW_TIME = 3f;
		private bool bShowing = false;

		public bool show(string msg)
		{
			if (bShowing)
			{
				return false;
			}
			bShowing = true;
			if (ui_point != null)
			{
				transform.SetParent(ui_point.root);
				// SetParent keeps world scale by default, so the scale is reset to one.
				transform.localScale = Vector3.one;
				transform.position = ui_point.position;
			}
			gameObject.SetActive(true);
			ui_text.text = msg;
			Invoke("hide", SHOW_TIME);
			return true;
		}

		private void hide()
		{
			bShowing = false;
			gameObject.SetActive(false);
		}
	}
}
