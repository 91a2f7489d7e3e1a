/*
 * Shows queued notification text in a banner that slides in, scrolls long text to the left, then
 * slides out and fetches the next message. Each instance registers with NotifyManager as a
 * listener and also checks the queue once, three seconds after Start. A static counter numbers the
 * instances so only the most recently created one displays anything. bIsShowing blocks overlapping
 * displays; hideNotify clears it once the banner is back at the hidden position, then checks the
 * queue again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


namespace com.garvenix.texas.ui.entity
{
public class NotifyView : MonoBehaviour {
	public Transform ui_display;
	public Transform ui_left_pos;
	public Transform ui_right_pos;
    public Transform ui_display_hide_pos;
    public Text ui_connect;
	 Vector3 displayOriginPos;

	public float text_length = 650;
	public float startShowTime = 0.25f;
	public float endShowTime = 0.25f;
	public float stopingTime = 3f;
	public float showingTime = 8f;

	private uint notifyHandler;

    private int cur_instance = -1;
    private static int g_cur_instances = 0;

    void Awake () {
        g_cur_instances ++;
        // Instance numbers rise with each Awake, and the shared counter falls in OnDestroy.
        // showNotify compares the two, so older banners stay quiet while a newer one exists.
        cur_instance = g_cur_instances;
		if(ui_display != null){
			displayOriginPos = ui_display.localPosition;
            // ui_display_hide_pos must be assigned whenever ui_display is, because the banner is
            // parked there until a message arrives.
            ui_display.localPosition = ui_display_hide_pos.localPosition;
			ui_display.gameObject.SetActive(false);
		}
	}
	void Start () {
		notifyHandler = NotifyManager.getInstance().AddNotifyListener(showNotify);
        Invoke("showNotify", 3);
	}
    private bool	bIsShowing = false;
	void showNotify(){
        if (bIsShowing)
        {
            return;
        }
        // 新的widget instance显示
        if (cur_instance < g_cur_instances)
        {
            return;
        }
        string item = NotifyManager.getInstance ().getOneNotify ();
		if (item != null && item != string.Empty){
            bIsShowing = true;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            ui_display.gameObject.SetActive(true);
            ui_connect.text = item;
            ui_display.DOLocalMove (displayOriginPos, startShowTime);
			ui_connect.transform.localPosition = ui_left_pos.localPosition;
			float text_world_length = ui_connect.preferredWidth;
			float	cur_animate_time = showingTime;
			// Text wider than text_length scrolls; shorter text stays for showingTime seconds.
			// Example with the defaults and a 975-wide text: time = 8 × 325 / 650 = 4, and the
			// text moves 325 + 216.7 to the left over 5 + 4 = 9 s.
			if (text_world_length > text_length) {
				cur_animate_time = cur_animate_time * (text_world_length - text_length)/text_length;
				// With the default 0.25 and 3, neither branch below applies, so scrolling starts
				// after the full 3 s.
				float showMoveTime = stopingTime;
				if(startShowTime >= stopingTime)
				{
					showMoveTime = startShowTime;
				}
				else if(startShowTime > 1)
				{
					showMoveTime = stopingTime - startShowTime;
				}
				ui_connect.transform.DOLocalMove (ui_left_pos.localPosition - new Vector3 (text_world_length - text_length+(text_length/3f), 0, 0), 5+cur_animate_time).SetEase (DG.Tweening.Ease.Linear).SetDelay(showMoveTime).OnComplete (() => {
					hideNotify ();
				});
			} else {
				Invoke ("hideNotify", cur_animate_time);
			}

		}

	}

	void hideNotify(){
		ui_display.DOLocalMove (ui_display_hide_pos.localPosition, endShowTime).OnComplete (() => {
            bIsShowing = false;
            if (cur_instance >= g_cur_instances)
            {
                showNotify();
            }
        });
	}

	// Update is called once per frame
	void Update () {
	
	}
	void OnDestroy(){
        g_cur_instances--;
		NotifyManager.getInstance().removeNotifyListener(notifyHandler);
	}

}
}
