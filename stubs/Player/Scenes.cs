// Stand-in for the Unity player's scenes: which scripts sit at the root of each scene the game loads by name, and
// the inspector values (list lengths, navigator columns) the engine stand-in cannot guess when it fills empty fields.
using System;
using System.Collections.Generic;
using UnityEngine;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.entity;
using com.garvenix.texas.ui.scene;

namespace UnityPlayer
{
    public static class Scenes
    {
        public const string First = "init";

        // Paths as EngineHost.ArrayLengths takes them.
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
        {
            { "LoadingScene.ui_tipsIcon", 5 },
            { "LoginScene.navigator.singleSelect.list", 2 },
            { "LoginScene.navigator2.singleSelect.list", 5 },
            { "LoginScene.navigator3.singleSelect.list", 6 },
            { "LoginScene.keypad_navigator.singleSelect.list", 12 },
            { "LoginScene.login_keypad_navigator.singleSelect.list", 15 },
            { "HallScene.navigator.singleSelect.list", 14 },
            { "HallScene.navigator1.singleSelect.list", 3 },
            { "HallScene.navigator2.singleSelect.list", 2 },
            { "HallScene.tipsDialogNavigator.singleSelect.list", 2 },
            { "Dialog.navigator.singleSelect.list", 3 },
            { "RankScene.tabSelect.list", 5 },
            { "Shortcut.navigator.singleSelect.list", 3 },
            { "TipsScene.ui_tips_frame", 10 },
            { "TipsScene.ui_common_cards", 5 },
            { "TipsScene.ui_card_user", 2 },
            { "TipsScene.ui_card_player", 2 },
            { "TipsScene.ui_card_player2", 2 },
            { "TipsScene.dealerMsgButtons", 3 },
            { "TipsScene.dealerMsgBtTexts", 3 },
            { "TipsScene.touchTips", 3 },
            { "QuickPayView.ui_double_wine", 3 },
            { "QuickPayView.ui_double_icon", 3 },
            { "QuickPayView.ui_double_sale_true", 3 },
            { "QuickPayView.ui_double_sale_false", 3 },
            { "QuickPayView.ui_costs", 3 },
            { "QuickPayView.ui_values", 3 },
            { "QuickPayView.ui_sale", 3 },
            { "QuickPayView.navigator.singleSelect.list", 3 },
            { "CheckInView.itemsList", 7 },
            { "CheckInView.ui_award_items", 3 },
            { "AwardView.ui_award_items", 3 },
            { "LotteryView.ui_cards", 7 },
            { "LotteryView.ui_effect", 6 },
            { "LotteryView.ui_awards_list", 11 },
            { "MailInfoView.ui_item_images", 3 },
            { "MailInfoView.ui_item_nums", 3 },
            { "MailView.navigator1.singleSelect.list", 3 },
            { "Happy2View.m_HappyRoomInfo", 3 },
            { "Happy2View.m_Happy2Items", 4 },
            { "Happy2View.m_Happy2HistoryItems", 4 },
            { "Happy2View.main_Navigator.singleSelect.list", 8 },
            { "Happy2View.sub_Navigator.singleSelect.list", 4 },
            { "Happy2Item.ui_item_status_icon", 3 },
            { "Happy2HistoryItem.ui_status", 3 },
            { "Happy2HistoryInfo.ui_status", 3 },
            { "SNGSelectScene.roomLists", 3 },
            { "SNGSelectScene.navigator.singleSelect.list", 6 },
            { "SNGSelectScene.enterNavigator.singleSelect.list", 6 },
            { "Happy2View.m_Happy2PhoneEditView.keypad_navigator.singleSelect.list", 12 },
            { "HappySelectScene.roomLists", 4 },
            { "HappySelectScene.navigator.singleSelect.list", 6 },
            { "PersonScene.ui_bestCards", 5 },
            { "PersonScene.navigator.singleSelect.list", 17 },
            { "PersonScene.navigator1.singleSelect.list", 30 },
            { "PersonScene.navigator2.singleSelect.list", 4 },
            { "PersonScene.navigator3.singleSelect.list", 6 },
            { "PersonScene.keypad_navigator.singleSelect.list", 12 },
            { "LeisureSelectView.ui_left_bs", 2 },
            { "LeisureSelectView.navigator.singleSelect.list", 12 },
            { "LeisureItemInfo.ui_room_title_sprites", 5 },
            { "EnterRoomDialog.roomTitleSprite", 7 },
            { "MallScene.navigator.singleSelect.list", 3 },
            { "MallScene.navigator1.singleSelect.list", 8 },
            { "MallScene.navigator2.singleSelect.list", 8 },
            { "MallScene.navigator3.singleSelect.list", 8 },
            { "BagView.navigator.singleSelect.list", 10 },
            { "TalkView.navigator.singleSelect.list", 4 },
            { "TalkView.navigator1.singleSelect.list", 7 },
        };

        // Columns of navigators whose key map is built from the inspector values; others get one column.
        public static readonly Dictionary<string, int> Columns = new Dictionary<string, int>
        {
            { "LoginScene.navigator", 2 },
            { "LoginScene.keypad_navigator", 4 },
            { "PersonScene.keypad_navigator", 4 },
            { "PersonScene.navigator1", 5 },
            { "LoginScene.login_keypad_navigator", 5 },
            { "Dialog.navigator", 3 },
            { "MailView.navigator1", 3 },
            { "LeisureSelectView.navigator", 4 },
            { "Happy2View.sub_Navigator", 4 },
            { "TalkView.navigator", 4 },
            { "TalkView.navigator1", 7 },
            { "TalkView.navigator2", 4 },
            { "TalkView.navigator3", 4 },
        };

        public static void Register()
        {
            EngineHost.NoAutoCreate(typeof(BaseScene));
            foreach (KeyValuePair<string, int> kv in Lengths)
                EngineHost.ArrayLengths[kv.Key] = kv.Value;
            EngineHost.Configure = Configure;

            EngineHost.RegisterScene(First, () =>
            {
                // The services the code finds by their static instances; FileUtil keeps this object over scene loads.
                GameObject global = new GameObject("Global");
                global.AddComponent<FileUtil>();
                global.AddComponent<Util>();
                global.AddComponent<HttpGlobal>();
                global.AddComponent<SocketGlobal>();
                global.AddComponent<RunOnU3dThread>();
                global.AddComponent<TouchManager>();
                DialogGlobal dialogs = global.AddComponent<DialogGlobal>();
                dialogs.dialogPrefab = Resources.Load<GameObject>("common/prefab/ui_dialog").GetComponent<Dialog>();

                InitScene init = Root<InitScene>();
                GameObject checkUpdate = new GameObject("CheckUpdate");
                checkUpdate.transform.SetParent(init.transform);
                init.m_CheckUpdate = checkUpdate.AddComponent<CheckUpdate>();
            });
            EngineHost.RegisterScene("login", () => Root<LoginScene>().gameObject.AddComponent<MsgPack>());
            EngineHost.RegisterScene("loading", () => Root<LoadingScene>());
            EngineHost.RegisterScene("hall", () =>
            {
                // The notice marquee and the menu's tips sit on the hall's canvas.
                HallScene hall = Root<HallScene>();
                GameObject notify = new GameObject("ui_notify");
                notify.transform.SetParent(hall.transform);
                notify.AddComponent<NotifyView>();
                GameObject rootTips = new GameObject("ui_rootTips");
                rootTips.transform.SetParent(hall.transform);
                rootTips.AddComponent<RootViewTips>();
            });
            EngineHost.RegisterScene("table", () =>
            {
                // The online-reward bar sits in the table scene; nothing refers to it but its static instance.
                GameObject online = new GameObject("LeisureOnline");
                online.transform.SetParent(Root<TableScene>().transform);
                online.AddComponent<LeisureOnline>();
            });
            EngineHost.RegisterScene("tips", () => Root<TipsScene>());
        }

        // The scene's canvas: the scene script with its fade-in effect.
        static T Root<T>() where T : BaseScene
        {
            GameObject go = new GameObject(typeof(T).Name);
            T scene = go.AddComponent<T>();
            go.AddComponent<ChangeSceneEffect>();
            return scene;
        }

        // A navigator a scene holds takes keys (isActive) and spans its list, in one column unless Columns says more.
        // Where code shows a view by its panel and routes keys by the navigator's own activeSelf, the panel is
        // the navigator's object, holding that view's fields.
        static void Configure(MonoBehaviour mb, string path)
        {
            Navigator nav = mb as Navigator;
            if (nav != null)
            {
                nav.isActive = true;
                if (nav.count == 0 && nav.singleSelect != null)
                    nav.count = nav.singleSelect.list.Length;
                int cols;
                if (nav.col == 0)
                    nav.col = Columns.TryGetValue(path, out cols) ? cols : 1;
                // The hall's exit prompt opens on its quick-game button, as HallScene selects it.
                if (path == "HallScene.navigator1")
                    nav.defaultCursor = 2;
            }
            // The talk bar: tip, greetings, emoticons, VIP emoticons; the last three open their own row.
            TalkView talk = mb as TalkView;
            if (talk != null)
            {
                talk.navigator.navigators = new[] { null, talk.navigator1, talk.navigator2, talk.navigator3 };
                foreach (Navigator sub in new[] { talk.navigator1, talk.navigator2, talk.navigator3 })
                {
                    sub.parentNavigator = talk.navigator;
                    sub.displayObject = sub.transform;
                }
            }
            LeisureOnline online = mb as LeisureOnline;
            if (online != null)
            {
                Under(online.ui_normal, online.ui_desc, online.ui_info, online.ui_Slider);
                Under(online.ui_full, online.ui_award_info);
            }
            TableScene table = mb as TableScene;
            if (table != null)
            {
                table.shortcut.tableScene = table;
                Under(table.touchButtonFold.transform.parent.gameObject, table.touchButtonCheck, table.touchButtonRaise, table.touchButtonShort1,
                    table.touchButtonShort2, table.touchButtonShort3, table.touchButtonShort4, table.touchButtonSlider, table.touchButtonSliderAllIn);
            }
            // Each tip's panel holds its lines (bonus/msg0 ...).
            RootViewTips rootTip = mb as RootViewTips;
            if (rootTip != null)
            {
                rootTip.ui_bonus_content = rootTip.transform.Find("bonus").gameObject;
                rootTip.ui_bean_content = rootTip.transform.Find("bean").gameObject;
                rootTip.ui_battleCoins_content = rootTip.transform.Find("battleCoins").gameObject;
                rootTip.ui_shop_content = rootTip.transform.Find("shop").gameObject;
            }
            TipsScene tips = mb as TipsScene;
            if (tips != null)
                foreach (GameObject bar in new[] { tips.ui_bar_bg_up, tips.ui_bar_bg_down, tips.ui_bar_bg_left, tips.ui_bar_bg_right, tips.ui_bar_bg_ok })
                    bar.SetActive(false);
            MallScene mall = mb as MallScene;
            if (mall != null)
            {
                mall.navigator.navigators = new[] { mall.navigator1, mall.navigator2, mall.navigator3 };
                foreach (Navigator tab in mall.navigator.navigators)
                {
                    tab.parentNavigator = mall.navigator;
                    tab.displayObject = tab.transform;
                    tab.isActive = false;
                }
            }
            SNGSelectScene sng = mb as SNGSelectScene;
            if (sng != null)
            {
                sng.navigator.navigators = new[] { sng.enterNavigator, sng.enterNavigator, sng.enterNavigator };
                sng.enterNavigator.parentNavigator = sng.navigator;
                sng.enterNavigator.displayObject = sng.dialog;
                sng.enterNavigator.isActive = false;
                Advert(sng.navigator, 3, AdvertItem.AdvertPosition.SNGLeft);
                Advert(sng.navigator, 4, AdvertItem.AdvertPosition.SNGRight);
            }
            LeisureSelectView leisure = mb as LeisureSelectView;
            if (leisure != null)
            {
                Advert(leisure.navigator, 0, AdvertItem.AdvertPosition.leisureLeft);
                Advert(leisure.navigator, 2, AdvertItem.AdvertPosition.leisureRight);
            }
            // Happy2View: the prize items and history items are its navigators' buttons, the history detail is the
            // sub-info panel, the history list panel is its navigator, the rules panel is the rule view, the phone editor
            // and the buy popup are shared.
            Happy2View happy2 = mb as Happy2View;
            if (happy2 != null)
            {
                for (int i = 0; i < happy2.m_HappyRoomInfo.Length; i++)
                    happy2.m_HappyRoomInfo[i].roomIndex = i;
                for (int i = 0; i < happy2.m_Happy2Items.Length; i++)
                {
                    happy2.m_Happy2Items[i].gameObject.SetActive(false);
                    happy2.m_Happy2Items[i] = happy2.main_Navigator.singleSelect.list[i + 3].GetComponent<Happy2Item>();
                }
                for (int i = 0; i < happy2.m_Happy2HistoryItems.Length; i++)
                {
                    happy2.m_Happy2HistoryItems[i].gameObject.SetActive(false);
                    happy2.m_Happy2HistoryItems[i] = happy2.sub_Navigator.singleSelect.list[i].GetComponent<Happy2HistoryItem>();
                }
                happy2.m_subInfoView.gameObject.SetActive(false);
                happy2.m_subInfoView = happy2.m_Happy2HistoryInfo.transform;
                happy2.m_rule_view.SetActive(false);
                happy2.m_rule_view = happy2.m_Happy2RuleView.gameObject;
                happy2.m_Happy2HistoryInfo.m_Happy2PhoneEditView.gameObject.SetActive(false);
                happy2.m_Happy2HistoryInfo.m_Happy2PhoneEditView = happy2.m_Happy2PhoneEditView;
                happy2.m_Happy2TipsView.m_Happy2CheckBuyView = happy2.m_Happy2CheckBuyView;
                happy2.m_subView_content = happy2.sub_Navigator.transform;
                Under(happy2.sub_Navigator.gameObject, happy2.ui_pages, happy2.ui_touch_left, happy2.ui_touch_right);
            }
            VipScene vip = mb as VipScene;
            if (vip != null)
            {
                vip.ui_vipItem1.cur_pos = VipItem.PosType.LEFT;
                vip.ui_vipItem2.cur_pos = VipItem.PosType.CENTER;
                vip.ui_vipItem3.cur_pos = VipItem.PosType.RIGHT;
            }
            // The profile's currency menu and the bag's use, horn and gift panels start hidden; the nick field is drawn by its image.
            // The avatar picker's buttons show the heads whose names are the avatar ids: the plain heads a-0..a-9 and
            // b-1..b-10, then from entry 20 the VIP heads v-1..v-10 (v-N needs VIP level N).
            PersonScene person = mb as PersonScene;
            if (person != null)
            {
                person.navigator2.gameObject.SetActive(false);
                person.nickInputField.targetGraphic = person.nickInputField.GetComponent<UnityEngine.UI.Image>();
                ButtonSwap[] heads = person.navigator1.singleSelect.list;
                for (int i = 0; i < heads.Length; i++)
                    heads[i].GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("common/heads/"
                        + (i < 10 ? "a-" + i : i < 20 ? "b-" + (i - 9) : "v-" + (i - 19)));
                Advert(person.navigator, 2, AdvertItem.AdvertPosition.personUp);
                Advert(person.navigator, 3, AdvertItem.AdvertPosition.personDown);
            }
            BagView bag = mb as BagView;
            if (bag != null)
                foreach (Navigator panel in new[] { bag.navigator1, bag.navigator2, bag.navigator3 })
                    panel.gameObject.SetActive(false);
            // Panels shown on demand start hidden; a mail's detail sits on the detail buttons' panel (shown and hidden with it).
            TaskView task = mb as TaskView;
            if (task != null)
            {
                task.ui_dialog.SetActive(false);
                Under(task.ui_dialog, task.ui_dialog_panel);
            }
            LotteryView lottery = mb as LotteryView;
            if (lottery != null)
                lottery.ui_rule_view.SetActive(false);
            MailView mail = mb as MailView;
            if (mail != null)
            {
                UnityEngine.Object.Destroy(mail.mailInfoView.transform.parent.gameObject);
                mail.mailInfoView = mail.navigator1.gameObject.AddComponent<MailInfoView>();
            }
            LoginScene login = mb as LoginScene;
            if (login != null)
            {
                login.loginModelPanel = login.navigator.gameObject;
                login.loginFrame = login.navigator2.gameObject;
                login.registerPanel = login.navigator3.gameObject;
                Under(login.loginFrame, login.nameInput, login.passwordInput);
                Under(login.registerPanel, login.registerInputPhone, login.registerInputCode, login.registerInputPassword1,
                    login.registerInputPassword2, login.errorText[0], login.smsText, login.newPasswordLabel);
            }
        }

        // An advert tile: the navigator's entry holds the AdvertItem of its place.
        static void Advert(Navigator nav, int index, AdvertItem.AdvertPosition place)
        {
            nav.singleSelect.list[index].gameObject.AddComponent<AdvertItem>().ADV_POS = place;
        }

        // Moves the objects made for these fields (with their holders) under a panel.
        static void Under(GameObject panel, params Component[] fields)
        {
            foreach (Component c in fields)
                c.transform.parent.SetParent(panel.transform, false);
        }
    }
}
