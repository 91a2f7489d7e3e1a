/*
 * One row of the round history list. initView parses a round's Hashtable into private fields and
 * fills the name, round number and masked winner ID. It also decides whether the viewing player
 * won and shows the status icon and a winner marker. The read-only properties expose the parsed
 * values so Happy2HistoryInfo.initView(Happy2HistoryItem) can build its detail view from this row
 * without parsing again.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
namespace com.garvenix.texas.ui.entity
{
	public class Happy2HistoryItem:MonoBehaviour
	{
		public Text ui_item_name;
		public Text ui_item_id;
		public Text ui_winner;
		public GameObject ui_on_winner;
		public GameObject[] ui_status;
		public Image ui_image;
		
		private string m_status;
		private string m_name;
		private string m_id;
		private string m_image;
		private string m_last_image;
		private string m_user_nick;
		private string m_user_uuid;
		private string m_win_ticket;
		private string m_award_type;
		private int m_aid;
		private int m_wStatus;
		ArrayList m_tickets;
		
		private bool m_isMeWinned;
		
		public void initView(Hashtable info,string uuid=null){
			// Winner, tickets and award fields are cleared first so data from a row shown earlier
			// cannot carry over when the new payload lacks those keys.
			m_tickets=null;
			m_user_nick=null;
			m_user_uuid=null;
			m_win_ticket=null;
			m_award_type=null;
			m_wStatus=0;
			// Any conversion or UI failure is only logged; fields assigned before the failure keep
			// their new values and the rest keep the reset or older ones.
			try{
				this.m_status=Convert.ToString(info["status"]);
				this.m_name=Convert.ToString(info["name"]);
				this.m_aid=Convert.ToInt32(info["aid"]);
				this.m_id=Convert.ToString(info["id"]);
				this.m_image=Convert.ToString(info["img"]);
				if(info.ContainsKey("winner")){
					Hashtable winner=info["winner"] as Hashtable;
					if(winner!=null){
						this.m_user_nick= Convert.ToString(winner["nick"]);
						this.m_user_uuid= Convert.ToString(winner["uuid"]);
						this.m_win_ticket= Convert.ToString(winner["ticket_number"]);
						this.m_wStatus=Convert.ToInt32(winner["status"]);
					}
				}
				if(info.ContainsKey("ticket_number")){
					this.m_tickets=info["ticket_number"] as ArrayList;
				}
				if(info.ContainsKey("awards")){
					Hashtable awards=info["awards"] as Hashtable;
					if(awards!=null)
						m_award_type= awards["action"] as string;
				}
				
				updateImage();

				this.ui_item_name.text=this.m_name;
				
				this.ui_item_id.text="期号:"+this.m_id;
				
				this.m_isMeWinned=false;
				if(this.m_status=="DONE"){
					if(!string.IsNullOrEmpty(this.m_user_uuid)){
						// Only the masked uuid is shown here, e.g. "12345678" becomes "1234**78";
						// the nickname is kept for the detail view.
						this.ui_winner.text="获奖者:"+this.m_user_uuid.Substring(0,this.m_user_uuid.Length-4)+"**"+m_user_uuid.Substring(this.m_user_uuid.Length-2);
						// The viewer is the winner only when a non-empty uuid was passed and it
						// equals the winner's uuid.
						if(!string.IsNullOrEmpty(uuid) && this.m_user_uuid==uuid)
							this.m_isMeWinned=true;
					}else{
						this.ui_winner.text=string.Empty;
					}
				}else{
					this.ui_winner.text=string.Empty;
				}
				// The winner marker shows for the viewer's own win unless the winner status is 3.
				this.ui_on_winner.SetActive(this.m_isMeWinned&&this.m_wStatus!=3);
				showStatusIcon(m_status);
			}catch(Exception ex){
				Debug.Log(ex);
			}
		}
		
		private void updateImage(){
			// Reloads when the image path changed or nothing is displayed yet; the callback fills
			// the base sprite only if it is empty, always sets the override, and ignores a null
			// result.
			if(this.m_image!=this.m_last_image || this.ui_image.overrideSprite==null){
				m_last_image=this.m_image;
				FileUtil.getInstance().loadfile<Sprite>(m_image,delegate (Sprite sp)
				{
					if(null!=sp){
						if(null==ui_image.sprite){
							ui_image.sprite=sp;
						}
						ui_image.overrideSprite=sp;
					}
				});
			}
		}
		
		/// <summary>
		/// Icon index 0 is DONE, 1 is OPENING and 2 is RAISED; other statuses hide all icons, and
		/// null slots are skipped.
		/// </summary>
		private void showStatusIcon(string status){
			for(int i=0;i<this.ui_status.Length;i++){
				GameObject obj=this.ui_status[i];
				if(obj){
					if(i==0 && status=="DONE"){
						obj.SetActive(true);
					}else if(i==1 && status=="OPENING"){
						obj.SetActive(true);
					}else if(i==2 && status=="RAISED"){
						obj.SetActive(true); 
					}else{
						obj.SetActive(false);
					}
				}
			}
		}
		
		public bool bMeWinned{
			get{
				return this.m_isMeWinned;
			}
		}
		public int WinnerStatus{
			get{
				return this.m_wStatus;
			}
		}
		public string Status{
			get{
				return this.m_status;
			}
		}
		public string ItemName{
			get{
				return this.m_name;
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
		public string ItemImage{
			get{
				return this.m_image;
			}
		}
		public string WinnerNick{
			get{
				return this.m_user_nick;
			}
		}
		public string WinnerUuid{
			get{
				return this.m_user_uuid;
			}
		}
		public string WinnerTicket{
			get{
				return this.m_win_ticket;
			}
		}
		/// <summary>
		/// Returns the stored ArrayList itself, so changes made by a caller, such as reordering,
		/// are seen here too.
		/// </summary>
		public ArrayList Tickets{
			get{
				return this.m_tickets;
			}
		}
		
		public string AwardType{
			get{
				return this.m_award_type;
			}
		}
	}
}
