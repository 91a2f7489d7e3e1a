/*
 * Drives one player seat at the card table: its name, chip count, hole cards, turn timer, status
 * badge, avatar and VIP frame, plus chip-movement, emoticon and chat-bubble effects. Awake sets up
 * the seat once, mirroring left-hand seats and scaling other players' seats down, then subscribes
 * to TalkView events. The table code calls the public methods as the hand proceeds.
 * Player-triggered events reach the seat through onEmtionEventListener, which matches them against
 * the Player set by setPlayer. The isLocked flag, once set, freezes the status badge and the
 * enable state, and bShowedEmoticon lets only one emoticon play at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using com.garvenix.texas.ui.entity;
using System;
public class Role : MonoBehaviour {
    /// <summary>
    /// Values are passed to the emoticon Animator as its integer "index" parameter, so the declared
    /// order is the animator's numbering.
    /// </summary>
    public enum EmoticonType {
        CRY = 0,
        ANGRY,
        DEFY,
        LAUGH,
        LIKE,
        LOVE,
        VOMIT,
        GRUE,
        BAD,
        FIGHT,
        SMOKE
    }

    public Direct direct;
    public Text nick;
    public Text chips;
    public Text state;
    public Image timeBar;
    public string avatar;
    public Card card1;
    public Card card2;
    public int sit;
    public Transform chipSlot;
    public RectTransform stateBar;
    public AnimateChip chipsAnimate;

    public CanvasGroup canvasGroup;

    public Transform infoPanel;
    public Transform winBorder;
    public Text animateText;
    public Transform cardBar;
    /// <summary>
    /// Resting local position of animateText, captured in Awake so chipsTip can restart its
    /// float-up from the same spot every time.
    /// </summary>
    private Vector3 animateTextPosition;

    public bool isMine;
    private bool isEnabled = true;

    /// <summary>
    /// Blink tween for the time bar; it is killed before any new colour phase starts so that two
    /// blink loops never overlap.
    /// </summary>
    private Sequence sequence;
    /// <summary>
    /// Timer phase marker used by setTimeBar. It is 1 after a refill above half, and otherwise the
    /// last percent at which a colour change fired. It starts at 0.
    /// </summary>
    private float timeStep;
    private bool isLocked;
    private static int[] gChipsGroup = { 10, 50, 100, 500, 1000, 5000, 10000, 50000 };
    public Animator ui_emoticon;
    public Image ui_avatar;
    public Image ui_avatar_frame;
    public Image ui_vipIcon;

    private Player m_Player;
    private static Vector3 girlPosition = Vector3.zero;
    public GameObject msgPrefab;

    /// <summary>
    /// Token returned by TalkView.addOnTalkEventListener; OnDestroy needs it to unsubscribe.
    /// </summary>
    private ulong handler;

	void Awake () {
        // Left-hand seats are turned with revertY, and their text and timer children get the same
        // treatment. Cards, animated text, win border, avatar, VIP icon and emoticon have their X
        // scale negated by scaleX. Because scaleX toggles the sign, running this block twice would
        // undo it.
        if ( direct == Direct.Left ) {

            revertY(this.transform.gameObject, 0);

            if ( infoPanel != null && nick != null && chips != null ) {
                revertY(nick.gameObject, 180);
                revertY(chips.gameObject, 180);
            }

            if ( stateBar != null && state != null) {
                revertY(state.gameObject, 180);
            }

            if(timeBar != null ) {
                revertY(timeBar.gameObject, 180);
            }
            revertY(this.transform.gameObject, 180);

            Image img = infoPanel.FindChild("ChipsIcon").GetComponent<Image>();
            RectTransform rect = img.GetComponent<RectTransform>();
            Vector3 localPostion = rect.localPosition;
            // Moves the chips icon 145 local units right to suit the mirrored layout.
            localPostion.x += 145;

            rect.localPosition = localPostion;

            card1.isReverse = true;
            card2.isReverse = true;

            card1.isMe = isMine;
            card2.isMe = isMine;

            scaleX(card1.gameObject);
            scaleX(card2.gameObject);

            scaleX(animateText.gameObject);
            scaleX(winBorder.gameObject);

            scaleX(ui_avatar.gameObject);
            scaleX(ui_vipIcon.gameObject);
            scaleX(ui_emoticon.gameObject);
        }else {
            revertY(timeBar.gameObject, 0);
        }

        if ( isMine ) {
            this.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
            chipsAnimate.GetComponent<RectTransform>().localScale = new Vector3((direct == Direct.Left ? -1 : 1) * 1.0f, 1.0f, 1.0f);
        } else {
	        // Other players' seats are drawn at 0.8 and their chip animation at 1.25. Since 0.8 ×
	        // 1.25 = 1.0, flying chips look the same size as on the player's own seat. The
	        // negative X keeps left-seat chips unmirrored.
	        this.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);
	        chipsAnimate.GetComponent<RectTransform>().localScale = new Vector3((direct == Direct.Left ? -1 : 1) * 1.25f, 1.25f, 1.25f);
	    }

        stateBar.gameObject.SetActive(false);
        chipsAnimate.gameObject.SetActive(false);


        animateTextPosition = animateText.transform.localPosition;

        // Starts with an empty timer bar. With timeStep still 0, no colour branch fires and only
        // the tween kill runs.
        setTimeBar(0.0f);

        handler = TalkView.addOnTalkEventListener(onEmtionEventListener);
    }

    void OnDestroy() {
        TalkView.removeTalkEventListener(handler);
    }

    public void continueTest() {
        card1.setCard("AS", true);
        card2.setCard("AS", true);
    }

    /// <summary>
    /// Sets the stack to coins, then flies it from the seat's chip slot to the bet spot over 0.6s.
    /// </summary>
    public void betChips(Transform bet, long coins, Action complete=null) {
        chipsAnimate.gameObject.SetActive(true);
        chipsAnimate.setChips(coins);
        chipsAnimate.giveChips(chipSlot.transform, bet, 0.6f, complete);
    }
    public void hideChips() {
        chipsAnimate.gameObject.SetActive(false);
    }
    /// <summary>
    /// Reuses the amount last set on chipsAnimate and moves it from the bet spot to the pot over
    /// 0.8s.
    /// </summary>
    public void sendChips(Transform bet, Transform pot, Action complete=null) {
        chipsAnimate.gameObject.SetActive(true);
        chipsAnimate.giveChips(bet, pot, 0.8f, complete);
    }
    public void getChips(Transform pot, Action complete=null) {
        // The collect sound is scheduled 0.6s in, shortly before the 0.8s flight from the pot
        // finishes.
        StartCoroutine(Util.DelayToDo(() =>
        {
            AudioManager.getInstance().playSound("sound/game/收筹码声");
        }, 0.6f));

        chipsAnimate.gameObject.SetActive(true);
        chipsAnimate.giveChips(pot, chipSlot.transform, 0.8f, complete);
    }

    public void chipsTip(long chips) {
        // Completes any running tip tweens first, so a rapid second win restarts the effect
        // cleanly instead of blending with the old one.
        animateText.DOKill(true);
        animateText.transform.DOKill(true);
        animateText.DOFade(0f, 0f);
        animateText.text = "+" + Util.formatChips10w(chips);
        animateText.transform.localPosition = animateTextPosition;
        Vector3 startPosition = new Vector3(animateTextPosition.x, animateTextPosition.y + 20, animateTextPosition.z);
        Vector3 endPosition = new Vector3(animateTextPosition.x, animateTextPosition.y + 70, animateTextPosition.z);
        // Fades in over 0.7s while rising 20 units, then after 0.8s fades out over 1.2s while
        // rising to 70 units above rest. The whole tip lasts about 2.3s.
        animateText.DOFade(1f, 0.7f);
        animateText.transform.DOLocalMove(startPosition, 0.50f);
        animateText.DOFade(0f, 1.2f).SetDelay(0.8f);
        animateText.transform.DOLocalMove(endPosition, 1.5f).SetDelay(0.8f);
    }

    public void setNick(string nickText) {
        nick.text = nickText;
    }

    public void sendCard1(string cardString=null, bool showCard=true, float time = 0.1f, float cutTime = 0.0f) {
        card1.setEnabled();
        card1.sendCard(cardString, showCard, time, cutTime);
    }
    public void sendCard2(string cardString=null, bool showCard=true, float time = 0.1f, float cutTime = 0.0f) {
        card2.setEnabled();
        card2.sendCard(cardString, showCard, time, cutTime);
    }
    public void showCard1(string cardString) {
        card1.setCard(cardString, true);
    }
    public void showCard2(string cardString) {
        card2.setCard(cardString, true);
    }
    /// <summary>
    /// Highlights the winning hand. Every public card and both hole cards are dimmed first, then
    /// only the listed indexes are re-enabled. Indexes 0–4 address publicCards, 5 is card1 and 6 is
    /// card2, and both hole cards are also selected. Any other value is ignored.
    /// </summary>
    public void showCards(ArrayList cardsIndex, ArrayList publicCards) {

        for(int i=0; i<publicCards.Count; ++i ) {
            Card card = ((Component)publicCards[i]).GetComponent<Card>();
            if ( card != null ) {
                card.setDisabled();
            }
        }

        card1.setDisabled();
        card2.setDisabled();

        for ( int i=0; i<cardsIndex.Count; ++i ) {
            int index = System.Convert.ToInt16(cardsIndex[i]);

            if ( index < 5) {
                Card card = ((Component)publicCards[index]).GetComponent<Card>();
                if ( card != null ) {
                    card.setEnabled();
                }
            }else if ( index == 5 ) {
                card1.setEnabled();
                card1.selectCard();
            }else if ( index == 6 ) {
                card2.setEnabled();
                card2.selectCard();
            }
        }
    }
    public void disabledCards() {
        card1.setDisabled();
        card2.setDisabled();
        card1.deselectCard();
        card2.deselectCard();
    }
    public void hideCard() {
        card1.hideCard();
        card2.hideCard();
        card1.setEnabled();
        card2.setEnabled();
    }

    public void setChips(long chipsText) {
        // Finishes the previous count-up before starting a new 0.4s numeral scramble, so fast chip
        // changes don't fight over the text.
        chips.DOKill(true);
        chips.DOText(Util.formatChips10w(chipsText), 0.4f, false, ScrambleMode.Numerals);
    }
    public void setDisable() {

        // The grey tint and dimmed cards apply even when locked; only the isEnabled flag is
        // protected by the lock.
        ui_avatar.color = new Color(114f/255f, 114f/255f, 114f/255f);

        card1.setDisabled();
        card2.setDisabled();

        if ( !isLocked ) {
            isEnabled = false;
        }
    }
    public void setEnable() {
        // A locked seat ignores re-enabling entirely, so it stays grey.
        if ( !isLocked ) {
            ui_avatar.color = new Color(255f/255f, 255f/255f, 255f/255f);
            isEnabled = true;

            card1.setEnabled();
            card2.setEnabled();
        }
    }

    /// <summary>
    /// No method in this class clears the lock, so a locked seat keeps its current status and grey
    /// state.
    /// </summary>
    public void setLock() {
        isLocked = true;
    }

    public void setPlayer(Player player) {
        this.m_Player = player;

        // The avatar field keeps the name as received, even if the expiry check below replaces the
        // Player's avatar.
        avatar = player.avatar;
        setNick(player.nick);
        setChips(player.coins);
        // An avatar starting with "v" whose vipExpire is earlier than the current UTC time is
        // reset on the Player object itself to "a-0", with VIP experience 0. That makes the VIP
        // level below resolve without VIP.
        if (player.avatar.StartsWith ("v") && player.vipExpire < Util.getUtcTime ()) {
            player.avatar = "a-0";
            player.vipExp = 0;
        }
        setAvatar(player.avatar);
        setVipInfo(Util.getVipLevelFromExp(player.vipExp));
    }

    /// <summary>
    /// Expects percent in 0–1. Crossing above 0.5 after a drain turns the bar green and stops
    /// blinking. Dropping below 0.5 turns it yellow with one 0.6s pulse. Dropping below 0.3 after
    /// that plays a warning sound and turns it red with 17 off/on blinks of 0.6s, about 10.2s.
    /// </summary>
    public void setTimeBar(float percent) {
        timeBar.fillAmount = percent;

        Color color = new Color();

        // Example: 1.0 gives green with timeStep 1, then 0.45 gives yellow with timeStep 0.45,
        // then 0.28 gives red. A single jump from 1.0 straight to 0.2 takes only the yellow
        // branch. timeStep is then 0.2, so the red branch stays skipped until a refill above 0.5.
        if ( percent > 0.5f && timeStep < 0.5f) {
            timeStep = 1f;
            timeBar.DOKill(true);
            if ( sequence != null ) {
                sequence.Kill(true);
                sequence = null;
            }

            color = new Color(27f/255f, 214f/255f, 112f/255f);

            timeBar.DOColor(color, 0f);
        }
        if ( (timeStep >= 0.5f && percent < 0.5f)) {
            timeStep = percent;

            color = new Color(252f/255f, 196f/255f, 74f/255f);


            if ( sequence != null ) {
                sequence.Kill(true);
                sequence = null;
            }

            sequence = DOTween.Sequence();
            sequence.Append(timeBar.DOFade(0.5f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));

            timeBar.DOColor(color, 0.1f);

        } else if (timeStep >= 0.3f && percent < 0.3 ) {
            // Reached only when the yellow branch did not fire on this call, so yellow and red
            // never trigger together.
            AudioManager.getInstance().playSound("sound/game/时间提示");
            timeStep = percent;

            color = new Color(229f/255f, 73f/255f, 73f/255f);
            timeBar.DOColor(color, 0.1f);

            if ( sequence != null ) {
                sequence.Kill(true);
                sequence = null;
            }

            sequence = DOTween.Sequence();
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
            sequence.Append(timeBar.DOFade(0.0f, 0.3f));
            sequence.Append(timeBar.DOFade(1.0f, 0.3f));
        }

        // At zero, any colour or fade tween on the bar is completed immediately.
        if ( percent <= 0 ) {
            timeBar.DOKill(true);
        }
    }

    public void showStatus(string stateText) {
        if ( isLocked ) {
            return;
        }
        // The call may be skipped by hideStatus's fold guard, but the code below overwrites the
        // badge anyway.
        hideStatus();
        cardBar.gameObject.SetActive(false);
        stateBar.gameObject.SetActive(true);

        state.text = stateText;

        Animator animator = stateBar.GetComponent<Animator>();
        if ( direct == Direct.Left ) {
            animator.SetBool("Revert", true);
        }else {
            animator.SetBool("Revert", false);
        }

        // For this label the text is cleared and the AllIn animator state shows the badge instead
        // of text.
        if ( stateText.CompareTo("全下") == 0 ) {
            state.text = string.Empty;
            animator.SetBool("AllIn", true);
        }else {
            animator.SetBool("AllIn", false);
        }

        // Stops any pending Invoke of hideStatus so a fresh badge isn't removed early.
        CancelInvoke("hideStatus");
    }

    /// <summary>
    /// Same badge as showStatus but with cardBar shown, no all-in handling and no cancel of a
    /// pending hide.
    /// </summary>
    public void showCardStatus(string card) {
        if ( isLocked ) {
            return;
        }
        hideStatus();

        stateBar.gameObject.SetActive(true);
        cardBar.gameObject.SetActive(true);
        state.text = card;
        Animator animator = stateBar.GetComponent<Animator>();
        if ( direct == Direct.Left ) {
            animator.SetBool("Revert", true);
        }else {
            animator.SetBool("Revert", false);
        }

        animator.SetBool("AllIn", false);
    }
    public void hideStatus(bool isFold=false) {
        if ( isLocked ) {
            return;
        }
        // A status containing this character survives ordinary hides; only a call with isFold true
        // clears it.
        if ( !isFold && state.text.IndexOf("弃") != -1 ) {
            return ;
        }

        Animator animator = stateBar.GetComponent<Animator>();
        // AllIn is reset only while the animator is active; otherwise showStatus or showCardStatus
        // sets it again before the badge is next seen.
        if ( animator.isActiveAndEnabled ) {
            animator.SetBool("AllIn", false);
        }
        cardBar.gameObject.SetActive(false);
        stateBar.gameObject.SetActive(false);
    }
    public void showWinner() {
        winBorder.gameObject.SetActive(true);
    }
    public void hideWinner() {
        winBorder.gameObject.SetActive(false);
    }
    private void revertY(GameObject o, int rotate) {
        Quaternion rotation = o.GetComponent<RectTransform>().rotation;
        rotation.y = rotate;
        o.GetComponent<RectTransform>().rotation = rotation;
    }
    private void scaleX(GameObject o) {
        Vector3 scale = o.GetComponent<RectTransform>().localScale;
        scale.x = -1 * scale.x;
        o.GetComponent<RectTransform>().localScale = scale;
    }

    private bool bShowedEmoticon = false;
    /// <summary>
    /// Only one emoticon per seat at a time; later calls are dropped until hideEmoticon runs 3s
    /// later. On first use the emoticon is moved from the seat to the seat's parent and stays
    /// there.
    /// </summary>
    public void showEmoticon(bool isVip = false, EmoticonType tp = EmoticonType.SMOKE) {
        if (bShowedEmoticon) {
            return;
        }
        bShowedEmoticon = true;
        if(ui_emoticon!=null) {
            if(ui_emoticon.transform.parent == this.transform){
                ui_emoticon.transform.SetParent(this.transform.parent);
            }
            // When the VIP flag changes, the index is applied 0.02s later rather than in the same
            // call as the flag.
            if(ui_emoticon.GetBool("isVip") != isVip) {
                ui_emoticon.SetBool("isVip", isVip);
                StartCoroutine(Util.DelayToDo(delegate {
                    ui_emoticon.SetInteger("index", (int)tp);
                }, 0.02f));
            }else {
                ui_emoticon.SetInteger("index", (int)tp);
            }
            Invoke("hideEmoticon", 3.0f);
        }
    }

    /// <summary>
    /// Maps a menu slot to an emoticon, with a different table for VIP and regular sets. For
    /// example, slot 3 gives LAUGH for VIP and ANGRY otherwise. Slots outside 0–6 fall back to CRY
    /// for both.
    /// </summary>
    public void showEmoticon(bool isVip = false, int index = 0) {
        EmoticonType tp = EmoticonType.CRY;
        switch (index) {
            case 0:
                tp = isVip ? EmoticonType.CRY : EmoticonType.FIGHT;
                break;
            case 1:
                tp = isVip ? EmoticonType.ANGRY : EmoticonType.GRUE;
                break;
            case 2:
                tp = isVip ? EmoticonType.DEFY : EmoticonType.BAD;
                break;
            case 3:
                tp = isVip ? EmoticonType.LAUGH : EmoticonType.ANGRY;
                break;
            case 4:
                tp = isVip ? EmoticonType.LIKE : EmoticonType.SMOKE;
                break;
            case 5:
                tp = isVip ? EmoticonType.LOVE : EmoticonType.LAUGH;
                break;
            case 6:
                tp = isVip ? EmoticonType.VOMIT : EmoticonType.LIKE;
                break;
        }
        showEmoticon(isVip, tp);
    }
    void hideEmoticon() {
        bShowedEmoticon = false;
        if (ui_emoticon!=null) {
            // Index -1 is the animator's no-emoticon value; clearing the guard allows the next
            // emoticon.
            ui_emoticon.SetInteger("index", -1);
        }
    }

    public void setAvatar(string avatar) {
        if ( ui_avatar != null ) {
            Sprite sprite = Util.getHeadSprite(avatar);
            if ( sprite != null ) {
                ui_avatar.overrideSprite = sprite;
            }
        }
    }

    /// <summary>
    /// Level below 1 hides the icon and uses frame0. Otherwise the frame is (level-1)/3+1 capped at
    /// 3: levels 1–3 use frame1, 4–6 frame2, and 7 or more frame3 (level 10 gives 4, capped to 3).
    /// </summary>
    public void setVipInfo(int level) {
        if(level < 1) {
            ui_vipIcon.gameObject.SetActive(false);
            Sprite frameSprite = Resources.Load<Sprite>("common/heads/frame0");
            ui_avatar_frame.overrideSprite = frameSprite;
        }else {
            ui_vipIcon.gameObject.SetActive(true);
            Sprite vip = Util.getVipSmallIconSprite(level);
            ui_vipIcon.overrideSprite = vip;
            int index = (level - 1) / 3 + 1;
            if(index > 3) {
                index = 3;
            }
            Sprite frameSprite = Resources.Load<Sprite>("common/heads/frame" + index);
            ui_avatar_frame.overrideSprite = frameSprite;

            Animator an = ui_vipIcon.gameObject.GetComponent<Animator>();
            if (an != null) {
                // The icon animator's "active" flag is set 0.02s later through a timer, and is
                // true only from level 10.
                new Util.Timer().setInterval(0.02f).setCallbackFunc(delegate (object obj) {
                    an.SetBool("active", level >= 10);
                }).start();

            }
        }
    }

    private TableUserDialog dialogMsg;

    /// <summary>
    /// The bubble is created from msgPrefab on first use and reused afterwards, anchored to this
    /// seat. Returns whatever the bubble's show reports.
    /// </summary>
    public bool showDialogMsg(string msg) {
        if (dialogMsg == null) {
            GameObject o = Instantiate(msgPrefab);
            dialogMsg = o.GetComponent<TableUserDialog>();
            dialogMsg.ui_point = this.transform;
        }
        return dialogMsg.show(msg);
    }

    public void showDialogMsg(int index) {
        string msg = string.Empty;
        // Any avatar name containing "a" picks the first phrase set; otherwise the second set is
        // used.
        bool isMale = avatar.IndexOf("a") != -1;
        AudioManager.DUB_TYPE tp = AudioManager.DUB_TYPE.HELLO;
        switch (index) {
        case 0:
            msg = isMale ? "嘿~大家好啊~" : "你们好呀~";
            tp = AudioManager.DUB_TYPE.HELLO;
            break;
        case 1:
            msg = isMale ? "打的好!是个高手!" : "哇~真的好厉害啊~";
            tp = AudioManager.DUB_TYPE.GOOLD;
            break;
        case 2:
            msg = isMale ? "今天就让你在这儿输个精光!" : "让你知道老娘的厉害~!";
            tp = AudioManager.DUB_TYPE.COWED;
            break;
        case 3:
            msg = isMale ? "哈哈~对不住了~" : "嘻嘻~我就全收下啦~";
            tp = AudioManager.DUB_TYPE.BESORRY;
            break;
        case 4:
            msg = isMale ? "你倒是下呀~!怕了么?!" : "嘁~一脸怂样~就知道你不敢跟~";
            tp = AudioManager.DUB_TYPE.TAUNT;
            break;
        case 5:
            msg = isMale ? "喂喂~你丫能不能快点儿~!" : "唔嗯~我都快睡着了~";
            tp = AudioManager.DUB_TYPE.URGE;
            break;
        case 6:
            msg = isMale ? "好样的!替我收了他!" : "干得漂亮~你一定会赢的~";
            tp = AudioManager.DUB_TYPE.COMEON;
            break;
        // Unknown phrase indexes show nothing and play no voice.
        default:
            return;
        }
        //先将弹出框显示出来，才播放语音
        if (showDialogMsg(msg)) {
            AudioManager.getInstance().dubSay(tp, m_Player);
        }
    }


    /// <summary>
    /// Handles a TalkView event only when this seat is active and holds the player with that uid.
    /// Returning false leaves the event for other seats. tp 0 sends a tip, 1 a chat phrase, 2 a
    /// regular emoticon and 3 a VIP emoticon; any other tp is accepted with no effect.
    /// </summary>
    private bool onEmtionEventListener(string uid, int tp, int index) {
        if(!this.gameObject.activeSelf || m_Player == null || m_Player.uid != uid) {
            return false;
        }
        if(tp == 0) {
            kissGirl();
        }else if(tp == 1) {
            showDialogMsg(index);
        }else if(tp == 2) {
            showEmoticon(false, index);
        }else if(tp == 3) {
            showEmoticon(true, index);
        }
        return true;
    }


    private void kissGirl() {
        showDialogMsg("美女，给点好牌！");
        AudioManager.getInstance().playSound("sound/game/给小费");

        // The dealer target is shared by every seat through a static field and worked out once.
        // Vector3.zero marks it as not yet computed. Without a Table/Dealer object it falls back
        // to 278 units up, scaled by the root's X scale.
        if (girlPosition == Vector3.zero) {
            Transform root = this.transform.root;
            Transform dealer = root.Find("Table/Dealer");
            if (dealer != null) {
                girlPosition = dealer.position;
            } else {
                girlPosition = new Vector3(0, 278 * root.localScale.x, 0);
            }
        }


        // A temporary chip worth the local player's bigBet starts at the seat's chip slot. It
        // flies in world space to the dealer over 0.8s after a 0.1s delay, then posts the
        // thank-you message and destroys itself.
        GameObject o = new GameObject("gChip");
        o.transform.SetParent(this.transform);
        o.transform.localScale = Vector3.one;
        RectTransform rect = o.AddComponent<RectTransform>();
        rect.pivot = new Vector2(0.5f, 0.5f);
        Chips chips = o.AddComponent<Chips>();
        chips.setChips(DataGlobal.player.bigBet);
        Vector3 startPos = this.chipSlot.transform.position;
        o.transform.position = startPos;

        o.transform.DOMove(girlPosition, 0.8f).SetDelay(0.1f).SetEase(Ease.OutQuad).OnComplete(delegate {
            TalkView.showDealerMsg("谢谢" + m_Player.nick + "的打赏!", true);
            Destroy(o);
        });

    }

}
