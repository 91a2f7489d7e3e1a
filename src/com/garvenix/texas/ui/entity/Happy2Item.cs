/*
 * Card for the current round of an item. initView reads a round Hashtable, parses its status name
 * into ItemStatus, keeps counts, times and winner, then picks one of four layouts. OPENING shows
 * sold progress and the buy button and is the only layout that sets bCanBuy; DONE shows the masked
 * winner. RAISED and WAITING start a once-per-second CountDownTime that counts down locally from
 * the server's nowTime. A WAITING round may instead show the previous round's name, image, id and
 * winner taken from lastAct.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
namespace com.garvenix.texas.ui.entity
{
	public class Happy2Item:MonoBehaviour
	{
		/// <summary>
		/// initView maps the server's status string onto these member names with Enum.Parse.
		/// </summary>
		public enum ItemStatus{
			UNKNOW=0,
			WAITING=1,
			OPENING=2,
			RAISED=3,
			DONE=4
		}
		
		public Image ui_item_image;
		public Text ui_item_name;
		public Text ui_item_left_nums;
		public Text ui_item_id;
		public Text ui_item_total_nums;
		public Text ui_item_winner;
		public Text ui_time;
		public Text ui_time_last30;
		public GameObject[] ui_item_status_icon;
		public Image ui_item_bar;
		public GameObject ui_button;

		private ItemStatus m_status;

		private string m_id;
		private string m_name;
		private string m_image;
		private string m_lastImage;
		private int m_cur_nums;
		private int m_all_nums;
		private long m_start_time;
		private long m_end_time;
		private long m_cur_time;
		private long m_award_time;
		private string m_user_name;
		private string m_user_uuid;
		/// <summary>
		/// Stays -1 until a payload that contains "aid" arrives.
		/// </summary>
		private int m_aid=-1;
		private Hashtable m_ssc;
		/// <summary>
		/// Label shown above the countdown while more than 30 seconds remain; the RAISED and
		/// WAITING layouts set it.
		/// </summary>
		private string m_prefix;
		private bool m_canBuy;
		/// <summary>
		/// Returns false for a null table, a missing "status" key or a status other than the four
		/// handled. Fields whose keys are absent keep the values from earlier calls.
		/// </summary>
		public bool initView(Hashtable info){
			if(info!=null){
				if(!info.ContainsKey("status")){
					return false;
				}
				string status= Convert.ToString(info["status"]);
				// When the string names no member, the failure is logged and m_status keeps its
				// previous value.
				try{
					this.m_status=(ItemStatus)(Enum.Parse(typeof(ItemStatus),status));
				}catch(Exception ex){
					Debug.Log(ex.ToString());
				}
				
				if(info.ContainsKey("aid")){
					this.m_aid=Convert.ToInt32(info["aid"]);
				}
				if(info.ContainsKey("id")){
					this.m_id=Convert.ToString(info["id"]);
				}
				if(info.ContainsKey("itemName")){
					m_name=Convert.ToString(info["itemName"]);
				}
				if(info.ContainsKey("itemImg")){
					m_image=Convert.ToString(info["itemImg"]);
				}
				if(info.ContainsKey("current")){
					this.m_cur_nums=Convert.ToInt32(info["current"]);
				}
				if(info.ContainsKey("all")){
					this.m_all_nums=Convert.ToInt32(info["all"]);
				}
				if(info.ContainsKey("startTime")){
					this.m_start_time= Convert.ToInt64(info["startTime"]);
				}
				if(info.ContainsKey("endTime")){
					this.m_end_time=Convert.ToInt64(info["endTime"]);
				}
				if(info.ContainsKey("nowTime")){
					this.m_cur_time= Convert.ToInt64(info["nowTime"]);
				}
				if(info.ContainsKey("awardTime")){
					this.m_award_time= Convert.ToInt64(info["awardTime"]);
				}
				// Winner data is cleared on every call, so a payload without "winner" shows no
				// stale winner.
				m_user_uuid=null;
				m_user_name=null;
				if(info.ContainsKey("winner")){
					Hashtable winner =info["winner"] as Hashtable;
					if(winner!=null){
						if(winner.ContainsKey("uuid"))
						{
							m_user_uuid=Convert.ToString(winner["uuid"]);
						}
						if(winner.ContainsKey("nick"))
						{
							m_user_name=Convert.ToString(winner["nick"]);
						}
					}
				}
				m_ssc=null;
				if(info.ContainsKey("ssc")){
					m_ssc=info["ssc"] as Hashtable;
				}
				Hashtable lastAct=null;
				// For a WAITING round whose previous round is DONE, that round's image, name and
				// id replace the current ones on the card.
				if(m_status==ItemStatus.WAITING && info.ContainsKey("lastAct")){
					lastAct=info["lastAct"] as Hashtable;
					if(lastAct!=null && lastAct.ContainsKey("status")){
						string lastStatus=Convert.ToString(lastAct["status"]);
						if(lastStatus=="DONE"){
							if(lastAct.ContainsKey("img")){
					m_image= Convert.ToString(lastAct["img"]);
				}
				if(lastAct.ContainsKey("name")){
					m_name= Convert.ToString(lastAct["name"]);
				}
				if(lastAct.ContainsKey("id")){
					this.m_id= Convert.ToString(lastAct["id"]);
				}
						}
					}
				}
				
				// Stops any countdown from a previous payload before the layout may start a new
				// one.
				CancelInvoke("CountDownTime");
				updateImage();
				this.ui_item_name.text=string.IsNullOrEmpty(m_name)?"???":m_name;
				this.ui_item_id.text="期号:"+(string.IsNullOrEmpty(m_id)?"???":m_id);
				this.ui_item_total_nums.text="总需求:"+ this.m_all_nums+"份";
				// UNKNOW falls to default and returns false, after the name, id, total and image
				// have already been updated.
				switch(m_status){
				case ItemStatus.OPENING:
					onStatusOpening();
					break;
				case ItemStatus.RAISED:
					onStatusRaised();
					break;
				case ItemStatus.DONE:
					onStatusDone();
					break;
				case ItemStatus.WAITING:
					onStatusWaiting(lastAct);
					break;
				default:
					return false;
				}
				return true;
			}
			return false;
		}
		 
		public ItemStatus CurStatus{
			get{
				return this.m_status;
			}
		}
		public int Aid{
			get{
				return this.m_aid;
			}
		}
		public string ItemId{
			get{
				return this.m_id;
			}
		}
		public string ItemName{
			get{
				return this.m_name;
			}
		}
		public string Image{
			get{
				return this.m_image;
			}
		}
		public int CurNums{
			get{
				return this.m_cur_nums;
			}
		}
		public int CurAllNums{
			get{
				return this.m_all_nums;
			}
		}
		public long StartItme{
			get{
				return this.m_start_time;
			}
		}
		public long EndItme{
			get{
				return this.m_end_time;
			}
		}
		public long CurItme{
			get{
				return this.m_cur_time;
			}
		}
		public long AwardTime{
			get{
				return this.m_award_time;
			}
		}
		public string UserName{
			get{
				return this.m_user_name;
			}
		}
		public string UserUuid{
			get{
				return this.m_user_uuid;
			}
		}
		public Hashtable SSC{
			get{
				return this.m_ssc;
			}
		}

		private void onStatusDone(){
			// Index -1 matches no slot, so every status icon is hidden for DONE.
			setStatusIcon(-1);
			this.m_canBuy=false;
			this.ui_item_winner.gameObject.SetActive(true);
			this.ui_item_id.gameObject.SetActive(false);
			this.ui_item_total_nums.gameObject.SetActive(false);
			this.ui_item_left_nums.gameObject.SetActive(false);
			this.ui_item_bar.transform.parent.gameObject.SetActive(false);
			this.ui_button.SetActive(false);

			this.ui_time.gameObject.SetActive(true);
			this.ui_time_last30.text=string.Empty;

			string user=string.IsNullOrEmpty(this.m_user_name)?"???":this.m_user_name;
			if(!string.IsNullOrEmpty(this.m_user_name) && !string.IsNullOrEmpty(this.m_user_uuid)){
				// The ID is appended only when both nickname and uuid exist; the uuid is masked as
				// all but its last 4 characters, "**", then its last 2.
				user+=string. Format(" (ID:{0})",this.m_user_uuid.Substring(0,this.m_user_uuid.Length-4)+"**"+m_user_uuid.Substring(this.m_user_uuid.Length-2));
			}
			this.ui_item_winner.text=user;
		}

		private void onStatusOpening(){
			setStatusIcon(1);
			this.m_canBuy=true;
			this.ui_item_winner.gameObject.SetActive(false);
			this.ui_item_id.gameObject.SetActive(true);
			this.ui_item_total_nums.gameObject.SetActive(true);
			// The sold label is hidden while nothing has been sold.
			this.ui_item_left_nums.gameObject.SetActive(this.m_cur_nums==0?false:true);
			this.ui_item_bar.transform.parent.gameObject.SetActive(true);
			this.ui_button.SetActive(true);
			
			this.ui_time.gameObject.SetActive(false);
			this.ui_time_last30.text=string.Empty;
			// The bar fills by sold over total, e.g. 30 of 120 gives 0.25; with a total of 0 the
			// bar keeps its previous fill.
			if(this.m_all_nums!=0){
				
				this.ui_item_bar.fillAmount=(1.0f*this.m_cur_nums/this.m_all_nums);
			}
			this.ui_item_left_nums.text="已售出:"+this.m_cur_nums+"份";
		}

		private void onStatusRaised(){
			setStatusIcon(2);
			this.m_canBuy=false;
			this.ui_item_winner.gameObject.SetActive(false);
			this.ui_item_id.gameObject.SetActive(true);
			this.ui_item_total_nums.gameObject.SetActive(true);
			this.ui_item_left_nums.gameObject.SetActive(true);
			this.ui_item_bar.transform.parent.gameObject.SetActive(true);
			this.ui_button.SetActive(false);

			this.ui_time.gameObject.SetActive(true);
			this.ui_time_last30.text=string.Empty;

			this.ui_item_bar.fillAmount=1;
			m_prefix="即将开奖";
			// The first tick runs at once, then one runs every second.
			InvokeRepeating("CountDownTime",0,1);
		}

		private void onStatusWaiting(Hashtable lastAct=null){
			setStatusIcon(0);
			this.m_canBuy=false;

			bool bWaitingAwards=true;
			if(lastAct!=null){
				Util.PrintJson(lastAct);
				Hashtable winner=lastAct["winner"] as Hashtable;
				if(winner!=null){
					string nick=null;
					string uuid=null;
					string ticket=null;
					try{
						nick=Convert.ToString(winner["nick"]);
						uuid=Convert.ToString(winner["uuid"]);
						ticket=Convert.ToString(winner["ticket_number"]);
					}catch(Exception ex){Debug.Log(ex.Message);}
					
					// The previous winner is shown only when nickname, uuid and ticket are all
					// present; otherwise the plain waiting layout below is used.
					if(!string.IsNullOrEmpty(nick) && !string.IsNullOrEmpty(uuid) && !string.IsNullOrEmpty(ticket)){
						bWaitingAwards=false;

						this.ui_item_winner.gameObject.SetActive(true);
						this.ui_item_id.gameObject.SetActive(false);
						this.ui_item_total_nums.gameObject.SetActive(false);
						this.ui_item_left_nums.gameObject.SetActive(true);
						this.ui_item_bar.transform.parent.gameObject.SetActive(false);
						this.ui_button.SetActive(false);

						this.ui_time.gameObject.SetActive(true);
						this.ui_time_last30.text=string.Empty;
						
						string user=nick;
						// Same masking as in onStatusDone, e.g. "12345678" becomes "1234**78".
						user+=string. Format(" (ID:{0})",uuid.Substring(0,uuid.Length-4)+"**"+uuid.Substring(uuid.Length-2));
						this.ui_item_winner.text=user;

					}
				}
			}
			if(bWaitingAwards){
				this.ui_item_winner.gameObject.SetActive(false);
				this.ui_item_id.gameObject.SetActive(true);
				this.ui_item_total_nums.gameObject.SetActive(true);
				this.ui_item_left_nums.gameObject.SetActive(true);
				this.ui_item_bar.transform.parent.gameObject.SetActive(false);
				this.ui_button.SetActive(false);

				this.ui_time.gameObject.SetActive(true);
				this.ui_time_last30.text=string.Empty;
			}
			m_prefix="即将发布";
			InvokeRepeating("CountDownTime",0,1);
		}
		private void updateImage(){
			// Reloads when the image path changed or no override sprite is shown; a null sprite
			// from the loader changes nothing.
			if(this.m_lastImage!=this.m_image || null==this.ui_item_image.overrideSprite){
				m_lastImage=m_image;
				FileUtil.getInstance().loadfile<Sprite>(m_lastImage,delegate (Sprite sp)
				{
					if(null!=sp){
						if(null==ui_item_image.sprite){
							ui_item_image.sprite=sp;
						}
						ui_item_image.overrideSprite=sp;
					}
				});
			}
		}

		private void setStatusIcon(int index){
			if(ui_item_status_icon==null)
				return;
			// Acts only when exactly three icon slots exist; other lengths leave the icons as they
			// are.
			if(ui_item_status_icon.Length==3){
				for(int i=0;i<ui_item_status_icon.Length;i++){
					if(ui_item_status_icon[i]!=null){
						ui_item_status_icon[i].SetActive(i==index);
					}
				}
			}
		}

		/// <summary>
		/// Counts toward startTime when WAITING and toward endTime plus awardTime when RAISED; the
		/// stored times are handled as milliseconds.
		/// </summary>
		private void CountDownTime(){
			long deltalTime=0;
			if(this.m_status==ItemStatus.WAITING){
				deltalTime=m_start_time-m_cur_time;
			}else if(this.m_status==ItemStatus.RAISED){
				deltalTime=m_end_time+m_award_time-m_cur_time;
			}else{
				return;
			}
			// Integer division truncates toward zero, so -999 ms becomes 0 and still shows "0";
			// the countdown stops only from -1000 ms.
			deltalTime=deltalTime/1000;
			if(deltalTime<=-1){
				CancelInvoke("CountDownTime");
				this.ui_item_left_nums.text=string.Empty;
				this.ui_time.text=string.Empty;
				this.ui_time_last30.text=string.Empty;
			}else if(deltalTime<=30){
				this.ui_item_left_nums.text=string.Empty;
				this.ui_time.text=string.Empty;
				this.ui_time_last30.text=string.Empty+(deltalTime);
			}else{
				this.ui_item_left_nums.text=this.m_prefix;
				// Splits seconds into hours, minutes and seconds, e.g. 3725 gives 1, 2 and 5 and
				// shows "01:02:05".
				long hour=deltalTime/3600;
				long deltalHour=deltalTime%3600;
				long minu= deltalHour/60;
				long sec=deltalHour%60;
				this.ui_time.text=string.Format("{0:00}:{1:00}:{2:00}",hour,minu,sec);
				this.ui_time_last30.text=string.Empty;
			}
			// Advances the local clock by one tick's worth of milliseconds, since no new nowTime
			// arrives between payloads.
			m_cur_time+=1000;
		}

		/// <summary>
		/// Adds to the sold count and redraws the OPENING layout, which also sets bCanBuy to true,
		/// whatever the current status is.
		/// </summary>
		public void resetLeftNums(int nums){
			m_cur_nums+=nums;
			onStatusOpening();
		}

		public bool bCanBuy{
			get{
				return m_canBuy;
			}
		}
	}
}
