/*
 * Shows a ranking panel that slides down into place with a rank sprite and slides back up when
 * dismissed. The static show asks DialogGlobal to create the view, passing a delegate that stores
 * the rank and an exit callback on the new instance. Start picks the sprite, tweens the panel in
 * and routes the touch targets to the same onKeyDown handler that handleKey feeds. Input is
 * ignored until the entry tween completes, and destruction clears the static instance and fires
 * the destroy and exit callbacks.
 */
namespace com.garvenix.texas.ui.entity {
    using DG.Tweening;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class RankingView : MonoBehaviour {
        public Sprite[] m_rank_sprite;
        public Image m_Image;
        public Transform ui_pannel;
        public GameObject ui_touch_sure;
        public GameObject ui_touch_cancel;
        public GameObject ui_touch_outside;
        private int m_index;
        private Action onExitListener;
        public Action onDestroyListener;
        private bool bShowed;
        /// <summary>
        /// Holds the live instance so show opens no second view while one exists; OnDestroy sets it
        /// back to null.
        /// </summary>
        public static RankingView m_RankingView;

        private void Awake() {
            m_RankingView = this;
            // Starts the panel 730 units above its resting spot, so Start's tween to zero slides
            // it down into view.
            this.ui_pannel.localPosition += new Vector3(0f, 730f, 0f);
        }

        private void OnDestroy() {
            m_RankingView = null;
            if (this.onDestroyListener != null) {
                this.onDestroyListener();
            }
            if (this.onExitListener != null) {
                this.onExitListener();
            }
        }

        private void onKeyDown(KeyCode keyCode) {
            // Only Escape and KeypadEnter dismiss; bShowed blocks dismissal during the entry tween
            // and after an exit has already begun.
            if (this.bShowed && ((keyCode == KeyCode.Escape) || (keyCode == KeyCode.KeypadEnter))) {
                this.ToExit();
            }
        }

        public bool handleKey() {
            // A right mouse click counts as back only with fewer than two touches.
            if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && (Input.touchCount < 2))) {
                this.onKeyDown(KeyCode.Escape);
                return true;
            }
            if (Keyboard.isKeyDownMenu) {
                this.onKeyDown(KeyCode.Menu);
                return true;
            }
            if (Keyboard.isKeyDownLeft) {
                this.onKeyDown(KeyCode.LeftArrow);
                return true;
            }
            if (Keyboard.isKeyDownRight) {
                this.onKeyDown(KeyCode.RightArrow);
                return true;
            }
            if (Keyboard.isKeyDownUp) {
                this.onKeyDown(KeyCode.UpArrow);
                return true;
            }
            if (Keyboard.isKeyDownDown) {
                this.onKeyDown(KeyCode.DownArrow);
                return true;
            }
            if (Keyboard.isKeyDownEnter) {
                this.onKeyDown(KeyCode.KeypadEnter);
            }
            // Reports the input as handled even when no key matched.
            return true;
        }

        public static void hide() {
            DialogGlobal.hideRankingView();
        }

        public static void show(int rank, Action callback = null) {
            if (m_RankingView == null) {
                DialogGlobal.showRankingView(delegate (RankingView rankingView) {
                    rankingView.m_index = rank;
                    rankingView.onExitListener = callback;
                });
            }
        }

        private void Start() {
            // m_index is 1-based: rank 1 selects m_rank_sprite[0]; a rank below 1 or past the
            // array length leaves the image's sprite unchanged.
            if (((this.m_rank_sprite != null) && (this.m_index > 0)) && (this.m_index <= this.m_rank_sprite.Length)) {
                Sprite sprite = this.m_rank_sprite[this.m_index - 1];
                this.m_Image.overrideSprite = sprite;
                this.m_Image.SetNativeSize();
            }
            this.ui_pannel.DOLocalMove(Vector3.zero, 0.6f, false).SetEase<Tweener>(Ease.OutQuint).OnComplete<Tweener>(delegate {
                this.bShowed = true;
            });
            if (this.ui_touch_sure != null) {
                EventTriggerListener.Get(this.ui_touch_sure).onClick = go => this.onKeyDown(KeyCode.KeypadEnter);
            }
            if (this.ui_touch_cancel != null) {
                EventTriggerListener.Get(this.ui_touch_cancel).onClick = go => this.onKeyDown(KeyCode.Escape);
            }
            if (this.ui_touch_outside != null) {
                EventTriggerListener.Get(this.ui_touch_outside).onClick = go => this.onKeyDown(KeyCode.Escape);
            }
        }

        private void ToExit() {
            // Clearing the flag first stops a second key press from starting another exit tween
            // while this one runs.
            this.bShowed = false;
            this.ui_pannel.DOLocalMoveY(1080f, 0.32f, false).SetEase<Tweener>(Ease.OutSine).OnComplete<Tweener>(delegate {
                hide();
            });
        }

        private void Update() {
        }
    }
}
