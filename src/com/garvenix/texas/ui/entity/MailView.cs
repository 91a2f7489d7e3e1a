/*
 * Shows the mail list panel. It slides in from above, creates one prefab row per mail from
 * MailManager, and subscribes to four manager events whose handles are released in OnDestroy.
 * navigator moves the cursor over the rows. navigator1 drives the detail buttons for the opened
 * mail: 0 claims the mail or opens a QR URL, 1 marks it read, 2 deletes it. Scrolling comes from
 * the scrollbar, the mouse wheel or touch drags, and keys come in through handleKey and onKeyDown.
 * Each manager callback rebuilds navigator.singleSelect.list and rebinds its delegates, so list
 * order and delegate indices stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace com.garvenix.texas.ui.entity {
public class MailView  : MonoBehaviour {
	public Navigator navigator;
	public Navigator navigator1;
	public Scrollbar ui_scrollbar;
	public GameObject ui_panel;
	public GameObject ui_list;

	/// <summary>
	/// Rows visible at once. The scrollbar size is this over the row count, and updateWindows keeps
	/// the cursor inside this many rows.
	/// </summary>
	int view_item_nums = 5;
	/// <summary>
	/// Row count when the list overflows the view, else 1. updateScrollBar treats 1 as "no
	/// scrolling" and thereby avoids dividing by zero.
	/// </summary>
	int totalScrollbarNums = 1;
	/// <summary>
	/// World-space height of one row. It stays 0, like originPanelPos, until the slide-in tween
	/// completes.
	/// </summary>
	float itemDy;
	Vector3 originPanelPos;

	public MailInfoView mailInfoView;

	ulong delHandler;
	ulong readhandler;
	ulong newMailHandler;
	ulong getMailHandler;

	public GameObject ui_bt_del;
	public GameObject ui_bt_cancel;
	public GameObject ui_info_outside;
	public GameObject ui_info_inside;

	bool bShowed = false;
	/// <summary>
	/// Reference point for touch drags. It is reset after each applied move, so every offset
	/// measures only the newest movement.
	/// </summary>
	private Vector2 m_touch_start;

	private bool bOnScrollbarDrag = false;

	public System.Action onDestroyListener;

	void Start ()
	{
		// The panel starts 730 units higher and eases down to its resting place in 0.6 seconds.
		// bShowed turns true only when this ends, so input is ignored until the scroll metrics
		// exist.
		transform.localPosition += new Vector3 (0, 730, 0);
		transform.DOLocalMove (Vector3.zero, 0.6f).SetEase (Ease.OutQuint).OnComplete(()=>{
			Transform root = transform.root;
			VerticalLayoutGroup playerlist_layout = ui_panel.GetComponent<VerticalLayoutGroup> ();
			// Each row is taken as 70 units plus the layout spacing, scaled by the root's y scale
			// to get world units. For example, spacing 10 at scale 0.5 gives 40.
			itemDy = (playerlist_layout.spacing + 70) * root.localScale.y;
			originPanelPos = ui_panel.transform.position;
			bShowed = true;
		} );

		// The list is sorted before rows are built. initView must run before initMailItems,
		// because rows are filled in index order from navigator.singleSelect.list.
		MailManager.getInstance ().sortMail ();
		List<MailItemInfo> list = MailManager.getInstance ().getMailList ();
		initView (list.Count);
		initMailItems (list);

		delHandler = MailManager.getInstance ().addDelMailListener (onDeleteMail);
		readhandler = MailManager.getInstance ().addReadMailListener (onReadMail);
		newMailHandler = MailManager.getInstance ().addNewMailListener (onNewMail);
		getMailHandler = MailManager.getInstance ().addGetMailListener (onGetMail);

		// The detail buttons stay hidden until a row is activated.
		navigator1.gameObject.SetActive (false);

		if (ui_bt_del != null) {
			EventTriggerListener.Get (ui_bt_del).onClick = (o) => {
				onKeyDown(KeyCode.Menu);
			};
		}

		if (ui_bt_cancel != null) {
			EventTriggerListener.Get (ui_bt_cancel).onClick = (o) => {
				onKeyDown(KeyCode.Escape);
			};
		}

		if (ui_info_inside != null) {
			EventTriggerListener.Get (ui_info_inside).onClick = (o) => {
				// do noting
			};
		}

		if (ui_info_outside != null) {
			// A click outside the detail panel acts like Escape, which onKeyDown sends to
			// navigator1 while it is open.
			EventTriggerListener.Get (ui_info_outside).onClick = (o) => {
				onKeyDown(KeyCode.Escape);
			};
		}

		/*--- ui_scrollbar drag listener --------------------*/
		EventTriggerListener.Get (ui_scrollbar.gameObject).onBeginDragListener = (d) => {
			Debug.Log ("ui_scrollbar onBeginDragListener");
			bOnScrollbarDrag = true;
		};
		EventTriggerListener.Get (ui_scrollbar.gameObject).onEndDragListener = (d) => {
			Debug.Log ("ui_scrollbar onEndDragListener");
			bOnScrollbarDrag = false;
		};
	}

	void Update()
	{
		if (!this.bShowed) {
			return;
		}

		if (navigator1 != null && navigator1.gameObject.activeSelf) {
			return;
		}

		if (DialogGlobal.isDialogActive ()) {
			return;
		}

		// While the scrollbar handle is dragged, wheel and touch scrolling are skipped so they do
		// not fight the drag.
		if (bOnScrollbarDrag) {
			EventTriggerListener.unactionLock = false;
			return;
		}
			
		if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
			// Wheel scrolling is scaled by the handle size, so longer lists move less per notch.
			// With 20 mails the size is 0.25, and a wheel delta of 0.1 lowers the value by 0.25.
			ui_scrollbar.value -= Input.GetAxis ("Mouse ScrollWheel") * 10 * ui_scrollbar.size;
		}
			
		if (Input.touchCount > 0) 
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) 
			{
				m_touch_start = touch.position;
			}
			else if(touch.phase == TouchPhase.Moved) 
			{
				Vector2 offset = touch.position - m_touch_start;
				// Moves within 5 pixels on both axes are ignored, so a tap does not count as a
				// drag.
				if(offset.x>-5 && offset.x<5 && offset.y>-5 && offset.y<5) return;
				EventTriggerListener.unactionLock = true;
				m_touch_start = touch.position;
				// The value moves by the vertical offset as a share of screen height. A 54-pixel
				// move on a 1080-pixel screen adds 0.05.
				ui_scrollbar.value += offset.y/Screen.height;
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				EventTriggerListener.unactionLock = false;
			}
		}
		else 
		{
			if(EventTriggerListener.unactionLock) EventTriggerListener.unactionLock = false;
		}
	}
		
	void OnDestroy()
	{
		// Listeners are removed by the handles saved in Start, so the manager does not call back
		// into a destroyed view.
		MailManager.getInstance ().removeDelMailListener (delHandler);
		MailManager.getInstance ().removeReadMailListener (readhandler);
		MailManager.getInstance ().removeNewMailListener (newMailHandler);
		MailManager.getInstance ().removeGetMailListener (getMailHandler);

		if (onDestroyListener != null) {
			onDestroyListener ();
		}
	}

	private void initScrollbar(int nums)
	{
		// With five mails or fewer, the handle fills the track and no position listener is added
		// here.
		if (nums <= view_item_nums) {
			ui_scrollbar.size = 1;
			totalScrollbarNums = 1;
		} else {
			totalScrollbarNums = nums;
			// For example, 8 mails give a size of 0.625.
			ui_scrollbar.size = (float)view_item_nums / (float)nums;
			// Existing listeners are cleared first, so repeated calls after deletes or new mails
			// do not stack handlers.
			ui_scrollbar.onValueChanged.RemoveAllListeners ();
			ui_scrollbar.onValueChanged.AddListener ((v) => {
				if(bUpdatedByKey) {
					bUpdatedByKey = false;
				}else {
					// The panel is raised by the overflow rows times the value. With 8 mails and
					// value 1, it moves up 3 rows.
					ui_panel.transform.position = originPanelPos+new Vector3(0, (totalScrollbarNums-view_item_nums) * itemDy * v, 0);
				}
			});
		}
	}

	/// <summary>
	/// Set before a value change made by code, so the next onValueChanged callback skips moving the
	/// panel and leaves updateWindows' tween alone.
	/// </summary>
	bool bUpdatedByKey = false;
	private void updateScrollBar(int index)
	{
		if (totalScrollbarNums == 1) {
			return;
		}
		bUpdatedByKey = true;
		// Maps a row index to the value range 0 to 1. Index 3 of 8 rows gives 3/7, about 0.43.
		ui_scrollbar.value = System.Convert.ToSingle (index) / (totalScrollbarNums - 1);
	}

	void initView(int nums, int defCur=0)
	{
		Debug.Log ("... initView ...");
		initScrollbar (nums);
		updateScrollBar (defCur);
		initNavigator (nums, defCur);
		initNavigator1 ();
	}

	void initNavigator(int nums, int defCur=0)
	{
		Debug.Log ("... initNavigator ...");

		// With no mails, the selector is hidden and its list set to null. Later callbacks test for
		// that null.
		if (nums < 1) {
			navigator.singleSelect.list = null;
			navigator.singleSelect.gameObject.SetActive (false);
		} else {
			ButtonSwap[] mailitems = new ButtonSwap[nums];
			for (var i = 0; i < nums; i++) {
				// Each row is a new prefab instance under ui_list, and it copies the list's scale
				// so rows match the layout.
				var card = Instantiate (Resources.Load ("common/prefab/ui_mail_item") as GameObject);
				card.transform.SetParent (ui_list.transform);
				card.transform.localScale = ui_list.transform.localScale;
				mailitems [i] = card.GetComponent<ButtonSwap> ();
			}

			navigator.setKeyMap (new KeyMap (nums, 1, nums));
			navigator.singleSelect.list = mailitems;
			setNavigatorListner (mailitems.Length);

			navigator.defaultCursor = defCur;
			navigator.switchSub (defCur, true);
		}

		navigator.exitAction = delegate {
			AudioManager.getInstance().playSound("sound/返回1");

			ToExit();
		};
	}

	private void setNavigatorListner(int len)
	{
		navigator.initDelegates (len);
		for (int i = 0; i < len; i++) {
			// The loop variable is copied so each closure keeps its own row index.
			int index = i;
			navigator.setNavigatorHover (index, () => {
				AudioManager.getInstance().playSound("sound/光标移动界面");

				// updateWindows takes a 1-based row number, hence index+1.
				updateWindows(index+1);
				updateScrollBar(index);
			});
			navigator.setNavigatorActive (index, () => {
				AudioManager.getInstance().playSound("sound/确认1");

				// Activation does nothing while the list selector is hidden.
				if(!navigator.singleSelect.gameObject.activeSelf) {
					return ;
				}
				MailItemInfo item = navigator.singleSelect.list[index].gameObject.GetComponent<MailItem>().mailInfo;

				navigator1.gameObject.SetActive(true);
				// When init returns true, detail button 0 is shown and gets the cursor. Otherwise
				// that button is hidden and banned, and the cursor starts on button 1.
				if(mailInfoView.init(item)) {
					navigator1.singleSelect.list[0].gameObject.SetActive(true);
					navigator1.keyMap.deBan(0);
					navigator1.defaultCursor = 0;
					navigator1.switchSub(0, false);
				} else {
					navigator1.singleSelect.list[0].gameObject.SetActive(false);
					navigator1.keyMap.ban(0);
					navigator1.defaultCursor = 1;
					navigator1.switchSub(1, false);
				}
			});

			Transform mailbutton = navigator.singleSelect.list [i].transform.FindChild("MailButton");
			// A click on the row's MailButton child runs the same delegate as keyboard activation.
			EventTriggerListener.Get (mailbutton.gameObject).onClick = (o) => {
				navigator.ActiveDelegates[index]();
			};
		}
	}

	private void initNavigator1()
	{
		navigator1.initDelegates (navigator1.singleSelect.list.Length);
		for (int i = 0; i < navigator1.singleSelect.list.Length; i++) {
			int index = i;
			navigator1.setNavigatorHover (index, () => {
				AudioManager.getInstance().playSound("sound/光标移动界面");
			});
			navigator1.setNavigatorActive (index, () => {
				AudioManager.getInstance().playSound("sound/确认1");

				// The detail buttons close before the request is sent. The list then updates
				// through the manager callbacks.
				navigator1.gameObject.SetActive(false);
				if(index==0) {
					// On mobile builds, a mail with a QR URL opens that URL instead of asking the
					// manager for the attachment.
					if(PublishConfig.bMobilePlatform && mailInfoView.getQrcodeUrl != null) {
						Application.OpenURL(mailInfoView.getQrcodeUrl);
					} else {
						MailManager.getInstance().getMail(mailInfoView.mailInfo.mid);
					}
				} else if(index==1) {
					if(mailInfoView.mailInfo.status == 0) {
						MailManager.getInstance().readMail(mailInfoView.mailInfo.mid);
					}
				} else if(index==2) {
					MailManager.getInstance().deleteMail(mailInfoView.mailInfo.mid);
				}
			});

			ButtonSwap buttonSwap = navigator1.singleSelect.list [i];
			EventTriggerListener.Get (buttonSwap.gameObject).onClick = (o) => {
				navigator1.ActiveDelegates[index]();
			};
		}

		navigator1.exitAction = delegate {
			AudioManager.getInstance().playSound("sound/返回1");

			navigator1.gameObject.SetActive(false);
			// Leaving the detail view marks an unread mail as read.
			if(mailInfoView.mailInfo.status == 0) {
				MailManager.getInstance().readMail(mailInfoView.mailInfo.mid);
			}
		};
	}

	void initMailItems(List<MailItemInfo> list)
	{
		ButtonSwap[] singleList = navigator.singleSelect.list;
		if (singleList == null) {
			return ;
		}
		int itemLen = singleList.Length;
		int dataLen = list.Count;
		// Only the shorter of the two lengths is filled. Extra rows or extra data are left
		// untouched.
		int len = itemLen>dataLen?dataLen:itemLen;
		for (int i = 0; i < len; i++) {
			MailItem mailItem = singleList[i].gameObject.GetComponent<MailItem>();
			mailItem.init (list[i]);
		}
	}

	/// <summary>
	/// Rows currently scrolled off the top, stored as a negative number, so a 1-based row n is on
	/// screen when n plus this falls between 1 and view_item_nums.
	/// </summary>
	private int reviseIndex = 0;
	void updateWindows(int nums) {
		// For example, hovering row 7 from 0 gives -2, and the panel tweens up two rows so row 7
		// sits in the fifth slot. Hovering row 2 then gives -1.
		if (nums + reviseIndex > view_item_nums) {
			reviseIndex = view_item_nums - nums;
			ui_panel.transform.DOMove (originPanelPos - new Vector3 (0, reviseIndex * itemDy, 0), 0.3f);
		} else if (nums + reviseIndex < 1) {
			reviseIndex = 1 - nums;
			ui_panel.transform.DOMove (originPanelPos - new Vector3 (0, reviseIndex * itemDy, 0), 0.3f);
		}
	}

	public void onKeyDown(KeyCode keyCode)
	{
		if (!this.bShowed) {
			return;
		}
		// While the detail buttons are open, every key goes to them, Menu included.
		if (navigator1 != null && navigator1.gameObject.activeSelf) {
			navigator1.navigate (keyCode);
		} else if (keyCode == KeyCode.Menu) {
			List<MailItemInfo> mailList = MailManager.getInstance ().getMailList ();
			if (mailList != null && mailList.Count > 0) {
				bool isHaveReadedMail = false;
				foreach (var mail in mailList) {
					int mid = mail.mid;
					int mailStatus = mail.status;
					string grid_1 = mail.grid_1;
					string grid_2 = mail.grid_2;
					string grid_3 = mail.grid_3;
					// Bulk delete is offered only if at least one mail is read (status not 0) and
					// has all three grid fields empty. Otherwise Menu does nothing.
					if (mailStatus != 0 && grid_1 == string.Empty
						&& grid_2 == string.Empty && grid_3 == string.Empty) {
						isHaveReadedMail = true;
						break;
					}
				}

				if (isHaveReadedMail) {
					DialogGlobal.dialogConfirm ("确认要删除所有已读邮件吗？",
						() => {
							DialogGlobal.hide ();
							MailManager.getInstance ().deleteMails ();
						});
				}
			}
		}else if (navigator != null && navigator.gameObject.activeSelf) {
			navigator.navigate (keyCode);
		}
	}

	public void handleKey()
	{
		// The checks run in order and only the first match is sent. A right click with fewer than
		// two touches counts as Back.
		if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2)) {
			onKeyDown (KeyCode.Escape);
		}else if (Keyboard.isKeyDownMenu) {
			onKeyDown (KeyCode.Menu);
		} else if (Keyboard.isKeyDownLeft) {
			onKeyDown (KeyCode.LeftArrow);
		} else if (Keyboard.isKeyDownRight) {
			onKeyDown (KeyCode.RightArrow);
		} else if (Keyboard.isKeyDownUp) {
			onKeyDown (KeyCode.UpArrow);
		} else if (Keyboard.isKeyDownDown) {
			onKeyDown (KeyCode.DownArrow);
		} else if (Keyboard.isKeyDownEnter) {
			onKeyDown (KeyCode.KeypadEnter);
		}
	}

	public bool onDeleteMail(int[] mids)
	{
		Debug.Log ("onDeleteMail:" + mids.Length);
		ButtonSwap[] list = navigator.singleSelect.list;
		if (list == null) {
			return false;
		}

		List<int> delIdList = new List<int> (mids);
		for (int i = 0; i < delIdList.Count; i++) {
			Debug.Log ("onDeleteMail:" + delIdList[i]);
		}

		List<int> delList = new List<int> ();
		for (int i = 0; i < list.Length; i++) {
			MailItem mailItem = list[i].gameObject.GetComponent<MailItem>();
			MailItemInfo info = mailItem.mailInfo;
			// Each matched id is removed from the pending list, so one id selects only one row.
			if (delIdList.Contains (info.mid)) {
				delList.Add (i);
				delIdList.Remove (info.mid);
			}
		}

		deleteMailItem (delList);

		return false;
	}

	void deleteMailItem(List<int> list)
	{
		Debug.Log ("deleteMailItem ..."+list.Count);
		// This check runs before any rows are destroyed, because it reads mail ids through the
		// current list indices.
		if (mailInfoView.gameObject.activeSelf && list.Exists(i => navigator.singleSelect.list[i].gameObject.GetComponent<MailItem>().mailInfo.mid == mailInfoView.mailInfo.mid)) {
			mailInfoView.gameObject.SetActive (false);
		}

		int index = navigator.getSelectIndex ();
		ButtonSwap[] list1 = navigator.singleSelect.list;
		if (list1 == null) {
			return;
		}

		ButtonSwap[] list2 = new ButtonSwap[list1.Length-list.Count];

		int maxLen = list1.Length-list.Count;
		// The old selection is clamped to the shortened list. With 6 rows, 2 deleted and index 5
		// selected, the cursor ends on 3.
		if (index >= maxLen) {
			index = maxLen - 1;
		}

		int k = 0;
		// Rows that survive keep their relative order. Deleted rows are destroyed here.
		for (int i = 0; i < list1.Length; i++) {
			if (list.Contains (i)) {
				Object.Destroy (list1[i].gameObject);
			} else {
				list2 [k++] = list1 [i];
			}
		}

		if (maxLen > 0) {
			initScrollbar (maxLen);
			navigator.setKeyMap (new KeyMap (maxLen, 1, maxLen));
			navigator.singleSelect.list = list2;
			setNavigatorListner (list2.Length);

			navigator.switchSub (index, true);
		} else {
			// With no rows left, the scrollbar is reset to full size and the selector is hidden
			// with a null list.
			initScrollbar (0);
			navigator.singleSelect.gameObject.SetActive (false);
			navigator.singleSelect.list = null;
		}
	}

	// Request successfully, explaination
	// Revise navigator.singleSelect.list and setNavigatorListner
	public bool onReadMail(int[] mids)
	{
		Debug.Log ("onReadMail ..."+mids.Length);
		int index = navigator.getSelectIndex ();
		ButtonSwap[] list = navigator.singleSelect.list;
		if (list == null) {
			return false;
		}

		List<ButtonSwap> list_0 = new List<ButtonSwap> ();
		List<ButtonSwap> list_1 = new List<ButtonSwap> ();
		List<ButtonSwap> list_2 = new List<ButtonSwap> ();

		List<int> readList = new List<int> (mids);
		// Rows whose ids are in mids are marked read. Every row is then grouped: unread first,
		// then read with any grid field set, then read with all grid fields empty, each group
		// keeping its current order.
		for (int i = 0; i < list.Length; i++) {
			MailItem mailItem = list[i].gameObject.GetComponent<MailItem>();

			MailItemInfo info = mailItem.mailInfo;
			if (readList.Contains (info.mid)) {
				mailItem.setReaded ();
				readList.Remove (info.mid);
			}

			if (info.status == 0) {
				list_0.Add (list[i]);
			} else if (info.grid_1 != string.Empty 
				|| info.grid_2 != string.Empty
				|| info.grid_3 != string.Empty) {
				list_1.Add (list [i]);
			} else {
				list_2.Add (list [i]);
			}
		}

		list_0.AddRange (list_1);
		list_0.AddRange (list_2);
		ButtonSwap[] list1 = list_0.ToArray ();
		for (int i = 0; i < list1.Length; i++) {
			// Sibling indices are rewritten so the on-screen layout matches the new list order.
			list1[i].gameObject.transform.SetSiblingIndex (i);
		}
		navigator.singleSelect.list = list1;
		setNavigatorListner (list1.Length);

		// The cursor keeps its numeric index, not its mail, so after regrouping it can point to a
		// different mail.
		navigator.switchSub (index, true);

		return false;
	}

	public bool onNewMail(MailItemInfo[] info)
	{
		Debug.Log ("onNewMail ...");
		if (info.Length == 0) {
			return false;
		}

		ButtonSwap[] list = navigator.singleSelect.list;
		ButtonSwap[] list1;
		if (list != null) {
			list1 = new ButtonSwap[info.Length + list.Length];
		} else {
			list1 = new ButtonSwap[info.Length];
		}
		initScrollbar (list1.Length);
		for (int i = 0; i < info.Length; i++) {
			var card = Instantiate (Resources.Load ("common/prefab/ui_mail_item") as GameObject);
			card.transform.SetParent (ui_list.transform);
			card.transform.localScale = ui_list.transform.localScale;
			// New rows go to the top, ahead of existing rows, in the order given.
			card.transform.SetSiblingIndex (i);
			MailItem item = card.gameObject.GetComponent<MailItem>();
			item.init(info[i]);
			list1[i] = card.GetComponent<ButtonSwap> ();
		}

		if (!navigator.singleSelect.gameObject.activeSelf) {
			navigator.singleSelect.gameObject.SetActive (true);
		}

		if (list != null) {
			for (int i = 0; i < list.Length; i++) {
				list1 [info.Length + i] = list [i];
			}
		}

		int index = navigator.getSelectIndex ();
		// The selection shifts down by the number of new rows to stay on the same mail. If index 2
		// is selected and 3 mails arrive, it becomes 5, clamped to the last row.
		index += info.Length;
		if (index >= list1.Length) {
			index = list1.Length - 1;
		}

		navigator.setKeyMap (new KeyMap (list1.Length, 1, list1.Length));
		navigator.singleSelect.list = list1;
		setNavigatorListner (list1.Length);

		navigator.switchSub (index, true);
			
		return false;
	}

	// Request successfully, explaination
	// Revise navigator.singleSelect.list and setNavigatorListner
	public bool onGetMail(int[] mids)
	{
		Debug.Log ("onGetMail ..."+mids.Length);
		int index = navigator.getSelectIndex ();
		ButtonSwap[] list = navigator.singleSelect.list;
		if (list == null) {
			return false;
		}

		List<ButtonSwap> list_0 = new List<ButtonSwap> ();
		List<ButtonSwap> list_1 = new List<ButtonSwap> ();
		List<ButtonSwap> list_2 = new List<ButtonSwap> ();

		List<int> readList = new List<int> (mids);
		// Uses the same mark-and-regroup pass as onReadMail, with ids from a claimed mail.
		for (int i = 0; i < list.Length; i++) {
			MailItem mailItem = list[i].gameObject.GetComponent<MailItem>();

			MailItemInfo info = mailItem.mailInfo;
			if (readList.Contains (info.mid)) {
				mailItem.setReaded ();
				readList.Remove (info.mid);
			}

			if (info.status == 0) {
				list_0.Add (list[i]);
			} else if (info.grid_1 != string.Empty 
				|| info.grid_2 != string.Empty
				|| info.grid_3 != string.Empty) {
				list_1.Add (list [i]);
			} else {
				list_2.Add (list [i]);
			}
		}

		list_0.AddRange (list_1);
		list_0.AddRange (list_2);
		ButtonSwap[] list1 = list_0.ToArray ();
		for (int i = 0; i < list1.Length; i++) {
			list1[i].gameObject.transform.SetSiblingIndex (i);
		}
		navigator.singleSelect.list = list1;
		setNavigatorListner (list1.Length);

		navigator.switchSub (index, true);

		// Unlike the other three callbacks, this one returns true.
		return true;
	}

	public void ToExit(){
		// The bShowed guard makes repeated exits do nothing once the slide-out has started.
		if (!bShowed) {
			return;
		}

		AudioManager.getInstance().playSound("sound/返回1");

		this.bShowed=false;
		// The panel slides up to y 1080 over 0.32 seconds, and the manager is told to hide only
		// after the slide ends.
		transform.DOLocalMoveY (1080, 0.32f).SetEase (Ease.OutSine).OnComplete(() =>
		{
			MailManager.getInstance().hide();
		});
	}
}
}
