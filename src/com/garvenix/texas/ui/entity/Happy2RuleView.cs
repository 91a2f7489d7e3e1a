/*
 * Scrolls a rule text by a fixed step per arrow key, clamping the offset between the top and
 * bottom of the text; re-enabling the view returns it to the top.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
	/**
	 * 规则：上下键滚动规则文字。
	 */
	public class Happy2RuleView : MonoBehaviour
	{
		public Text ui_content;
		public float viewHeight = 400f;
		public float step = 60f;

		private Vector3 m_origin_pos;
		private float m_offset = 0;

		void Awake()
		{
			m_origin_pos = ui_content.transform.localPosition;
		}

		void OnEnable()
		{
			scroll(-m_offset);
		}

		public void onKeyDownArrow()
		{
			scroll(step);
		}

		public void onKeyUpArrow()
		{
			scroll(-step);
		}

		private void scroll(float dy)
		{
			// With a preferredHeight of 520 and a viewHeight of 400, the offset is capped at 120;
			// text shorter than the view cannot scroll.
			float max = Mathf.Max(0, ui_content.preferredHeight - viewHeight);
			m_offset = Mathf.Clamp(m_offset + dy, 0, max);
			ui_content.transform.localPosition = m_origin_pos + new Vector3(0, m_offset, 0);
		}
	}
}
