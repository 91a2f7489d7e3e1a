/*
 * Represents one poker card on a Unity Image. Static helpers turn an integer code into a sprite
 * name or display text. Instance methods load the face or back sprite from Resources, deal the
 * card from cardSlot with DOTween, flip it by squashing its width, and raise or lower it for
 * selection. Every public method calls init first, so a card works even before Awake. init records
 * the layout position and width that later resets, deals and flips return to. sendCard and turn
 * report completion through the done callback once their tweens finish.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 一张扑克牌。牌值 code = 花色*16 + 点数，花色 1方块 2梅花 3红桃 4黑桃，点数 1=A ... 13=K。
/// 牌面名为 点数字符+花色字符 (如 "AS"、"2H")，图片在 common/poker/ 下，背面为 common/poker/back。
/// </summary>
public class Card : MonoBehaviour
{
    /// <summary>
    /// Indexed by rank-1 and joined with SUITS, in that order, to form sprite names.
    /// </summary>
    private static string[] RANKS = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K" };
    private static string[] RANK_TEXTS = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
    private static string[] SUITS = { "D", "C", "H", "S" };
    private static string[] SUIT_TEXTS = { "♦", "♣", "♥", "♠" };
    /// <summary>
    /// Indexed by type-1, so type 1 gives the first entry and type 10 the last.
    /// </summary>
    private static string[] CARD_TYPES = { "皇家同花顺", "同花顺", "四条", "葫芦", "顺子", "同花", "三条", "两对", "一对", "高牌" };
    private const string SPRITE_PATH = "common/poker/";
    /// <summary>
    /// Upward local-space offset that selectCard adds to homePosition.
    /// </summary>
    private const float SELECT_DY = 20f;

    //发牌的起点
    public Transform cardSlot;
    /// <summary>
    /// True while the face is shown. sendCard sets it before the flip finishes, so callers see the
    /// final state early.
    /// </summary>
    public bool isOpen = false;
    /// <summary>
    /// When set, setScale and turn give the x scale a negative sign, mirroring the card.
    /// </summary>
    public bool isReverse = false;
    public bool isMe = false;

    /// <summary>
    /// Sprite name such as "AS". A null key means only the back can ever be shown.
    /// </summary>
    private string cardKey;
    private Image image;
    /// <summary>
    /// Captured once in init. Reset, deal and deselect all return here, so the card must sit in its
    /// final layout position before its first init.
    /// </summary>
    private Vector3 homePosition;
    /// <summary>
    /// Kept positive so that isReverse alone decides the sign of the x scale.
    /// </summary>
    private float scaleX = 1f;
    private bool isSelected = false;
    private bool bInited = false;

    void Awake()
    {
        init();
    }

    //TableScene 在牌的 Awake 之前就会调用，所以每个方法都先初始化
    private void init()
    {
        // Runs only once, so a card that is later moved or raised never records that spot as its
        // home.
        if (bInited)
        {
            return;
        }
        bInited = true;
        image = GetComponent<Image>();
        homePosition = transform.localPosition;
        scaleX = Mathf.Abs(transform.localScale.x);
        // A zero width captured here would leave setScale and turn restoring an invisible card.
        if (scaleX == 0f)
        {
            scaleX = 1f;
        }
    }

    /// <summary>
    /// text=false: 牌面名 ("AS")，无效牌值返回 null (背面)；text=true: 显示文字 ("♠A")，无效牌值返回空串
    /// </summary>
    public static string getCard(int code, bool text = false)
    {
        // Example: code 65 gives suit 4 and rank 1, so "AS", or "♠A" in text mode.
        int suit = code / 16;
        int rank = code % 16;
        // Codes outside suits 1..4 or ranks 1..13 are invalid, including 0, negatives and 14 (suit
        // 0).
        if (suit < 1 || suit > 4 || rank < 1 || rank > 13)
        {
            return text ? string.Empty : null;
        }
        if (text)
        {
            return SUIT_TEXTS[suit - 1] + RANK_TEXTS[rank - 1];
        }
        return RANKS[rank - 1] + SUITS[suit - 1];
    }

    /// <summary>
    /// 牌型名 1皇家同花顺 ... 10高牌，其他返回 null
    /// </summary>
    public static string getCardType(int type)
    {
        if (type < 1 || type > CARD_TYPES.Length)
        {
            return null;
        }
        return CARD_TYPES[type - 1];
    }

    public void setCard(string key, bool show = false)
    {
        init();
        cardKey = key;
        setFace(show);
    }

    public void show()
    {
        init();
        gameObject.SetActive(true);
        setFace(true);
    }

    public void hide()
    {
        init();
        setFace(false);
    }

    /// <summary>
    /// Kills running tweens so no pending OnComplete fires later. It then restores position, width,
    /// selection and colour before deactivating.
    /// </summary>
    public void hideCard()
    {
        init();
        transform.DOKill();
        transform.localPosition = homePosition;
        setScale(scaleX);
        isSelected = false;
        isOpen = false;
        setEnabled();
        gameObject.SetActive(false);
    }

    public void sendCard(string key, bool show = true, float time = 0.2f, float cutTime = 0.2f)
    {
        sendCard(null, key, show, time, cutTime);
    }

    /// <summary>
    /// 发牌：从 cardSlot 飞到自己的位置 (time 秒)，show 时再用 cutTime 秒翻开，完成后回调 done
    /// </summary>
    public void sendCard(Action<Card> done, string key, bool show, float time, float cutTime)
    {
        init();
        // Stops any earlier deal or flip so its callback cannot run on top of this deal.
        transform.DOKill();
        gameObject.SetActive(true);
        cardKey = key;
        isSelected = false;
        setScale(scaleX);
        setFace(false);
        // A null key is never flipped open, even when show is true.
        bool open = show && key != null;
        isOpen = open;
        // When open, done is called from the end of the flip. Otherwise it is called directly.
        Action end = delegate
        {
            if (open)
            {
                turn(true, cutTime, done);
            }
            else if (done != null)
            {
                done(this);
            }
        };
        // With no slot, or with time 0, the card snaps home and done can run before sendCard
        // returns.
        if (cardSlot != null && time > 0f)
        {
            // The slot's world position is applied, and the tween then moves back to home in local
            // space.
            transform.position = cardSlot.position;
            transform.DOLocalMove(homePosition, time).OnComplete(delegate
            {
                end();
            });
        }
        else
        {
            transform.localPosition = homePosition;
            end();
        }
    }

    public void turnDown(Action<Card> done)
    {
        init();
        isOpen = false;
        turn(false, 0.2f, done);
    }

    public void setEnabled()
    {
        init();
        if (image != null)
        {
            image.color = Color.white;
        }
    }

    public void setDisabled()
    {
        init();
        if (image != null)
        {
            // A grey tint multiplies the sprite's colours, which dims the card.
            image.color = new Color(114f / 255f, 114f / 255f, 114f / 255f);
        }
    }

    public void selectCard()
    {
        init();
        if (isSelected)
        {
            return;
        }
        isSelected = true;
        // The offset is applied to homePosition rather than to the current spot, and the guard
        // above stops repeated calls from stacking.
        transform.localPosition = homePosition + new Vector3(0f, SELECT_DY, 0f);
    }

    public void deselectCard()
    {
        init();
        if (!isSelected)
        {
            return;
        }
        isSelected = false;
        transform.localPosition = homePosition;
    }

    //翻牌：先压扁到 0，换牌面，再展开
    private void turn(bool open, float time, Action<Card> done)
    {
        // When time is zero or less, the face swaps at once and done runs synchronously.
        if (time <= 0f)
        {
            setFace(open);
            if (done != null)
            {
                done(this);
            }
            return;
        }
        // Keeps y and z unchanged. Each half takes time/2, so 0.2s gives two 0.1s steps.
        Vector3 s = transform.localScale;
        transform.DOScale(new Vector3(0f, s.y, s.z), time / 2).OnComplete(delegate
        {
            setFace(open);
            // Ends at the full width of ±scaleX rather than the starting x, so a flip that began
            // mid-squash still ends fully open.
            transform.DOScale(new Vector3(isReverse ? -scaleX : scaleX, s.y, s.z), time / 2).OnComplete(delegate
            {
                if (done != null)
                {
                    done(this);
                }
            });
        });
    }

    private void setFace(bool open)
    {
        // A request to open is ignored while no key is set.
        isOpen = open && cardKey != null;
        if (image == null)
        {
            return;
        }
        // Loads, for example, "common/poker/AS" or "common/poker/back". If the sprite is missing,
        // the previous overrideSprite stays.
        Sprite sprite = Resources.Load<Sprite>(SPRITE_PATH + (isOpen ? cardKey : "back"));
        if (sprite != null)
        {
            image.overrideSprite = sprite;
        }
    }

    private void setScale(float x)
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(isReverse ? -x : x, s.y, s.z);
    }
}
