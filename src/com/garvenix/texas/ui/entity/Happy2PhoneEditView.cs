/*
 * Phone-number entry on a 12-key on-screen keypad, driven through a Navigator by remote keys or
 * clicks. Start wires the hover sound, the activate sound and a click handler for each key.
 * Activating a key goes to onKeyActive, which edits the number, and the confirm key validates it,
 * hides the view and hands the number to OnEndedEditListener.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
	/**
	 * 填写手机号领取话费卡。
	 * 数字键盘 4列x3行：1 2 3 删除 / 4 5 6 0 / 7 8 9 确定
	 */
	public class Happy2PhoneEditView : MonoBehaviour
	{
		private const int MAX_LEN = 11;

		public Navigator keypad_navigator;
		public Text ui_phone;
		public Text ui_error;

		public Action<string> OnEndedEditListener;

		private string m_phone = string.Empty;
		private bool bInited = false;

		void OnEnable()
		{
			m_phone = string.Empty;
			ui_phone.text = m_phone;
			ui_error.gameObject.SetActive(false);
			// The first OnEnable runs before Start has set up the navigator, so the selection
			// reset waits for bInited.
			if (bInited) {
				keypad_navigator.switchSub(0, false);
			}
		}

		void Start()
		{
			keypad_navigator.setKeyMap(new KeyMap(12, 4, 3));
			keypad_navigator.isActive = true;
			keypad_navigator.exitAction = delegate() {
				AudioManager.getInstance().playSound("sound/返回1");
				this.gameObject.SetActive(false);
			};
			keypad_navigator.initDelegates(12);
			for (int i = 0; i < 12; i++) {
				// This per-iteration copy lets each delegate keep its own key index.
				int index = i;
				keypad_navigator.setNavigatorHover(index, delegate() {
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				keypad_navigator.setNavigatorActive(index, delegate() {
					AudioManager.getInstance().playSound("sound/确认1");
					onKeyActive(index);
				});
				EventTriggerListener.Get(keypad_navigator.singleSelect.list[i].gameObject).onClick = delegate(GameObject o) {
					// A click first moves the navigator's selection to the clicked key, then runs
					// the same activate delegate as the remote, sound included.
					if (index != keypad_navigator.getSelectIndex()) {
						keypad_navigator.switchSub(index, false);
					}
					keypad_navigator.ActiveDelegates[index]();
				};
			}
			keypad_navigator.switchSub(0, false);
			bInited = true;
		}

		private void onKeyActive(int index)
		{
			int row = index / 4;
			int col = index % 4;
			// Keys are numbered row*4+col, and the first three columns hold the digits
			// row*3+col+1, so key 0 is 1, key 5 is 5 and key 10 is 9.
			if (col < 3 && row < 3) {
				addChar(((row * 3) + col + 1).ToString());
			} else if (index == 3) {
				if (m_phone != string.Empty) {
					m_phone = m_phone.Substring(0, m_phone.Length - 1);
					ui_phone.text = m_phone;
				}
			} else if (index == 7) {
				addChar("0");
			} else {
				onSure();
			}
		}

		private void addChar(string c)
		{
			if (m_phone.Length < MAX_LEN) {
				m_phone += c;
				ui_phone.text = m_phone;
				ui_error.gameObject.SetActive(false);
			}
		}

		private void onSure()
		{
			if (!Regex.IsMatch(m_phone, "^(13|14|15|16|17|18|19)\\d{9}$")) {
				ui_error.gameObject.SetActive(true);
				ui_error.text = "手机号码错误!";
				return;
			}
			this.gameObject.SetActive(false);
			if (OnEndedEditListener != null) {
				OnEndedEditListener(m_phone);
			}
		}

		public void onKeyDown(KeyCode keyCode)
		{
			keypad_navigator.navigate(keyCode);
		}
	}
}
