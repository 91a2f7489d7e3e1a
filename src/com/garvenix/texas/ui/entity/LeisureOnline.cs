/*
 * Runs one progress panel driven by socket messages. Awake stores the instance in a static field
 * and hides the object, so the static show, hide and onSocketEvent methods act on the most
 * recently awakened instance. Show marks the panel as shown and sends a GAME request with code 37.
 * Progress data shows the panel, fades it in and fades it out again after ten seconds. An award
 * message flies ten copies of a template along a curve, then after 3.5 seconds returns to the
 * normal view, or hides the panel if the last progress message was marked finish.
 */
namespace com.garvenix.texas.ui.entity
{
	using com.garvenix.texas.net;
	using com.garvenix.texas.ui.scene;
	using DG.Tweening;
	using UnityEngine;
	using System.Collections;
	using UnityEngine.UI;

	public class LeisureOnline : MonoBehaviour
	{
		public Text ui_desc;
		public Text ui_info;
		public Text ui_award_info;
		public Slider ui_Slider;
		public GameObject ui_normal;
		public GameObject ui_full;
		
		/// <summary>
		/// Set in Awake; every static method works through it and does nothing while it is null.
		/// </summary>
		private static LeisureOnline m_LeisureOnline;
		public CanvasGroup m_CanvasGroup;
		
		public Transform bezierPoint1;
		public Transform bezierPoint2;
		public Transform bezierPoint3;
		
		public GameObject ui_base_boins;
		
		/// <summary>
		/// Built in Start from the three marker positions with a count of 30, and used as the
		/// flight path for award copies.
		/// </summary>
		private Vector3[] bezierPoint;
		/// <summary>
		/// Set once by show and never cleared here, so later show calls do nothing, and
		/// onSocketEvent ignores data until the first show.
		/// </summary>
		private bool bShowed= false;
		
		private int val = 0;
		private int max = 0;
		private string msg;
		private bool bAllCompleted=false;

	
		void Awake ()
		{
			m_LeisureOnline = this;
			ui_normal.SetActive(true);
			ui_full.SetActive(false);
			ui_Slider.value = 0;
            
			this.gameObject.SetActive(false);
		}
		
		void Start ()
		{
			bezierPoint = Util.getBezierPoints(bezierPoint1.position,bezierPoint2.position,bezierPoint3.position,30);

		}
		
		void Update ()
		{
			
		}
		
		private void setView (string desc, string con)
		{
			ui_desc.text = desc;
			ui_info.text = con;
		}
		
		private void setView (string msg, int val, int max)
		{
			// msg is a format string with max as {0}; for example, val 3 and max 5 give the
			// counter text 3/5.
			var desc = string.Format (msg, max);
			var con = val + "/" + max;
			// Activating here means progress data can bring the panel back even after hide, since
			// bShowed stays true.
			if(!this.gameObject.activeSelf){
				this.gameObject.SetActive(true);
			}
				
			setView (desc, con);
			showCanvasGroup ();
		}
		
		private void hideCanvasGroup ()
		{
			// Fades only in the normal view; while the award view is up, the canvas group is left
			// as it is.
			if (ui_normal.activeSelf && m_CanvasGroup != null) {
				
				
				m_CanvasGroup.DOKill ();
				m_CanvasGroup.DOFade (0, 0.35f);

			}
		}

        private void showCanvasGroup()
        {
            if (ui_normal.activeSelf && m_CanvasGroup != null)
            {
                m_CanvasGroup.DOKill();
                m_CanvasGroup.DOFade(1, 0.35f);
				// Restarting the timer keeps the panel visible for another ten seconds after each
				// update.
				CancelInvoke("hideCanvasGroup");
				Invoke("hideCanvasGroup",10);
            }
        }
		
		public static void show ()
		{
			if (m_LeisureOnline != null && !m_LeisureOnline.bShowed) {
				m_LeisureOnline.gameObject.SetActive (true);
				m_LeisureOnline.bShowed = true;
				init ();
			}
		}
		
		public static void hide ()
		{
			if (m_LeisureOnline != null) {
				m_LeisureOnline.gameObject.SetActive (false);
			}
		}
		
		public static void test(){
			Hashtable sendData = new Hashtable();
			if (SocketGlobal.sendData (CMDType.GAME, 37, sendData)) {
				
			}
		}
		
		private static void init ()
		{
			
			Hashtable sendData = new Hashtable();
			if (SocketGlobal.sendData (CMDType.GAME, 37, sendData)) {
				
			}
		}
		
		private void showAward (string itemid, long nums)
		{
			ui_full.SetActive (true);
			ui_normal.SetActive (false);
			ui_award_info.text = "恭喜获得奖励\n" + FileUtil.getInstance().getItemIdName (itemid) + nums ;
			
			for (int i = 0; i < 10; i++) {
               
                GameObject temp = GameObject.Instantiate(ui_base_boins) as GameObject;
                temp.SetActive(true);
                temp.transform.parent = ui_base_boins.transform.parent;
                temp.transform.localScale = ui_base_boins.transform.localScale;
                temp.transform.localPosition = ui_base_boins.transform.localPosition;
                // Copies start 0.08 s apart after a 0.05 s delay, so the last of ten starts at
                // 0.77 s; each copy destroys itself when its path ends.
                temp.transform.DOPath(bezierPoint, 0.65f, PathType.CatmullRom, PathMode.Sidescroller2D, 10).SetDelay(0.05f + i * 0.08f).OnComplete(delegate(){
					Destroy(temp);
				});
			}
			// The last copy finishes at about 1.42 s (0.77 + 0.65), well before the view switches
			// back.
			Invoke ("showNormalView", 3.5f);
			AudioManager.getInstance().playSound("sound/金币掉落");
		}
		
		private void showNormalView ()
		{
			ui_full.SetActive (false);
			ui_normal.SetActive (true);
			
			// bAllCompleted comes from the last progress message; when that message said finish,
			// the whole object is hidden instead of fading back in.
			if (bAllCompleted) {
				this.gameObject.SetActive (false);
			} else {
				showCanvasGroup();
			}
		}
		
		public static void onSocketEvent (CMDType type, string code, string msg, Hashtable data)
		{
            Util.PrintJson(data);
			if (m_LeisureOnline != null && m_LeisureOnline.bShowed) {
				
				// A message with an award key is handled only as an award. Otherwise, each missing
				// key keeps its last received value, except type, whose absence resets
				// bAllCompleted to false.
				if (!data.ContainsKey ("award")) {
					if (data.ContainsKey ("msg")) {
						m_LeisureOnline.msg = System.Convert.ToString (data ["msg"]);
					}
					
					if (data.ContainsKey ("val")) {
						m_LeisureOnline.val = System.Convert.ToInt32 (data ["val"]);
					}
					
					if (data.ContainsKey ("max")) {
						m_LeisureOnline.max = System.Convert.ToInt32 (data ["max"]);
					}
					
					if (data.ContainsKey ("type")) {
						var dtype = System.Convert.ToString (data ["type"]);
						m_LeisureOnline.bAllCompleted = dtype == "finish";
					}else{
						m_LeisureOnline.bAllCompleted = false;
					}

					m_LeisureOnline.setView (m_LeisureOnline.msg, m_LeisureOnline.val, m_LeisureOnline.max);
				} else {
					var award = System.Convert.ToString (data ["award"]);
                    
					// The award is read as itemid|count; for example, "a|50" gives item a and 50.
					// Empty parts are dropped, so "a||50" still splits in two, and any other
					// number of parts is ignored.
					var awards = award.Split (new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
					if (awards.Length == 2) {
						var aItemid = awards [0];
						var aNums = System.Convert.ToInt64(awards [1]);
						m_LeisureOnline.showAward (aItemid, aNums);
					}
				}
			}
		}
	}
}
