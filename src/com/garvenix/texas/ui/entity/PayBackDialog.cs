/*
 * Shows a dialog with a QR code built from configuration data, plus an optional title and body,
 * and closes it from touch areas or keys. The static show reads a hashtable (from PConfigs by
 * default) and encodes its qrcode string into a sprite. It then asks DialogGlobal to open the
 * dialog and fills the view in the callback; hide also goes through DialogGlobal. An optional
 * listener runs when the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

namespace com.garvenix.texas.ui.entity
{
public class PayBackDialog : MonoBehaviour {
	
	public GameObject[] ui_touch_cancels;
	public Image		ui_image;
	public Text			ui_title;
	public Text			ui_content;
    public Action       onDestroyListener;
	// Use this for initialization
	void Awake () {
		// Every assigned touch area closes the dialog; null entries are skipped.
		if (ui_touch_cancels != null){
			for (int i = 0; i < ui_touch_cancels.Length; i++) {
				if(ui_touch_cancels[i] != null){
					EventTriggerListener.Get (ui_touch_cancels[i]).onClick = (o)=>{
						hide();
					};
				}
			}
		}
	}

    void OnDestroy()
    {
        if (onDestroyListener != null)
        {
            onDestroyListener();
        }
    }
    

		
	void initView(Sprite qrcode, string title, string content)
	{
		ui_image.overrideSprite = qrcode;
		// An empty or missing title or content leaves the prefab's existing text in place.
		if(!String.IsNullOrEmpty(title))
		{
			ui_title.text = title;
		}

		if(!String.IsNullOrEmpty(content))
		{
			ui_content.text = content;
		}
	}

	public void onKeyDown(KeyCode keyCode){
        // Only Escape and KeypadEnter close the dialog; the other keys that handleKey passes are
        // ignored.
        if (keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter)
        {
            hide();
        }
	}
	public void handleKey(){
			// && binds tighter than ||, so this means the back key, or a right click while fewer
			// than two touches are down.
			if(Keyboard.isKeyDownBack || Input.GetMouseButtonDown(1)&&(Input.touchCount<2)){
				onKeyDown(KeyCode.Escape);
			}else if(Keyboard.isKeyDownMenu){
				onKeyDown(KeyCode.Menu);
			}else if(Keyboard.isKeyDownLeft){
				onKeyDown(KeyCode.LeftArrow);
			}else if(Keyboard.isKeyDownRight){
				onKeyDown(KeyCode.RightArrow);
			}else if(Keyboard.isKeyDownUp){
				onKeyDown(KeyCode.UpArrow);
			}else if(Keyboard.isKeyDownDown ){
				onKeyDown(KeyCode.DownArrow);
			}else if (Keyboard.isKeyDownEnter){
				onKeyDown (KeyCode.KeypadEnter);				
			}
		}

		
	
		public static void hide()
		{
			DialogGlobal.hidePayBackDialog();
		}

        public static void show()
        {
            Hashtable info = PConfigs.getInstance().payBackParams;
            show(info);
        }

		public static void show(Hashtable info ){
			
			// Without a qrcode entry, nothing is shown and the caller gets no signal.
			if (info!=null && info.ContainsKey("qrcode"))
			{
				string qrcode = Convert.ToString(info["qrcode"]);
				
				Sprite qrSprite = Util.EncodeQrCode(qrcode);
				string title = null;
				string content = null;
				
				if(info.ContainsKey("title"))
				{
					title = Convert.ToString(info["title"]);
				}
				
				if(info.ContainsKey("content"))
				{
					content = Convert.ToString(info["content"]);
				}
                DialogGlobal.showPayBackDialog((PayBackDialog view) =>
                {
				view.initView(qrSprite, title, content);

                });

			}
			
		}
}
}
