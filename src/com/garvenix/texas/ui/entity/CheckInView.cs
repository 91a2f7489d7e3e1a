/*
 * Shows the weekly check-in panel and hands out its rewards. The static onStarted runs first,
 * turning server time and the check-in string into a status per weekday, the number of days
 * already checked in and today's index, then opens the panel or goes straight to ActivityView.
 * Awake slides the panel in, and Start builds today's award table from config and applies the
 * statuses. Enter or Escape runs ToExit, which flies reward icons to the bag, then shows the award
 * window or closes. Destroying the view sends the check-in request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;

namespace com.garvenix.texas.ui.entity
{
    public class CheckInView : MonoBehaviour
    {
        /// <summary>
        /// Seven day items indexed like DayOfWeek, item 0 being Sunday.
        /// </summary>
        public CheckInItem[] itemsList;
        public Image ui_icon_3days;
        public Image ui_icon_5days;
        public Image ui_icon_7days;
        public Text ui_txt_3days;
        public Text ui_txt_5days;
        public Text ui_txt_7days;
        public Slider ui_Slider;
        public Transform ui_view;
        public Transform ui_bagPos;
        /// <summary>
        /// Set once the slide-in ends and cleared by ToExit; keys are ignored while false, which
        /// also keeps ToExit from running twice.
        /// </summary>
        private bool bShowed = false;
        /// <summary>
        /// Captured in Awake as the point the reward icons fly to.
        /// </summary>
        private Vector3 bagPos;
        /// <summary>
        /// Award item id to count: today's weekly award plus the cumulative award whose day count
        /// equals totalDays + 1.
        /// </summary>
        private Hashtable m_award = new Hashtable();
        public GameObject ui_award_windows;
        public Transform[] ui_award_items;
        public GameObject ui_touch_sure1;
        public GameObject ui_touch_sure2;
        public GameObject ui_touch_cancel;
        /// <summary>
        /// True only while the award window is fully shown; Enter or Escape then close it.
        /// </summary>
        private bool bShowedAwardView;
        /// <summary>
        /// Distinct days already checked in this week before today, set by onStarted.
        /// </summary>
        static int totalDays = 0;
        /// <summary>
        /// Taken from DayOfWeek, so 0 is Sunday.
        /// </summary>
        static int curDay = 0; //0-6
        public System.Action onDestroyListener;

        /// <summary>
        /// One status per item, built by onStarted; while null, Start leaves the items as they are.
        /// </summary>
        private static List<CheckInItem.ItemStatus> m_status_list = null;


        // Use this for initialization
        void Awake()
        {
            ui_award_windows.SetActive(false);
            bagPos = ui_bagPos.localPosition;
            AudioManager.getInstance().playSound("sound/购买成功");
            // The panel starts 730 units up and bounces into place over 0.6 s; only then is input
            // accepted and the slider filled to include today, e.g. 2 earlier days give 3/7.
            ui_view.localPosition = ui_view.localPosition + new Vector3(0, 730, 0);
            ui_view.DOLocalMove(Vector3.zero, 0.6f).SetEase(Ease.OutBounce).OnComplete(delegate ()
            {
                bShowed = true;
                ui_Slider.DOValue((totalDays + 1) / 7f, 0.6f);
            });
        }
        void Start()
        {
            initView();
            if (m_status_list != null)
            {
                for (int i = 0; i < m_status_list.Count; i++)
                {
                    itemsList[i].setStatus(m_status_list[i]);
                }
            }
            // Start runs before the slide-in ends, so the slider begins empty and Awake's tween
            // fills it.
            ui_Slider.value = 0;
            // Confirm areas act as Enter and the cancel area as Escape, so taps follow the same
            // rules as keys.
            if (ui_touch_sure1 != null)
            {
                EventTriggerListener.Get(ui_touch_sure1).onClick = delegate (GameObject o)
                {
                    onKeyDown(KeyCode.KeypadEnter);
                };
            }
            if (ui_touch_sure2 != null)
            {
                EventTriggerListener.Get(ui_touch_sure2).onClick = delegate (GameObject o)
                {
                    onKeyDown(KeyCode.KeypadEnter);
                };
            }
            if (ui_touch_cancel != null)
            {
                EventTriggerListener.Get(ui_touch_cancel).onClick = delegate (GameObject o)
                {
                    onKeyDown(KeyCode.Escape);
                };
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Entries 0, 1 and 2 of totalDays fill the 3-, 5- and 7-day widgets, and the entry whose
        /// days equals totalDays + 1 adds its awards. Each weekly entry styles the item at its week
        /// index, and the entry for curDay adds its awards on top. A missing key, bad cast or
        /// duplicate id in Hashtable.Add throws, is logged, and ends parsing with the awards
        /// gathered so far.
        /// </summary>
        private void initView()
        {
            JsonData json = PConfigs.getInstance().getCheckInConfig();
            if (json == null)
            {
                return;
            }
            try
            {
                // This local hides the static field, hence CheckInView.totalDays below.
                JsonData totalDays = json["totalDays"];
                JsonData weeklys = json["weekly"];
                if (totalDays.IsArray)
                {
                    for (int i = 0; i < totalDays.Count; i++)
                    {
                        JsonData data = totalDays[i];
                        JsonData ui_params = data["ui_params"];
                        string image = (string)ui_params["image"];
                        string msg = (string)ui_params["msg"];
                        // Any index other than 1 or 2 writes to the 3-day widget.
                        Text ui_txt = ui_txt_3days;
                        Image uiImage = ui_icon_3days;
                        if (i == 1)
                        {
                            ui_txt = ui_txt_5days;
                            uiImage = ui_icon_5days;
                        }
                        else if (i == 2)
                        {
                            ui_txt = ui_txt_7days;
                            uiImage = ui_icon_7days;
                        }
                        // An empty msg or image keeps the widget's current content.
                        if (msg != string.Empty)
                        {
                            ui_txt.text = msg;
                        }
                        if (image != string.Empty)
                        {
                            FileUtil.getInstance().loadfile<Sprite>(image, delegate (Sprite sp)
                            {
                                if (sp != null)
                                {
                                    uiImage.overrideSprite = sp;
                                    uiImage.SetNativeSize();
                                }
                            });
                        }
                        int days = (int)data["days"];
                        if (days == (CheckInView.totalDays + 1))
                        {
                            JsonData awards = data["awards"];
                            ICollection<string> itemKeys = awards.Keys;
                            foreach (string id in itemKeys)
                            {
                                m_award.Add(id, (int)awards[id]);
                            }
                        }
                    }
                }
                if (weeklys.IsArray)
                {
                    for (int i = 0; i < weeklys.Count; i++)
                    {
                        JsonData data = weeklys[i];
                        int week = (int)data["week"];
                        JsonData ui_params = data["ui_params"];
                        string image = (string)ui_params["image"];
                        string msg = (string)ui_params["msg"];
                        if (week >= 0 && week < 7)
                        {
                            itemsList[week].setImage(image);
                            itemsList[week].setMsg(msg);
                        }
                        // Counts for an id already taken from the cumulative award are summed,
                        // e.g. 500 + 200 = 700.
                        if (week == curDay)
                        {
                            JsonData awards = data["awards"];
                            ICollection<string> itemKeys = awards.Keys;
                            foreach (string id in itemKeys)
                            {
                                int num = (int)awards[id];
                                if (m_award.ContainsKey(id))
                                {
                                    num += Convert.ToInt32(m_award[id]);
                                    m_award[id] = num;
                                }
                                else
                                {
                                    m_award.Add(id, num);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Enter or Escape first close an open award window; otherwise they exit, but only after
        /// the slide-in has finished. Other keys do nothing.
        /// </summary>
        public void onKeyDown(KeyCode keyCode)
        {
            if (bShowedAwardView && (keyCode == KeyCode.KeypadEnter || keyCode == KeyCode.Escape))
            {
                AudioManager.getInstance().playSound("sound/确认1");
                hideAwardWindows();
                return;
            }
            if (!bShowed)
            {
                return;
            }
            if (keyCode == KeyCode.KeypadEnter || keyCode == KeyCode.Escape)
            {
                ToExit();
            }
        }

        public void handleKey()
        {
            KeyCode keyCode = KeyCode.None;
            // Only the first match in this order is used; a right click counts as Back unless two
            // or more touches are down. With no input, KeyCode.None is passed and ignored.
            if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2))
            {
                keyCode = KeyCode.Escape;
            }
            else if (Keyboard.isKeyDownMenu)
            {
                keyCode = KeyCode.Menu;
            }
            else if (Keyboard.isKeyDownLeft)
            {
                keyCode = KeyCode.LeftArrow;
            }
            else if (Keyboard.isKeyDownRight)
            {
                keyCode = KeyCode.RightArrow;
            }
            else if (Keyboard.isKeyDownUp)
            {
                keyCode = KeyCode.UpArrow;
            }
            else if (Keyboard.isKeyDownDown)
            {
                keyCode = KeyCode.DownArrow;
            }
            else if (Keyboard.isKeyDownEnter)
            {
                keyCode = KeyCode.KeypadEnter;
            }
            onKeyDown(keyCode);
        }

        /// <summary>
        /// Unlike initView, these setters keep the widget's size when swapping the sprite.
        /// </summary>
        public void set3DaysInfo(string msg, string image)
        {
            if (msg != string.Empty)
            {
                ui_txt_3days.text = msg;
            }
            if (image != string.Empty)
            {
                FileUtil.getInstance().loadfile<Sprite>(image, delegate (Sprite sp)
                {
                    if (sp != null)
                    {
                        ui_icon_3days.overrideSprite = sp;
                    }
                });
            }
        }

        public void set5DaysInfo(string msg, string image)
        {
            if (msg != string.Empty)
            {
                ui_txt_5days.text = msg;
            }
            if (image != string.Empty)
            {
                FileUtil.getInstance().loadfile<Sprite>(image, delegate (Sprite sp)
                {
                    if (sp != null)
                    {
                        ui_icon_5days.overrideSprite = sp;
                    }
                });
            }
        }

        public void set7DaysInfo(string msg, string image)
        {
            if (msg != string.Empty)
            {
                ui_txt_7days.text = msg;
            }
            if (image != string.Empty)
            {
                FileUtil.getInstance().loadfile<Sprite>(image, delegate (Sprite sp)
                {
                    if (sp != null)
                    {
                        ui_icon_7days.overrideSprite = sp;
                    }
                });
            }
        }

        /// <summary>
        /// Values outside 0–7 are ignored; 3 gives 3/7, about 0.43.
        /// </summary>
        public void setSlider(int days)
        {
            if (days > 7 || days < 0)
            {
                return;
            }
            float f = days / 7.0f;
            ui_Slider.value = f;
        }

        /// <summary>
        /// Starts the reward fly-out, then slides the panel up 1080 units in 0.32 s. Afterwards an
        /// empty award table closes the view and opens ActivityView; otherwise the award window
        /// shows, and closing it does the same.
        /// </summary>
        public void ToExit()
        {
            if (!bShowed)
            {
                return;
            }
            showAwards();
            AudioManager.getInstance().playSound("sound/确认1");
            bShowed = false;
            ui_view.DOLocalMoveY(1080, 0.32f).SetEase(Ease.OutSine).OnComplete(delegate ()
            {
                if (m_award == null || m_award.Count == 0)
                {
                    hide();
                    ActivityView.show();
                }
                else
                {
                    showAwardWindows();
                }
            });
        }

        /// <summary>
        /// Fills one slot per award in Hashtable order with the item icon and a name x count label,
        /// hiding a slot whose icon fails to load. Slots after the last award, up to the third, are
        /// hidden. The window scales up from zero over 0.6 s, and only then do keys close it.
        /// </summary>
        private void showAwardWindows()
        {
            ui_award_windows.SetActive(true);
            ui_award_windows.transform.localScale = Vector3.zero;
            int i = 0;
            foreach (string k in m_award.Keys)
            {
                string key = k;
                Transform tf = ui_award_items[i++];
                Transform im = tf.FindChild("Image");
                Transform txt = tf.FindChild("Text");
                Debug.Log("award:" + key + "=" + Convert.ToString(m_award[key]));
                string imageUrl = FileUtil.getInstance().getItemIdFile(key, false);
                FileUtil.getInstance().loadfile<Sprite>(imageUrl, delegate (Sprite sp)
                {
                    if (sp != null)
                    {
                        im.gameObject.GetComponent<Image>().overrideSprite = sp;
                        string msg = FileUtil.getInstance().getItemIdName(key) + "x" + Convert.ToString(m_award[key]);
                        txt.gameObject.GetComponent<Text>().text = msg;
                    }
                    else
                    {
                        tf.gameObject.SetActive(false);
                    }
                });
            }
            //for un award item
            for (int j = i; j < 3; j++)
            {
                ui_award_items[i++].gameObject.SetActive(false);
            }


            ui_award_windows.transform.DOScale(Vector3.one, 0.6f).OnComplete(delegate () { bShowedAwardView = true; });
        }

        /// <summary>
        /// Keys are blocked at once; the view closes and ActivityView opens after the 0.35 s
        /// shrink.
        /// </summary>
        private void hideAwardWindows()
        {
            bShowedAwardView = false;
            ui_award_windows.transform.DOScale(Vector3.zero, 0.35f).OnComplete(delegate () { hide(); ActivityView.show(); });
        }

        /// <summary>
        /// Flies a copy of today's item icon to the centre of the root, holds it, then moves it to
        /// bagPos while shrinking to 35 % and destroys it. The 3-, 5- or 7-day icon gets the same
        /// treatment when totalDays + 1 reaches that milestone.
        /// </summary>
        private void showAwards()
        {
            CheckInItem item = itemsList[curDay];
            GameObject dayAward = new GameObject("dayAwards");
            dayAward.transform.SetParent(transform.root);
            dayAward.transform.position = item.transform.position;
            Image img = dayAward.AddComponent<Image>();
            img.sprite = item.ui_icon.overrideSprite;
            img.SetNativeSize();
            AudioManager.getInstance().playSound("sound/签到领取");
            dayAward.transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.InSine).OnComplete(delegate ()
            {
                // This move targets the same point, so it only holds the icon at the centre for
                // 0.65 s.
                dayAward.transform.DOLocalMove(Vector3.zero, 0.65f).SetEase(Ease.InSine).OnComplete(delegate ()
                {
                    dayAward.transform.DOLocalMove(bagPos, 0.55f).SetEase(Ease.OutSine).OnComplete(delegate ()
                    {
                        Destroy(dayAward);
                    });
                    dayAward.transform.DOScale(new Vector3(0.35f, 0.35f, 0.35f), 0.45f);
                });
            });
            Image totalDayImage = null;
            if (totalDays + 1 == 3)
            {
                totalDayImage = ui_icon_3days;
            }
            else if (totalDays + 1 == 5)
            {
                totalDayImage = ui_icon_5days;
            }
            else if (totalDays + 1 == 7)
            {
                totalDayImage = ui_icon_7days;
            }
            if (totalDayImage != null)
            {
                GameObject totalDayAward = new GameObject("totalDayAwards");
                totalDayAward.transform.SetParent(transform.root);
                totalDayAward.transform.position = totalDayImage.transform.position;
                Image tdImage = totalDayAward.AddComponent<Image>();
                tdImage.sprite = totalDayImage.overrideSprite;
                tdImage.SetNativeSize();
                totalDayAward.transform.DOLocalMove(Vector3.zero, 0.15f).SetEase(Ease.InSine).OnComplete(delegate ()
                {
                    totalDayAward.transform.DOLocalMove(Vector3.zero, 0.65f).SetEase(Ease.OutSine).OnComplete(delegate ()
                    {
                        totalDayAward.transform.DOLocalMove(bagPos, 0.45f).SetEase(Ease.OutSine).OnComplete(delegate ()
                        {
                            Destroy(totalDayAward);
                        });
                        totalDayAward.transform.DOScale(new Vector3(0.35f, 0.35f, 0.35f), 0.35f);
                    });
                });
            }
        }

        public static void show()
        {
            Debug.Log("... show CheckInView ...");
            DialogGlobal.showCheckInView();
        }

        public static void hide()
        {
            Debug.Log("... show CheckInView ...");
            DialogGlobal.hideCheckInView();
        }

        /// <summary>
        /// time is divided by 1000 before conversion, and checkin is expected as week:day|day|...
        /// with DayOfWeek numbers. A missing or malformed string, or a week older than curWeek,
        /// means a fresh week with nothing checked in. Otherwise the listed days are deduplicated
        /// with 0 mapped to 7, and if today is among them the panel is skipped.
        /// </summary>
        public static void onStarted(long time, string checkin, int curWeek)
        {
            Debug.Log("onStarted time:" + time + " checkin:" + checkin);
            Debug.Log("Util.getUtcTime() : " + Util.getUtcTime());
            DateTime dt = Util.getUtcToDate((long)(time / 1000));
            Debug.Log("curTime:" + dt.ToLocalTime().ToString());
            // cd renumbers the week Monday 1 to Sunday 7 while curDay keeps 0 for Sunday, so
            // Sunday's item is the last day of the week.
            int cd = (int)dt.DayOfWeek;
            curDay = cd;
            Debug.Log("curDay:" + curDay);
            if (cd == 0)
            {
                cd = 7;
            }
            string[] splitStr = checkin == null ? new string[0] : checkin.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            // Fresh week: earlier days are missed, today is current, and later days, including
            // Sunday unless today is Sunday, are upcoming.
            if (checkin == null || checkin == string.Empty || splitStr.Length != 2)
            {
                m_status_list = new List<CheckInItem.ItemStatus>();
                for (int i = 0; i < 7; i++)
                {
                    if (i < cd && i != 0)
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.OVER_UNGETED);
                    }
                    else if (i == cd || (cd == 7 && i == 0))
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.CUR);
                    }
                    else
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.NEXT);
                    }
                }
                totalDays = 0;
                show();
                return;
            }

            int week = Convert.ToInt32(splitStr[0]);
            Debug.Log("=======>week:" + week + " curWeek:" + curWeek);

            // A record from an earlier week counts as no record.
            if (week < curWeek)
            {
                m_status_list = new List<CheckInItem.ItemStatus>();
                for (int i = 0; i < 7; i++)
                {
                    if (i < cd && i != 0)
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.OVER_UNGETED);
                    }
                    else if (i == cd || (cd == 7 && i == 0))
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.CUR);
                    }
                    else
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.NEXT);
                    }
                }
                totalDays = 0;
                show();
                return;
            }

            string[] daysData = splitStr[1].Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            string daysString = string.Empty;
            for (int i = 0; i < daysData.Length; i++)
            {
                string data = daysData[i];
                // Each day is added as its text and a day already in the string is skipped, so
                // 1|1|2 gives 12.
                if (daysString.IndexOf(data) == -1)
                {
                    if (data == "0")
                    {
                        daysString += "7";
                    }
                    else
                    {
                        daysString += data;
                    }
                }
            }

            Debug.Log(">>> checkinView daysString:" + daysString);

            // Earlier days become got or missed by whether they appear in daysString. Example on
            // Wednesday (cd 3) with 12:1|2 and curWeek 12: Sunday NEXT, Monday and Tuesday
            // OVER_GETED, Wednesday CUR, the rest NEXT, totalDays 2.
            if (daysString.IndexOf(cd.ToString()) == -1)
            {
                m_status_list = new List<CheckInItem.ItemStatus>();
                for (int i = 0; i < 7; i++)
                {
                    if (i == cd || (cd == 7 && i == 0))
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.CUR);
                    }
                    else if (i < cd && i != 0)
                    {
                        if (daysString.IndexOf(Convert.ToString(i)) == -1)
                        {
                            m_status_list.Add(CheckInItem.ItemStatus.OVER_UNGETED);
                        }
                        else
                        {
                            m_status_list.Add(CheckInItem.ItemStatus.OVER_GETED);
                        }
                    }
                    else
                    {
                        m_status_list.Add(CheckInItem.ItemStatus.NEXT);
                    }
                }
                totalDays = daysString.Length;
                Debug.Log("totalDays:" + totalDays + " curDay:" + curDay);
                show();
                return;
            }
            // Today is already checked in, so the panel is not opened.
            ActivityView.show();
        }

        /// <summary>
        /// Sends SYSTEM command 18 with an empty table; the result of sendData is not used.
        /// </summary>
        private void doCheckIn()
        {
            Hashtable ht = new Hashtable();
            if (SocketGlobal.sendData(CMDType.SYSTEM, 18, ht))
            {
            }
        }

        /// <summary>
        /// The check-in request goes out whenever the view is destroyed, whichever exit path closed
        /// it, before the listener is told.
        /// </summary>
        void OnDestroy()
        {
            doCheckIn();
            if (onDestroyListener != null)
            {
                onDestroyListener();
            }
        }
    }
}
