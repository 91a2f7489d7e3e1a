/*
 * Shows promotion tips on the root view from a bit mask in PConfigs.CurRootViewTips. Bit 1 is
 * bonus, 2 is bean, 4 is battleCoins and 8 is shop; each bit lights its "double" marker, and a tip
 * panel opens only when its entry is selected and its bit is set. The static curSelected keeps the
 * last index from updateSelected even while no instance is alive, so a new instance applies it in
 * Awake, and m_instance lets the static calls reach the live view. initContents fills the text
 * lines of each panel from configured JSON arrays, and OnGetNewConfig re-runs Awake to apply a
 * changed config.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace com.garvenix.texas.ui.entity
{
    public class RootViewTips: MonoBehaviour
    {
        public GameObject ui_bonus_double;
        public GameObject ui_bean_double;
        public GameObject ui_battleCoins_double;
        public GameObject ui_shop_double;
        public GameObject ui_bonus_content;
        public GameObject ui_bean_content;
        public GameObject ui_battleCoins_content;
        public GameObject ui_shop_content;

        /// <summary>
        /// Set only by an instance whose mask is non-zero, and cleared in OnDestroy.
        /// </summary>
        private static RootViewTips m_instance;
        /// <summary>
        /// -1 means that no selection has been made yet.
        /// </summary>
        private static int curSelected = -1;
        void Awake()
        {
            if(PConfigs.getInstance().CurRootViewTips == 0)
            {
                // With a zero mask the view removes itself; Destroy takes effect at the end of the
                // frame and m_instance stays unset, so the static calls skip this instance.
                Destroy(transform.gameObject);
            }
            else
            {
                m_instance = this;
            }
            // For example, mask 5 shows the bonus and battleCoins markers and hides the other two.
            ui_bonus_double.SetActive((PConfigs.getInstance().CurRootViewTips & 1) != 0 ? true : false);
            ui_bean_double.SetActive((PConfigs.getInstance().CurRootViewTips & 2) != 0 ? true : false);
            ui_battleCoins_double.SetActive((PConfigs.getInstance().CurRootViewTips & 4) != 0 ? true : false);
            ui_shop_double.SetActive((PConfigs.getInstance().CurRootViewTips & 8) != 0 ? true : false);
            // Re-applies a selection that was made before this instance existed.
            if (curSelected != -1)
            {
                updateStatus(curSelected);
            }
            initContents();
        }
        void OnDestroy()
        {
            // Resets the static state so that a later instance starts with no selection.
            curSelected = -1;
            m_instance = null;
        }
        private void updateStatus(int index)
        {
            // Only the index values 0, 1, 3 and 13 open a panel: with mask 5, index 3 opens
            // battleCoins, while index 1 opens nothing because bit 2 is clear.
            ui_bonus_content.SetActive((index == 0) && ((PConfigs.getInstance().CurRootViewTips & 1) != 0) ? true : false);
            ui_bean_content.SetActive((index == 1) && ((PConfigs.getInstance().CurRootViewTips & 2) != 0) ? true : false);
            ui_battleCoins_content.SetActive((index == 3) && ((PConfigs.getInstance().CurRootViewTips & 4) != 0) ? true : false);
            ui_shop_content.SetActive((index == 13) && ((PConfigs.getInstance().CurRootViewTips & 8) != 0) ? true : false);
        }

        private void initContents()
        {
            // The four blocks below differ only in their config property and child prefix, filling
            // lines msg0, msg1 and so on under bonus, bean, battleCoins and shop.
            JsonData content = PConfigs.getInstance().RootTipsBonusContent;
            if(content != null && content.IsArray)
            {
                for (int n = 0; n < content.Count; n++)
                {
                    Transform trans = transform.FindChild("bonus/msg" + n);
                    // A line with no matching child is skipped, so array entries beyond the
                    // existing children are dropped.
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(true);
                        try
                        {
                            // A non-string element throws here; the error is logged and the line
                            // stays visible with its old text.
                            trans.GetComponent<Text>().text = (string)content[n];
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message);
                        }
                    }
                }
                // Hides the unused lines up to msg4, so a 2-element array hides msg2, msg3 and
                // msg4; a null or non-array config leaves the lines as they were.
                for (int n = content.Count; n < 5; n++)
                {
                    Transform trans = transform.FindChild("bonus/msg" + n);
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                }
            }
            content = PConfigs.getInstance().RootTipsBeanContent;
            if (content != null && content.IsArray)
            {
                for (int n = 0; n < content.Count; n++)
                {
                    Transform trans = transform.FindChild("bean/msg" + n);
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(true);
                        try
                        {
                            trans.GetComponent<Text>().text = (string)content[n];
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message);
                        }
                    }
                }
                for (int n = content.Count; n < 5; n++)
                {
                    Transform trans = transform.FindChild("bean/msg" + n);
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                }
            }
            content = PConfigs.getInstance().RootTipsBattleCoinsContent;
            if (content != null && content.IsArray)
            {
                for (int n = 0; n < content.Count; n++)
                {
                    Transform trans = transform.FindChild("battleCoins/msg" + n);
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(true);
                        try
                        {
                            trans.GetComponent<Text>().text = (string)content[n];
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message);
                        }
                    }
                }
                for (int n = content.Count; n < 5; n++)
                {
                    Transform trans = transform.FindChild("battleCoins/msg" + n);
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                }
            }
            content = PConfigs.getInstance().RootTipsShopContent;
            if (content != null && content.IsArray)
            {
                for (int n = 0; n < content.Count; n++)
                {
                    Transform trans = transform.FindChild("shop/msg" + n);
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(true);
                        try
                        {
                            trans.GetComponent<Text>().text = (string)content[n];
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message);
                        }
                    }
                }
                for (int n = content.Count; n < 5; n++)
                {
                    Transform trans = transform.FindChild("shop/msg" + n);
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                }
            }
        }

        public static void updateSelected(int index)
        {
            // Stored even when no instance is alive, so the next Awake can apply it.
            curSelected = index;
            if (m_instance != null)
            {
                m_instance.updateStatus(index);
            }
        }

        public static void OnGetNewConfig()
        {
            if(m_instance != null)
            {
                // Re-running Awake reapplies the markers, the selection and the texts; if the new
                // mask is zero, this destroys the view.
                m_instance.Awake();
            }
        }
    }
}
