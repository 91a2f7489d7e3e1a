/*
 * Shows one timed room's state from a Hashtable of room data and counts its remaining time down
 * once per second. Awake applies cached data from DataGlobal.happyDataList at roomIndex, Start
 * registers onGetRoomInfo with HappySelectManager for later updates, and OnDestroy clears that
 * slot. Each update restarts the countdown; when it reaches zero, the panel switches to its
 * not-running view and asks the manager for fresh data one second later. A static counter shared
 * by all instances lets only the last instance to expire within that second send the request.
 */
namespace com.garvenix.texas.ui.entity
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;

	public class HappyRoomInfo : MonoBehaviour
	{

		/// <summary>
		/// Both constants are in milliseconds, the same unit as m_leftTime.
		/// </summary>
		private const long LOCKTIME = 60000 ;// 锁定时间1分钟
		
		private const long MUTLIRATIOTIME = (long)3600 * 1000 ;// 加倍时间1小时
		
		public int roomIndex = 0 ;
		public Text ui_txt_gaming ;
		public Text ui_txt_gamestart ;
		public Text ui_txt_jp ;
		public Text ui_txt_cost ;
		public GameObject ui_on_disable;

		/// <summary>
		/// Remaining running time in milliseconds; zero or less means the room is not running.
		/// </summary>
		private long m_leftTime = 0 ;
		private long m_cost ;
		private long m_chips ;
		private long m_jackPoint = 0;
		private string m_nextTime = string.Empty;

		private int curUpdateIndex = 0;
		private static int _UpdateIndex = 0;

		void Awake ()
		{
			// 默认配置,防止还没获取到房间信息
			if(DataGlobal.happyDataList != null && DataGlobal.happyDataList.Count > roomIndex){
				Hashtable data = DataGlobal.happyDataList[roomIndex] as Hashtable;
				onGetRoomInfo(data);
			}
		}

		void Start ()
		{
			HappySelectManager.getInstance().onGetRoomInfoListener[roomIndex] = onGetRoomInfo;
		}

		void OnDestroy(){
			HappySelectManager.getInstance().onGetRoomInfoListener[roomIndex] = null;
		}

		public override string ToString ()
		{
			string str = string.Empty ;
			str += "leftTime=" + m_leftTime;
			str += " cost=" + m_cost;
			str += " chips=" + m_chips ;
			str += " nextTime=" + m_nextTime ;
			str += " isGameStarted=" + isGameStarted() ;
			str += " isGameEnded=" + isGameEnded() ;
			str += " canMutliRatio=" + canMutliRatio() ;
			return str ;
		}
		private void onGetRoomInfo(Hashtable data){

			// Null data changes nothing. Otherwise the pending tick is cancelled so that the
			// Invoke at the end never leaves two countdown chains running.
			if (data == null) {
				return ;
			}

			// 停止计时器
			CancelInvoke("countTime");

			if (data.ContainsKey ("cost")) {
				m_cost = System.Convert.ToInt64 (data ["cost"]);
			}
			
			if (data.ContainsKey ("next")) {
				m_nextTime = System.Convert.ToString (data ["next"]);
			}
			
			// Remaining time is last in seconds times 1000 minus time; for example, last 3600 and
			// time 600000 give 3600000 - 600000 = 3000000 ms. A time of zero or less means not
			// running, and if either key is missing, the earlier value is kept.
			if (data.ContainsKey ("time") && data.ContainsKey ("last")) {
				long leftTime = System.Convert.ToInt64 (data ["time"]);
				long duration = System.Convert.ToInt64 (data ["last"]) * 1000;
				if (leftTime > 0) {
					m_leftTime = duration - leftTime;
				} else {
					m_leftTime = 0;
				}
			}
			
			if (data.ContainsKey ("chips")) {
				m_chips = System.Convert.ToInt64 (data ["chips"]);
			}

	        if (data.ContainsKey("jackPoint"))
	        {
	            m_jackPoint = System.Convert.ToInt64(data["jackPoint"]);
	        }

	        // The labels are redrawn from the fields, so keys absent from this data keep showing
	        // their earlier values.
	        ui_txt_jp.text = Util.formatChips10w(m_jackPoint);
			ui_on_disable.SetActive (m_leftTime <= 0); ;
			ui_txt_gaming.gameObject.SetActive (m_leftTime > 0) ;;
			ui_txt_gamestart.gameObject.SetActive (m_leftTime <= 0) ;
			ui_txt_cost.text = Util.formatChips (m_cost);
			ui_txt_gamestart.text = "开启时间:" + m_nextTime;
			// 剩余时间 < 10分钟显示为即将结束，否则显示为进行中
			if (m_leftTime < 600000) {
				ui_txt_gaming.text = "即将结束：" + Util.formatTime (m_leftTime);
			} else {
				ui_txt_gaming.text = "进行中：" + Util.formatTime (m_leftTime);
			}
				
			
			if (m_leftTime > 0) {
				// 开启计时
				Invoke("countTime",1.0f);
			}
		}

		/**
		 * 是否已开始
		 */
		public bool isGameStarted(){
			// A room with 1 to 60000 ms left counts as neither started nor ended.
			return m_leftTime > LOCKTIME;// 是否为开始状态,开始状态的剩余时间应大于1分钟
		}
		/**
		 * 是否已结束
		 */
		public bool isGameEnded(){
			return m_leftTime <= 0;// 是否为结束状态,结束状态的剩余时间应等于0
		}

		/// <summary>
		/// Also true once the room has ended, since zero and negative times are below one hour.
		/// </summary>
		public bool canMutliRatio(){
			return m_leftTime < MUTLIRATIOTIME;// 是否可以加倍
		}

		public long getTimeLeft{
			get{
				return m_leftTime ;
			}
		}
		
		public long Cost{
			get{return m_cost ;}
		}
		
		public long Chips{
			get{return m_chips ;}
		}

		// 更新时间
		private void countTime ()
		{
			// Each tick removes 1000 ms; for example, 1500 becomes 500 and then -500, which ends
			// the countdown.
			m_leftTime -= 1000 ;
			
			if (m_leftTime < 600000) {
				ui_txt_gaming.text = "即将结束：" + Util.formatTime (m_leftTime);
			} else {
				ui_txt_gaming.text = "进行中：" + Util.formatTime (m_leftTime);
			}
			
			if (m_leftTime <= 0) {
				ui_on_disable.SetActive (m_leftTime <= 0) ;;
				ui_txt_gaming.gameObject.SetActive (m_leftTime > 0) ;;
				ui_txt_gamestart.gameObject.SetActive (m_leftTime <= 0) ;
				// Bumping the shared counter invalidates any request still pending from an
				// instance that expired earlier.
				_UpdateIndex++;
				curUpdateIndex = _UpdateIndex;
				Invoke("UpdateRoomInfoWait1s",1.0f);
			}else{
				// 继续计时
				Invoke("countTime",1.0f);
			}
		}

		private void UpdateRoomInfoWait1s(){
			// Requests only if no instance has expired since this one did.
			if(_UpdateIndex == curUpdateIndex){
				HappySelectManager.getInstance().updateHappyRoomInfo();
			}
		}

	}
}
