/*
 * Shows one task row: init fills the title, content, claim buttons, completion indicator and a row
 * of reward icons from a TaskItem. It then subscribes onUpdateItem to TaskManager under the task's
 * aid, so later task events refresh the same row from the shared info reference. Awake runs first
 * and picks the completion indicator for the platform: the alpha of completeIcon on desktop, or
 * the child markers "can" and "over" on mobile. The listener handle saved by init is released in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class TaskGrid : MonoBehaviour
{

    public Text titleText;
    public Text contentText;
    public Transform getButton;
    public Transform getedButton;
    public Transform awardPanel;
    public GameObject awardItem;

    public Image completeIcon;

    public Transform ui_complete_button;
    public Transform ui_complete_all_icon;

    /// <summary>
    /// geted true shows only the claimed marker, and false shows only the claim button. Either
    /// reference may be absent from the prefab, so each one is null-checked.
    /// </summary>
    public void showGetButton(bool geted = false)
    {
        if (getButton != null)
        {
            getButton.gameObject.SetActive(!geted);
        }
        if (getedButton != null)
        {
            getedButton.gameObject.SetActive(geted);
        }
    }

    /// <summary>
    /// Used while the task is unfinished, when neither the claim state nor the claimed state
    /// applies.
    /// </summary>
    public void hideGetButton()
    {
        if (getButton != null)
        {
            getButton.gameObject.SetActive(false);
        }

        if (getedButton != null)
        {
            getedButton.gameObject.SetActive(false);
        }
    }

	void Awake()
	{
		// On mobile, hover highlight sprites are switched off and ButtonSwap's sprite arrays are
		// cleared, so it has nothing to swap.
		if (PublishConfig.bMobilePlatform)
		{
			ButtonSwap bs = gameObject.GetComponent<ButtonSwap>();
			if (bs != null)
			{
				Transform[] sps = bs.activeSprites;
				if (sps != null)
				{
					for (int i = 0; i < sps.Length; i++)
					{
						if (sps[i] != null)
						{
							sps[i].gameObject.SetActive(false);
						}
					}
					bs.activeSprites = null;
				}
				bs.normalSprites = null;
			}
		}

		// When the markers are not set in the Inspector, they are looked up as children of
		// completeIcon. completeIcon must be assigned, because it is dereferenced here.
		if (ui_complete_button == null)
		{
			ui_complete_button = completeIcon.transform.FindChild("can");
		}
		if (ui_complete_all_icon == null)
		{
			ui_complete_all_icon = completeIcon.transform.FindChild("over");
		}
		// Desktop shows completion through completeIcon's alpha and mobile through the two child
		// markers, so each platform hides the other's indicator.
		if (PublishConfig.bMobilePlatform)
		{
			completeIcon.enabled = false;
		}
		else
		{
			ui_complete_button.gameObject.SetActive(false);
			ui_complete_all_icon.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Listener handle from TaskManager. Non-null means this row is already subscribed, which keeps
    /// repeated init calls from registering a second time.
    /// </summary>
    private string handler;
    private TaskItem info;

    /// <summary>
    /// A null info leaves the row untouched and unsubscribed.
    /// </summary>
    public void init(TaskItem info)
    {
        if (info == null)
        {
            return;
        }
        this.info = info;
        titleText.text = info.title;
        contentText.text = info.content;
        // A completed task shows a claim state, and status equal to max counts as already claimed.
        // For example, status 5 with max 5 shows the claimed marker; any other status shows the
        // claim button.
        if(info.isCompleted())
        {
            showGetButton(info.status == info.max);
            completeIcon.color = new Color(1, 1, 1, 1);
        }
        else
        {
            hideGetButton();
            completeIcon.color = new Color(1, 1, 1, 0);
        }

		// On mobile, "can" shows when the task is completed and still claimable, and "over" when
		// it is completed and no longer claimable. Both stay hidden while the task is unfinished.
		if (PublishConfig.bMobilePlatform)
		{
			ui_complete_button.gameObject.SetActive(info.isCompleted() && info.canBegeted());
			ui_complete_all_icon.gameObject.SetActive(info.isCompleted() && !info.canBegeted());
		}

		// award maps item id to count, and each entry becomes one awardItem clone under
		// awardPanel. The clone's Image child gets the item sprite and its Text child shows "x"
		// plus the formatted count. Entries with no sprite path, or whose sprite loads as null,
		// produce no clone.
		if (info.award != null)
        {
            foreach(DictionaryEntry item in info.award)
            {
                string itemid = Convert.ToString(item.Key);
                long nums = Convert.ToInt64(item.Value);
                string path = FileUtil.getInstance().getItemIdFile(itemid, false);
                if(path != null)
                {
                    FileUtil.getInstance().loadfile<Sprite>(path, (Sprite sp)=>
                    {
                        if(sp != null)
                        {                            
                            GameObject obj = GameObject.Instantiate<GameObject>(awardItem);
                            obj.transform.SetParent(awardPanel);
                            obj.transform.localScale = Vector3.one;
                            Transform tr = obj.transform.FindChild("Image");
                            if (tr != null)
                            {
                                tr.gameObject.GetComponent<Image>().overrideSprite = sp;
                            }
                            tr = obj.transform.FindChild("Text");
                            if (tr != null)
                            {
                                tr.gameObject.GetComponent<Text>().text = "x" + Util.formatChips(nums);
                            }
                        }
                        
                    });
                }
            }
        }


        // Subscribes only once, so events for this task's aid call onUpdateItem.
        if (handler == null)
        {
            handler = TaskManager.getInstance().addEventListener(info.aid, onUpdateItem);
        }
    }

    public TaskItem getTaskItem()
    {
        return info;
    }

    /// <summary>
    /// Re-applies the same title, button and completion display as init from the stored info.
    /// Always returns true.
    /// </summary>
    public bool onUpdateItem(string eventname)
    {
        titleText.text = info.title;
        contentText.text = info.content;
        if (info.isCompleted())
        {
            showGetButton(info.status == info.max);
            completeIcon.color = new Color(1, 1, 1, 1);
        }
        else
        {
            hideGetButton();
            completeIcon.color = new Color(1, 1, 1, 0);
        }

		if(PublishConfig.bMobilePlatform)
		{
			ui_complete_button.gameObject.SetActive(info.isCompleted() && info.canBegeted());
			ui_complete_all_icon.gameObject.SetActive(info.isCompleted() && !info.canBegeted());
		}


		// Only a "get" event rebuilds the reward row. The current children are collected into a
		// list and destroyed, then clones are created again from the current info.award.
		if (eventname == "get")
        {
            System.Collections.Generic.List<GameObject> gos = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < awardPanel.childCount; i++)
            {
                gos.Add(awardPanel.GetChild(i).gameObject);
            }
            for (int i = 0; i < gos.Count; i++)
            {
                Destroy(gos[i]);
            }
            if (info.award != null)
            {
                foreach (DictionaryEntry item in info.award)
                {
                    string itemid = Convert.ToString(item.Key);
                    long nums = Convert.ToInt64(item.Value);
                    string path = FileUtil.getInstance().getItemIdFile(itemid, false);
                    if (path != null)
                    {
                        FileUtil.getInstance().loadfile<Sprite>(path, (Sprite sp) =>
                        {
                            if (sp != null)
                            {
                                GameObject obj = GameObject.Instantiate<GameObject>(awardItem);
                                obj.transform.SetParent(awardPanel);
                                obj.transform.localScale = Vector3.one;
                                Transform tr = obj.transform.FindChild("Image");
                                if (tr != null)
                                {
                                    tr.gameObject.GetComponent<Image>().overrideSprite = sp;
                                }
                                tr = obj.transform.FindChild("Text");
                                if (tr != null)
                                {
                                    tr.gameObject.GetComponent<Text>().text = "x" + Util.formatChips(nums);
                                }
                            }
                        });
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Unsubscribes so TaskManager stops calling back into a destroyed row.
    /// </summary>
    void OnDestroy()
    {
        if(handler != null)
        {
            TaskManager.getInstance().removeEventListener(handler);
        }
    }
}
