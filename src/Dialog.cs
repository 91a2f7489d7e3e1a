/*
 * Switches one modal between a loading indicator and a message panel, bringing itself to the front
 * whenever either is shown. Taps on its background or cancel area act as Escape through the
 * navigator.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour {
    public Text text;
    public Navigator navigator;

    public Transform okButton;
    public Transform cancelButton;
    public Transform otherButton;
    public Transform backButton;

    public Transform loading;
    public Transform dialog;

    public GameObject ui_background;
    public GameObject ui_touch_cancel;

    public void showDialog()
    {
        if (transform.parent != null)
        {
            int count = transform.parent.childCount;
            // An index of childCount is past the last slot, so the dialog moves to the end of its
            // parent's children and draws above its siblings.
            this.transform.SetSiblingIndex(count);
        }
        loading.gameObject.SetActive(false);
        dialog.gameObject.SetActive(true);
    }

    public void showLoading()
    {
        if (transform.parent != null)
        {
            int count = transform.parent.childCount;
            this.transform.SetSiblingIndex(count);
        }
        loading.gameObject.SetActive(true);
        dialog.gameObject.SetActive(false);
    }

    public void hide()
    {
        loading.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
    }

    void Start()
    {
        if (ui_background != null)
        {
            EventTriggerListener.Get(ui_background).onClick = delegate (GameObject o)
            {
                // Taps act only while the message panel is active, so the loading state can't be
                // dismissed by a tap.
                if (dialog.gameObject.activeSelf && navigator != null)
                {
                    navigator.navigate(KeyCode.Escape);
                }
            };
        }
        if (ui_touch_cancel != null)
        {
            EventTriggerListener.Get(ui_touch_cancel).onClick = delegate (GameObject o)
            {
                if (dialog.gameObject.activeSelf && navigator != null)
                {
                    navigator.navigate(KeyCode.Escape);
                }
            };
        }
    }

    void Update()
    {
    }



}
