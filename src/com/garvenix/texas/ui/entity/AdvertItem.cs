/*
 * Shows a configurable advert at one of the AdvertPosition slots and runs a named navigation
 * action when clicked. Start looks up the advert config under the position's enum name, loads its
 * image and stores the action name and optional params. OnClick maps that name to a handler. Most
 * handlers hide the panel that goes with ADV_POS and then open their target, so the positions
 * listed in each switch decide whether a click does anything. Unknown action names and positions
 * without a case are ignored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.garvenix.texas.ui.scene;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.entity;



namespace com.garvenix.texas.ui.entity
{
    public class AdvertItem : MonoBehaviour
    {
        /// <summary>
        /// Target for the advert image; if it is unassigned the image is not loaded, but the click
        /// action still works.
        /// </summary>
        public Image ui_image;
        /// <summary>
        /// Set per instance; its name is the config key, and it picks which panel the handlers
        /// hide.
        /// </summary>
        public AdvertPosition ADV_POS; 
        /// <summary>
        /// Action name from the config; it stays null when the entry has no name, and then OnClick
        /// does nothing.
        /// </summary>
        private string funcName;
        /// <summary>
        /// Optional action params; only toChargeView reads them, for its index key.
        /// </summary>
        private Hashtable funcParams;
        public enum AdvertPosition
        {
            personUp, // 个人中心上面
            personDown, // 个人中心下面
            happyLeft, // 欢乐场左边
            happyRight, // 欢乐场右边
            SNGLeft, //  sng比赛左
            SNGRight, // sng比赛右  
            leisureLeft, // 休闲场左
            leisureRight, // 休闲场右
            activityTitle, // 活动tietlte
            shopTitle, // 商城titlle
        }
        // Use this for initialization
        void Start()
        {
            Hashtable adsConf = PConfigs.getInstance ().getAdvConfigs ();
            // With no advert config, no image is loaded and clicks do nothing.
            if (adsConf == null)
                return;
                
            // Enum ToString gives the member name, e.g. happyLeft, so config keys must match these
            // names exactly.
            String ADV_KEY = ADV_POS.ToString();
            if (adsConf.ContainsKey(ADV_KEY))
            {
                adsConf = adsConf[ADV_KEY] as Hashtable;
                
                // Convert.ToString turns a missing image key into an empty string, which skips the
                // load.
                String image = Convert.ToString(adsConf["image"]);
                if (image != String.Empty && ui_image != null)
                {
                    // The sprite replaces the image only if the load returns non-null.
                    FileUtil.getInstance().loadfile<Sprite>(image, (Sprite sp) =>
                    {
                        if (sp != null)
                        {
                            ui_image.overrideSprite = sp;
                            ui_image.SetNativeSize();
                        }
                    });
                }
                
                if(adsConf.ContainsKey("name"))
                {
                    funcName = Convert.ToString(adsConf["name"]);
                    
                    // params are read only when a name exists, so a params table without a name is
                    // ignored.
                    if(adsConf.ContainsKey("params"))
                    {
                        funcParams = adsConf["params"] as Hashtable;
                    }
                }
            }
        }

        // Update is called once per frame
        void Update ()
        {
        }

        public void OnClick()
        {
            Debug.Log("OnClick:"+ADV_POS.ToString()+" " + funcName);
            
            if (funcName == null)
                return;
            
            // Names are compared exactly; an unknown name falls through with no effect.
            if(funcName == "toLeisureSelectView")
            {
                 toLeisureSelectView();
            }else if(funcName == "toQuickStart"){
                toQuickStart();
            }else if(funcName == "toCDKeyView"){
                toCDKeyView();
            }else if(funcName == "toLotteryView"){
                toLotteryView();
            }else if(funcName == "toChargeView"){
                toChargeView();
            }else if(funcName == "toActivityView"){
                toActivityView();
            }else if(funcName == "toHappySelectView"){
                toHappySelectView();
            }else if(funcName == "toSNGSelectView"){
                toSNGSelectView();
            }else if(funcName == "toRankView"){
                toRankView();
            }
        }


        private void toLeisureSelectView()
        {
            Debug.Log("--->toLeisureSelectView");
            // Leisure and title positions have no case, so from those adverts this action does
            // nothing.
            switch (ADV_POS)
            {
                case AdvertPosition.happyLeft:
                case AdvertPosition.happyRight:
                    HappySelectManager.getInstance().hide();
                    LeisureManager.getInstance().show(true);
                break;
                case AdvertPosition.SNGLeft:
                case AdvertPosition.SNGRight:
                    SNGSelectManager.getInstance().hide();
                     LeisureManager.getInstance().show(true);
                break;
                case AdvertPosition.personUp:
                case AdvertPosition.personDown:
                    PersonScene.hide();
                    LeisureManager.getInstance().show(true);
                     break;
               default:
                 break;
            }
        }

        private void toQuickStart()
        {
            Debug.Log("--->toQuickStart");
            // Queued table data is cleared before SYSTEM command 6 is sent with r -1 and c 0.
            DataGlobal.queueTable.clear ();
            Hashtable dat = new Hashtable ();
            dat.Add ("r", -1);
            dat.Add ("c", 0);
            dat.Add ("q", 1);/// 由于option变化，为了简洁兼容使用1
            SocketGlobal.sendData (CMDType.SYSTEM, 6, dat);
        }

        private void toCDKeyView()
        {
            Debug.Log("--->toCDKeyView");
            // Only the listed positions hide their panel. BonusScene opens for every position,
            // including SNG and title positions, whose panels stay open.
            switch (ADV_POS)
            {
                case AdvertPosition.leisureLeft:
                case AdvertPosition.leisureRight:
                    LeisureManager.getInstance().hide();
                    break;
                case AdvertPosition.happyLeft:
                case AdvertPosition.happyRight:
                    HappySelectManager.getInstance().hide();
                break;
                case AdvertPosition.personUp:
                case AdvertPosition.personDown:
                    PersonScene.hide();
                     break;
               default:
                 break;
            }

            // onEnterIndex must be set before show so the bonus scene opens at entry 4.
            BonusScene.onEnterIndex = 4;
            BonusScene.show();
        }

        private void toLotteryView()
        {
            Debug.Log("--->toLotteryView");
            // Each case hides its own panel before opening the lottery; title positions reach
            // default and open nothing.
            switch (ADV_POS)
            {
                case AdvertPosition.leisureLeft:
                case AdvertPosition.leisureRight:
                    LeisureManager.getInstance().hide();

                    LotteryManager.getInstance().show();

                    break;
                case AdvertPosition.happyLeft:
                case AdvertPosition.happyRight:
                    HappySelectManager.getInstance().hide();
                    LotteryManager.getInstance().show();
                break;
                case AdvertPosition.SNGLeft:
                case AdvertPosition.SNGRight:
                    SNGSelectManager.getInstance().hide();
                    LotteryManager.getInstance().show();
                break;
                case AdvertPosition.personUp:
                case AdvertPosition.personDown:

                    PersonScene.hide();

                  LotteryManager.getInstance().show();
                     break;
               default:
                 break;
            }

        }

        private void toChargeView()
        {
            Debug.Log("--->toChargeView");
            BaseScene scene = transform.root.gameObject.GetComponent<BaseScene>();

            // The mall opens for every position without hiding the current panel. An index param
            // picks its child view, e.g. index 2 sets DefaultChildView to 2 before show.
            if(funcParams != null && funcParams.ContainsKey("index"))
            {
                 int Index = Convert.ToInt32(funcParams["index"]);
                Debug.Log("mall ....... index:"+Index);
                MallScene.DefaultChildView = Index;
            }
                
           
            MallScene.show();
        }

        private void toActivityView()
        {
            Debug.Log("--->toActivityView");
            // Each case hides its panel and then opens the activity view; title positions open
            // nothing.
            switch (ADV_POS)
            {
                case AdvertPosition.leisureLeft:
                case AdvertPosition.leisureRight:
                    LeisureManager.getInstance().hide();
                    ActivityView.show();
                    break;
                case AdvertPosition.happyLeft:
                case AdvertPosition.happyRight:
                    HappySelectManager.getInstance().hide();
                    ActivityView.show();
                break;
                case AdvertPosition.SNGLeft:
                case AdvertPosition.SNGRight:
                SNGSelectManager.getInstance().hide();
                    ActivityView.show();
                break;
                case AdvertPosition.personUp:
                case AdvertPosition.personDown:

                    PersonScene.hide();

                    ActivityView.show();
                     break;
               default:
                 break;
            }
        }

        private void toHappySelectView()
        {
            Debug.Log("--->toHappySelectView");
            // There is no happy case, so an advert on the happy panel that names this action does
            // nothing.
            switch (ADV_POS)
            {
                case AdvertPosition.leisureLeft:
                case AdvertPosition.leisureRight:
                    LeisureManager.getInstance().hide();
                    HappySelectManager.getInstance().show();
                    break;
                case AdvertPosition.SNGLeft:
                case AdvertPosition.SNGRight:
                SNGSelectManager.getInstance().hide();
                    HappySelectManager.getInstance().show();
                break;
                case AdvertPosition.personUp:
                case AdvertPosition.personDown:

                    PersonScene.hide();

                    HappySelectManager.getInstance().show();
                     break;
               default:
                 break;
            }
            
        }

        private void toSNGSelectView()
        {
            Debug.Log("--->toSNGSelectView");

            // There is no SNG case, so an advert on the SNG panel that names this action does
            // nothing.
            switch (ADV_POS)
            {
                case AdvertPosition.leisureLeft:
                case AdvertPosition.leisureRight:
                    LeisureManager.getInstance().hide();
                    SNGSelectManager.getInstance().show();
                    break;
                case AdvertPosition.happyLeft:
                case AdvertPosition.happyRight:
                    HappySelectManager.getInstance().hide();
                    SNGSelectManager.getInstance().show();
                break;
                case AdvertPosition.personUp:
                case AdvertPosition.personDown:

                    PersonScene.hide();

                    SNGSelectManager.getInstance().show();
                     break;
               default:
                 break;
            }
        }

        

        private void toRankView()
        {
            // As in toCDKeyView, RankScene opens for every position, while SNG and title positions
            // hide nothing first.
            switch (ADV_POS)
            {
                case AdvertPosition.leisureLeft:
                case AdvertPosition.leisureRight:
                    LeisureManager.getInstance().hide();
                    break;
                case AdvertPosition.happyLeft:
                case AdvertPosition.happyRight:
                    HappySelectManager.getInstance().hide();
                    break;
                case AdvertPosition.personUp:
                case AdvertPosition.personDown:
                    PersonScene.hide();
                        break;
               default:
                 break;
            }

            RankScene.show();
        }

    }
}
