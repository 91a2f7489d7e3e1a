/*
 * Runs a three-reel slot machine panel with a luck slider. Start caches reel origins and layout
 * sizes, then registers with SlotManager and the player's info listeners; OnDestroy removes both
 * registrations. When SlotManager reports a result, onSocketEvent spins the reels to the given
 * indices and prepares the award. Each reel loops a six-symbol strip several times at changing
 * speed and then eases to its target. When all three have stopped, coin images drop and the award
 * panel slides in, and the last coin to land schedules resetSlider.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
    public class SlotMachine : MonoBehaviour
    {

        public GameObject ui_normal;
        public GameObject ui_full;
        public Slider ui_slider;

        public Transform ui_p1;
        public Transform ui_p2;
        public Transform ui_p3;
        private Vector3 p1OriginPos;
        private Vector3 p2OriginPos;
        private Vector3 p3OriginPos;
        public Sprite spriteCoin;
        public Sprite spriteBean;
        private float itemDy = 70f;
        private float rootScale = 1.0f;
        private float runP1Time = 0.22f;
        private float runP2Time = 0.24f;
        private float runP3Time = 0.26f;
        /// <summary>
        /// Counts reels that have stopped in the current spin; onRunEnded acts on the third.
        /// </summary>
        private int status = 0;

        private ulong userHandler;
        public Transform ui_award_panel;
        public Image ui_award_image;
        public Text ui_award_txt;
        private float panelHeight = 0f;
        /// <summary>
        /// True from startRun until all three reels stop, which blocks overlapping spins and new
        /// results.
        /// </summary>
        private bool bStartRun = false;

        private Sprite curAwardSprite;
        private int curAwardnums;

        public Action onDestroyListener;

        void Start()
        {
            resetSlider();
            Transform root = transform.root;
            // Root scale converts the panel height from local units to screen pixels in
            // showAwards.
            rootScale = transform.root.localScale.x;
            panelHeight = ui_award_image.transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta.y;
            p1OriginPos = ui_p1.localPosition;
            p2OriginPos = ui_p2.localPosition;
            p3OriginPos = ui_p3.localPosition;
            SlotManager.getInstance().onEventListener = onSocketEvent;
            // The returned handle is kept so OnDestroy can remove this listener.
            userHandler = DataGlobal.player.addOnUserInfoListener(onUserInfoChange);
        }

        void Update()
        {
        }

        void OnDestroy()
        {
            SlotManager.getInstance().onEventListener = null;
            DataGlobal.player.removeOnUserInfoListener(userHandler);
            if(onDestroyListener != null)
            {
                onDestroyListener();
            }
        }

        private void onUserInfoChange(System.Collections.Hashtable info)
        {
            if (info.ContainsKey("lucky"))
            {
                setSlider(DataGlobal.player.lucky);
            }
        }

        public void resetSlider()
        {
            status = 0;
            ui_award_panel.gameObject.SetActive(false);
            ui_normal.SetActive(true);
            ui_full.SetActive(false);
            setSlider(DataGlobal.player.lucky);
        }

        /// <summary>
        /// Adds to the current position and clamps to 0..1, so 0.9 + 0.25 gives 1. A full slider
        /// that would stay full is not reassigned.
        /// </summary>
        public void updateSlider(float value)
        {
            value = ui_slider.value + value;
            if (value < 0.0f)
            {
                value = 0.0f;
            }
            if (value > 1.0f)
            {
                value = 1.0f;
            }
            if (ui_slider.value == 1f && value == 1f)
            {
                return;
            }
            ui_slider.value = value;
        }

        public void updateSlider(int value)
        {
            float value2 = ((float)value) / 100f;
            updateSlider(value2);
        }

        public void setSlider(float value)
        {
            if (value < 0.0f)
            {
                value = 0.0f;
            }
            if (value > 1.0f)
            {
                value = 1.0f;
            }
            if (ui_slider.value == 1f && value == 1f)
            {
                return;
            }
            ui_slider.value = value;
        }

        /// <summary>
        /// Treats the integer as a percentage, so 25 becomes 0.25.
        /// </summary>
        public void setSlider(int value)
        {
            float value2 = ((float)value) / 100f;
            setSlider(value2);
        }

        void onFullValue()
        {
            ui_normal.SetActive(false);
            ui_full.SetActive(true);
        }

        /// <summary>
        /// Ignored while a spin is running; otherwise shows the full view and starts all three
        /// reels together.
        /// </summary>
        void startRun(int p1, int p2, int p3)
        {
            if(bStartRun)
            {
                return;
            }

            bStartRun = true;
            ui_normal.SetActive(false);
            ui_full.SetActive(true);

            p1RunTo(p1);
            p2RunTo(p2);
            p3RunTo(p3);
        }


        void p1RunTo(int index)
        {
            p1RunRep(index, 10);
        }
        void p1RunRep(int index,int times = 10)
        {
            --times;
            // Ends when times drops below 0, so this reel makes ten passes (times 9 to 0). The
            // other two reels stop at times <= 0 and make nine.
            if (times < 0)
            {
                p1RunEnd(index);
                return;
            }
            float tim = runP1Time;
            // timp falls from 4 to 0 as times goes 9 to 5, then rises to 4 by times 0, so passes
            // go slow, fast, slow. At times 9 the per-symbol time is 0.22, or 1.32 s per pass. At
            // times 5 it is 0.044, which is raised to the 0.1 floor.
            int timp = times > 4 ? times - 5 : 4 - times;
            tim = tim * ((timp + 1) / 5f);
            if (tim < 0.1f)
            {
                tim = 0.1f;
            }
            ui_p1.localPosition = p1OriginPos;
            ui_p1.DOLocalMoveY(p1OriginPos.y - itemDy * 6, tim * 6).SetEase(Ease.Linear).OnComplete( () => {
                p1RunRep(index, times);
            });
        }
        void p1RunEnd(int index)
        {
            ui_p1.localPosition = p1OriginPos;
            // Index 0 is treated as 6, so the reel still travels a full strip. The ease takes
            // runP1Time * (index + 6); index 2 gives 0.22 * 8 = 1.76 s.
            index = index == 0 ? 6 : index;
            float t = runP1Time * (index + 6);
            ui_p1.DOLocalMoveY(p1OriginPos.y - itemDy * index, t).SetEase(Ease.OutSine).OnComplete(() => {
                onRunEnded();
            });
        }
        void p2RunTo(int index)
        {
             p2RunRep(index,10); 
        }
        void p2RunRep(int index, int times = 10)
        {
            --times;
            if(times <= 0)
            {
                p2RunEnd(index);
                return;
            }
            float tim = runP2Time;
            int timp = times > 4 ? times - 5 : 4 - times;
            tim = tim * ((timp + 1) / 5f);
            if (tim < 0.1f)
            {
                tim = 0.1f;
            }
            ui_p2.localPosition = p2OriginPos;
            ui_p2.DOLocalMoveY(p2OriginPos.y - itemDy * 6, tim * 6).SetEase(Ease.Linear).OnComplete(() => {
                p2RunRep(index, times);
            });
        }
        void p2RunEnd(int index)
        {
            ui_p2.localPosition = p2OriginPos;
            index = index == 0 ? 6 : index;
            // The larger offset (12 here, 18 for the third reel) makes later reels stop later;
            // index 3 gives 0.24 * 15 = 3.6 s.
            float t = runP2Time * (index + 12);
            ui_p2.DOLocalMoveY(p2OriginPos.y - itemDy * index, t).SetEase(Ease.OutSine).OnComplete(() => {
                onRunEnded();
            });
        }

        void p3RunTo(int index)
        {
            p3RunRep(index, 10);
        }
        void p3RunRep(int index, int times = 10)
        {
            --times;
            if (times <= 0)
            {
                p3RunEnd(index);
                return;
            }
            float tim = runP3Time;
            int timp = times > 4 ? times - 5 : 4 - times;
            tim = tim * ((timp + 1) / 5f);
            if (tim < 0.1f)
            {
                tim = 0.1f;
            }
            ui_p3.localPosition = p3OriginPos;
            ui_p3.DOLocalMoveY(p3OriginPos.y - itemDy * 6, tim * 6).SetEase(Ease.Linear).OnComplete(() => {
                p3RunRep(index, times);
            });
        }
        void p3RunEnd(int index)
        {
            ui_p3.localPosition = p3OriginPos;
            index = index == 0 ? 6 : index;
            Debug.Log("index:" + index);
            float t = runP3Time * (index + 18);
            Debug.Log("time:" + t);
            ui_p3.DOLocalMoveY(p3OriginPos.y - itemDy * (index), t).SetEase(Ease.OutSine).OnComplete(() => {
                onRunEnded();
            });

        }
        void onRunEnded()
        {
            // Each reel's final tween calls this once. On the third call the counter resets, coins
            // and the award panel appear, and a new spin is allowed.
            status++;
            if(status == 3)
            {
                status = 0;

                showCoins();
                showAwards();

                bStartRun = false;
            }
        }

        void TestRun()
        {
            startRun(UnityEngine.Random.Range(0,7), UnityEngine.Random.Range(0, 7), UnityEngine.Random.Range(0, 7));
        }

        void showCoins()
        {
            int num = curAwardnums;
            int tmp = num;
            for (int n = 0; n < num; ++n)
            {
                GameObject obj = new GameObject("coin:" + n);
                obj.transform.SetParent(transform);
                Image image = obj.AddComponent<Image>();
                image.sprite = curAwardSprite;
                image.SetNativeSize();
                float s = UnityEngine.Random.Range(0.5f, 1.1f);
                obj.transform.localScale = new Vector3(s, s, s);
                obj.transform.position = new Vector3(UnityEngine.Random.Range(0, Screen.width), UnityEngine.Random.Range(Screen.height + 10, Screen.height + 120), 0);
                // Each coin first waits a random 0.2 to 2 s by moving to its own position. It then
                // falls to screen y 0 with up to 200 px of sideways drift over 3 - s seconds, so
                // larger coins fall faster.
                obj.transform.DOMove(obj.transform.position, UnityEngine.Random.Range(0.2f, 2)).OnComplete(() => {
                    obj.transform.DOMove(new Vector3(obj.transform.position.x+ UnityEngine.Random.Range(-200f, 200f), 0, 0), 3f-1f*s).SetEase(Ease.InSine).OnComplete(()=> {
                         GameObject.Destroy(obj);
                         // tmp counts coins still falling, and the one that brings it to zero
                         // schedules resetSlider two seconds later. With zero coins, no reset is
                         // scheduled.
                         --tmp;
                        if(tmp == 0)
                            Invoke("resetSlider", 2.0f);
                    });
                });
            }
            AudioManager.getInstance().playSound("sound/金币掉落");
        }

        void initAwards(Dictionary<string, long> awards)
        {
            string item = string.Empty;
            long chipsNum = 0;
            // Only the first enumerated entry is used. An empty dictionary leaves item empty and
            // chipsNum 0, which selects the coin sprite and 25 to 39 coins and skips the text and
            // image.
            foreach (string key in awards.Keys)
            {
                item = key;
                chipsNum = awards[key];
                break;
            }
            if (item == "bean")
            {
                curAwardSprite = spriteBean;
                if (chipsNum < 150)
                {
                    curAwardnums = UnityEngine.Random.Range(25, 40);
                }
                else
                {
                    curAwardnums = UnityEngine.Random.Range(50, 60);
                }
        }
            else
            {
                curAwardSprite = spriteCoin;
                if (chipsNum < 150)
                {
                    curAwardnums = UnityEngine.Random.Range(25, 40);
                }
                else
                {
                    curAwardnums = UnityEngine.Random.Range(50, 60);
                }
            }
            if (item != string.Empty)
            {
                ui_award_txt.text = FileUtil.getInstance().getItemIdName(item) + "x" + Util.formatChips(chipsNum);
                string st = FileUtil.getInstance().getItemIdFile(item);
                if (st != null)
                {
                    // A non-null loaded sprite replaces both the sprite showCoins uses and the
                    // panel image.
                    FileUtil.getInstance().loadfile<Sprite>(st, (sp) =>
                    {
                        if (sp != null)
                        {
                            curAwardSprite = sp;
                            ui_award_image.overrideSprite = sp;
                        }
                    });

                }
            }
        }

        void showAwards()
        {
            AudioManager.getInstance().playSound("sound/确认1");
            ui_award_panel.gameObject.SetActive(true);
            // Starts the panel centered, half its scaled height above the top edge, and slides it
            // down in 0.12 s. With a height of 200 at scale 0.5, it moves from Screen.height + 50
            // to Screen.height - 51.
            ui_award_panel.position = new Vector3(Screen.width / 2f, Screen.height + panelHeight * rootScale / 2, 0);
            ui_award_panel.DOMoveY(Screen.height - panelHeight * rootScale / 2 - 1, 0.12f);
        }

        /// <summary>
        /// Results that arrive during a spin are dropped. items must hold at least three reel
        /// indices, and the award data is only used once the reels stop.
        /// </summary>
        void onSocketEvent(Dictionary<string,long> awards, int[] items)
        {
            if(bStartRun)
            {
                return;
            }
            startRun(items[0], items[1], items[2]);
            initAwards(awards);
        }

    }
}
