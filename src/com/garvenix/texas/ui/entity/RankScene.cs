/*
 * Runs the leaderboard screen: a row of tabs over four fixed rankings plus an optional activity
 * ranking, a ten-row list with an extra row for the local player, and a rule page per tab. Start
 * shows the first tab and, after a short delay, sends a rank request; handleData stores the reply
 * in DataGlobal, redraws the list and schedules the next request 120 seconds later. A static
 * reference set in Awake and cleared in OnDestroy lets the static handler reach the live scene.
 * Key and touch input both go through onKeyDown, which acts on tabSelectIndex: -1 while the list
 * is shown, otherwise the index of the open rule page.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.garvenix.texas.ui.scene;
using com.garvenix.texas.net;

namespace com.garvenix.texas.ui.entity
{
	public class RankScene : MonoBehaviour
	{
		#region 成员变量
		
		public SingleSelect tabSelect;
		public Transform rule;
		public Transform rank;
		/// <summary>
		/// Tab whose ranking is currently shown or highlighted; kept while a rule page is open so
		/// returning lands on the same tab.
		/// </summary>
		private int     tabIndex = 0;
		/// <summary>
		/// -1 while the rank list is visible; set to the tab index by activeTab once that tab's
		/// rule page is open.
		/// </summary>
		private int     tabSelectIndex = -1;
		/// <summary>
		/// Live instance used by the static handleData; null means no scene is open and replies are
		/// not consumed.
		/// </summary>
		private static RankScene m_RankScene;
		public GameObject ui_touch_enter;
		public GameObject ui_touch_cancel;
		public GameObject ui_touch_cancel2;
		
		/// <summary>
		/// Invoked from OnDestroy before the static reference is cleared.
		/// </summary>
		public Action onDestroyListener;
		
		#endregion
		
		#region unity中的方法
		
		void Awake()
		{
			// Set here so handleData can reach this instance once a reply arrives.
			m_RankScene = this;
		}
		
		// Use this for initialization
		void Start () 
		{
			switchTab(tabIndex);
			// The first request uses the short delay; later requests come from handleData after
			// each successful reply.
			doGetRank(true);

			if(tabSelect != null)
			{
				for(int i = 0;i < tabSelect.list.Length;i ++)
				{
					// Copies the loop variable so each click handler switches to its own tab, not
					// to the final value of i.
					int index = i;
					if(tabSelect.list[i] != null)
					{
						EventTriggerListener.Get(tabSelect.list[i].gameObject).onClick = delegate(GameObject o)
						{ 
							// Clicking a tab while a rule page is open first returns to list mode,
							// so the click acts as a plain tab switch.
							if(tabSelectIndex != -1)
							{
								tabSelectIndex = -1;
								tabSelect.deselect();
							}
							switchTab(index); 
						};
					}
				}
			}
			// Each touch button feeds the same path as the keyboard: enter opens a rule page,
			// either cancel button behaves like Escape.
			if (ui_touch_enter != null) {
				EventTriggerListener.Get(ui_touch_enter).onClick = delegate( GameObject obj ) {
					this.onKeyDown(KeyCode.KeypadEnter);
				};
			}
			if (ui_touch_cancel != null) {
				EventTriggerListener.Get(ui_touch_cancel).onClick = delegate( GameObject obj ) {
					this.onKeyDown(KeyCode.Escape);
				};
			}
			if (ui_touch_cancel2 != null) {
				EventTriggerListener.Get(ui_touch_cancel2).onClick = delegate( GameObject obj ) {
					this.onKeyDown(KeyCode.Escape);
				};
			}
		}
		
		void OnDestroy()
		{
			if(onDestroyListener != null)
			{
				onDestroyListener();
			}
			m_RankScene = null;
		}

		/// <summary>
		/// In list mode Up and Down cycle tabs, Enter opens the current tab's rule page and Escape
		/// closes the scene; in any rule-page mode (0–4) Escape or Enter forces a return to the
		/// list, which also resets tabSelectIndex to -1. Other keys do nothing.
		/// </summary>
		public void onKeyDown(KeyCode keyCode)
		{
			if(this.tabSelectIndex == -1)
			{
				if ((int)keyCode == (int)KeyCode.UpArrow) {
					this.prevTab();
				}
				if ((int)keyCode == (int)KeyCode.DownArrow) {
					this.nextTab();
				}
				if ((int)keyCode == (int)KeyCode.KeypadEnter) {
					this.activeTab(tabIndex);
				}
				if(keyCode == KeyCode.Escape)
				{
					AudioManager.getInstance().playSound("sound/返回1");
					hide();
				}
			}
			else if(this.tabSelectIndex == 0)
			{
				if(keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter)
				{
					this.switchTab(tabIndex, true);
				}
			}
			else if(this.tabSelectIndex == 1)
			{
				if(keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter)
				{
					this.switchTab(tabIndex, true);
				}
			}
			else if(this.tabSelectIndex == 2)
			{
				if(keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter)
				{
					this.switchTab(tabIndex, true);
				}
			}
			else if(this.tabSelectIndex == 3)
			{
				if(keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter)
				{
					this.switchTab(tabIndex, true);
				}
			}
			else if(this.tabSelectIndex == 4)
			{
				if(keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter)
				{
					this.switchTab(tabIndex, true);
				}
			}
		}
		
		#endregion
	
		#region 其它方法

		/// <summary>
		/// Returns false when no scene is alive or the message is not a RANK_OK system reply, and
		/// true after the data has been stored and the view refreshed.
		/// </summary>
		public static bool handleData( CMDType type, string code, string msg, Hashtable data )
		{
			if(m_RankScene == null)
			{
				return false;
			}

			if(type == CMDType.SYSTEM)
			{
				SystemCodes rcode = Util.convertToSystemCode(code);
				if(rcode == SystemCodes.RANK_OK)
				{
					Hashtable rdata = data;
					
					// Each ranking is stored only when its key is present, so a reply without it
					// keeps the previous list.
					ArrayList coins = rdata["coins"] as ArrayList;
					ArrayList bean = rdata["bean"] as ArrayList;
					ArrayList battle = rdata["battle"] as ArrayList;
					ArrayList score = rdata["score"] as ArrayList;
					Hashtable activity = rdata["activity"] as Hashtable;

					if(coins != null)
					{
						DataGlobal.coinsRank.data = coins;
					}
					if(bean != null)
					{
						DataGlobal.beanRank.data = bean;
					}
					if(battle != null)
					{
						DataGlobal.battleRank.data = battle;
					}
					if(score != null)
					{
						DataGlobal.scoreRank.data = score;
					}
					// When the activity block is missing, the activity title, rank and rule all
					// keep their previous values; when it is present they are rebuilt from it.
					if(activity != null)
					{
						if(activity["title"] != null)
						{
							string title = activity["title"].ToString();
							DataGlobal.activityTitle = title;
							ArrayList adata = activity["data"] as ArrayList;
							if(adata != null)
							{
								DataGlobal.activityRank.data = adata;
							}
							else
							{
								// An activity with a title but no data gets an empty Rank, which
								// makes Update and the tab cycling treat the activity tab as
								// absent.
								DataGlobal.activityRank = new Rank();
							}
						}
						else
						{
							DataGlobal.activityTitle = string.Empty;
							DataGlobal.activityRank =  new Rank();
						}
						Hashtable rule = activity["rule"] as Hashtable;
						// Rule title and content are reset to defaults on every reply and then
						// overwritten only by the fields the reply supplies.
						DataGlobal.activityRuleTitle = "活动排行榜规则";
						DataGlobal.activityRuleContent = "暂无";
						if(rule!=null)
						{
							if(rule["title"] != null)
							{
								string trule = rule["title"].ToString();
								DataGlobal.activityRuleTitle = trule;
							}
							if(rule["content"] != null)
							{
								string crule = rule["content"].ToString();
								DataGlobal.activityRuleContent = crule;
							}
							
						}
					}

					// The list is redrawn only in list mode, so a reply never closes a rule page
					// the player has open.
					if(m_RankScene.tabSelectIndex == -1)
					{
						m_RankScene.switchTab(m_RankScene.tabIndex);
					}
					// Schedules the next request with the long delay, which keeps polling for as
					// long as replies keep arriving and the scene is alive.
					m_RankScene.doGetRank();
					return true;
				}
			}
			return false;
		}

		void Update()
		{
			// Re-evaluated every frame so the activity tab (index 4) appears or disappears as soon
			// as the stored activity data changes.
			if(DataGlobal.activityTitle == string.Empty || DataGlobal.activityRank.data.Count==0)
			{
				this.tabSelect.list[4].gameObject.SetActive(false);
			}
			else
			{
				this.tabSelect.list[4].gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Sends a RANK system request through Util.DelayToDo with a 0.5 s delay when first is true
		/// and 120 s otherwise.
		/// </summary>
		private void doGetRank(bool first = false)
		{
			//第一次为了及时取到数据先取一次，防止异常状态
			StartCoroutine(Util.DelayToDo(delegate() 
			                              {
				SocketGlobal.sendData(CMDType.SYSTEM, (int)SystemProtocols.RANK, null);
			}, first ? 0.5f : 120.0f));
		}

		private void prevTab()
		{
			if(tabSelect == null)
			{
				return;
			}
			int t = this.tabIndex;
			int count = this.tabSelect.list.Length;
			// Without an activity title or data the last tab is left out of the cycle; with five
			// tabs, count becomes 4, so moving up from tab 0 wraps to tab 3.
			if(DataGlobal.activityTitle == string.Empty || DataGlobal.activityRank.data.Count==0)
			{
				count--;
			}
			if(t - 1 < 0)
			{
				t = count - 1;
			}
			else
			{
				t--;
			}
			
			this.switchTab(t);
		}
		private void nextTab()
		{
			if(tabSelect == null)
			{
				return;
			}
			int t = this.tabIndex;
			int count = this.tabSelect.list.Length;
			// Same shortened count as prevTab; with five tabs and no activity, moving down from
			// tab 3 wraps to 0 instead of reaching the hidden tab 4.
			if(DataGlobal.activityTitle == string.Empty || DataGlobal.activityRank.data.Count==0)
			{
				count--;
			}
			if(t + 1 >= count)
			{
				t = 0;
			}
			else
			{
				t++;
			}
			this.switchTab(t);
		}

		/// <summary>
		/// Turns a reward string of "key*amount" pieces separated by '|' into one-letter codes
		/// followed by the amount, each with a trailing space. For example "coins*500|3005*1" gives
		/// "A500 E1 ". Pieces without '*' and keys not in the table are dropped.
		/// </summary>
		private string parseAwards(string awards)
		{
			Hashtable awardNames = new Hashtable();
			awardNames["coins"]="A";
			awardNames["bean"]="D";
			awardNames["battleCoins"]="C";
			awardNames["bonus"]="B";
			awardNames["1001"]="G";
			awardNames["1002"]="G";
			awardNames["1005"]="G";
			awardNames["1006"]="G";
			awardNames["1003"]="H";
			awardNames["1004"]="I";
			awardNames["2001"]="F";
			awardNames["3001"]="E";
			awardNames["juesaiminge"]="J";
			awardNames["vrglass"]="S";
			awardNames["phone1"]="N";
			awardNames["phone2"]="O";
			awardNames["aircleaner"]="P";
			awardNames["appleyinxiang"]="Q";
			awardNames["portelec"]="R";
			awardNames["phonecard100"]="K";
			awardNames["phonecard50"]="L";
			awardNames["phonecard30"]="M";

			string[] pcs = awards.Split('|');
			string ret = string.Empty;
			for(int i = 0;i < pcs.Length;i ++)
			{
				string pc = pcs[i];
				string[] mop = pc.Split('*');
				if(mop.Length>1)
				{
					string k = mop[0];
					string v = mop[1];
					int ki = -1;
					try
					{
						// A non-numeric key such as "coins" throws here and is caught, leaving k
						// unchanged; numeric keys between 3001 and 3999 are all folded into
						// "3001".
						ki = Convert.ToInt32(k);
						if(ki>0&&ki>3000&&ki<4000)
						{
							k = "3001";
						}
					}
					catch(Exception)
					{

					}
					if(awardNames.ContainsKey(k))
					{
						k = awardNames[k].ToString();
						ret+=k+string.Empty+v+" ";
					}
				}
			}
			return ret;
		}

		private void markMySelf(Text text,string uid)
		{
			// CompareTo returns 0 only for an equal uid, so only the local player's cells are
			// wrapped in the rich-text color tag.
			if(DataGlobal.player.uid.CompareTo(uid)==0)
			{
				text.text = "<color='#1BB1FBFF'>" + text.text + "</color>";
			}
		}

		/// <summary>
		/// Redraws the list for the given tab. force is passed when returning from a rule page: it
		/// clears the rule-page state and plays the cancel sound instead of the cursor sound.
		/// </summary>
		private void switchTab(int index, bool force = false)
		{
			this.tabIndex = index;
			if(tabSelect != null)
			{
				this.tabSelect.active(index, force);
			}
			if(force)
			{
				this.tabSelectIndex = -1;
				this.tabSelect.deselect(false);
				AudioManager.getInstance().playSound("sound/取消1");
			}
			else
			{
				AudioManager.getInstance().playSound("sound/光标移动界面");
			}
			this.rank.gameObject.SetActive(true);
			this.rule.gameObject.SetActive(false);

			Transform title = rank.FindChild("Title");
			Transform col0 = title.FindChild("Col0");
			Transform col1 = rank.FindChild("Col1");
			Transform col2 = rank.FindChild("Col2");
			Transform col3 = rank.FindChild("Col3");
			Transform col4 = rank.FindChild("Col4");

			// Resets rows 1–10 to placeholders before filling, so a shorter list never leaves
			// entries from the previous tab visible.
			for(int i = 1;i < 11;i ++)
			{
				Text t1 = col1.FindChild(i + string.Empty).GetComponent<Text>();
				t1.text = i + string.Empty;
				Text t2 = col2.FindChild(i + string.Empty).GetComponent<Text>();
				Text t3 = col3.FindChild(i + string.Empty).GetComponent<Text>();
				Text t4 = col4.FindChild(i + string.Empty).GetComponent<Text>();
				t2.text = "暂无";
				t3.text = "0";
				t4.text=string.Empty;
			}

			string[] titles = new string[]{"金币","休闲分","竞技分","欢乐分"};
			// Row "11" holds the local player's own rank, name and value.
			col1.FindChild("11").GetComponent<Text>().text = string.Empty;
			col2.FindChild("11").GetComponent<Text>().text = "暂无";
			col3.FindChild("11").GetComponent<Text>().text = "0";
			// Tabs 0–3 use fixed header captions; any higher index uses the activity title from
			// the last reply.
			col0.FindChild(3 + string.Empty).GetComponent<Text>().text = index < titles.Length ? titles[index] : DataGlobal.activityTitle;
			switch(index)
			{
			case 0:
				ArrayList list1 = DataGlobal.coinsRank.data;
				if(list1 != null && list1.Count > 0)
				{
					Text t1 = col0.FindChild(3 + string.Empty).GetComponent<Text>();
					// Element 0 of each list is the player's own zero-based position; -1 is shown
					// as "100+", otherwise 4 is shown as "5". Elements from 1 on are row tables
					// with uid, nick, value and optional awards.
					int u1index = Convert.ToInt32(list1[0]);
					Text u1index_text = col1.FindChild("11").GetComponent<Text>();
					Text u1index_nick = col2.FindChild("11").GetComponent<Text>();
					Text u1index_value = col3.FindChild("11").GetComponent<Text>();

					t1.text = titles[index];
					u1index_text.text = u1index == -1 ? "100+" : (u1index + 1) + string.Empty;
					u1index_nick.text = DataGlobal.player.nick;
					// Starts with the player's locally stored coins; if the player appears in the
					// list, the listed value replaces it below.
					u1index_value.text = Util.formatChips(DataGlobal.player.coins);

					for(int i = 1;i < list1.Count;i ++)
					{
						Hashtable item = list1[i] as Hashtable;
						string uid = item["uid"].ToString();
						Text t2 = col1.FindChild(i + string.Empty).GetComponent<Text>();
						this.markMySelf(t2, uid);
						Text t3 = col2.FindChild(i + string.Empty).GetComponent<Text>();
						t3.text = item["nick"].ToString();
						this.markMySelf(t3, uid);
						Text t4 = col3.FindChild(i + string.Empty).GetComponent<Text>();
						// Each tab reads its value from a different key: coins here, then beans,
						// battle and score, and value for the activity tab.
						t4.text = Util.formatChips(Convert.ToInt64(item["coins"]));
						this.markMySelf(t4, uid);
						Text awards = col4.FindChild(i + string.Empty).GetComponent<Text>();
						if(item["awards"] != null)
						{
							awards.text = parseAwards(item["awards"].ToString());
						}
						else awards.text = string.Empty;
						// Keeps the player's own row consistent with the value the server listed
						// for them.
						if(DataGlobal.player.uid.CompareTo(uid)==0)
						{
							u1index_value.text = t4.text;
						}
					}
				}
				break;

			case 1:
				ArrayList list2 = DataGlobal.beanRank.data;
				if(list2 != null && list2.Count > 0)
				{
					Text t1 = col0.FindChild(3 + string.Empty).GetComponent<Text>();
					int u1index = Convert.ToInt32(list2[0]);
					Text u1index_text = col1.FindChild("11").GetComponent<Text>();
					Text u1index_nick = col2.FindChild("11").GetComponent<Text>();
					Text u1index_value = col3.FindChild("11").GetComponent<Text>();
					
					t1.text = titles[index];
					u1index_text.text = u1index == -1 ? "100+" : (u1index + 1) + string.Empty;
					u1index_nick.text = DataGlobal.player.nick;
					// The bean tab shows normalScore as the player's fallback value until the list
					// supplies one.
					u1index_value.text = Util.formatChips(DataGlobal.player.normalScore);
					
					for(int i = 1;i < list2.Count;i ++)
					{
						Hashtable item = list2[i] as Hashtable;
						string uid = item["uid"].ToString();
						Text t2 = col1.FindChild(i + string.Empty).GetComponent<Text>();
						this.markMySelf(t2, uid);
						Text t3 = col2.FindChild(i + string.Empty).GetComponent<Text>();
						t3.text = item["nick"].ToString();
						this.markMySelf(t3, uid);
						Text t4 = col3.FindChild(i + string.Empty).GetComponent<Text>();
						t4.text = Util.formatChips(Convert.ToInt64(item["beans"]));
						this.markMySelf(t4, uid);
						Text awards = col4.FindChild(i + string.Empty).GetComponent<Text>();
						if(item["awards"] != null)
						{
							awards.text = parseAwards(item["awards"].ToString());
						}
						else awards.text = string.Empty;
						if(DataGlobal.player.uid.CompareTo(uid)==0)
						{
							u1index_value.text = t4.text;
						}
					}
				}
				break;
			case 2:
				ArrayList list3 = DataGlobal.battleRank.data;
				if(list3 != null && list3.Count > 0)
				{
					Text t1 = col0.FindChild(3 + string.Empty).GetComponent<Text>();
					int u1index = Convert.ToInt32(list3[0]);
					Text u1index_text = col1.FindChild("11").GetComponent<Text>();
					Text u1index_nick = col2.FindChild("11").GetComponent<Text>();
					Text u1index_value = col3.FindChild("11").GetComponent<Text>();
					
					t1.text = titles[index];
					u1index_text.text = u1index == -1 ? "100+" : (u1index + 1) + string.Empty;
					u1index_nick.text = DataGlobal.player.nick;
					// The battle tab falls back to battleScore.
					u1index_value.text = Util.formatChips(DataGlobal.player.battleScore);
					
					for(int i = 1;i < list3.Count;i ++)
					{
						Hashtable item = list3[i] as Hashtable;
						string uid = item["uid"].ToString();
						Text t2 = col1.FindChild(i + string.Empty).GetComponent<Text>();
						this.markMySelf(t2, uid);
						Text t3 = col2.FindChild(i + string.Empty).GetComponent<Text>();
						t3.text = item["nick"].ToString();
						this.markMySelf(t3, uid);
						Text t4 = col3.FindChild(i + string.Empty).GetComponent<Text>();
						t4.text = Util.formatChips(Convert.ToInt64(item["battle"]));
						this.markMySelf(t4, uid);
						Text awards = col4.FindChild(i + string.Empty).GetComponent<Text>();
						if(item["awards"] != null)
						{
							awards.text = parseAwards(item["awards"].ToString());
						}
						else awards.text = string.Empty;
						if(DataGlobal.player.uid.CompareTo(uid)==0)
						{
							u1index_value.text = t4.text;
						}
					}
				}
				break;
			case 3:
				ArrayList list4 = DataGlobal.scoreRank.data;
				if(list4 != null && list4.Count > 0)
				{
					Text t1 = col0.FindChild(3 + string.Empty).GetComponent<Text>();
					int u1index = Convert.ToInt32(list4[0]);
					Text u1index_text = col1.FindChild("11").GetComponent<Text>();
					Text u1index_nick = col2.FindChild("11").GetComponent<Text>();
					Text u1index_value = col3.FindChild("11").GetComponent<Text>();
					
					t1.text = titles[index];
					u1index_text.text = u1index == -1 ? "100+" : (u1index + 1) + string.Empty;
					u1index_nick.text = DataGlobal.player.nick;
					// The score tab falls back to happyCredit.
					u1index_value.text = Util.formatChips(DataGlobal.player.happyCredit);
					
					for(int i = 1;i < list4.Count;i ++)
					{
						Hashtable item = list4[i] as Hashtable;
						string uid = item["uid"].ToString();
						Text t2 = col1.FindChild(i + string.Empty).GetComponent<Text>();
						this.markMySelf(t2, uid);
						Text t3 = col2.FindChild(i + string.Empty).GetComponent<Text>();
						t3.text = item["nick"].ToString();
						this.markMySelf(t3, uid);
						Text t4 = col3.FindChild(i + string.Empty).GetComponent<Text>();
						t4.text = Util.formatChips(Convert.ToInt64(item["score"]));
						this.markMySelf(t4, uid);
						Text awards = col4.FindChild(i + string.Empty).GetComponent<Text>();
						if(item["awards"] != null)
						{
							awards.text = parseAwards(item["awards"].ToString());
						}
						else awards.text = string.Empty;
						if(DataGlobal.player.uid.CompareTo(uid)==0)
						{
							u1index_value.text = t4.text;
						}
					}
				}
				break;
			case 4:
				string alist5title = DataGlobal.activityTitle;
				ArrayList list5 = DataGlobal.activityRank.data;
				// Only the activity tab logs its raw list through Util.PrintJson before drawing.
				Util.PrintJson(list5);
				if(list5 != null && list5.Count > 0)
				{
					Text t1 = col0.FindChild(3 + string.Empty).GetComponent<Text>();
					int u1index = Convert.ToInt32(list5[0]);
					Text u1index_text = col1.FindChild("11").GetComponent<Text>();
					Text u1index_nick = col2.FindChild("11").GetComponent<Text>();
					Text u1index_value = col3.FindChild("11").GetComponent<Text>();
					
					t1.text = alist5title;
					u1index_text.text = u1index == -1 ? "100+" : (u1index + 1) + string.Empty;
					u1index_nick.text = DataGlobal.player.nick;
					// The activity tab falls back to the player's score field.
					u1index_value.text = Util.formatChips(DataGlobal.player.score);
					
					for(int i = 1;i < list5.Count;i ++)
					{
						Hashtable item = list5[i] as Hashtable;
						string uid = item["uid"].ToString();
						Text t2 = col1.FindChild(i + string.Empty).GetComponent<Text>();
						this.markMySelf(t2, uid);
						Text t3 = col2.FindChild(i + string.Empty).GetComponent<Text>();
						// Only the activity tab allows a row without a nick, showing an empty name
						// instead.
						if(item["nick"] != null)
						{
							t3.text = item["nick"].ToString();
						}
						else t3.text = string.Empty;
						this.markMySelf(t3, uid);
						Text t4 = col3.FindChild(i + string.Empty).GetComponent<Text>();
						t4.text = Util.formatChips(Convert.ToInt64(item["value"]));
						this.markMySelf(t4, uid);
						Text awards = col4.FindChild(i + string.Empty).GetComponent<Text>();
						if(item["awards"] != null)
						{
							awards.text = parseAwards(item["awards"].ToString());
						}
						else awards.text = string.Empty;
						if(DataGlobal.player.uid.CompareTo(uid)==0)
						{
							u1index_value.text = t4.text;
						}
					}
				}
				break;
			}
		}

		/// <summary>
		/// Opens the rule page for a tab: hides the list, fills title and content, and sets
		/// tabSelectIndex last so onKeyDown switches to rule-page handling. An index of -1 is
		/// ignored; an index outside 0–4 shows an empty title and content.
		/// </summary>
		private void activeTab(int index)
		{
			if(index == -1)
			{
				return;
			}
			
			AudioManager.getInstance().playSound("sound/确认1");
			if(tabSelect != null)
			{
				this.tabSelect.select(index);
			}
			this.rank.gameObject.SetActive(false);
			this.rule.gameObject.SetActive(true);

			string ruleContent = string.Empty;
			string ruleTitle = string.Empty;
			switch(index)
			{
			case 0:
				ruleTitle = "堆金如山榜规则";
				ruleContent = 
					"1、本榜按照所有玩家持有的金币多少由高到低进行排名；\n" +
						"2、本榜排名每周一5:00自动清空上周排行榜，10:00开始新的一轮统计；\n" + 
						"3、系统会在每周一9:00发放上周奖励至邮箱；\n" + 
						"4、建议完成手机账号绑定以及实名认证，以便领取实物奖励；";
				break;
			case 1:
				ruleTitle = "战绩风云榜规则";
				ruleContent = "1、玩家通过参与休闲赛获得该榜积分（休闲分）；\n" +
					"2、玩家每在休闲赛上离桌时赢得1000金币，就会获得1点积分；\n" +
						"3、该榜排名即按照积分多少顺位由高到低排名；\n" +
						"4、本榜积分每月一号5:00自动清空上月排名积分，10:00开始新的一轮累计；\n" + 
						"5、系统会每月一号9:00发放上个月的奖励至邮箱；\n" +
						"6、建议完成手机账号绑定以及实名认证，以便领取实物奖励；";
				break;
			case 2:
				ruleTitle = "竞技大师榜规则";
				ruleContent = "1、玩家通过参与淘汰赛获得该榜积分（竞技分）；\n" +
					"2、玩家每次参与精英淘汰赛可得1分，获得第二名得2分、第一名得3分；\n" +
						"   每次参与大师淘汰赛可得10分，获得第二名得20分、第一名得30分；\n"+
						"3、报名后并成功开始比赛加入游戏才算成功参与；\n"+
						"4、该榜排名即按照积分多少顺位由高到低排名；\n" + 
						"5、本榜积分每月一号5:00自动清空上月排名积分，10:00开始新的一轮累计；\n" + 
						"6、系统会每月一号9:00发放上个月的奖励至邮箱；\n" +
						"7、建议完成手机账号绑定以及实名认证，以便领取实物奖励；";
				break;
			case 3:
				ruleTitle = "幸运之王榜规则";
				ruleContent = "1、玩家通过参与欢乐赛获得该榜积分（欢乐分）；\n" + 
					"2、在欢乐赛的牌局中，玩家可以积累幸运值，满足条件后可以摇奖并获得欢乐分；\n" +
						"3、该榜排名按照所有玩家欢乐分顺位由高到低排名；\n" +
						"4、本榜积分每周一5:00自动清空上周排名积分，10:00开始新的一轮累计；\n" + 
						"5、系统会在每周一9:00发放上周奖励至邮箱；\n" +
						"6、建议完成手机账号绑定以及实名认证，以便领取实物奖励；";
				break;
			case 4:
				// The activity rule comes from the last reply, or from the defaults handleData
				// sets when the reply gives none.
				ruleTitle = DataGlobal.activityRuleTitle;
				ruleContent = DataGlobal.activityRuleContent;
				break;
			}
			
			Text t1 = rule.FindChild("Title").GetComponent<Text>();
			Text t2 = rule.FindChild("Content").GetComponent<Text>();
			t1.text = ruleTitle;
			t2.text = ruleContent;
			tabSelectIndex = index;
		}

		public void handleKey()
		{
			// Maps at most one input per call to a key code in this priority order; a right mouse
			// click counts as Escape only with fewer than two touches. Menu, Left and Right are
			// passed on but onKeyDown does nothing with them.
			if( Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2) ){
				onKeyDown(KeyCode.Escape);
			}
			else if (Keyboard.isKeyDownMenu) {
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

		/// <summary>
		/// Opening and closing go through DialogGlobal; hide is also what Escape calls in list
		/// mode.
		/// </summary>
		public static void show()
		{
			DialogGlobal.showRankScene();
		}

		public static void hide()
		{
			DialogGlobal.hideRankScene();
		}
		#endregion
	}
	
}
