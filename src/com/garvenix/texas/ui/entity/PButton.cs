/*
 * Gives a UI Image button a pressed, a normal and a disabled look by swapping its sprite and tint,
 * and forwards clicks to a single listener. Awake hooks click, down and up through
 * EventTriggerListener, but only if the object has an Image. SetEnable toggles that listener
 * component and applies either the disabled look or the normal look.
 */
using UnityEngine;
using System;


namespace com.garvenix.texas.ui.entity
{
    public class PButton : MonoBehaviour
    {
        public Sprite NormalSprite;
        public Sprite ClickSprite;
        public Sprite DisableSprite;
        public Color NormalColor;
        public Color ClickColor;
        public Color DisableColor;
		private UnityEngine.UI.Image ui_image;
		private Action m_listener;
        void Awake()
        {
			ui_image = gameObject.GetComponent<UnityEngine.UI.Image>();
            // Without an Image, no handlers are attached, so the button never changes its look or
            // calls its listener.
            if (ui_image)
            {
                EventTriggerListener.Get(this.gameObject).onClick = OnClicked;
                EventTriggerListener.Get(this.gameObject).onDown = OnPointDown;
                EventTriggerListener.Get(this.gameObject).onUp = OnPointUp;
            }
            else
            {
                Debug.Log("error:this gameobject not have image");
            }
        }
        // Use this for initialization
        void Start()
        {

        }

        void OnPointDown(GameObject o)
        {

            if (ClickSprite != null)
            {
                ui_image.overrideSprite = ClickSprite;
                ui_image.SetNativeSize();
            }
            // Fully transparent black, the default Color value, counts as "no tint set", so the
            // current color is kept. The same rule applies to NormalColor and DisableColor.
            if (ClickColor != new Color(0, 0, 0, 0))
            {
                ui_image.color = ClickColor;
            }
        }

        void OnPointUp(GameObject o)
        {


            if (NormalSprite != null)
            {
                ui_image.overrideSprite = NormalSprite;
                ui_image.SetNativeSize();
            }
            if (NormalColor != new Color(0, 0, 0, 0))
            {
                ui_image.color = NormalColor;
            }
        }

        void OnClicked(GameObject o)
        {
            if (m_listener != null)
            {
                m_listener();
            }
        }

        /// <summary>
        /// Replaces any earlier listener; only one is held at a time.
        /// </summary>
        public void AddOnClickedListener(Action listener)
        {
            m_listener = listener;
        }
        public void SetEnable(bool enable)
        {
            EventTriggerListener.Get(this.gameObject).enabled = enable;
            if (!enable)
            {

                if (DisableSprite != null)
                {
                    ui_image.overrideSprite = DisableSprite;
                    ui_image.SetNativeSize();
                }
                if (DisableColor != new Color(0, 0, 0, 0))
                {
                    ui_image.color = DisableColor;
                }
            }
            else
            {
                // Re-enabling restores the normal sprite and tint. OnPointUp does not use its
                // argument, so null is fine.
                OnPointUp(null);
            }
        }
    }
}
