/*
 * A carousel card for VIP levels that sits in one of three slots, left, right or centre, and shows
 * the icon and description for cur_level. MoveLeft and MoveRight shift the card one slot with a
 * 0.36 s move, fade and scale; halfway through, resetView re-runs init to refresh the content and
 * sibling order. When the move ends the title objects switch and, if the card has reached the
 * centre, the callback gets its level. Levels wrap over the length of MsgConfigs, which the moves
 * rely on being set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;

namespace com.garvenix.texas.ui.entity
{
    public class VipItem : MonoBehaviour
    {
        public enum PosType
        {
            LEFT,
            RIGHT,
            CENTER
        }

        public GameObject ui_title1;
        public GameObject ui_title2;
        public Transform ui_pos_left;
        public Transform ui_pos_right;
        public Transform ui_pos_center;
        public CanvasGroup m_canvasGroup;

        public Image ui_vip_icon;
        public Text ui_content;

        public PosType cur_pos;
        public Animator ui_Animator;

        private int cur_level;
        private bool bMoveing = false;
        private int to_index = 0;
        /// <summary>
        /// Static description table shared by all cards; entry level-1 holds the text for that
        /// level, and its length is the level count used for wrapping.
        /// </summary>
        public static string[] MsgConfigs;

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Levels 10 and up in the centre slot are drawn by the Animator, with the override sprite
        /// cleared; otherwise the static sprite is shown at native size and the Animator's level is
        /// set to 0. The icon is left alone when no sprite exists for the level, and the text
        /// changes only for levels 1 to MsgConfigs.Length.
        /// </summary>
        public void init(int level)
        {
            cur_level = level;
			Sprite sp = Util.getVipIconSprite(level);
            if (sp != null)
            {
                if (cur_level >= 10 && cur_pos == PosType.CENTER) // this is animation
                {
                    ui_vip_icon.overrideSprite =  null;
                    ui_Animator.SetInteger("level", cur_level);
                }
                else
                {
                    ui_Animator.SetInteger("level", 0);
                    ui_vip_icon.overrideSprite = sp;
                    ui_vip_icon.SetNativeSize();
                }
            }

            if (MsgConfigs != null && cur_level <= MsgConfigs.Length && cur_level > 0)
            {
                ui_content.text = MsgConfigs[cur_level - 1];
            }

            ui_title1.SetActive(cur_pos != PosType.CENTER);
            ui_title2.SetActive(cur_pos == PosType.CENTER);
        }

        /// <summary>
        /// Wraps cur_level before display: above the count it becomes 1, below 1 it becomes the
        /// count. Does nothing while MsgConfigs is null.
        /// </summary>
        private void init()
        {
            if (MsgConfigs == null) {
                return;
            }
            if (cur_level > MsgConfigs.Length) {
                init(1);
            } else if (cur_level < 1) {
                init(MsgConfigs.Length);
            } else {
                init(cur_level);
            }
        }

        /// <summary>
        /// Slots rotate left to right, right to centre, centre to left. A card jumping from left to
        /// right moves three levels ahead, e.g. with 10 configs level 9 becomes 3+9-10 = 2. The
        /// centre-bound card gets sibling index 3 and the others 0, applied in resetView; calls
        /// during a move are ignored.
        /// </summary>
        public void MoveLeft(System.Action<int> callback = null)
        {
            if (bMoveing) {
                return;
            }
            bMoveing = true;
            to_index = 0;
            Vector3 position = ui_pos_center.position;
            float scale = 1f;
            float alpha = 1f;
            if (cur_pos == PosType.LEFT) {
                position = ui_pos_right.position;
                scale = 0.8f;
                alpha = 0.6f;
                cur_pos = PosType.RIGHT;
                if (cur_level + 3 > MsgConfigs.Length) {
                    cur_level = 3 + cur_level - MsgConfigs.Length;
                } else {
                    cur_level += 3;
                }
            } else if (cur_pos == PosType.RIGHT) {
                to_index = 3;
                cur_pos = PosType.CENTER;
            } else {
                position = ui_pos_left.position;
                scale = 0.8f;
                alpha = 0.6f;
                cur_pos = PosType.LEFT;
            }
            float aniamtion_time = 0.36f;
            transform.DOMove(position, aniamtion_time).OnComplete(() => { bMoveing = false; ui_title1.SetActive(cur_pos != PosType.CENTER); ui_title2.SetActive(cur_pos == PosType.CENTER); if (cur_pos == PosType.CENTER && callback != null) callback(cur_level); }); 
            m_canvasGroup.DOFade(alpha, aniamtion_time);
            transform.DOScale(new Vector3(scale, scale, scale), aniamtion_time);
            // Content and sibling order change at half the animation time, while the card is
            // mid-move.
            Invoke("resetView", aniamtion_time / 2);
        }

        void resetView()
        {
            init();
            transform.SetSiblingIndex(to_index);
        }

        /// <summary>
        /// Mirror of MoveLeft: right to left, left to centre, centre to right. A card jumping from
        /// right to left moves three levels back with wrapping, e.g. with 10 configs level 2
        /// becomes 10-(3-2) = 9.
        /// </summary>
        public void MoveRight(System.Action<int> callback = null)
        {
            if (bMoveing) {
                return;
            }
            bMoveing = true;
            to_index = 0;
            Vector3 position = ui_pos_center.position;
            float scale = 1f;
            float alpha = 1f;
            if (cur_pos == PosType.LEFT) {
                to_index = 3;
                cur_pos = PosType.CENTER;
            } else if (cur_pos == PosType.RIGHT) {
                position = ui_pos_left.position;
                scale = 0.8f;
                alpha = 0.6f;
                cur_pos = PosType.LEFT;
                if ( cur_level - 3 < 1) {
                    cur_level = MsgConfigs.Length - (3 - cur_level);
                } else {
                    cur_level -= 3;
                }
            } else {
                position = ui_pos_right.position;
                scale = 0.8f;
                alpha = 0.6f;
                cur_pos = PosType.RIGHT;
            }
            float aniamtion_time = 0.36f;
            transform.DOMove(position, aniamtion_time).OnComplete(() => { bMoveing = false; ui_title1.SetActive(cur_pos != PosType.CENTER); ui_title2.SetActive(cur_pos == PosType.CENTER); if (cur_pos == PosType.CENTER && callback != null) callback(cur_level); }); 
            m_canvasGroup.DOFade(alpha, aniamtion_time);
            transform.DOScale(new Vector3(scale, scale, scale), aniamtion_time);
            Invoke("resetView", aniamtion_time / 2);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
