/*
 * Drives the activity panel. It waits up to 15 seconds for the activity configuration, then builds
 * one list row for each enabled activity whose icon and image are stored locally. These rows
 * follow a fixed lottery entry, and the panel then slides in. Two Navigator objects share the
 * input: navigator moves over the activity list, and navigator1 moves over the reward buttons of
 * an activity's optional child view. Hover delegates redraw the content area, and activate
 * delegates dispatch by event name to other scenes or to a server request. Reward state comes from
 * a server call and is cached in m_ext_info by type, while each child view's cursor and scroll
 * position are written back into its Hashtable so they survive re-selection.
 */
namespace com.garvenix.texas.ui.entity
{
	using DG.Tweening;
	using LitJson;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using com.garvenix.texas.net;
	using com.garvenix.texas.ui.scene;
	
	/// <summary>
	/// 活动界面
	/// </summary>
	public class ActivityView : MonoBehaviour
	{
		/// <summary>
		/// Root panel that slides in from above and back out on exit; Awake offsets it and then
		/// tweens its local y to 0.
		/// </summary>
		public Transform ui_view;
		
		public Transform ui_dir_up;
		
		public Transform ui_dir_down;

		public Transform ui_loading;
		//菜单光标控制器
		public Navigator navigator;

		/// <summary>
		/// Second cursor controller, for the reward buttons of a child view; it is hidden whenever
		/// the selected activity has none, and onKeyDown routes left, right and enter to it while
		/// it is visible.
		/// </summary>
		public Navigator navigator1;

		public Image ui_content_image;

		public Transform ui_list_pannel;

		public GridLayoutGroup m_GridLayoutGroup;

		public GameObject ui_cancel;

		/// <summary>
		/// Rest position of the list, captured when the show tween ends; wheel scrolling, touch
		/// scrolling and updateWindows all measure offsets from it.
		/// </summary>
		private Vector3 originListPos;

		/// <summary>
		/// True only between the end of the show tween and the start of ToExit; Update, onKeyDown
		/// and ToExit do nothing while it is false.
		/// </summary>
		private bool bShowed = false;

		public GameObject ui_touch_cancel;

		/// <summary>
		/// Set while the child image is being dragged, so that Update stops scrolling the list
		/// during the drag.
		/// </summary>
		private bool bDrawing = false;

		public Action onDestroyListener;

		/// <summary>
		/// Row offset of the list window; updateWindows keeps index+devIndex within 1..5.
		/// </summary>
		private int devIndex = 0;
		/// <summary>
		/// -1018 serves as a not-yet-measured marker; the first wheel scroll, touch or window move
		/// replaces it with the vertical distance between the first two list rows.
		/// </summary>
		private float childDy = -1018f;

		//活动网格名字列表
		List<Hashtable> EventNames = new List<Hashtable>();

		//衍生界面数据
		Dictionary<int, Hashtable> child_view_ext_info = new Dictionary<int, Hashtable>();
		//额外参数表
		Hashtable m_ext_info;

		/// <summary>
		/// Shows the selected activity's end time, or is cleared when the activity has none.
		/// </summary>
		public Text ui_end_time;

		public Image ui_childImage;
		public Text ui_childInfo;
		/// <summary>
		/// Parent of the reward buttons; child 0 is the template from which extra buttons are
		/// cloned.
		/// </summary>
		public Transform ui_buttons_root;
		/// <summary>
		/// Unscrolled position of ui_child_node; the reward row's offsets and drag limits are
		/// computed from it.
		/// </summary>
		public Transform ui_origin_pos;
		public Transform ui_child_node;

		//当前孩视图数据
		Hashtable m_cur_childView_data;

		/// <summary>
		/// 在对象被实例化并激活时被调用一次
		/// </summary>
		void Awake()
		{
			// Starts 720 units above rest, so the bounce tween to y=0 drops the panel into view.
			ui_view.localPosition+=new Vector3(0,1080-360,0);
			// If the configuration callback has not run within 15 seconds, the view is hidden; the
			// callback cancels this timer first.
			Invoke("onTimeoutAndHide",15);
			//加载配置
			PConfigs.getInstance().getActivityConfig((LitJson.JsonData conf)=>{
				
				CancelInvoke("onTimeoutAndHide");

				// Rows are built before the slide-in starts, so the panel arrives already filled.
				initView();

				ui_view.DOLocalMoveY(0,0.320f).SetEase(Ease.OutBounce).OnComplete(delegate() {

					bShowed=true;

					// Read only after the tween, so the scroll limits use the settled position.
					originListPos = ui_list_pannel.localPosition;

					// The inactivity timer starts as soon as the view is usable.
					autoClosed();

					if(ui_touch_cancel!=null)
						EventTriggerListener.Get(ui_touch_cancel).onClick = delegate(GameObject o) {
							onKeyDown(KeyCode.Escape);
						};

					EventTriggerListener.Get(ui_cancel).onClick = delegate(GameObject o) {
						ToExit();
					};

					// The loading indicator is removed only once the content is visible.
					Destroy(ui_loading.gameObject);
				});
			});
		}

		void onTimeoutAndHide()
		{
			hide();
		}
		
		/// <summary>
		/// 在活动变为可用状态后的第一个帧更新前调用
		/// </summary>
		void Start()
		{
			//开启上下提示光标
			runDirDown(ui_dir_up);
			
			// The two arrows start in opposite directions, so they bob out of phase.
			runDirUp(ui_dir_down);
		}

		/// <summary>
		/// 脚本运行的每一帧直接连续调用
		/// </summary>
		void Update()
		{
			// No scrolling before the view is shown, since originListPos is not yet set, and none
			// while the child image is being dragged.
			if (bDrawing || !bShowed)
				return;

			// Wheel scrolling only applies with more than six entries, counting the lottery entry;
			// with six or fewer the list stays put.
			if (Input.GetAxis ("Mouse ScrollWheel") != 0f && navigator.singleSelect.list.Length>6)
			{
				if (childDy == -1018f) {
					var c1 = ui_list_pannel.GetChild(0);
					var c2 = ui_list_pannel.GetChild(1);
					childDy = c1.localPosition.y - c2.localPosition.y;
				}

				// The wheel step is scaled down by the number of entries beyond six; e.g. with 9
				// entries, childDy 100 and a wheel value of 0.1, dy = 0.1*100/3 ≈ 3.3.
				float dy = Input.GetAxis ("Mouse ScrollWheel") * childDy * 1f / (navigator.singleSelect.list.Length-6);
				Debug.Log ("dy:" + dy);
				float posy = dy + ui_list_pannel.transform.localPosition.y;
				// A move that would leave [originListPos.y, originListPos.y + (n-6)*childDy] is
				// dropped rather than clamped; with 9 entries and childDy 100, the panel can rise
				// at most 300 units.
				if (posy >= originListPos.y 
				   && posy <= originListPos.y + (navigator.singleSelect.list.Length - 6) * childDy) {
					ui_list_pannel.DOLocalMoveY (posy, 0);
				}
			}

			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch (0);
				// Measures the row spacing on the first touch, in the same way as the wheel path
				// does.
				if (touch.phase == TouchPhase.Began && childDy == -1018f) {
					var c1 = ui_list_pannel.GetChild (0);
					var c2 = ui_list_pannel.GetChild (1);
					childDy = c1.localPosition.y - c2.localPosition.y;
				}

				if (touch.phase == TouchPhase.Moved) {
					// Moves under 5 pixels on both axes are ignored, so a tap is not treated as a
					// drag.
					if (touch.deltaPosition.x > -5 && touch.deltaPosition.x < 5) {
						if (touch.deltaPosition.y > -5 && touch.deltaPosition.y < 5) {
							return;
						}
					}

					// From here the touch counts as a drag; the flag stays raised until the touch
					// ends or is cancelled, or until no touch is left.
					EventTriggerListener.unactionLock = true;

					if (touch.deltaPosition.y != 0 && navigator.singleSelect.list.Length > 6) {

						// Converts finger movement to panel units relative to a 720-high screen
						// and doubles it; e.g. on a 1080-high screen a 10-pixel move gives
						// 10*1080/720*2 = 30.
						float dy = touch.deltaPosition.y * Screen.height / 720f * 2;
						Debug.Log ("dy:" + dy);
						float posy = dy + ui_list_pannel.transform.localPosition.y;
						if (posy >= originListPos.y 
						   && posy <= originListPos.y + (navigator.singleSelect.list.Length - 6) * childDy) {
							ui_list_pannel.DOLocalMoveY (posy, 0);
						}

					}
				}

				if(touch.phase==TouchPhase.Canceled || touch.phase==TouchPhase.Ended)
					EventTriggerListener.unactionLock=false;
				
			} else if (EventTriggerListener.unactionLock) {
				// Clears the flag when the touch disappeared without reporting Ended or Canceled.
				EventTriggerListener.unactionLock=false;
			}
		}

		private void autoClosed()
		{
			// On mobile builds the view never closes by itself.
			if(PublishConfig.bMobilePlatform)
				return;
			
			// Each call restarts the 30-second countdown to ToExit, so any handled key or click
			// keeps the view open.
			CancelInvoke("ToExit");
			Invoke("ToExit",30);
		}
		
		/// <summary>
		/// 当MonoBehaviour将被销毁时调用 
		/// </summary>
		void OnDestroy()
		{
			PConfigs.getInstance().getActivityConfig(null);
			if (onDestroyListener != null) {
				onDestroyListener();
			}
			
			// Hall key handling is re-enabled whenever the view is destroyed, after the destroy
			// listener has run.
			HallScene.bKeyEventEnable = true;
		}
		
		/// <summary>
		/// 运行上提示方向光标
		/// </summary>
		private void runDirUp(Transform dir)
		{
			// runDirUp and runDirDown call each other on completion, producing an endless 5-unit
			// bob with 0.3 seconds per leg.
			dir.DOLocalMoveY(dir.localPosition.y + 5,0.3f).OnComplete(delegate() {
				runDirDown(dir);
			});
		}
		
		/// <summary>
		/// 运行下提示方向光标 
		/// </summary>
		private void runDirDown(Transform dir)
		{
			dir.DOLocalMoveY(dir.localPosition.y - 5,0.3f).OnComplete(delegate() {
				runDirUp(dir);
			});
		}
		
		/// <summary>
		/// 离开界面
		/// </summary>
		public void ToExit()
		{
			// bShowed is cleared before the tween starts, so repeated exits and any input during
			// the slide-out do nothing.
			if (!bShowed)
				return;

			AudioManager.getInstance().playSound("sound/返回1");

			bShowed = false;
			// Slides the panel up to 1080 and hides it only after the tween finishes.
			ui_view.DOLocalMoveY(1080,0.320f).SetEase(Ease.OutSine).OnComplete(delegate() {
				hide();
			});
		}

		/// <summary>
		/// 处理按键事件
		/// </summary>
		public void onKeyDown(KeyCode keyCode)
		{
			if (!bShowed)
				return;

			// Any key that reaches this point resets the auto-close timer.
			autoClosed();

			// Left, right and enter go to the reward row while it is visible; up, down, escape and
			// menu always go to the activity list.
			if(keyCode==KeyCode.LeftArrow || keyCode == KeyCode.RightArrow || keyCode == KeyCode.KeypadEnter)
			{
				if(navigator1!=null && navigator1.gameObject.activeSelf)
				{
					navigator1.navigate(keyCode);
					return;
				}
			}

			if (navigator != null) {
				navigator.navigate (keyCode);
			}
		}

		/// <summary>
		/// 处理事件  
		/// </summary>
		public void handleKey()
		{
			//处理按键事件
			if(Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount<2)) onKeyDown(KeyCode.Escape); else
				if(Keyboard.isKeyDownMenu) onKeyDown(KeyCode.Menu); else
					if (Keyboard.isKeyDownLeft) onKeyDown(KeyCode.LeftArrow); else
						if(Keyboard.isKeyDownRight) onKeyDown(KeyCode.RightArrow); else
							if(Keyboard.isKeyDownUp) onKeyDown(KeyCode.UpArrow); else
								if(Keyboard.isKeyDownDown) onKeyDown(KeyCode.DownArrow); else
									if(Keyboard.isKeyDownEnter) onKeyDown(KeyCode.KeypadEnter);
		}
		
		/// <summary>
		/// 更新窗口滚动
		/// </summary>
		private void updateWindows(int index)
		{
			// Selecting the lottery entry resets the window to the top.
			if(index==0)
			{
				devIndex = 0;
				ui_list_pannel.DOLocalMoveY(originListPos.y,0.25f);
				return;
			}

			bool isMoved = false;
			// Keeps index+devIndex between 1 and 5; e.g. selecting index 7 with devIndex 0 sets
			// devIndex to -2, and selecting index 1 afterwards sets it back to 0.
			if(index+devIndex>5)
			{
				devIndex = 5-index;
				isMoved = true;
			}
			else if(index+devIndex<1)
			{
				devIndex = 1-index;
				isMoved = true;
			}
			
			if(isMoved)
			{
				if(childDy == -1018f) {
					var c1 = ui_list_pannel.GetChild(0);
					var c2 = ui_list_pannel.GetChild(1);
					childDy = c1.localPosition.y - c2.localPosition.y;
				}

				// A negative devIndex raises the panel; devIndex -2 with childDy 100 gives posy =
				// originListPos.y + 200.
				float posy = originListPos.y - childDy*devIndex;
				ui_list_pannel.DOLocalMoveY(posy,0.25f);
			}
		}
		
		/// <summary>
		/// 初始化导航器
		/// </summary>
		private void initNavigator()
		{
			navigator.exitAction = delegate() {
				ToExit();
			};

			EventTriggerListener.Get(ui_content_image.gameObject).onClick = delegate(GameObject o) {
				// Until an entry is hovered, clicking the content image runs the lottery entry's
				// action; each hover rebinds this click to the hovered entry.
				navigator.ActiveDelegates[0]();
			};

			JsonData newList = PConfigs.getInstance().getActivityConfig();
			//内容为0，只保留抽奖入口
			if(newList==null || !newList.IsArray || newList.Count==0)
			{
				// With no configured activities, only the lottery entry remains, reachable by key
				// or by clicking it.
				ui_list_pannel.gameObject.SetActive(false);
				navigator1.gameObject.SetActive(false);
				navigator.initDelegates(1);
				navigator.setNavigatorActive(0, delegate {
					AudioManager.getInstance().playSound("sound/确认1");
					toLotteryView(null);
				});
				
				EventTriggerListener.Get(navigator.singleSelect.list[0].gameObject).onClick = delegate(GameObject o) {
					AudioManager.getInstance().playSound("sound/确认1");
					toLotteryView(null);
				};
				
				return;
			}

			// Entry 0 is the existing lottery button, and each accepted activity appends its row
			// button, so EventNames[i] always belongs to entry i+1.
			List<ButtonSwap> _list = new List<ButtonSwap>();
			_list.Add(navigator.singleSelect.list[0]);

			//设置模板值，添加新数据
			for(int i=0;i<newList.Count;i++)
			{
				var jd = newList[i];

				// Disabled activities are skipped entirely.
				bool bOn = (bool)jd["enable"];

				if(!bOn)
					continue;

				// end_time is accepted as int, long or double; a value that is missing or not
				// positive means no end time is shown.
				long endTime = -1;
				if (jd.Keys.Contains("end_time")) {
					var newtime = jd["end_time"];
					if(newtime.IsInt)
						endTime = Convert.ToInt64((int)newtime);
					else if(newtime.IsLong)
						endTime = Convert.ToInt64((long)newtime);
					else if(newtime.IsDouble)
						endTime = Convert.ToInt64((double)newtime);
				}

				Transform child;
				// The next free panel row equals the number of activities accepted so far; when
				// the rows run out, row 0 is cloned under the same parent.
				int row = _list.Count-1;
				if(row>=ui_list_pannel.childCount)
				{
					var f = ui_list_pannel.GetChild(0);
					GameObject newChild = GameObject.Instantiate(f.gameObject);
					child = newChild.transform;
					child.localScale = Vector3.one;
					child.SetParent(f.parent);
				}else
					child = ui_list_pannel.GetChild(row);

				// Target for the row icon, which loads asynchronously into overrideSprite.
				var img = child.FindChild("Button").gameObject.GetComponent<Image>();

				Hashtable newValue = new Hashtable();
				newValue["name"] = string.Empty;

				if(endTime>0)
					newValue["end_time"] = endTime;
				// Any failure while reading ui_params or the event is logged, and the activity is
				// skipped with neither a row nor an EventNames entry.
				try{
					JsonData ui_params = jd["ui_params"];
					string spriteName = (string)ui_params["icon"];
					string imageName = (string)ui_params["image"];

					// An activity whose icon or main image is not stored locally is skipped.
					if(!FileUtil.getInstance().isLocalFileExists(spriteName,null))
						continue;
					
					if(!FileUtil.getInstance().isLocalFileExists(imageName,null))
						continue;

					newValue["image"]=  imageName;

					if(spriteName!=string.Empty)
					{
						FileUtil.getInstance().loadfile<Sprite>(spriteName,delegate(Sprite sp) {
							if(sp!=null)
							{
								img.overrideSprite = sp;
							}
						});
					}

					//载入衍生页面数据
					if(ui_params.Keys.Contains("childView")) {
						var childData = ui_params["childView"];
						if(childData.IsObject)
						{
							var childKs = childData.Keys;
							// A child view is kept only when image, info and buttons are all
							// present; otherwise the activity is shown without one.
							if(childKs.Contains("image")
							   && childKs.Contains("info")
							   && childKs.Contains("buttons"))
							{
								Hashtable childValue = new Hashtable();
								childValue["image"] = (string)childData["image"];
								// A missing child-view image drops the whole activity, not just
								// its child view.
								if(!FileUtil.getInstance().isLocalFileExists((string)childData["image"],null))
									continue;
	
								childValue["info"] = (string)childData["info"];
								
								// Defaults for keys missing from buttons: no buttons, left padding
								// 108, cell height 18 and cell width 220; dx is also the
								// horizontal step when the reward row scrolls.
								int nChilds = 0,x = 108,y = 18,dx = 220;
								
								var btnsData = childData["buttons"];
								var ks2 = btnsData.Keys;
								if(ks2.Contains("num"))
									nChilds = (int)btnsData["num"];
								if(ks2.Contains("x"))
									x = (int)btnsData["x"];
								if(ks2.Contains("y"))
									y = (int)btnsData["y"];
								if(ks2.Contains("dx"))
									dx = (int)btnsData["dx"];
	
								childValue["nums"] = nChilds;
								childValue["x"] = x;
								childValue["y"] = y;
								childValue["dx"] = dx;

								newValue["childView"] = childValue;
							}
						}
					}
					//载入事件
					var eventdata = jd["event"];
					// The event name selects the action in onClickItem.
					newValue["name"] =  (string)eventdata["name"];
					
					if(eventdata.Keys.Contains("params"))
					{
						var ps = eventdata["params"];
						
						// Object params become a Hashtable of bool, float, int and string values,
						// dropping other kinds; a bare string, int or long is stored as is, and
						// then hover and onClickItem receive null params.
						if(ps.IsObject)
						{
							var ks = ps.Keys;
							
							Hashtable ht = new Hashtable();
							foreach(var k in ks)
							{
								var dd = ps[k];
								if(dd.IsBoolean)
									ht.Add(k,(bool)dd);
								else if(dd.IsDouble)
									ht.Add(k,(float)(double)dd);
								else if(dd.IsInt)
									ht.Add(k,(int)dd);
								else if(dd.IsString)
									ht.Add(k,(string)dd);
							}

							newValue["params"] = ht;
						}
						else if(ps.IsString)
						{
							newValue["params"] = (string)ps;
						}
						else if(ps.IsInt) {
							newValue["params"] = (int)ps;
						}else if(ps.IsLong)
						{
							newValue["params"] = (long)ps;
						}
					}
					
					var btn = child.gameObject.GetComponent<ButtonSwap>();
					_list.Add(btn);
				}catch(Exception e)
				{
					Debug.Log(e.ToString());
					continue;
				}
				
				EventNames.Add(newValue);
			}
			
		
			var list = _list.ToArray();
			// The assembled buttons replace the navigator's list.
			navigator.singleSelect.list = list;
			navigator.setKeyMap(new KeyMap(list.Length,1, list.Length));

			// Panel rows beyond the accepted activities, including leftover clones, are hidden.
			for(int i=list.Length-1;i<ui_list_pannel.childCount;i++)
			{
				var f = ui_list_pannel.GetChild(i);
				f.gameObject.SetActive(false);
			}

			navigator.initDelegates(list.Length);

			for(int i=0;i<list.Length;i++)
			{
				// The loop index is copied, so each closure keeps its own position.
				int pos = i;
				ButtonSwap bs = navigator.singleSelect.list[pos];
				
				// Clicking an unselected row only moves the selection to it; activation comes from
				// clicking the lottery row or the content image.
				EventTriggerListener.Get(bs.gameObject).onClick = delegate(GameObject o) {
					autoClosed();
					
					if(pos==0)
					{
						navigator.ActiveDelegates[0]();
					}
					else if(pos != navigator.getSelectIndex())
					{
						navigator.switchSub(pos,true);
					}
				};


				// Hover redraws the right-hand side for the entry: scroll window, content-image
				// click, main image, end time and the optional reward row.
				navigator.setNavigatorHover(pos,delegate {
					
					AudioManager.getInstance().playSound("sound/光标移动界面");

					//上下移动滚动条窗口
					updateWindows(pos);
					
					EventTriggerListener.Get(ui_content_image.gameObject).onClick = delegate(GameObject o) {
						navigator.ActiveDelegates[pos]();
					};
					
					if(pos!=0)
					{
						
						// pos-1 is used because EventNames has no entry for the lottery row.
						var _value = EventNames[pos-1];

						//设置主图片
						if(_value.ContainsKey("image"))
						{
							var theImage = Convert.ToString(_value["image"]);

							if(theImage!=string.Empty)
							{
								FileUtil.getInstance().loadfile<Sprite>(theImage,delegate(Sprite sp) {
									if(sp!=null)
									{
										ui_content_image.sprite =  sp;
										ui_content_image.overrideSprite = sp;
										ui_content_image.SetNativeSize();
									}
								});
							}
						}

						if(_value.ContainsKey("end_time"))
						{
							long endTime = Convert.ToInt64(_value["end_time"]);

							var t = Util.getUtcToDate(endTime);
							// The date from getUtcToDate is shown in local time as yyyy-MM-dd
							// HH:mm.
							ui_end_time.text = "活动结束时间:"+t.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
						}else
							ui_end_time.text = string.Empty;

						Hashtable  exValue = null;
						if(_value.ContainsKey("params"))
						{
							exValue = _value["params"] as Hashtable;
						}

						if(_value.ContainsKey("childView"))
						{
							// The reward row is rebuilt each time an activity with a child view is
							// hovered.
							navigator1.gameObject.SetActive(true);

							var childView = _value["childView"] as Hashtable;
							var image = childView["image"] as string;
							FileUtil.getInstance().loadfile<Sprite>(image,delegate(Sprite sp) {
								if(sp!=null)
								{
									ui_childImage.sprite =  sp;
									ui_childImage.overrideSprite = sp;
									ui_childImage.SetNativeSize();

									ui_childImage.transform.localPosition = new Vector3(45,58,0);
								}
							});

							var childInfoValue = childView["info"] as string;

							int nums = Convert.ToInt32(childView["nums"]);
							int x = Convert.ToInt32(childView["x"]);
							int y = Convert.ToInt32(childView["y"]);
							int dx = Convert.ToInt32(childView["dx"]);

							//重置
							m_GridLayoutGroup.padding.left = x;
							// x is the left padding, dx the cell width and y the cell height.
							m_GridLayoutGroup.cellSize = new Vector2(dx,y);

							int tmp = ui_buttons_root.childCount;
							var headChild = ui_buttons_root.GetChild(0);
							// Clones template button 0 until there are nums buttons; surplus
							// buttons from an earlier activity are hidden below and reused later.
							for(int j=tmp;j<nums;j++)
							{
						
								GameObject clone = GameObject.Instantiate(headChild.gameObject);
								Transform tran = clone.transform;
								tran.SetParent(ui_buttons_root);
								tran.localScale = Vector3.one;
								
							}
							
							tmp = ui_buttons_root.childCount;
							for(int j=nums;j<tmp;j++){
								var hiddenChild =  ui_buttons_root.GetChild(j);
								hiddenChild.gameObject.SetActive(false);
							}
							
							ButtonSwap[] btns = new ButtonSwap[nums];

							//附加数据
							Hashtable ext_data = null;
							// Without params, no reward state is used, so the info text stays
							// empty and no status marks are set.
							if(exValue!=null)
							{
								if(m_ext_info == null)
									m_ext_info = new Hashtable();
							
								var key = string.Empty;
								if(exValue.ContainsKey("type"))
								{
									key = Convert.ToString(exValue["type"]);
								}
								
								// Reward state is keyed by the params type, with an empty-string
								// key when type is missing.
								if(m_ext_info.ContainsKey(key))
								{
									ext_data = m_ext_info[key] as Hashtable;
								}else
								{
									// With no cached data, a default is created with value 0 and
									// one "0" status per button, e.g. "0|0|0" for nums 3; it is
									// cached, so later hovers reuse it.
									ext_data = new Hashtable();
									ext_data.Add("value",0);
									
									string _default = string.Empty;
									for(int t=0;t<nums;t++)
									{
										if(t!=0)
											_default+="|";
										
										_default+="0";
									}

									ext_data.Add("status",_default);
									
									m_ext_info.Add(key, ext_data);
								}
							}

							string myvalues = null;
							string [] statusArray = null;
							if(ext_data!=null)
							{
								if(ext_data.ContainsKey("value"))
								{
									myvalues = Convert.ToString(ext_data["value"]);

								}
								
								if(ext_data.ContainsKey("status"))
								{
									var statu = Convert.ToString(ext_data["status"]);
									statusArray = statu.Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
								}
							}

							// The info text reads "info:value" only when reward state exists.
							if(childInfoValue!=null && myvalues!=null)
							{
								ui_childInfo.text = childInfoValue + ":"+myvalues;
							}else
								ui_childInfo.text = string.Empty;
							
							for(int j=0;j<nums;j++)
							{
								var child =  ui_buttons_root.GetChild(j);
								child.gameObject.SetActive(true);
								btns[j] = child.gameObject.GetComponent<ButtonSwap>();
							}

							navigator1.singleSelect.list = btns;
							navigator1.setKeyMap(new KeyMap(nums,nums,1));

							//更新选择的界面数据
							int default_cur=0;
							// Status per button: "0" hides both marks, "1" shows Geted, and "2"
							// shows Get, hides Geted and marks the reward as claimable.
							if(statusArray!=null)
							{
								var k = Math.Min(statusArray.Length,nums);
								// The initial cursor is the first claimable button, or 0 if there
								// is none; e.g. statuses "1|2|2|0" give k=4, start at 3 and drop
								// to 1 at j=1.
								default_cur = Math.Max(0,k-1);
								bool bFlag = false;
								for(int j=0;j<k;j++)
								{
									if(statusArray[j]=="0")
									{
										navigator1.singleSelect.list[j].gameObject.SetActive(true);
										navigator1.singleSelect.list[j].transform.FindChild("Button/Get").gameObject.SetActive(false);
										navigator1.singleSelect.list[j].transform.FindChild("Button/Geted").gameObject.SetActive(false);
									}else if(statusArray[j]=="1")
									{
										navigator1.singleSelect.list[j].transform.FindChild("Button/Geted").gameObject.SetActive(true);
									}else if(statusArray[j]=="2")
									{
										navigator1.singleSelect.list[j].gameObject.SetActive(true);
										navigator1.singleSelect.list[j].transform.FindChild("Button/Get").gameObject.SetActive(true);
										navigator1.singleSelect.list[j].transform.FindChild("Button/Geted").gameObject.SetActive(false);
										
										bFlag = true;
										
										if(default_cur>j)
											default_cur=j;
										
										
									}
								}
								
								if(!bFlag)
									default_cur=0;
							}

							// A cursor stored by an earlier hover of this activity wins over the
							// computed one; otherwise the computed one is stored.
							if(childView.ContainsKey("defCur"))
							{
								default_cur = Convert.ToInt32(childView["defCur"]);
							}else
								childView.Add("defCur",default_cur);
							Debug.Log("defCur:"+default_cur);
							navigator1.defaultCursor = default_cur;
							navigator1.switchSub(default_cur,false);

							Vector3 originpos = ui_origin_pos.localPosition;
							// Restores the reward row's scroll position saved by an earlier hover
							// or drag.
							if(childView.ContainsKey("view_pos"))
							{
								originpos = (Vector3) childView["view_pos"];
							}else
								childView["view_pos"] = originpos;

							ui_child_node.localPosition = originpos;

							navigator1.initDelegates(nums);
							
							// Scroll offset of the reward row, counted in buttons; all hover
							// closures below share this one variable and also persist it in
							// childView.
							int cur_d_index = 0;
							if(childView.ContainsKey("cur_d_index"))
							{
								cur_d_index = Convert.ToInt32(childView["cur_d_index"]);
							}else
								childView.Add("cur_d_index",cur_d_index);

							for(int j=0;j<nums;j++)
							{
								int cur_index = j;
								navigator1.setNavigatorHover(cur_index,delegate {
									AudioManager.getInstance().playSound("sound/光标移动界面");
									//滚动右边
									childView["defCur"] = cur_index;

									// Keeps cur_d_index+cur_index within 0..2; e.g. with dx 220,
									// moving the cursor to 4 from offset 0 sets the offset to -2
									// and shifts the row by -440.
									if(cur_d_index+cur_index>2)
									{
										cur_d_index = 2 - cur_index;
										childView["cur_d_index"] = cur_d_index;
										// Kills any running move so the new target wins.
										ui_child_node.DOKill();

										Vector3 dy = ui_origin_pos.localPosition+new Vector3(cur_d_index*dx ,0,0);
										childView["view_pos"] = dy;
										ui_child_node.DOLocalMove(dy,0.25f);

									}else if(cur_d_index+cur_index<0)
									{
										cur_d_index= 0 - cur_index;
										childView["cur_d_index"] = cur_d_index;
										ui_child_node.DOKill();

										Vector3 dy = ui_origin_pos.localPosition+new Vector3(cur_d_index*dx ,0,0);
										childView["view_pos"] = dy;
										ui_child_node.DOLocalMove(dy,0.25f);
									}
								});
								
								navigator1.setNavigatorActive(cur_index,delegate {
									AudioManager.getInstance().playSound("sound/确认1");

									// Claims only while Get is showing and Geted is not; Geted is
									// set at once, so a second press does nothing before the
									// server answers.
									if(navigator1.singleSelect.list[cur_index].transform.FindChild("Button/Get").gameObject.activeSelf
									   && !navigator1.singleSelect.list[cur_index].transform.FindChild("Button/Geted").gameObject.activeSelf)
									{
										navigator1.singleSelect.list[cur_index].transform.FindChild("Button/Geted").gameObject.SetActive(true);
										onClickItem(pos-1,cur_index);
									}
								});
								
								EventTriggerListener.Get(navigator1.singleSelect.list[cur_index].gameObject).onClick = delegate(GameObject o) {
									autoClosed();
									navigator1.ActiveDelegates[cur_index]();
								};
							}
							
							// Drag start positions live in this hover's closures and are reset at
							// each drag begin.
							Vector3 beginDragePos  =ui_child_node.position;
							Vector2 startDrawTouchPos = Vector2.zero;
							
							EventTriggerListener.Get(ui_childImage.gameObject).onBeginDragListener = delegate(PointerEventData eData) {
								bDrawing = true;
								autoClosed();
								beginDragePos = ui_child_node.position;
								startDrawTouchPos = eData.position;
							};
							
							EventTriggerListener.Get(ui_childImage.gameObject).onDragListener = delegate(PointerEventData eData) {
								Vector2 dy = eData.position - startDrawTouchPos;
								Vector3 vec = beginDragePos  + new Vector3(dy.x,0,0);
								// Clamps x between the origin and the origin minus dx*(nums-3)
								// times the root's x scale, since position is in world space; with
								// dx 220, nums 5 and scale 1, the row can move 440 left.
								if(vec.x>ui_origin_pos.position.x)
								{
									vec.x = ui_origin_pos.position.x;
								}else if(vec.x<ui_origin_pos.position.x - dx*(nums-3) 
								         *(ui_origin_pos.transform.root.localScale.x)){
									vec.x = ui_origin_pos.position.x - dx*(nums-3) 
								         *(ui_origin_pos.transform.root.localScale.x);
								}
								ui_child_node.position = vec;
							};
							
							EventTriggerListener.Get(ui_childImage.gameObject).onEndDragListener = delegate(PointerEventData eData) {
								// Saves the dragged position so the next hover restores it.
								childView["view_pos"] = ui_child_node.localPosition;
								bDrawing = false;
							};


							// A cursor past the third button runs its hover to scroll it into
							// view.
							if(default_cur>2)
							{
								navigator1.hoverDelegates[default_cur]();
							}
							
						}else
						{
							navigator1.gameObject.SetActive(false);
						}
					} else
					{
						navigator1.gameObject.SetActive(false);
						// The lottery entry always shows the same fixed image.
						FileUtil.getInstance().loadfile<Sprite>("activity/lotteryImage.png",delegate(Sprite sp) {
							ui_content_image.overrideSprite = sp;
							ui_content_image.SetNativeSize();
						});
					}
				});
				
				// Activating the lottery entry opens the lottery; any other entry dispatches by
				// its event name.
				navigator.setNavigatorActive(pos,delegate {
					AudioManager.getInstance().playSound("sound/确认1");

					if(pos!=0)
					{
						onClickItem(pos-1);
					}else
					{
						toLotteryView(null);
					}
				});
			}

			// Stays hidden until a hovered activity has a child view.
			navigator1.gameObject.SetActive(false);
	
			// Reward state is requested only after the rows exist; the answer arrives later and
			// redraws the current entry.
			getActivityExtInfo(onGetExtInfo);



			// Starts on the first activity when there is one; otherwise the cursor stays on the
			// lottery entry.
			if(list.Length>1)
			{
				navigator.defaultCursor = 1;
				navigator.switchSub(1,true);
			}
		}

		private void onGetExtInfo(string res)
		{
			try{
				// Expects code 0 and a data object keyed by type, each holding value (string or
				// int, kept as a string) and status.
				var data = JsonMapper.ToObject(res);
				int code = (int)data["code"];
				if(code == 0)
				{
					// A successful answer replaces all cached reward state, including defaults
					// created by earlier hovers.
					m_ext_info = new Hashtable();
					JsonData ext = data["data"];
					var keys = ext.Keys;
					foreach(var k in keys)
					{
						var v = ext[k];
						var va = string.Empty;

						if(v["value"].IsString)
							va = (string)v["value"];
						else if(v["value"].IsInt)
							va = ((int) v["value"]).ToString ();

						var sta = (string)v["status"];
						Hashtable newValue = new Hashtable();
						newValue.Add("value",va);
						newValue.Add("status",sta);
						m_ext_info.Add(k,newValue);
					}
					//数据晚于首个活动的绘制到达，重绘当前活动
					navigator.switchSub(navigator.getSelectIndex(),true);
				}
			}catch(Exception e)
			{
				Debug.Log(e.ToString());
				// On any parse failure the cache is dropped, and later hovers recreate the
				// defaults.
				m_ext_info = null;
			}
		}

		/// <summary>
		/// 初始化界面
		/// </summary>
		private void initView()
		{
			initNavigator();
		}
		
		/// <summary>
		/// 显示界面
		/// </summary>
		public static void show()
		{
			Debug.Log("... show ActivityView ...");
			
			DialogGlobal.showActivityView();
		}
		
		/// <summary>
		/// 隐藏界面
		/// </summary>
		public static void hide()
		{
			Debug.Log("... hide ActivityView ...");
			
			DialogGlobal.hideActivityView();
		}

		private void onClickItem(int index,int subIndex=-1)
		{

			Debug.Log("index:"+index);
			// index is the EventNames index, that is, the list position minus 1.
			var item = EventNames[index];
			var name = Convert.ToString(item["name"]);
			//执行事件
			Debug.Log("on Activity clicked:"+index+" name:"+name);

			Hashtable  exValue = null;
			if(item.ContainsKey("params"))
			{
				exValue = item["params"] as Hashtable;
			}

			if(name!=null)
			{
				// Names not matched here do nothing.
				if(name=="toLeisureSelectView")
				{
					toLeisureSelectView(exValue);
				}else if(name=="toQuickStart")
				{
					toQuickStart(exValue);
				}else if(name == "toCDKeyView")
				{
					toCDKeyView(exValue);
				}else if(name=="toLotteryView")
				{
					toLotteryView(exValue);
				}else if(name == "toChargeView")
				{
					toChargeView(exValue);
				}else if(name == "toHappySelectView")
				{
					toHappySelectView(exValue);
				}else if(name == "toSNGSelectView")
				{
					toSNGSelectView(exValue);
				}else if(name == "toRankView"){
					toRankView(exValue);
				}else if(name == "toDoExtraEvent")
				{
					Debug.Log("toDoExtraEvent subIndex:"+subIndex);
					Util.PrintJson(exValue);
					// Runs only with a params type and a sub index, which only the reward row's
					// activate delegate supplies.
					if(exValue!=null && exValue.ContainsKey("type") && subIndex>-1)
					{
						string type = Convert.ToString(exValue["type"]);
						toDoExtraEvent(type,subIndex);
					}
				}
			}
		}

		/// <summary>
		/// 转到抽奖界面
		/// </summary>
		private void toLotteryView(Hashtable data)
		{
			Debug.Log("--->toLotteryView");
			// Each navigation target hides this view before showing the next one, except quick
			// start.
			hide ();

			LotteryManager.getInstance().show();
		}

		/// <summary>
		/// 转到休闲房选择界面
		/// </summary>
		private void toLeisureSelectView(Hashtable data)
		{
			Debug.Log("--->toLeisureSelectView");
			hide();

			LeisureManager.getInstance().show(true);
		}

		private void toQuickStart(Hashtable data)
		{
			Debug.Log("--->toQuickStart");
			// Clears the queue table and sends SYSTEM command 6 without hiding this view.
			DataGlobal.queueTable.clear();
			
			Hashtable value = new Hashtable();
			value.Add("r",-1);
			value.Add("c",0);
			value.Add("q", 1);//快速开始为1
			com.garvenix.texas.net.SocketGlobal.sendData(CMDType.SYSTEM , 6, value);
		}

		
		/// <summary>
		/// 转到cdkey界面
		/// </summary>
		private void toCDKeyView(Hashtable data)
		{
			Debug.Log("--->toCDKeyView");

			hide ();
			BonusScene.onEnterIndex = 4;
			BonusScene.show();
		}

		private void toChargeView(Hashtable data)
		{
			Debug.Log("--->toChargeView");

			// An optional params index selects the mall's initial child view.
			if(data!=null && data.ContainsKey("index"))
			{
				int  index = Convert.ToInt32(data["index"]);
				MallScene.DefaultChildView = index;
			}
			hide ();

			MallScene.show();

		}

		private void toHappySelectView(Hashtable data)
		{
			Debug.Log("--->toHappySelectView");
			hide();
			
			HappySelectManager.getInstance().show();
		}
		
		private void toSNGSelectView(Hashtable data)
		{
			Debug.Log("--->toSNGSelectView");
			hide();
			
			SNGSelectManager.getInstance().show();
		}
		
		private void toRankView(Hashtable data)
		{
			hide();
			
			RankScene.show();
		}

		private void toDoExtraEvent(string type,int index)
		{
			Debug.Log("toDoExtraEvent:"+type+" index:"+index);
			// On success, only the cached status string for the returned type is replaced; the
			// reward row is not redrawn, so the change appears on the next hover.
			getActivityExtGift(type,index,delegate(string res) {
				try{
					var data = JsonMapper.ToObject(res);
					int code = (int)data["code"];
					if(code == 0)
					{
						string resType = (string)data["type"];
						string status = (string)data["status"];

						if(m_ext_info!=null)
						{
							var _item = m_ext_info[resType] as Hashtable;
							_item["status"] = status;
						}
					}
				}catch(Exception e)
				{
					Debug.Log(e.ToString());
				}
			});
		}

		private static void getActivityExtInfo(Action<string> cb)
		{
			// Both requests identify the player by coolNum and attach the current time from
			// Util.getUtcTime.
			string userid = DataGlobal.player.coolNum;
			long time = Util.getUtcTime();
			NetEvent.getActivityExtInfo(userid,time,cb);
		}

		private static void getActivityExtGift(string type,int order, Action <string> cb)
		{
			string userid = DataGlobal.player.coolNum;
			long time = Util.getUtcTime();
			NetEvent.getActivityExtGift(userid,time,type,order,cb);
		}
	}
}
