/*
 * Shows a pop-up where the player picks one of two mobile payment methods or cancels, and reports
 * the choice through a callback. show loads the prefab asynchronously and instantiates it under
 * the current scene. Awake then registers the single static instance and scales the panel up from
 * zero, and enables the buttons when that tween completes. Each click plays a sound, disables the
 * buttons, scales the panel down and destroys it via hide, then calls the stored listener with the
 * matching status. While an instance exists, another show call is refused with an error status.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace com.garvenix.texas.ui.entity
{
    public class MobilePaySelectView:MonoBehaviour
    {
		public Button ui_weixin;
        public Button ui_ali;
        public Button ui_background;
		public Button ui_cancel;

        public Transform ui_view;
        private const float scaleAnimTime = 0.1f;
        /// <summary>
        /// Set in Awake and cleared in hide. show relies on it being non-null right after
        /// Instantiate, because Awake runs inside that call.
        /// </summary>
        private static MobilePaySelectView instance;
        
        private Action<PayStatus> eventListener;

        public enum PayStatus
        {
            PAY_STATUS_ERROR,
            PAY_STATUS_CANCEL,
            PAY_STATUS_WEIXIN,
            PAY_STATUS_ALI
        }
        // Use this for initialization
        void Awake()
        {
            instance = this;
            
            // The panel starts at zero scale and grows to full size in 0.1 s. The buttons are
            // switched on in the tween's completion handler, so they take clicks only after the
            // opening animation.
            ui_view.localScale = Vector3.zero;
            ui_view.DOScale(1, scaleAnimTime).OnComplete(() =>
            {
                ui_weixin.enabled = true;
                ui_ali.enabled = true;
                ui_background.enabled = true;
                ui_cancel.enabled = true;
            });
        }
        void Start()
        {

        }
        void Update()
        {
        }
        private void ToExit()
        {
            // The buttons are disabled first so no second choice can be reported during the 0.1 s
            // closing tween. The object is destroyed only when that tween completes.
            ui_weixin.enabled = false;
            ui_ali.enabled = false;
            ui_background.enabled = false;
            ui_cancel.enabled = false;
            ui_view.DOScale(0, scaleAnimTime).OnComplete(()=>{
                hide();
            });
        }
        public void onBackgroundClicked()
        {
            Debug.Log("... onBackgroundClicked ...");

            AudioManager.getInstance().playSound("sound/取消1");
            // The listener is called right away, before the closing tween finishes and before the
            // view is destroyed.
            ToExit();
            if (eventListener != null)
            {
                eventListener(PayStatus.PAY_STATUS_CANCEL);
            }
        }
        public void onWeiXinClicked()
        {
            Debug.Log("... onWeiXinClicked ...");
            AudioManager.getInstance().playSound("sound/确认1");
            ToExit();
            if (eventListener != null)
            {
                eventListener(PayStatus.PAY_STATUS_WEIXIN);
            }
        }
        public void onAliClicked()
        {
            Debug.Log("... onAliClicked ...");
            AudioManager.getInstance().playSound("sound/确认1");

            ToExit();
            if (eventListener != null)
            {
                eventListener(PayStatus.PAY_STATUS_ALI);
            }
        }
        public static void hide()
		{
			if(instance != null)
			{
				UnityEngine.Object.Destroy(instance.gameObject);
                instance = null;
			}
		}

        /// <summary>
        /// Reports PAY_STATUS_ERROR through the callback when a selector is already open, or when
        /// the loaded prefab or the scene root is null.
        /// </summary>
        public static void show(Action<PayStatus> callback)
        {
            if (instance == null)
            {
                FileUtil.getInstance().LoadPrefab("common/prefab/ui_mobile_pay", (GameObject view) =>
                {
                    Transform root = com.garvenix.texas.ui.scene.BaseScene.CurScene.transform;
                    if (view != null && root != null)
                    {
                        view = GameObject.Instantiate(view) as GameObject;
                        view.transform.SetParent(root);
                        view.transform.localScale = Vector3.one;
                        view.transform.localPosition = Vector3.zero;
                        // instance already refers to the new copy here, because its Awake ran
                        // inside Instantiate.
                        instance.eventListener = callback;
                    }
                    else if (callback != null)
                    {
                        callback(PayStatus.PAY_STATUS_ERROR);
                    }
                });
            }
            else if (callback != null)
            {

                callback(PayStatus.PAY_STATUS_ERROR);

            }

        }
    }
}
