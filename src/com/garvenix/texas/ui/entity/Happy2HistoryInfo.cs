/*
 * Shows the detail of one past round, identified by its aid and item id: item name, round number,
 * the viewer's ticket numbers paged 35 at a time, the winning number, a masked winner ID, a status
 * marker and a claim button. It is filled either from a Happy2HistoryItem row that has already
 * parsed the round, or straight from the round's Hashtable plus the viewer's uuid. Both initView
 * overloads set the shared winner flag, winning ticket, award type and ticket list, then reset
 * paging and call initTickets. initTickets renders one page and toggles the arrows. The arrows
 * lead to showPrevPage and showNextPage, and the button leads to onKeyEnter, which claims the
 * prize according to the award type.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
	public class Happy2HistoryInfo:MonoBehaviour
	{
		/// <summary>
		/// Tickets per page are m_col*m_row = 35; the page-count formula in both initView overloads
		/// and the slice in initTickets use this product.
		/// </summary>
		private const int m_col=7;
		private const int m_row=5;
		
		[HideInInspector]
		public Text ui_item_name;
		[HideInInspector]
		public Text ui_item_id;
		[HideInInspector]
		public Text ui_winner;
		[HideInInspector]
		public Text ui_win_id;
		[HideInInspector]
		public Text ui_ticket_nums;
		[HideInInspector]
		public Text ui_page;
		[HideInInspector]
		public GameObject[] ui_status;
		[HideInInspector]
		public GameObject ui_button;
		[HideInInspector]
		public Image ui_image;
		[HideInInspector]
		public Transform ui_touch_left;
		[HideInInspector]
		public Transform ui_touch_right;
		
		/// <summary>
		/// Set only when the round is DONE, the viewer is the winner and the winner status is 2;
		/// onKeyEnter ignores clicks unless it is true.
		/// </summary>
		private bool bIsWinner = false;
		/// <summary>
		/// Winning ticket as text; initTickets compares each ticket's text with it to decide which
		/// number to color.
		/// </summary>
		private string m_win_ticket;
		
		/// <summary>
		/// Image path last applied, so the sprite is only replaced when a round with a different
		/// image is shown.
		/// </summary>
		private string m_old_image;
		private string m_award_type;
		private string m_id;
		private int m_aid;
		
		public Happy2PhoneEditView m_Happy2PhoneEditView;
		void Awake(){
			// The two arrow areas page through tickets and the button claims the prize; these
			// handlers are the only callers of the paging and claim methods shown here.
			EventTriggerListener.Get(this.ui_touch_left.gameObject).onClick = delegate(GameObject obj)
			{
				this.showPrevPage();
			};
			EventTriggerListener.Get(this.ui_touch_right.gameObject).onClick = delegate(GameObject obj)
			{
				this.showNextPage();
			};
			EventTriggerListener.Get(this.ui_button).onClick=delegate (GameObject obj)
			{
				this.onKeyEnter();
			};
		}
		
		/// <summary>
		/// Builds the view from an already parsed list row. Unlike the Hashtable overload, it
		/// always resets paging and redraws the tickets, whatever status was shown last.
		/// </summary>
		public void initView(Happy2HistoryItem item){
			this.ui_item_name.text=item.ItemName;
			this.ui_item_id.text="期号:"+item.ItemId;
			// Keeps the row's own ArrayList reference, so the reordering below also changes the
			// order later returned by item.Tickets.
			this.m_tickets=item.Tickets;
			m_award_type=item.AwardType;
			m_aid=item.Aid;
			m_id=item.ItemId;
			bIsWinner=false;
			this.m_win_ticket=null;
			if(item.Status=="DONE"){//已开奖
				if(!string.IsNullOrEmpty(item.WinnerTicket)){
					this.ui_win_id.text="中奖号码:"+item.WinnerTicket;
					m_win_ticket=item.WinnerTicket;
				}else{
					this.ui_win_id.text=string.Empty;
				}
				if(!string.IsNullOrEmpty(item.WinnerNick) && !string.IsNullOrEmpty(item.WinnerUuid)){
					// Masks the middle of the uuid: all but the last 4 characters, then "**", then
					// the last 2, so "12345678" becomes "1234**78".
					this.ui_winner.text="获奖者:"+item.WinnerNick+"(ID:"+item.WinnerUuid.Substring(0,item.WinnerUuid.Length-4)+"**"+item.WinnerUuid.Substring(item.WinnerUuid.Length-2)+")";
				}else{
					this.ui_winner.text=string.Empty;
				}
				// The claim button appears only for the viewer's own win with winner status 2.
				if(item.bMeWinned && item.WinnerStatus==2){
					this.ui_button.SetActive(true);
					bIsWinner=true;
				}else{
					this.ui_button.SetActive(false);
				}
				//中奖码排到最前面
				int m_win_tk=Convert.ToInt32(item.WinnerTicket);
				// Moves the winning number to the front so it shows on page 1, e.g. tickets [12,
				// 7, 30] with winner 30 become [30, 12, 7].
				for(int i=0;i<m_tickets.Count;i++){
					if(Convert.ToInt32(m_tickets[i])==m_win_tk && i!=0){
						m_tickets.RemoveAt(i);
						m_tickets.Insert(0,m_win_tk);
					}
				}
			}else{
				this.ui_win_id.text=string.Empty;
				this.ui_winner.text=string.Empty;
				this.ui_button.SetActive(false);
			}
			showStatus(item.Status);
			cur_page=1;
			cur_total_page=1;
			if(m_tickets!=null && m_tickets.Count>0){
				// Integer page count, e.g. 35 tickets give 34/35+1 = 1 page and 36 tickets give
				// 35/35+1 = 2 pages.
				cur_total_page=(m_tickets.Count-1)/(m_row*m_col)+1;
			}
			// Draws the first page; initTickets takes a 0-based page index while cur_page counts
			// from 1.
			initTickets();//params can be 0 1 2 3 4 ...
			if(m_old_image!=item.ItemImage){
				m_old_image=item.ItemImage;
				// The base sprite is only filled when empty; the override sprite copied from the
				// row is what is displayed.
				if(ui_image.sprite==null){
					ui_image.sprite=item.ui_image.sprite;
				}
				ui_image.overrideSprite=item.ui_image.overrideSprite;
			}
		}
		
		/// <summary>
		/// Parses the round directly; a null table returns without touching any text or state.
		/// </summary>
		public void initView(Hashtable info,string uuid){
			if(info==null)
				return;
			string status= Convert.ToString(info["status"]);
			this.ui_item_name.text=Convert.ToString(info["name"]);
			
			this.m_aid=Convert.ToInt32(info["aid"]);
			this.m_id=Convert.ToString(info["id"]);
			
			this.ui_item_id.text="期号:"+this.m_id;
			string itemImage= Convert.ToString(info["img"]);
			bIsWinner=false;
			this.m_win_ticket=null;
			// Without this key, m_tickets keeps the list from the previously shown round.
			if(info.ContainsKey("ticket_number")){
				this.m_tickets=info["ticket_number"] as ArrayList;
			}
			if(info.ContainsKey("awards")){
				Hashtable awards=info["awards"] as Hashtable;
				if(awards!=null)
					m_award_type= awards["action"] as string;
			}
			if(status=="DONE"){
				//winner
				if(info.ContainsKey("winner")){
					Hashtable winner=info["winner"] as Hashtable;
					if(winner!=null){
						string nick=Convert.ToString(winner["nick"]);
						string winner_uuid=Convert.ToString(winner["uuid"]);
						this.m_win_ticket=Convert.ToString(winner["ticket_number"]);
						
						int win_status=Convert.ToInt32(winner["status"]);
						
						if(!string.IsNullOrEmpty(this.m_win_ticket)){
							this.ui_win_id.text="中奖号码:"+this.m_win_ticket;
						}else{
							this.ui_win_id.text=string.Empty;
						}
						if(!string.IsNullOrEmpty(nick) && !string.IsNullOrEmpty(winner_uuid)){
							this.ui_winner.text="获奖者:"+nick+"(ID:"+winner_uuid.Substring(0,winner_uuid.Length-4)+"**"+winner_uuid.Substring(winner_uuid.Length-2)+")";
						}else{
							this.ui_winner.text=string.Empty;
						}
						
						// The viewer counts as winner when their uuid equals the winner's uuid and
						// the winner status is 2.
						if(uuid
						   == winner_uuid && win_status==2){
							this.ui_button.SetActive(true);
							bIsWinner=true;
						}else{
							this.ui_button.SetActive(false);
						}
						//中奖码排到最前面
						if(!string.IsNullOrEmpty(this.m_win_ticket) && this.m_tickets!=null){
							int m_win_tk=Convert.ToInt32(this.m_win_ticket);
							for(int i=0;i<this.m_tickets.Count;i++){
								if(Convert.ToInt32(this.m_tickets[i])==m_win_tk && i!=0){
									this.m_tickets.RemoveAt(i);
									this.m_tickets.Insert(0,m_win_tk);
								}
							}
						}
					}
				}
			}else{
				this.ui_win_id.text=string.Empty;
				this.ui_winner.text=string.Empty;
				this.ui_button.SetActive(false);
			}
			// The status marker, paging, ticket text and image are redrawn only when the status
			// differs from the last one shown; with the same status they keep their previous
			// contents.
			if(this.lastStatus!=status){
				showStatus(status);
				cur_page=1;
				cur_total_page=1;
				if(m_tickets!=null && m_tickets.Count>0){
					cur_total_page=(m_tickets.Count-1)/(m_row*m_col)+1;
				}
				initTickets();//params can be 0 1 2 3 4 ...
				if(m_old_image!=itemImage){
					m_old_image=itemImage;
					// The sprite arrives in a callback; it becomes the override when a base sprite
					// already exists, otherwise it becomes the base sprite.
					FileUtil.getInstance().loadfile<Sprite>(itemImage,delegate (Sprite sp)
					{
						if(null!=ui_image.sprite){
							ui_image.overrideSprite=sp;
						}else{
							ui_image.sprite=sp;
						}
					});
				}
			}
		}
		private string lastStatus;
		/// <summary>
		/// Marker index 0 is DONE, 1 is OPENING and 2 is RAISED; any other status hides every
		/// marker, and null slots are skipped.
		/// </summary>
		private void showStatus(string status){
			this.lastStatus=status;
			for(int i=0;i<this.ui_status.Length;i++){
				GameObject obj=this.ui_status[i];
				if(obj!=null){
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
		ArrayList m_tickets;
		private int cur_page;
		private int cur_total_page;
		/// <summary>
		/// page is 0-based. With 40 tickets, page 1 covers indexes 35 to 39, because end is clamped
		/// to the count.
		/// </summary>
		private void initTickets(int page=0){
			if(m_tickets==null || m_tickets.Count==0){
				this.ui_ticket_nums.text=string.Empty;
			}else{
				int start=page*(m_col*m_row);
				int end=(page+1)*(m_col*m_row);
				end=Math.Min(end,m_tickets.Count);
				string ticketsStr=string.Empty;
				for(int i=start;i<end;i++){
					string s=Convert.ToString(m_tickets[i]);
					// The winning number is wrapped in a rich-text color tag so it stands out in
					// the list.
					if(!string.IsNullOrEmpty(s) && !string.IsNullOrEmpty(this.m_win_ticket) && this.m_win_ticket==s){
						s="<color='#00ff00'>"+s+"</color>";
					}
					if(i==start){
						ticketsStr=s;
					}else{
						ticketsStr=ticketsStr+" "+s;
					}
				}
				this.ui_ticket_nums.text=ticketsStr;
			}
			
			//1/10
			if(cur_total_page>1){
				this.ui_page.text=(page+1)+"/"+cur_total_page;
			}else{
				this.ui_page.text=string.Empty;
			}
			// The left arrow is hidden on the first page and the right arrow on the last; both are
			// hidden when everything fits on one page.
			if(page!=0 && cur_total_page>1){
				ui_touch_left.gameObject.SetActive(true);
			}else{
				ui_touch_left.gameObject.SetActive(false);
			}
			if(page!=cur_total_page-1 && cur_total_page>1){
				ui_touch_right.gameObject.SetActive(true);
			}else{
				ui_touch_right.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// 显示下一页
		/// </summary>
		public void showNextPage(){
			// cur_page runs from 1 to cur_total_page, so initTickets is given cur_page-1.
			if(this.cur_page<this.cur_total_page){
				AudioManager.getInstance().playSound("sound/光标移动界面");
				this.cur_page=this.cur_page+1;
				initTickets(this.cur_page-1);
			}
		}
		
		/// <summary>
		/// 显示上一页
		/// </summary>
		public void showPrevPage(){
			if(this.cur_page>1){
				AudioManager.getInstance().playSound("sound/光标移动界面");
				this.cur_page=this.cur_page-1;
				initTickets(this.cur_page-1);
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
		
		/// <summary>
		/// Claim path for the winner: a mail award shows a toast and requests the gift, a phone
		/// card waits for a number typed in the edit view, and a "prac_mono" award requests the
		/// gift directly.
		/// </summary>
		public void onKeyEnter(){
			if(this.bIsWinner){//你是赢家,点击领奖
				if(this.m_award_type=="mail_attachment"){
					DialogGlobal.toast("物品将发到您的邮箱,请注意查收!",false,3);
					HappySelectManager.getInstance().getHappyBuyItemGift(m_aid,null);
					this.gameObject.SetActive(false);
				}else if(this.m_award_type=="phone_card"){
					// The request is sent only when the edit view reports the entered text; the
					// listener clears itself first so it runs once per opening.
					this.m_Happy2PhoneEditView.gameObject.SetActive(true);
					this.m_Happy2PhoneEditView.OnEndedEditListener = new Action<string>( (res)=>{
						Debug.Log("OnEndedEditListener res:"+res);
						this.m_Happy2PhoneEditView.OnEndedEditListener = null;
						HappySelectManager.getInstance().getHappyBuyItemGift(m_aid,res);
						this.gameObject.SetActive(false);
					});
				}else if(this.m_award_type=="prac_mono"){
					HappySelectManager.getInstance().getHappyBuyItemGift(m_aid,null);
					this.gameObject.SetActive(false);
				}
				// The confirm sound plays on every winner click, including award types not matched
				// above.
				AudioManager.getInstance().playSound("sound/确认1");
			}
		}
		
		/// <summary>
		/// Packs the code, title and content under the keys "qrcode", "title" and "content" and
		/// hands them to PayBackDialog.show.
		/// </summary>
		private void showQrcodeView(string qrcode,string title,string con){
			Hashtable hash=new Hashtable();
			hash["qrcode"]=qrcode;
			hash["title"]=title;
			hash["content"]=con;
			PayBackDialog.show(hash);
		}

	}
}
