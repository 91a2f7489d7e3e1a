/*
 * Toggle that mirrors a selected flag onto two objects: setSelected stores it and shows ui_on or
 * hides it in favour of ui_off, skipping either one left unassigned.
 */
using UnityEngine;

namespace com.garvenix.texas.ui.entity
{
	/// <summary>
	/// 开关按钮：选中显示 ui_on，否则显示 ui_off
	/// </summary>
	public class ButtonState : MonoBehaviour
	{
		public GameObject ui_on;
		public GameObject ui_off;

		private bool m_selected = false;

		public bool isSelected
		{
			get { return m_selected; }
		}

		public void setSelected(bool selected)
		{
			m_selected = selected;
			if (ui_on != null)
			{
				ui_on.SetActive(selected);
			}
			if (ui_off != null)
			{
				ui_off.SetActive(!selected);
			}
		}
	}
}
