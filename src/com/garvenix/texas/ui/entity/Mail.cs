/*
 * Two UI components display a mail's data. MailInfoView fills in the detail view of one
 * MailItemInfo. It hides the QR-code block from the body text and either shows the code as an
 * image or keeps its text for later. It shows up to three reward slots and reports whether
 * anything can be claimed. MailItem fills in one list row from the same data: title, body, a gift
 * marker and a new/read badge. setReaded flips that badge after init has stored the mail.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

namespace com.garvenix.texas.ui.entity
{
    public class MailInfoView : MonoBehaviour
    {
        public Text ui_title;
        public Text ui_content;
        /// <summary>
        /// Index 0, 1 and 2 pair with grid_1, grid_2 and grid_3, so both this array and
        /// ui_item_nums need at least three elements.
        /// </summary>
        public Image[] ui_item_images;
        public Text[] ui_item_nums;
        public Image ui_qrcode;
        public GameObject ui_title_bg;

        /// <summary>
        /// Set only by init, and only on the mobile branch; init resets it to null first, so an
        /// earlier mail's value never carries over.
        /// </summary>
        private string qrcode_url;

        public MailItemInfo mailInfo;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Read after init to get the QR text extracted on mobile; it is null otherwise.
        /// </summary>
        public string getQrcodeUrl
        {
            get
            {
                return qrcode_url;
            }
        }

        /// <summary>
        /// Returns true if at least one reward slot was shown or a QR block was found on a mobile
        /// platform. Each grid string is expected to be "id|count"; for example, "1001|5000" shows
        /// the icon for item 1001 with Util.formatChips(5000) under it.
        /// </summary>
        public bool init(MailItemInfo info)
        {
            mailInfo = info;
            ui_title.text = info.title;

            // The title background is sized to the rendered text plus 20 units of padding, keeping
            // its height; a preferred width of 180 gives 200.
            float fw = ui_title.preferredWidth;
            RectTransform rect = ui_title_bg.GetComponent<RectTransform> ();
            Vector2 sizeDelta = rect.sizeDelta;
            rect.sizeDelta = new Vector2 (fw + 20, sizeDelta.y);

            //qrcode uri is not display
            ui_content.text = Regex.Replace(info.content, @"<qrcode>.*</qrcode>", string.Empty);

            bool hasItems = false;

            qrcode_url = null;
            // Uses the same single-line pattern as the strip above, so a block is processed here
            // only when it was also removed from the shown text.
            if (Regex.IsMatch(info.content, @"<qrcode>.*</qrcode>"))
            {
                // With Singleline the greedy prefix removes everything up to the last opening tag,
                // and the next line removes everything from the first closing tag onward. For
                // example, "abc<qrcode>XYZ</qrcode>def" becomes "XYZ</qrcode>def" and then "XYZ".
                string strQrcode = Regex.Replace(info.content, @".*<qrcode>", string.Empty, RegexOptions.Singleline);
                strQrcode = Regex.Replace(strQrcode, @"</qrcode>.*", string.Empty, RegexOptions.Singleline);
                Debug.Log("qrcode:" + strQrcode);

                // On mobile no image is drawn; the text is kept in qrcode_url and counts as
                // something to claim. Elsewhere the text is encoded into a sprite and shown.
                if (PublishConfig.bMobilePlatform)
                {
                    hasItems = true;
                    ui_qrcode.gameObject.SetActive(false);

                    // Appends a fixed, styled hint paragraph to the visible body.
                    ui_content.text += "\n<i><color='#969696'>如果您还未领取，可以点击“领取”按钮，打开浏览器\n填写详细资料，领取实物奖励。</color></i>";

                    qrcode_url = strQrcode;
                }
                else
                {
                    ui_qrcode.gameObject.SetActive(true);
                    ui_qrcode.overrideSprite = Util.EncodeQrCode(strQrcode);
                }
            }
            else
            {
                ui_qrcode.gameObject.SetActive(false);
            }

            if (info.grid_1 == string.Empty)
            {
                ui_item_images[0].gameObject.SetActive(false);
                ui_item_nums[0].gameObject.SetActive(false);
            }
            else
            {
                // RemoveEmptyEntries drops empty pieces, so "1001||5000" still yields two values.
                // The slot is shown only when there are exactly two values and an icon path was
                // found for the id.
                string[] vals = info.grid_1.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                string strIconPath = FileUtil.getInstance().getItemIdFile (vals[0], true);
                if (vals.Length == 2 &&
                   strIconPath != null)
                {
                    // Convert.ToInt64 throws FormatException if the count is not numeric. The
                    // number and visibility are set here, while the sprite is applied in the
                    // callback and SetNativeSize then resizes the image to it.
                    ui_item_nums[0].text = Util.formatChips(Convert.ToInt64(vals[1]));
                    FileUtil.getInstance().loadfile<Sprite>(strIconPath, delegate (Sprite sp) {
                        this.ui_item_images[0].overrideSprite = sp;
						this.ui_item_images[0].SetNativeSize();
                    });
                    ui_item_images[0].gameObject.SetActive(true);
                    ui_item_nums[0].gameObject.SetActive(true);

                    hasItems = true;
                }
                else
                {
                    ui_item_images[0].gameObject.SetActive(false);
                    ui_item_nums[0].gameObject.SetActive(false);
                }
            }

            if (info.grid_2 == string.Empty)
            {
                ui_item_images[1].gameObject.SetActive(false);
                ui_item_nums[1].gameObject.SetActive(false);
            }
            else
            {
                // Same parsing and display rules as slot 0, applied to grid_2 and slot 1.
                string[] vals = info.grid_2.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                string strIconPath = FileUtil.getInstance().getItemIdFile (vals[0], true);
                if (vals.Length == 2 &&
                    strIconPath != null)
                {
                    ui_item_nums[1].text = Util.formatChips(Convert.ToInt64(vals[1]));
                    FileUtil.getInstance().loadfile<Sprite>(strIconPath, delegate (Sprite sp) {
                        this.ui_item_images[1].overrideSprite = sp;
						this.ui_item_images[1].SetNativeSize();
                    }); 
                    ui_item_images[1].gameObject.SetActive(true);
                    ui_item_nums[1].gameObject.SetActive(true);

                    hasItems = true;
                }
                else
                {
                    ui_item_images[1].gameObject.SetActive(false);
                    ui_item_nums[1].gameObject.SetActive(false);
                }
            }

            if (info.grid_3 == string.Empty)
            {
                ui_item_images[2].gameObject.SetActive(false);
                ui_item_nums[2].gameObject.SetActive(false);
            }
            else
            {
                // Same parsing and display rules as slot 0, applied to grid_3 and slot 2.
                string[] vals = info.grid_3.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                string strIconPath = FileUtil.getInstance().getItemIdFile (vals[0], true);
                if (vals.Length == 2 &&
                    strIconPath != null)
                {
                    ui_item_nums[2].text = Util.formatChips(Convert.ToInt64(vals[1]));
                    FileUtil.getInstance().loadfile<Sprite>(strIconPath, delegate (Sprite sp) {
                        this.ui_item_images[2].overrideSprite = sp;
						this.ui_item_images[2].SetNativeSize();
                    });
                    ui_item_images[2].gameObject.SetActive(true);
                    ui_item_nums[2].gameObject.SetActive(true);

                    hasItems = true;
                }
                else
                {
                    ui_item_images[2].gameObject.SetActive(false);
                    ui_item_nums[2].gameObject.SetActive(false);
                }
            }

            return hasItems;
        }
    }

    public class MailItem : MonoBehaviour
    {
        public Text ui_title;
        public Text ui_content;
        public GameObject ui_gift;
        public GameObject ui_new;
        public GameObject ui_readed;
        public MailItemInfo mailInfo;

        /// <summary>
        /// On mobile, the ButtonSwap on this row has each non-null active sprite object hidden, and
        /// then both of its sprite arrays are set to null.
        /// </summary>
        void Awake()
        {
            if (PublishConfig.bMobilePlatform)
            {
                ButtonSwap bs = this.gameObject.GetComponent<ButtonSwap>();
                if (bs != null)
                {
                    if (bs.activeSprites != null)
                    {
                        for (int i = 0; i < bs.activeSprites.Length; ++i)
                        {
                            if (bs.activeSprites[i] != null)
                            {
                                bs.activeSprites[i].gameObject.SetActive(false);
                            }
                        }
                        bs.activeSprites = null;
                    }
                    bs.normalSprites = null;
                }
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void init(MailItemInfo info)
        {
            mailInfo = info;
            ui_title.text = info.title;
            //qrcode uri is not display
            ui_content.text = System.Text.RegularExpressions.Regex.Replace(info.content, @"<qrcode>.*</qrcode>", string.Empty);

            // The gift marker depends only on whether any grid string is non-empty; unlike
            // MailInfoView, the strings are not parsed.
            if (info.grid_1 == string.Empty && info.grid_2 == string.Empty && info.grid_3 == string.Empty)
            {
                ui_gift.SetActive(false);
            }
            else
            {
                ui_gift.SetActive(true);
            }

            // A status of 0 shows the new badge; any other value shows the read badge.
            if (info.status == 0)
            {
                ui_new.SetActive(true);
                ui_readed.SetActive(false);
            }
            else
            {
                ui_new.SetActive(false);
                ui_readed.SetActive(true);
            }
        }

        /// <summary>
        /// Requires init to have run first, since it reads the stored mailInfo; with no mail
        /// stored, mailInfo is null and this throws.
        /// </summary>
        public void setReaded()
        {
            ui_new.SetActive(false);
            ui_readed.SetActive(true);
            if (mailInfo.grid_1 == string.Empty && mailInfo.grid_2 == string.Empty && mailInfo.grid_3 == string.Empty)
            {
                ui_gift.SetActive(false);
            }
            else
            {
                ui_gift.SetActive(true);
            }
        }
    }
}
