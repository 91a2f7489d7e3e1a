/*
 * Shows a reward dialog with a title, two messages and up to three award slots, plays an entry
 * animation, may rain coin sprites, and closes on confirm or cancel. The static show() asks
 * DialogGlobal for a view and copies its arguments into private fields inside the callback. Start
 * reads those fields, so they must be set before Start runs. When the entry animation ends,
 * onShowed sets bShowed, which lets onKeyDown react; the buttons, a click on the root object and
 * handleKey all lead into onKeyDown. ToExit reverses the animation and then closes the view
 * through the static hide().
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AwardView : MonoBehaviour
{
	public Transform[] ui_award_items;

	public Transform ui_node;

	public Text ui_title;

	public Text ui_center_msg;

	public Text ui_award_msg;

	/// <summary>
	/// Resting local position of ui_node, captured in Awake. Slide-ins end here, and slide-outs
	/// move to offsets measured from here.
	/// </summary>
	private Vector3 local_origin_pos;

	public GameObject ui_cancel_bt;

	public GameObject ui_enter_bt;

	/// <summary>
	/// True only from the end of the entry animation until ToExit starts; onKeyDown ignores input
	/// while it is false.
	/// </summary>
	private bool bShowed;

	/// <summary>
	/// Set in Start when any award amount parses to a positive integer; showCoins rains coins only
	/// when this is true.
	/// </summary>
	private bool bToShowEffect;

	public Action onDestroyListener;

	/// <summary>
	/// Sprites for the coin rain: the coins icon plus the icon of each non-coins award, added as
	/// each load callback returns a non-null sprite.
	/// </summary>
	private List<Sprite> m_sprite_list;

	private Action onEventListener;

	private AnimationType m_AnimationType;

	private string m_title;

	private string m_center_msg;

	private string m_award_msg;

	/// <summary>
	/// Award entries of the form itemId|amount, e.g. "bonus|3000"; only the first three are
	/// displayed.
	/// </summary>
	private string[] m_awards;

	public enum AnimationType
	{
		UNDEFAULT,
		NONE,
		SCALE,
		FROM_DOWN,
		FROM_UP,
		FROM_LEFT,
		FROM_RIGHT
	}

	private void Awake()
	{
		this.local_origin_pos = this.ui_node.localPosition;
		// Starting at zero scale keeps the node invisible until Start chooses an animation; SCALE
		// grows it from here.
		this.ui_node.localScale = Vector3.zero;
		if (this.ui_enter_bt != null)
		{
			EventTriggerListener.Get(this.ui_enter_bt).onClick = delegate(GameObject o)
			{
				this.onKeyDown(KeyCode.KeypadEnter);
			};
		}
		if (this.ui_cancel_bt != null)
		{
			EventTriggerListener.Get(this.ui_cancel_bt).onClick = delegate(GameObject o)
			{
                this.onKeyDown(KeyCode.Escape);
			};
		}
		// The List child gets a click handler that does nothing, while a click on the root object
		// below counts as Escape.
		EventTriggerListener.Get(this.ui_node.FindChild("List").gameObject).onClick = delegate(GameObject o)
		{
		};
		EventTriggerListener.Get(base.gameObject).onClick = delegate(GameObject o)
		{
            this.onKeyDown(KeyCode.Escape);
		};
	}

	private void Start()
	{
		this.m_sprite_list = new List<Sprite>();
		// The coins sprite is queued for the rain whatever awards are listed.
		FileUtil.getInstance().loadfile<Sprite>(FileUtil.getInstance().getItemIdFile("coins", false), delegate(Sprite sp)
		{
			if (sp != null)
			{
				this.m_sprite_list.Add(sp);
			}
		});
		if (this.m_title != null)
		{
			this.ui_title.text = this.m_title;
		}
		else
		{
			this.ui_title.text = string.Empty;
		}
		if (this.m_center_msg != null)
		{
			this.ui_center_msg.text = this.m_center_msg;
		}
		else
		{
			this.ui_center_msg.text = string.Empty;
		}
		if (this.m_award_msg != null)
		{
			this.ui_award_msg.text = this.m_award_msg;
		}
		else
		{
			this.ui_award_msg.text = string.Empty;
		}
		if (this.m_awards != null)
		{
			int num = this.m_awards.Length;
			// Capped at three because the loops below address slots 0 to 2, so ui_award_items
			// needs at least three entries.
			num = Math.Min(num, 3);
			for (int i = 0; i < num; i++)
			{
				string text = this.m_awards[i];
				if (text == null || text == string.Empty)
				{
					this.ui_award_items[i].gameObject.SetActive(false);
				}
				else
				{
					// An entry must split into exactly two non-empty parts; "bonus|3000" gives id
					// bonus and amount 3000, and anything else hides the slot.
					string[] array = text.Split(new char[]
					{
						'|'
					}, StringSplitOptions.RemoveEmptyEntries);
					Transform transform = this.ui_award_items[i];
					if (array.Length == 2)
					{
						string text2 = array[0];
						string text3 = array[1];
						string itemIdFile = FileUtil.getInstance().getItemIdFile(text2, true);
						// An id without an icon file hides its slot and adds nothing to the coin
						// rain.
						if (itemIdFile == null || itemIdFile == string.Empty)
						{
							this.ui_award_items[i].gameObject.SetActive(false);
						}
						else
						{
							try
							{
								// A negative amount such as -20000 does not start the coin rain; a
								// non-numeric amount throws and is ignored here.
								if (Convert.ToInt32(text3) > 0)
								{
									this.bToShowEffect = true;
								}
							}
							catch (Exception)
							{
							}
							string itemIdName = FileUtil.getInstance().getItemIdName(text2);
							Transform transform2 = transform.FindChild("Text");
							Transform img = transform.FindChild("Image");
							if (transform2 != null && img != null)
							{
								long num2 = 0L;
								try
								{
									// If parsing fails, the raw amount text is shown unformatted.
									num2 = Convert.ToInt64(text3);
									text3 = Util.formatChips10w(num2);
								}
								catch (Exception ex)
								{
									Debug.Log(ex.ToString());
								}
								transform2.GetComponent<Text>().text = itemIdName + string.Empty + text3;
								FileUtil.getInstance().loadfile<Sprite>(itemIdFile, delegate(Sprite sp)
								{
									if (sp != null)
									{
										Image component = img.GetComponent<Image>();
										component.overrideSprite = sp;
										component.SetNativeSize();
									}
								});
							}
							// The coins sprite was already queued by the first load, so only other
							// item ids add their icon here.
							if (text2 != "coins")
							{
								FileUtil.getInstance().loadfile<Sprite>(FileUtil.getInstance().getItemIdFile(text2, false), delegate(Sprite sp)
								{
									if (sp != null)
									{
										this.m_sprite_list.Add(sp);
									}
								});
							}
						}
					}
					else
					{
						transform.gameObject.SetActive(false);
					}
				}
			}
			// Slots past the award count are hidden, e.g. slot 2 when two awards are given.
			for (int j = num; j < 3; j++)
			{
				this.ui_award_items[j].gameObject.SetActive(false);
			}
		}
		else
		{
			for (int k = 0; k < 3; k++)
			{
				this.ui_award_items[k].gameObject.SetActive(false);
			}
		}
		// Entry offsets are absolute local positions, e.g. FROM_UP places ui_node at (0, 720, 0)
		// and slides it back to local_origin_pos. NONE, UNDEFAULT and SCALE return early and never
		// reach the slide.
		Vector3 vector = Vector3.zero;
		switch (this.m_AnimationType)
		{
		case AnimationType.UNDEFAULT:
		case AnimationType.NONE:
			this.ui_node.localScale = Vector3.one;
			this.onShowed();
			return;
		case AnimationType.SCALE:
			this.ui_node.DOScale(Vector3.one, 0.35f).OnComplete(delegate
			{
				this.onShowed();
			});
			return;
		case AnimationType.FROM_DOWN:
			vector -= new Vector3(0f, 720f, 0f);
			break;
		case AnimationType.FROM_UP:
			vector += new Vector3(0f, 720f, 0f);
			break;
		case AnimationType.FROM_LEFT:
			vector -= new Vector3(1280f, 0f, 0f);
			break;
		case AnimationType.FROM_RIGHT:
			vector += new Vector3(1280f, 0f, 0f);
			break;
		}
		if (vector != Vector3.zero)
		{
			this.ui_node.localPosition = vector;
			this.ui_node.localScale = Vector3.one;
			this.ui_node.DOLocalMove(this.local_origin_pos, 0.35f, false).OnComplete(delegate
			{
				this.onShowed();
			});
		}
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		if (this.onDestroyListener != null)
		{
			this.onDestroyListener();
		}
	}

	private void onShowed()
	{
		this.bShowed = true;
		this.showCoins();
	}

	private void showCoins()
	{
		// No rain when no amount was positive or no sprite has loaded yet.
		if (!this.bToShowEffect || this.m_sprite_list.Count == 0)
		{
			return;
		}
		// Between 25 and 39 coins, since the integer Random.Range excludes its upper bound.
		int num = UnityEngine.Random.Range(25, 40);
		for (int i = 0; i < num; i++)
		{
			GameObject gameObject = new GameObject("coin:" + i);
			gameObject.transform.SetParent(base.transform);
			Image image = gameObject.AddComponent<Image>();
			int index = UnityEngine.Random.Range(0, this.m_sprite_list.Count);
			image.sprite = this.m_sprite_list[index];
			image.SetNativeSize();
			float num2 = UnityEngine.Random.Range(0.55f, 1.1f);
			gameObject.transform.localScale = new Vector3(num2, num2, num2);
			// Each coin starts 30 to 119 pixels above the top edge, at a random x in screen
			// coordinates.
			gameObject.transform.position = new Vector3((float)UnityEngine.Random.Range(0, Screen.width), (float)UnityEngine.Random.Range(Screen.height + 30, Screen.height + 120), 0f);
			// Moving to its own position shows nothing and acts as a random 0.2 to 2 second delay
			// before the fall.
			gameObject.transform.DOMove(gameObject.transform.position, UnityEngine.Random.Range(0.2f, 2f), false).OnComplete(delegate
			{
				// The fall ends at y 0 with up to 200 pixels of sideways drift. Its duration is 3
				// - 1.5 × scale, so a 0.55 coin falls for 2.175 s and a 1.1 coin for 1.35 s;
				// bigger coins fall faster.
				gameObject.transform.DOMove(new Vector3(gameObject.transform.position.x + UnityEngine.Random.Range(-200f, 200f), 0f, 0f), 3f - 1.5f * num2, false).SetEase(Ease.InOutQuad).OnComplete(delegate
				{
					UnityEngine.Object.Destroy(gameObject);
				});
			});
		}
		AudioManager.getInstance().playSound("sound/金币掉落");
	}

	private void ToExit()
	{
		// Clearing bShowed first makes key presses during the exit animation get ignored.
		this.bShowed = false;
		Vector3 a = this.local_origin_pos;
		switch (this.m_AnimationType)
		{
		case AnimationType.UNDEFAULT:
		case AnimationType.NONE:
			hide();
			return;
		case AnimationType.SCALE:
			this.ui_node.DOScale(Vector3.zero, 0.35f).OnComplete(delegate
			{
				hide();
				if (this.onEventListener != null)
				{
					this.onEventListener();
				}
			});
			return;
		case AnimationType.FROM_DOWN:
			a -= new Vector3(0f, 720f, 0f);
			break;
		case AnimationType.FROM_UP:
			a += new Vector3(0f, 720f, 0f);
			break;
		case AnimationType.FROM_LEFT:
			a -= new Vector3(1280f, 0f, 0f);
			break;
		case AnimationType.FROM_RIGHT:
			a += new Vector3(1280f, 0f, 0f);
			break;
		}
		// The slide types move ui_node out by the same offsets as the entry, measured from its
		// resting position, before hiding and calling back.
		if (a != this.local_origin_pos)
		{
			this.ui_node.DOLocalMove(a, 0.35f, false).OnComplete(delegate
			{
				hide();
				if (this.onEventListener != null)
				{
					this.onEventListener();
				}
			});
		}
	}

	public void onKeyDown(KeyCode keyCode)
	{
		// Input before the entry animation finishes, or during the exit, is dropped.
		if (!this.bShowed)
		{
			return;
		}
		// Only Escape and KeypadEnter close the dialog; the arrow and menu keys that handleKey
		// sends are ignored.
		if (keyCode != KeyCode.Escape && keyCode != KeyCode.KeypadEnter)
		{
			return;
		}
		AudioManager.getInstance().playSound("sound/确认1");
		this.ToExit();
	}

    public void handleKey()
    {
        // Only the first matching input in this chain is handled per call. A right mouse click
        // counts as back only while fewer than two touches are down.
        if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2))
        {
            this.onKeyDown(KeyCode.Escape);
        }
        else if (Keyboard.isKeyDownMenu)
        {
            this.onKeyDown(KeyCode.Menu);
        }
        else if (Keyboard.isKeyDownLeft)
        {
            this.onKeyDown(KeyCode.LeftArrow);
        }
        else if (Keyboard.isKeyDownRight)
        {
            this.onKeyDown(KeyCode.RightArrow);
        }
        else if (Keyboard.isKeyDownUp)
        {
            this.onKeyDown(KeyCode.UpArrow);
        }
        else if (Keyboard.isKeyDownDown)
        {
            this.onKeyDown(KeyCode.DownArrow);
        }
        else if (Keyboard.isKeyDownEnter)
        {
            this.onKeyDown(KeyCode.KeypadEnter);
        }
    }

	public static void test()
	{
		// Sample call: coins -20000 does not start the rain, but bonus 3000 does.
		AwardView.show("七登奖励", "第五天获得奖励", new string[]
		{
			"coins|-20000",
			"bonus|3000"
		}, "本次获取奖励", null, AnimationType.FROM_UP);
	}

	public static void show(string title, string msg, string[] awards, string awardmsg = null, Action callback = null, AnimationType tp = AnimationType.FROM_UP)
	{
		DialogGlobal.showAwardView(delegate(AwardView view)
		{
			// Settings are copied only if DialogGlobal supplies a view.
			if (view != null)
			{
				view.m_awards = awards;
				view.m_title = title;
				view.m_center_msg = msg;
				view.m_award_msg = awardmsg;
				view.m_AnimationType = tp;
				view.onEventListener = callback;
			}
		});
	}

	/// <summary>
	/// Static, so ToExit closes the dialog through DialogGlobal rather than through this instance.
	/// </summary>
	public static void hide()
	{
		DialogGlobal.hideAwardView();
	}

	public static void showToast(string msg, params string[] item)
	{
		// An empty message shows nothing, not even the falling items.
		if (string.IsNullOrEmpty(msg))
		{
			return;
		}
		DialogGlobal.toast(msg, false, 3f);
		if (item == null)
		{
			return;
		}
		for (int i = 0; i < item.Length; i++)
		{
			string tmpItemId = item[i];
			string itemIdFile = FileUtil.getInstance().getItemIdFile(tmpItemId, false);
			if (!string.IsNullOrEmpty(itemIdFile))
			{
				FileUtil.getInstance().loadfile<Sprite>(itemIdFile, delegate(Sprite sp)
				{
					if (sp != null)
					{
						// The loop limit is drawn again from 20 to 29 on every pass, so the count
						// is not fixed by one draw.
						for (int j = 0; j < UnityEngine.Random.Range(20, 30); j++)
						{
							GameObject coin = new GameObject(itemIdFile);
							Image image = coin.AddComponent<Image>();
							image.sprite = sp;
							image.SetNativeSize();
							coin.transform.parent = DialogGlobal.Instance.canvas;
							coin.transform.localScale = Vector3.one;
							// Coins start in canvas-local space at x from -640 to 640 and y from
							// 360 to 410.
							coin.transform.localPosition = new Vector3(UnityEngine.Random.Range(-640f, 640f), UnityEngine.Random.Range(360f, 410f), 0f);
							// Each coin waits 0.08 + 0.05 × j seconds (0.08 s for the first, 0.53
							// s for j 9), so they drop in a staggered stream. Each then falls
							// linearly to world y 0 and is destroyed.
							new Util.Timer().setCallbackFunc(delegate(object o)
							{
								coin.transform.DOMoveY(0f, UnityEngine.Random.Range(1.2f, 2f), false).SetEase(Ease.Linear).OnComplete(delegate
								{
									UnityEngine.Object.Destroy(coin);
								});
							}).setInterval(0.08f + (float)j * 0.05f).start(null);
						}
					}
				});
			}
		}
	}
}
