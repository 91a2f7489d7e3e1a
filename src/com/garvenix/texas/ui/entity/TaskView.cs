/*
 * Builds and runs a scrollable task list panel that slides in from above, fills one row per task
 * from TaskManager and lets the user move through the rows by keys, clicks, mouse wheel or touch
 * drags. Row 0 of the navigator is the tips button and rows 1..n are the task grids, so navigator
 * indices run one ahead of task indices throughout. Hovering a row keeps it in view by moving the
 * scrollbar and tweening the panel, while dragging the scrollbar moves the panel directly.
 * Activating a task that has an award pending claims it and opens an award dialog with a
 * falling-coin animation. Input is ignored until the slide-in tween has finished and again once
 * the exit tween starts.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.entity {
public class TaskView: MonoBehaviour{

		/// <summary>
		/// Number of rows visible at once; lists longer than this scroll.
		/// </summary>
		private const int		view_item_nums					= 5;

		public Navigator 		navigator 											= null;
		public Scrollbar 		ui_scrollbar 										= null;
		public GameObject		ui_item_base 										= null;
		public ButtonSwap 		ui_bt_tips 											= null;
		public GameObject		ui_dialog 											= null;
		public Transform 		ui_dialog_panel 									= null;
		public GameObject		ui_dialog_award 									= null;
		public GameObject		ui_panel 											= null;

		/// <summary>
		/// Stays 1 while every task fits on screen; otherwise it holds the task count and feeds
		/// both scroll mappings.
		/// </summary>
		private int				totalScrollbarNums 									= 1;
		/// <summary>
		/// World-space height of one row (spacing plus preferred height, scaled by the root's y
		/// scale), set only when the slide-in finishes.
		/// </summary>
		private float			itemDy 												= 0;
		private Vector3			originPanelPos										= Vector3.zero;
		private bool			bShowed												= false;

		public GameObject		ui_touch_cancel 									= null;
		public GameObject		ui_touch_sub_sure 									= null;

		public System.Action	onDestroyListener 									= null;


		private bool bOnScrollbarDrag = false;
		private bool bScrollChdByKey = false;
		/// <summary>
		/// Row offset currently applied to the panel by updateWindows, as a non-positive count of
		/// rows scrolled down from the origin.
		/// </summary>
		private int reviseIndex = 0;
		private List<Sprite> m_sprite_list = null;

		/// <summary>
		/// Starts 730 units above its resting place and slides down over 0.6s; row height, panel
		/// origin and bShowed are set only on completion, because the layout is measured at its
		/// final position.
		/// </summary>
		void Start(){
				this.transform.localPosition += new Vector3 (0, 730f, 0);
				this.transform.DOLocalMove (new Vector3 (0, 0, 0), 0.6f).SetEase (Ease.OutQuint).OnComplete (()=>{
						Transform root = this.transform.root;

						VerticalLayoutGroup chd_layout = ui_panel.GetComponent<VerticalLayoutGroup>();
						LayoutElement chd = ui_item_base.GetComponent<LayoutElement>();
						itemDy =(chd_layout.spacing+chd.preferredHeight) * root.localScale.y;
						originPanelPos = ui_panel.transform.position;
						bShowed = true;
				});

				// A null task list counts as zero tasks, so only the tips button is created and
				// the fill loop below does nothing.
				List<TaskItem> task_list = TaskManager.getInstance().getAllItems();
				int total = task_list == null ? 0 : task_list.Count;
				initNavigator (total);
				initScrollbar (total);
				ButtonSwap[] list = navigator.singleSelect.list;
				if (task_list != null) {
						List<TaskItem> completed_task_list = new List<TaskItem>();
						List<TaskItem> over_task_list = new List<TaskItem>();
						List<TaskItem> going_task_list = new List<TaskItem>();
						for (int i = 0; i < task_list.Count; i++) {
								TaskItem item = task_list [i];
								// Reorders tasks in three groups, keeping their original order
								// within each: status below level first, then the remaining tasks
								// not at max, then those whose status equals max.
								if((item.status)<(item.level)){
										completed_task_list.Add(item);
								}else if((item.status) == (item.max)){
										over_task_list.Add(item);
								}else{
										going_task_list.Add(item);
								}
						}
						task_list = completed_task_list;
						task_list.AddRange(going_task_list);
						task_list.AddRange(over_task_list);
				}

				// Grids start at list index 1 because index 0 holds the tips button.
				for (int i = 0; i < total; i++) {
						TaskGrid chd = list [i + 1].gameObject.GetComponent<TaskGrid> ();
						chd.init (task_list [i]);
				}
				// The optional touch buttons are routed through onKeyDown so they behave exactly
				// like the Escape and Enter keys.
				if (ui_touch_cancel != null) {
						EventTriggerListener.Get(ui_touch_cancel).onClick = o=>{
								onKeyDown(KeyCode.Escape);
						};
				}

				if (ui_touch_sub_sure != null) {
						EventTriggerListener.Get(ui_touch_sub_sure).onClick = o=>{
								onKeyDown(KeyCode.KeypadEnter);
						};
				}
				// While the scrollbar is being dragged, Update stops applying wheel and touch
				// scrolling so the two inputs do not fight.
				EventTriggerListener.Get (ui_scrollbar.gameObject).onBeginDragListener = d=>{
						Debug.Log("ui_scrollbar onBeginDragListener");
						bOnScrollbarDrag = true;
				};

				EventTriggerListener.Get (ui_scrollbar.gameObject).onEndDragListener = d=>{
						Debug.Log("ui_scrollbar onEndDragListener");
						bOnScrollbarDrag = false;
				};
		}

		void OnDestroy(){
				if(onDestroyListener!=null){
						onDestroyListener.Invoke();
				}
		}

		/// <summary>
		/// Scrolling input is ignored whenever this view's award dialog or any global dialog is
		/// open.
		/// </summary>
		void Update(){
				if (ui_dialog.activeSelf) {
						return;
				}

				if (DialogGlobal.isDialogActive ()) {
						return;
				}

				// A wheel step of 0.1 with 10 visible-to-total ratio 0.5 moves the value by 0.5,
				// half the scrollable range; scrolling up lowers the value.
				if (!bOnScrollbarDrag) {
						if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
								ui_scrollbar.value -= Input.GetAxis ("Mouse ScrollWheel")*10*ui_scrollbar.size;
						}
						if (Input.touchCount > 0) {
								Touch touch = Input.GetTouch(0);
								if (touch.phase == TouchPhase.Began) {
	
								} else if (touch.phase == TouchPhase.Moved) {
										// Touch moves under 5 pixels on both axes are treated as
										// jitter and do not scroll.
										if (touch.deltaPosition.x > (-5) && touch.deltaPosition.x < 5 && touch.deltaPosition.y > (-5) && touch.deltaPosition.y < 5) {
												return;
										}
										// The lock is raised while a touch drag scrolls and is
										// cleared when the touch ends, when no touch is present,
										// or while the scrollbar itself is dragged.
										EventTriggerListener.unactionLock = true;
										if (touch.deltaPosition.y != 0) {
												// The drag distance is taken as a fraction of screen
												// height, scaled like the wheel, so a drag over a
												// tenth of the screen with size 0.5 shifts the value
												// by 0.5.
												float dy = (touch.deltaPosition.y / Screen.height * 10 * ui_scrollbar.size);
												ui_scrollbar.value += dy;
										}
								} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
										EventTriggerListener.unactionLock = false;
								}
						} else {
								if (EventTriggerListener.unactionLock) {
										EventTriggerListener.unactionLock = false;
								}
						}
				} else {
						EventTriggerListener.unactionLock = false;
				}
		}

		/// <summary>
		/// Creates one button per task under the navigator's panel, placed after the tips button,
		/// and wires hover, activate and click handlers by index.
		/// </summary>
		private void initNavigator(int nums = 0){
				GameObject[] gams = null;
				gams = new GameObject[nums];

				Transform panel = navigator.singleSelect.gameObject.transform;
				ButtonSwap[] views = new ButtonSwap[nums+1];
				views [0] = ui_bt_tips;
				for (int i = 0; i < nums; i++) {
						GameObject chd 					= Instantiate(ui_item_base);
						chd.transform.SetParent			(panel);
						chd.transform.localScale		= Vector3.one;
						views[i+1] = chd.GetComponent<ButtonSwap>();
				}

				navigator.singleSelect.list = views;
				navigator.setKeyMap				(new KeyMap(views.Length, 1, views.Length));
				navigator.exitAction = ()=>{ToExit();};

				navigator.initDelegates(views.Length);
				for (int i = 0; i < views.Length; i ++) {
						int index		= i;
						// Hover on a task row syncs both the scrollbar and the panel offset; hover
						// on the tips button changes neither.
						navigator.setNavigatorHover(index, ()=>{
								if(index>0){
										updateScrollBar (index-1);
										updateWindows(index);
								}
						});
						navigator.setNavigatorActive(index, ()=>{
								
								if(index==0){
										onTipsButton();
								}else{
										onItemButton(index-1);
								}


						});
						
						// A click first moves the selection to the clicked row if needed, then
						// runs the same action as keyboard activation.
						EventTriggerListener.Get(views[i].gameObject).onClick = o=>{
								if (index != navigator.getSelectIndex()) {
										navigator.switchSub (index, false);
								}
								navigator.ActiveDelegates[index]();
						};
				}

				// With at least two tasks the cursor starts on the first task; with one or none it
				// starts on the tips button.
				if (views.Length > 2) {
						navigator.defaultCursor = 1;
				} else {
						navigator.defaultCursor = 0;
				}
				navigator.switchSub(navigator.defaultCursor, true);
		}

		/// <summary>
		/// Listener is attached only when the list overflows; with 10 tasks the size is 0.5 and a
		/// value of 1 lifts the panel by 5 rows.
		/// </summary>
		private void initScrollbar(int nums){
				if (nums <= view_item_nums) {
						ui_scrollbar.size = 1;
						totalScrollbarNums = 1;
				} else {
						totalScrollbarNums = nums;
						ui_scrollbar.size = view_item_nums * 1f / nums;
						ui_scrollbar.onValueChanged.AddListener (v=>{
								// When the value change came from updateScrollBar the panel is
								// left to updateWindows' tween, and the flag is cleared so later
								// drag changes move the panel again.
								if (!bScrollChdByKey) {
										ui_panel.transform.position = originPanelPos + new Vector3 (0, (totalScrollbarNums - view_item_nums) * itemDy * v, 0);
								}
								bScrollChdByKey = false;
						});
				}
		}

		/// <summary>
		/// Maps a task index to a scrollbar value from 0 to 1; with 10 tasks index 9 gives 9/9 = 1.
		/// totalScrollbarNums is at least 6 here, so the division is never by zero.
		/// </summary>
		private void updateScrollBar(int index){
				if (totalScrollbarNums == 1) {
						return;
				}
				bScrollChdByKey = true;
				ui_scrollbar.value = Convert.ToSingle(index)/(totalScrollbarNums-1);
		}

		/// <summary>
		/// Shifts the panel only when the row would leave the visible window. With reviseIndex 0,
		/// hovering row 7 gives 7 &gt; 5, so reviseIndex becomes -2 and the panel moves up 2 rows;
		/// hovering row 1 afterwards gives 1 - 2 &lt; 1, so reviseIndex returns to 0.
		/// </summary>
		void updateWindows(int nums){
				if ((nums + reviseIndex) > view_item_nums) {
						reviseIndex = view_item_nums - nums;
						ui_panel.transform.DOMove (originPanelPos - new Vector3 (0, reviseIndex * itemDy, 0), 0.3f);
				} else if ((nums + reviseIndex) < 1) {
						reviseIndex = 1 - nums;
						ui_panel.transform.DOMove (originPanelPos - new Vector3 (0, reviseIndex * itemDy, 0), 0.3f);
				}
		}

		/// <summary>
		/// While the award dialog is open, only Escape or Enter are handled and both close it;
		/// every other key is dropped.
		/// </summary>
		public void onKeyDown(KeyCode keyCode){
				if (!bShowed) {
						return;
				}

				if (ui_dialog.activeSelf) {
						if (keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter) {
								AudioManager.getInstance().playSound					   ("sound/返回1");
								ui_dialog.SetActive					(false);
						}
				} else {
						if (navigator != null && navigator.gameObject.activeSelf) {
								navigator.navigate(keyCode);
						}
				}
		}

		/// <summary>
		/// Checks keys in a fixed order and forwards at most one per call; a right click counts as
		/// back only with fewer than two touches.
		/// </summary>
		public void handleKey(){
				if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2)) {
						onKeyDown(KeyCode.Escape);
				} else if (Keyboard.isKeyDownMenu) {
						onKeyDown(KeyCode.Menu);
				} else if (Keyboard.isKeyDownLeft) {
						onKeyDown(KeyCode.LeftArrow);
				} else if (Keyboard.isKeyDownRight) {
						onKeyDown(KeyCode.RightArrow);
				} else if (Keyboard.isKeyDownUp) {
						onKeyDown(KeyCode.UpArrow);
				} else if (Keyboard.isKeyDownDown) {
						onKeyDown(KeyCode.DownArrow);
				} else if (Keyboard.isKeyDownEnter) {
						onKeyDown(KeyCode.KeypadEnter);
				}
		}

		/// <summary>
		/// Switches to the tips scene through the BaseScene on the root object; nothing happens if
		/// the root has none.
		/// </summary>
		public void onTipsButton(){
				Transform scene = this.transform.root;
				com.garvenix.texas.ui.scene.BaseScene current_scene = scene.gameObject.GetComponent<com.garvenix.texas.ui.scene.BaseScene>();
				if(current_scene!=null){
						current_scene.changeSceneAsync("tips");
				}
		}

		/// <summary>
		/// The index is a task index, so it is shifted by one to skip the tips button.
		/// </summary>
		public void onItemButton(int index){
				ButtonSwap[] views = navigator.singleSelect.list;
				TaskGrid chd = views [index + 1].gameObject.GetComponent<TaskGrid>();
				TaskItem astemp = chd.getTaskItem ();
				// The dialog gets the clone taken before getTaskAward is called, and tasks whose
				// status equals max are never claimed again.
				if (astemp.isCompleted () && (astemp.status != astemp.max)) {
						showAwardView(astemp.clone());
						TaskManager.getInstance().getTaskAward(astemp);
				}
		}

		/// <summary>
		/// Clears earlier award entries, then adds one entry per award sprite as it loads; the
		/// dialog is shown at once, before any sprite arrives.
		/// </summary>
		private void showAwardView(TaskItem item){
				List<GameObject> gams_list = new List<GameObject>();
				// Children are gathered into a list first and then destroyed in a separate pass.
				for (int i = 0; i < ui_dialog_panel.childCount; i++) {
						gams_list.Add (ui_dialog_panel.GetChild (i).gameObject);
				}
				for (int i = 0; i < gams_list.Count; i++) {
						Destroy (gams_list [i]);
				}

				if (item.award != null) {
						int totalAwardNums = item.award.Count;
						int awardIndex = 0;
						m_sprite_list = new List<Sprite>();
						// Each award entry maps an item id to an amount; the id picks the sprite
						// file and the label prefix.
						foreach (DictionaryEntry entry in item.award) {
								string itemID	= Convert.ToString (entry.Key);
								long nums		= Convert.ToInt64 (entry.Value);
								string item_path= FileUtil.getInstance().getItemIdFile(itemID);
								// awardIndex counts finished loads; when it reaches totalAwardNums
								// and at least one sprite loaded, the coin shower starts.
								if (item_path != null) {
										FileUtil.getInstance().loadfile<Sprite>(item_path, (sp)=>{
												awardIndex++;
												if(sp!=null){
														m_sprite_list.Add(sp);
														GameObject gam = Instantiate (ui_dialog_award);
														gam.transform.SetParent (ui_dialog_panel);
														gam.transform.localScale = Vector3.one;
														Transform chd = gam.transform.FindChild ("Image");
														if (chd != null) {
																chd.gameObject.GetComponent<Image> ().overrideSprite = sp;
														}

														
														// Known ids get their own label prefix; any other id
														// is shown with the bare "x" prefix before the
														// formatted amount.
														if(itemID=="coins"){
																itemID="金币x";
														}else if(itemID=="bean"){
																itemID="欢乐豆x";
														}else if(itemID=="battleCoins"){
																itemID="竞技点x";
														}else if(itemID=="bonus"){
																itemID="常客点x";
														}else{
																itemID="x";
														}
														Transform chd2 = gam.transform.FindChild ("Text");
														if (chd2 != null) {
																chd2.gameObject.GetComponent<Text> ().text = itemID + Util.formatChips (nums);
														}
												}
												if(awardIndex==totalAwardNums){
														if(m_sprite_list.Count>0){
																showCoins();
														}
												}
										});
								} else {
										// Entries without a file are removed from the expected
										// total, so the completion check compares against loads
										// that can actually finish.
										totalAwardNums--;
										if(awardIndex==totalAwardNums && m_sprite_list.Count>0){
												showCoins();
										}
								}
						}

				}

				ui_dialog.SetActive (true);
		}


		/// <summary>
		/// Spawns 25 to 39 coin images (the integer upper bound is exclusive) from the loaded award
		/// sprites and destroys each after it falls.
		/// </summary>
		private void showCoins(){
				int totalNums = UnityEngine.Random.Range(25,40);
				for (int i = 0; i < totalNums; i++) {
						GameObject gam_item = new GameObject("coin:"+i);
						gam_item.transform.SetParent(this.transform);
						Image ui_item = gam_item.AddComponent<Image>();
						int si = UnityEngine.Random.Range(0, m_sprite_list.Count);
						ui_item.sprite = m_sprite_list[si];
						ui_item.SetNativeSize();
						float scale = UnityEngine.Random.Range(0.55f,1.1f);
						gam_item.transform.localScale = new Vector3(scale, scale, scale);
						// Coins start at a random x across the screen and 30 to 119 pixels above
						// its top edge.
						gam_item.transform.position = new Vector3(UnityEngine.Random.Range(0,Screen.width), UnityEngine.Random.Range(Screen.height+30,Screen.height+120), 0);
						// Tweening to the coin's own position serves as a random wait of 0.2s to
						// 2s before the fall.
						gam_item.transform.DOMove(gam_item.transform.position, UnityEngine.Random.Range(0.2f,2f)).OnComplete(()=>{
								// The fall drifts up to 200 pixels sideways to y 0; duration 3 -
								// 1.5*scale makes larger coins faster, e.g. 2.175s at 0.55 and
								// 1.35s at 1.1.
								gam_item.transform.DOMove(new Vector3(gam_item.transform.position.x+UnityEngine.Random.Range(-200f,200f), 0, 0), 3-1.5f*scale).SetEase(Ease.InSine).OnComplete(()=>{
										UnityEngine.Object.Destroy(gam_item);
								});
						});
				}
				AudioManager.getInstance().playSound					   ("sound/金币掉落");
		}

		/// <summary>
		/// Clearing bShowed first blocks further keys and repeat exits; the panel slides up out of
		/// view over 0.32s before TaskManager hides it.
		/// </summary>
		public void ToExit(){
				if (!bShowed) {
						return;
				}
				AudioManager.getInstance().playSound					   ("sound/返回1");
				bShowed = false;
				this.transform.DOLocalMoveY(1080f, 0.32f).SetEase(Ease.OutSine).OnComplete(()=>{
						TaskManager.getInstance().hide();
				});
		}

}
}
