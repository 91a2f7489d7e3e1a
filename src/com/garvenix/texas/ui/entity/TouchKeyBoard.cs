using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace com.garvenix.texas.ui.entity{
/// <summary>
/// On-screen direction and action keypad whose key presses and releases are passed to the Android
/// side by key object name. Any touch or left click reveals the keypad and moves it to the end of
/// its parent's child list so it draws above its siblings, and dragging its view moves the whole
/// keypad. On other platforms key events are only logged.
/// </summary>
public class TouchKeyBoard : MonoBehaviour {



		public GameObject ui_key_cancel;
		public GameObject ui_key_menu;
		public GameObject ui_key_up;
		public GameObject ui_key_down;
		public GameObject ui_key_left;
		public GameObject ui_key_right;
		public GameObject ui_key_ok;

		public Transform ui_view;
		public CanvasGroup m_CanvasGroup;

		private Vector3 m_start_point;

		// Use this for initialization
		void  Start(){ 
				init ();
		}

		// Update is called once per frame
		void  Update(){	
				// Runs every frame, so each touch keeps the keypad visible and topmost; the
				// sibling index is changed only when it is not already last.
				if(Input.touchCount>0 || Input.GetMouseButtonDown(0)){
						if(!ui_view.gameObject.activeSelf){
								ui_view.gameObject.SetActive(true);
						}

						if(this.transform.parent.childCount-1>this.transform.GetSiblingIndex()){
								this.transform.SetSiblingIndex(this.transform.parent.childCount-1);
						}
				}
		}

		void init(){

				// The handlers pass the key object's own name, so renaming a key object changes
				// the name the Android side receives.
				EventTriggerListener.Get(ui_key_cancel).onDown = onDown;
				EventTriggerListener.Get(ui_key_menu).onDown = onDown;
				EventTriggerListener.Get(ui_key_up).onDown = onDown;
				EventTriggerListener.Get(ui_key_down).onDown = onDown;
				EventTriggerListener.Get(ui_key_left).onDown = onDown;
				EventTriggerListener.Get(ui_key_right).onDown = onDown;
				EventTriggerListener.Get(ui_key_ok).onDown = onDown;

				EventTriggerListener.Get(ui_key_cancel).onUp = onUp;
				EventTriggerListener.Get(ui_key_menu).onUp = onUp;
				EventTriggerListener.Get(ui_key_up).onUp = onUp;
				EventTriggerListener.Get(ui_key_down).onUp = onUp;
				EventTriggerListener.Get(ui_key_left).onUp = onUp;
				EventTriggerListener.Get(ui_key_right).onUp = onUp;
				EventTriggerListener.Get(ui_key_ok).onUp = onUp;

				// Drag events come from ui_view, but the whole keypad transform is moved.
				EventTriggerListener.Get (ui_view.gameObject).onBeginDragListener = OnBeginDrag;
				EventTriggerListener.Get (ui_view.gameObject).onDragListener = OnDrag;

		}

		void onDown(GameObject obj){
				onKeyDown(obj.name);
		}

		void onUp(GameObject obj){
				onKeyUp(obj.name);
		}

		/// <summary>
		/// Records where the keypad was when the drag began, so OnDrag can offset from a fixed
		/// point.
		/// </summary>
		void OnBeginDrag(PointerEventData eventData){
				m_start_point = this.transform.position;
		}

		/// <summary>
		/// Offset is measured from the original press point, not the last frame: a press at
		/// (100,100) now at (150,80) places the keypad 50 right and 20 down from its start.
		/// </summary>
		void OnDrag(PointerEventData eventData){
				Vector2 delta_position = eventData.position - eventData.pressPosition;
				this.transform.position = m_start_point + new Vector3(delta_position.x, delta_position.y, 0);
		}

		void onKeyDown(string name){
				Debug.Log("TouchKeyBoard onKeyDown :"+name);
				if(Application.platform!=RuntimePlatform.Android){
						return;
				}

				// Looks up the Java class named by PublishConfig.PACKAGE_NAME, reads its static
				// m_instance and calls onTouchBoardDown with the key name.
				AndroidJavaClass ajc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject instance_jo = ajc.GetStatic<AndroidJavaObject>("m_instance");
				instance_jo.Call("onTouchBoardDown", name);
		}

		void onKeyUp(string name){
				Debug.Log("TouchKeyBoard onKeyUp :"+name);
				if(Application.platform!=RuntimePlatform.Android){
						return;
				}

				// Mirrors onKeyDown, calling onTouchBoardUp on the same Java instance when the key
				// is released.
				AndroidJavaClass ajc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject instance_jo = ajc.GetStatic<AndroidJavaObject>("m_instance");
				instance_jo.Call("onTouchBoardUp", name);
		}
}
}
