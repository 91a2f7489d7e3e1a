/*
 * Keeps one persistent UI controller that owns a single reusable modal dialog, a single toast, and
 * at most one instance of each pop-up view, all parented to the canvas handed in by setCanvas.
 * Static methods reach the component through _instance, which Awake sets and keeps alive across
 * scene loads, so setCanvas must run once a scene's canvas exists and before any dialog, toast or
 * view is shown there. dialogOK, dialogConfirm and dialogInfo reconfigure the same Dialog object
 * on each call, rewiring its navigator slots and button clicks, while hideAction, markHide and
 * dialogSerial carry state between shows, hides and timed closes. Each view is loaded from a
 * prefab, its component is stored in a field that is cleared when the view is destroyed, and
 * handleKey sends key input to the first open one in a fixed priority.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using com.garvenix.texas.ui.entity;

/// <summary>
/// A MonoBehaviour meant to exist once; the rest of the game reaches it through its static methods,
/// and every dialog, toast and view it creates becomes a child of canvas rather than of this
/// object.
/// </summary>
public class DialogGlobal : MonoBehaviour
{
    /// <summary>
    /// Parent for the dialog, the toast and every view; setCanvas replaces it, so objects created
    /// afterwards go under the new canvas while ones created earlier keep the parent they were
    /// given.
    /// </summary>
    public Transform canvas;
    /// <summary>
    /// Template cloned by setCanvas; only the clone is stored in dialog and shown, never the prefab
    /// itself.
    /// </summary>
    public Dialog dialogPrefab;

    /// <summary>
    /// The one dialog shared by dialogOK, dialogConfirm, dialogInfo and the loading indicator; each
    /// call overwrites its text, buttons and handlers instead of creating another, so only one
    /// message can be on screen at a time.
    /// </summary>
    private Dialog dialog;

    private Text text;

    /// <summary>
    /// Cancel handler that back() runs when the dialog is dismissed through the back route; set
    /// only when dialogOK or dialogConfirm receive a cancelAction, and cleared by resetDialog and
    /// right after back() runs it.
    /// </summary>
    static System.Action hideAction = null;

    /// <summary>
    /// Makes hide() act on alternate calls: after one hide sets the flag, the next hide only clears
    /// it and returns. setCanvas and each of the three dialog methods clear it, so the first hide
    /// after a show always takes effect.
    /// </summary>
    private static bool markHide = false;
    /// <summary>
    /// Counter bumped by each dialogOK, dialogConfirm and dialogInfo call; a dialogInfo timer
    /// compares the value it captured with the current one so that an older timer cannot close a
    /// newer dialog.
    /// </summary>
    private static int dialogSerial = 0;
    /// <summary>
    /// The single toast instance, created by the first toast call and reused until its
    /// onDestroyListener clears this field.
    /// </summary>
    private  static ToastMsg m_ToastMsg;

    /// <summary>
    /// This and each view field below hold the component of an open pop-up; a field is set only
    /// inside its show callback and cleared by the matching hide method or by the view's
    /// onDestroyListener, and handleKey treats non-null as open.
    /// </summary>
    private BagView bagView;

    private MailView mailView;

    private TaskView taskView;

    private LeisureSelectView leisureSelectView;

    private HappySelectScene happySelectScene;

    private SNGSelectScene sngSelectScene;

    private SlotMachine slotMachine;

    private CheckInView checkInView;

    private PersonScene persionScene;

    private LotteryView lotteryView;

    private TalkView talkView;

    private EnterRoomDialog enterRoomDialog;

    private QuickPayView quickPayView;

    private ActivityView activityView;

    private AwardView awardView;

    private MallScene mallScene;

    private BonusScene bonusScene;

    private VipScene vipScene;

    private RankScene rankScene;

    private RankingView rankingView;

    private PayBackDialog paybackDialog;

    private Happy2View happy2View;

    /// <summary>
    /// Set by Awake; every static method reads it, and most of them return quietly while it is
    /// still null, that is before any DialogGlobal has awoken.
    /// </summary>
    private static DialogGlobal _instance = null;
    public static DialogGlobal Instance
    {
        get { return _instance; }
    }
    /// <summary>
    /// Registers this component as the shared instance and keeps its GameObject across scene loads
    /// so the static state survives; the dialog and views are children of canvas instead of this
    /// object, which is why setCanvas supplies a canvas and builds a new dialog under it.
    /// </summary>
    void Awake()
    {
        _instance = this;
        GameObject.DontDestroyOnLoad(_instance.gameObject);
    }

    /// <summary>
    /// Adopts newCanvas as the parent for later UI and builds a fresh hidden dialog under it; a
    /// null instance or null canvas leaves everything as it was. newCanvas needs a RectTransform,
    /// because its world position and rotation are read to place the clone.
    /// </summary>
    public static void setCanvas(Transform newCanvas)
    {
        if (_instance == null)
        {
            return;
        }
        if (newCanvas == null)
        {
            return;
        }
        _instance.canvas = newCanvas;
        markHide = false;
        // The clone is instantiated at the canvas pose and then reparented; SetParent keeps world
        // pose by default, so scale is set back to one afterwards, otherwise a scaled canvas would
        // leave the dialog with a compensating local scale.
        RectTransform rectTransform = newCanvas.GetComponent<RectTransform>();
        Vector3 position = rectTransform.position;
        Quaternion rotation = rectTransform.rotation;
        Dialog dia = UnityEngine.Object.Instantiate(_instance.dialogPrefab, position, rotation) as Dialog;
        dia.transform.SetParent(newCanvas);
        dia.transform.localScale = new Vector3(1f,1f,1f);
        // The new clone simply replaces the reference; a dialog built by an earlier setCanvas call
        // is left wherever it was and is no longer driven by the static methods.
        _instance.dialog = dia;
        dia.gameObject.SetActive(false);
        // When the navigator invokes exitAction, a cancel sound plays and back() runs any stored
        // hideAction while the dialog is active, then hides it.
        dia.navigator.exitAction = delegate
        {
            AudioManager.getInstance().playSound("sound/取消1");
            DialogGlobal.back();
        };

        // Three navigator slots: 0 and 1 are rebound by dialogOK and dialogConfirm and cleared by
        // resetDialog, while slot 2 keeps the close handler installed here for the life of this
        // dialog.
        dia.navigator.initDelegates(3);
        // The three hover handlers play the same sound; no other method in this class rebinds
        // them.
        dia.navigator.setNavigatorHover(0, delegate
        {
            AudioManager.getInstance().playSound("sound/光标移动界面");
        });
        dia.navigator.setNavigatorHover(1, delegate
        {
            AudioManager.getInstance().playSound("sound/光标移动界面");
        });
        dia.navigator.setNavigatorHover(2, delegate
        {
            AudioManager.getInstance().playSound("sound/光标移动界面");
        });
        // Default press handlers that just play a sound and hide the dialog; slots 0 and 1 keep
        // them only until the first dialogOK or dialogConfirm call replaces them.
        dia.navigator.setNavigatorActive(0, delegate
        {
            AudioManager.getInstance().playSound("sound/确认1");
            _instance.dialog.gameObject.SetActive(false);
        });
        dia.navigator.setNavigatorActive(1, delegate
        {
            AudioManager.getInstance().playSound("sound/取消1");
            _instance.dialog.gameObject.SetActive(false);
        });
        dia.navigator.setNavigatorActive(2, delegate
        {
            AudioManager.getInstance().playSound("sound/确认1");
            _instance.dialog.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Shows text with the OK button only. Without okAction, OK plays a sound and hides the dialog;
    /// with okAction, OK plays the sound and runs okAction but leaves the dialog visible, so
    /// okAction has to close it, for example through hide(). cancelAction is wired to slot 1, to
    /// the back button and to hideAction even though the cancel button itself is hidden.
    /// </summary>
    public static void dialogOK(string text, System.Action okAction = null, System.Action cancelAction = null)
    {
        if(_instance == null)
        {
            return;
        }
        Dialog dia = _instance.dialog;
        if(dia == null)
        {
            return;
        }
        // A dialog that is still visible is sent Escape through its navigator before being reused,
        // so the message being replaced goes through its own exit handling first; markHide is
        // cleared again right after, in case that path set it.
        if(dia != null && dia.gameObject.activeSelf)
        {
            dia.navigator.navigate(KeyCode.Escape);
        }
        // resetDialog drops the previous slot handlers and hideAction before new ones are
        // installed, so nothing from the last message can fire on this one.
        resetDialog();
        markHide = false;
        dia.showDialog();
        // Defaults that only hide; each is replaced when the caller passes the matching action, so
        // hide-on-press happens only for buttons given no action.
        System.Action closeActionOK = delegate ()
        {
            AudioManager.getInstance().playSound("sound/确认1");
            _instance.dialog.gameObject.SetActive(false);
        };
        System.Action closeActionCancel = delegate ()
        {
            AudioManager.getInstance().playSound("sound/取消1");
            _instance.dialog.gameObject.SetActive(false);
        };
        if (dia != null)
        {
            dia.text.text = text;
            dia.gameObject.SetActive(true);
            dia.okButton.gameObject.SetActive(true);
            dia.cancelButton.gameObject.SetActive(false);
            // Makes any pending dialogInfo timer stale: its captured serial no longer equals
            // dialogSerial, so when it fires it leaves this dialog open.
            dialogSerial++;
            // One column and one item for the single visible button; dialogConfirm sets both to
            // two.
            dia.navigator.col = 1;
            dia.navigator.count = 1;
            if(okAction != null)
            {
                closeActionOK = delegate ()
                {
                    AudioManager.getInstance().playSound("sound/确认1");
                    okAction();
                };
            }
            dia.navigator.setNavigatorActive(0, closeActionOK);
            if(cancelAction != null)
            {
                closeActionCancel = delegate ()
                {
                    AudioManager.getInstance().playSound("sound/取消1");
                    cancelAction();
                };

                // hideAction repeats the cancel path so back() can run it; with no cancelAction it
                // stays null after resetDialog, and back() then only hides.
                hideAction = delegate ()
                {
                    AudioManager.getInstance().playSound("sound/取消1");
                    cancelAction();
                };
            }
            dia.navigator.setNavigatorActive(1, closeActionCancel);
            // Moves the navigator to slot 0, the OK slot, before the dialog takes input.
            dia.navigator.switchSub(0, true);
            // Bans slot 1 in the key map to match the hidden cancel button; dialogConfirm calls
            // deBan(1) on this same shared dialog to lift it.
            dia.navigator.keyMap.ban(1);

            // onClick is assigned, not added to, so each call replaces the click handlers left by
            // the previous dialog. The back button takes the cancel path, calling cancelAction
            // when one was given and otherwise just hiding.
            EventTriggerListener.Get(dia.okButton.gameObject).onClick = delegate(GameObject a)
            {
                closeActionOK();
            };
            EventTriggerListener.Get(dia.cancelButton.gameObject).onClick = delegate(GameObject a)
            {
                closeActionCancel();
            };
            EventTriggerListener.Get(dia.backButton.gameObject).onClick = delegate(GameObject a)
            {
                closeActionCancel();
            };
        }
    }

    /// <summary>
    /// Clears slots 0 and 1 and hideAction so handlers from the previous dialog cannot fire on the
    /// next one; slot 2 and the button click handlers stay until the next dialogOK or dialogConfirm
    /// overwrites them.
    /// </summary>
    public static void resetDialog()
    {
        if(_instance == null)
        {
            return;
        }
        Dialog dia = _instance.dialog;
        if (dia != null)
        {
            dia.navigator.setNavigatorActive(0, null);
            dia.navigator.setNavigatorActive(1, null);
        }

        hideAction = null;
    }

    /// <summary>
    /// Same flow as dialogOK but with both OK and cancel visible, OK bound to slot 0 and cancel to
    /// slot 1. Passing okAction or cancelAction replaces the hide-on-press default for that button,
    /// so the given action is responsible for closing the dialog.
    /// </summary>
    public static void dialogConfirm(string text, System.Action okAction = null, System.Action cancelAction = null)
    {
        if (_instance == null)
        {
            return;
        }
        Dialog dia = _instance.dialog;
        if (dia == null)
        {
            return;
        }
        if (dia != null && dia.gameObject.activeSelf)
        {
            dia.navigator.navigate(KeyCode.Escape);
        }
        resetDialog();
        markHide = false;
        dia.showDialog();
        System.Action closeActionOK = delegate ()
        {
            AudioManager.getInstance().playSound("sound/确认1");
            _instance.dialog.gameObject.SetActive(false);
        };
        System.Action closeActionCancel = delegate ()
        {
            AudioManager.getInstance().playSound("sound/取消1");
            _instance.dialog.gameObject.SetActive(false);
        };
        if (dia != null)
        {
            dia.text.text = text;
            dia.gameObject.SetActive(true);
            dia.okButton.gameObject.SetActive(true);
            dia.cancelButton.gameObject.SetActive(true);
            dialogSerial++;
            // Two columns and two items, one for each visible button, so the navigator can move
            // between OK and cancel.
            dia.navigator.col = 2;
            dia.navigator.count = 2;
            if(okAction != null)
            {
                closeActionOK = delegate ()
                {
                    AudioManager.getInstance().playSound("sound/确认1");
                    okAction();
                };
            }
            // Slot 0 holds the OK path exactly as in dialogOK: a sound plus hide, or a sound plus
            // okAction when one was passed.
            dia.navigator.setNavigatorActive(0, closeActionOK);
            if(cancelAction != null)
            {
                closeActionCancel = delegate ()
                {
                    AudioManager.getInstance().playSound("sound/取消1");
                    cancelAction();
                };
                hideAction = delegate ()
                {
                    AudioManager.getInstance().playSound("sound/取消1");
                    cancelAction();
                };
            }
            dia.navigator.setNavigatorActive(1, closeActionCancel);
            dia.navigator.switchSub(0, true);
            // Lifts the ban dialogOK places on slot 1, so the cancel slot is no longer banned in
            // the key map while this confirmation is shown.
            dia.navigator.keyMap.deBan(1);

            EventTriggerListener.Get(dia.okButton.gameObject).onClick = delegate(GameObject a)
            {
                closeActionOK();
            };
            EventTriggerListener.Get(dia.cancelButton.gameObject).onClick = delegate(GameObject a)
            {
                closeActionCancel();
            };
            EventTriggerListener.Get(dia.backButton.gameObject).onClick = delegate(GameObject a)
            {
                closeActionCancel();
            };
        }
    }

    /// <summary>
    /// Shows text with no buttons and closes it after closeTime seconds through a coroutine on this
    /// component. With okAction, the timer runs okAction instead of hiding, so the dialog stays
    /// until okAction or another call hides it. No navigator slots or hideAction are installed,
    /// since resetDialog has just cleared slots 0 and 1 and hideAction.
    /// </summary>
    public static void dialogInfo(string text, float closeTime, System.Action okAction = null)
    {
        if (_instance == null)
        {
            return;
        }
        Dialog dia = _instance.dialog;
        if (dia == null)
        {
            return;
        }
        if (dia != null && dia.gameObject.activeSelf)
        {
            dia.navigator.navigate(KeyCode.Escape);
        }
        resetDialog();
        markHide = false;
        dia.showDialog();
        System.Action closeActionOK = delegate ()
        {
            AudioManager.getInstance().playSound("sound/确认1");
            _instance.dialog.gameObject.SetActive(false);
        };
        if(dia != null)
        {
            dia.text.text = text;
            dia.gameObject.SetActive(true);
            // All three buttons are hidden, so nothing on screen closes this message; the timer or
            // a later call does.
            dia.okButton.gameObject.SetActive(false);
            dia.cancelButton.gameObject.SetActive(false);
            dia.backButton.gameObject.SetActive(false);
            if (okAction != null)
            {
                closeActionOK = delegate ()
                {
                    AudioManager.getInstance().playSound("sound/确认1");
                    okAction();
                };
            }
            // Captures the serial after incrementing it. Example: dialogSerial goes from 4 to 5
            // here with closeTime 3; if dialogConfirm runs one second later it raises dialogSerial
            // to 6, and when the timer fires 5 ≠ 6, so the confirmation stays open. showLoading,
            // hide and toast leave the counter alone and therefore do not stop the timer.
            int serial = ++dialogSerial;
            _instance.StartCoroutine(Util.DelayToDo(delegate ()
            {
                if (serial == dialogSerial)
                {
                    closeActionOK();
                }
            }, closeTime));
        }
    }

    /// <summary>
    /// Reuses the shared dialog to show a loading state; handlers, hideAction and dialogSerial are
    /// left unchanged, so a pending dialogInfo timer can still deactivate the dialog while it shows
    /// loading.
    /// </summary>
    public static void showLoading()
    {
        if (_instance == null)
        {
            return;
        }
        Dialog dia = _instance.dialog;
        if (dia != null)
        {
            dia.gameObject.SetActive(true);
            dia.showLoading();
        }
    }

    /// <summary>
    /// Deactivates the shared dialog and calls its hide, whatever it is currently showing; unlike
    /// hide() it ignores markHide and leaves the navigator handlers and hideAction in place.
    /// </summary>
    public static void hideLoading()
    {
        if (_instance == null)
        {
            return;
        }
        Dialog dia = _instance.dialog;
        if (dia != null)
        {
            dia.gameObject.SetActive(false);
            dia.hide();
        }
    }

    /// <summary>
    /// Back route used by the navigator's exitAction: runs the stored cancel handler only while the
    /// dialog is active, clears it so a second back() cannot repeat it, then calls hide(), which is
    /// still subject to markHide.
    /// </summary>
    public static void back()
    {
        if(hideAction != null && isDialogActive())
        {
            hideAction();
            hideAction = null;
        }

        hide();
    }

    /// <summary>
    /// Hides the dialog and clears its handlers, but alternates through markHide: the first call
    /// after a show acts and sets the flag, and a second call with no show in between only clears
    /// the flag. Example: back() from Escape hides and sets markHide; a direct hide() right after
    /// does nothing; a third hide() would act again.
    /// </summary>
    public static void hide()
    {
        if (_instance == null)
        {
            return;
        }
        Dialog dia = _instance.dialog;
        if(markHide)
        {
            markHide = false;
            return;
        }
        markHide = true;
        if (dia != null)
        {
            dia.gameObject.SetActive(false);
        }

        resetDialog();
    }

    /// <summary>
    /// Uses isActiveAndEnabled, so the dialog counts as open only when its GameObject is active in
    /// the hierarchy and the component is enabled; a dialog under an inactive parent reads as
    /// closed.
    /// </summary>
    public static bool isDialogActive()
    {
        if(_instance == null)
        {
            return false;
        }
        if (_instance.dialog != null && _instance.dialog.isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives one key event to the first taker in a fixed order: an active pay center, then the
    /// shared dialog, then open views from awardView down to rankScene, with TableMenuView and
    /// talkView placed between lotteryView and activityView. The first open view wins and true is
    /// returned regardless of what its handleKey does, except for talkView, whose result is passed
    /// through. Returns false when nothing claims the key, including before Awake; slotMachine is
    /// not in the chain.
    /// </summary>
    public static bool handleKey()
    {
        if(_instance == null)
        {
            return false;
        }
        // The pay center claims the key only when it is active and its own handler returns true;
        // otherwise the dialog and views still get a chance.
        if(PayCenter.isActived() && PayCenter.handleKeyEvent())
        {
            return true;
        }
        if (isDialogActive())
        {
            // While the dialog is up it takes every key, even if views beneath it are open;
            // navigate() is called here without a key argument, unlike the explicit Escape sent
            // when a dialog is replaced.
            _instance.dialog.navigator.navigate();
            return true;
        }
        // The order below decides who gets input when several views are open at once: the award,
        // payback and ranking views are checked before the scenes, so an award view opened over
        // the mall receives keys instead of the mall.
        if(_instance.awardView != null)
        {
            _instance.awardView.handleKey();
            return true;
        }
        if(_instance.paybackDialog != null)
        {
            _instance.paybackDialog.handleKey();
            return true;
        }
        if(_instance.rankingView != null)
        {
            _instance.rankingView.handleKey();
            return true;
        }
        if(_instance.quickPayView != null)
        {
            _instance.quickPayView.handleKey();
            return true;
        }
        if (_instance.enterRoomDialog != null)
        {
            _instance.enterRoomDialog.handleKey();
            return true;
        }
        if(_instance.bagView != null)
        {
            _instance.bagView.handleKey();
            return true;
        }
        if(_instance.mailView != null)
        {
            _instance.mailView.handleKey();
            return true;
        }
        if(_instance.taskView != null)
        {
            _instance.taskView.handleKey();
            return true;
        }
        if(_instance.leisureSelectView != null)
        {
            _instance.leisureSelectView.handleKey();
            return true;
        }
        // happySelectScene is checked before happy2View, so if both are open the select scene gets
        // the keys.
        if (_instance.happySelectScene != null)
        {
            _instance.happySelectScene.handleKey();
            return true;
    
        }
        if (_instance.happy2View != null)
        {
            _instance.happy2View.handleKey();
            return true;

        }
        if (_instance.sngSelectScene != null)
        {
            _instance.sngSelectScene.handleKey();
            return true;
        }
        if (_instance.checkInView != null)
        {
            _instance.checkInView.handleKey();
            return true;
        }
        if (_instance.persionScene != null)
        {
            _instance.persionScene.handleKey();
            return true;
        }
        if (_instance.lotteryView != null)
        {
            _instance.lotteryView.handleKey();
            return true;
        }
        // TableMenuView is asked through its static method and may decline, letting the key fall
        // through to talkView and the remaining scenes.
        if (TableMenuView.handleKeyEvent())
        {
            return true;
        }
        // talkView must also be active in the scene; an instance that exists but has been
        // deactivated gets no keys, and its own return value decides whether the key counts as
        // handled.
        if (_instance.talkView != null && _instance.talkView.gameObject.activeSelf)
        {
            return _instance.talkView.handleKey();
        }
        if (_instance.activityView != null)
        {
            _instance.activityView.handleKey();
            return true;
        }
        if (_instance.mallScene != null)
        {
            _instance.mallScene.handleKey();
            return true;
        }
        if (_instance.bonusScene != null)
        {
            _instance.bonusScene.handleKey();
            return true;
        }
        if(_instance.vipScene != null)
        {
            _instance.vipScene.handleKey();
            return true;
        }
        if (_instance.rankScene != null)
        {
            _instance.rankScene.handleKey();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows msg for time seconds in the single toast. The first call loads and instantiates the
    /// prefab through FileUtil and applies the message in the load callback; later calls send the
    /// message to the existing instance instead of creating another.
    /// </summary>
    public static void toast(string msg, bool isTask = false, float time = 3f)
    {
        if(_instance == null)
        {
            return;
        }
        if(m_ToastMsg == null)
        {
            FileUtil.getInstance().LoadPrefab("common/prefab/ui_toast", delegate(GameObject toast)
            {
                if(toast != null)
                {
                    toast = UnityEngine.Object.Instantiate(toast);
                    // The toast is centred on whatever canvas is current at load time, at unit
                    // scale because SetParent keeps the prefab's world scale by default.
                    Transform c = _instance.canvas;
                    toast.transform.SetParent(c);
                    toast.transform.localScale = Vector3.one;
                    toast.transform.localPosition = Vector3.zero;

                    ToastMsg tmsg = toast.GetComponent<ToastMsg>();
                    m_ToastMsg = tmsg;
                    m_ToastMsg.setMessage(msg, isTask, time);
                    // Clearing the field on destroy makes the next toast call load a fresh
                    // instance.
                    m_ToastMsg.onDestroyListener = delegate
                    {
                        m_ToastMsg = null;
                    };
                }
            });
        }
        else
        {
            m_ToastMsg.setMessage(msg, isTask, time);
        }
    }

    /// <summary>
    /// Opens the bag view once: returns when it already exists, otherwise loads the prefab through
    /// FileUtil and sets bagView inside the callback. A null prefab leaves bagView null, so a later
    /// call simply tries again. The other show methods below repeat this guard, parenting and
    /// destroy hook with their own prefab and field.
    /// </summary>
    public static void showBag()
    {
        if(_instance == null || _instance.bagView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_bag",delegate(GameObject bag)
        {
            if(bag != null)
            {
                bag = UnityEngine.Object.Instantiate(bag);
                Transform parent = _instance.canvas;
                // SetParent keeps the world transform by default, so scale and local position are
                // reset afterwards to put the view at the canvas centre at its authored size.
                bag.transform.SetParent(parent);
                bag.transform.localScale = Vector3.one;
                bag.transform.localPosition = Vector3.zero;

                _instance.bagView = bag.GetComponent<BagView>();
                // The view reports its own destruction here, so a bag closed from inside itself,
                // not through hideBag, still frees the field and lets showBag open it again.
                _instance.bagView.onDestroyListener = delegate
                {
                    _instance.bagView = null;
                };
            }
        });
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the field is nulled straight away;
    /// handleKey then stops routing keys to the bag within the same frame. The onDestroyListener
    /// later sets the field to null again.
    /// </summary>
    public static void hideBag()
    {
        if(_instance.bagView != null)
        {
            UnityEngine.Object.Destroy(_instance.bagView.gameObject);
            _instance.bagView = null;
        }
    }

    /// <summary>
    /// Opens the mail view with the same guard, parenting and destroy hook as showBag.
    /// </summary>
    public static void showMail()
    {
        if (_instance == null || _instance.mailView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_mail", delegate (GameObject mail)
        {
            if (mail != null)
            {
                mail = UnityEngine.Object.Instantiate(mail);
                Transform parent = _instance.canvas;
                mail.transform.SetParent(parent);
                mail.transform.localScale = Vector3.one;
                mail.transform.localPosition = Vector3.zero;

                _instance.mailView = mail.GetComponent<MailView>();
                _instance.mailView.onDestroyListener = delegate
                {
                    _instance.mailView = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the mail view, clearing mailView at once rather than waiting for the deferred
    /// Destroy, as hideBag does.
    /// </summary>
    public static void hideMail()
    {
        if (_instance.mailView != null)
        {
            UnityEngine.Object.Destroy(_instance.mailView.gameObject);
            _instance.mailView = null;
        }
    }

    /// <summary>
    /// Opens the task view with the same guard, parenting and destroy hook as showBag; the prefab
    /// path is kept exactly as written, including its capitalisation.
    /// </summary>
    public static void showTask()
    {
        if (_instance == null || _instance.taskView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_Task", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                _instance.taskView = go.GetComponent<TaskView>();
                _instance.taskView.onDestroyListener = delegate
                {
                    _instance.taskView = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the task view and clears taskView immediately, as in hideBag.
    /// </summary>
    public static void hideTask()
    {
        if(_instance.taskView != null)
        {
            UnityEngine.Object.Destroy(_instance.taskView.gameObject);
            _instance.taskView = null;
        }
    }

    /// <summary>
    /// flg is captured by the load callback and copied to bShowWithAction once the component is
    /// found, so it only reaches the view after the prefab has loaded and been instantiated.
    /// </summary>
    public static void showLeisureSelectView(bool flg = true)
    {
        if(_instance == null || _instance.leisureSelectView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_leisure", delegate(GameObject go)
        {
            if(go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                _instance.leisureSelectView = go.GetComponent<LeisureSelectView>();
                _instance.leisureSelectView.onDestroyListener = delegate ()
                {
                    _instance.leisureSelectView = null;
                };

                // Assigned after Instantiate, so for an active prefab the view's Awake has already
                // run without it; only code that reads bShowWithAction later sees flg.
                _instance.leisureSelectView.bShowWithAction = flg;
            }
        });
    }

    /// <summary>
    /// Closes the leisure view and clears its field immediately, as in hideBag.
    /// </summary>
    public static void hideLeisureSelectView()
    {
        if(_instance.leisureSelectView != null)
        {
            UnityEngine.Object.Destroy(_instance.leisureSelectView.gameObject);
            _instance.leisureSelectView = null;
        }
    }

    /// <summary>
    /// Opens the happy select scene with the same load-once pattern as showBag.
    /// </summary>
    public static void showHappySelectView()
    {
        if (_instance == null || _instance.happySelectScene != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_happySelect", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                
                _instance.happySelectScene = go.GetComponent<HappySelectScene>();
                _instance.happySelectScene.onDestroyListener = delegate ()
                {
                    _instance.happySelectScene = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the happy select scene and clears happySelectScene at once.
    /// </summary>
    public static void hideHappySelectView()
    {
        if (_instance.happySelectScene != null)
        {
            UnityEngine.Object.Destroy(_instance.happySelectScene.gameObject);
            _instance.happySelectScene = null;
        }
    }

    /// <summary>
    /// Opens the SNG select scene with the same load-once pattern as showBag.
    /// </summary>
    public static void showSNGSelectView()
    {
        if (_instance == null || _instance.sngSelectScene != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_SNGSelect", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                _instance.sngSelectScene = go.GetComponent<SNGSelectScene>();
                _instance.sngSelectScene.onDestroyListener = delegate ()
                {
                    _instance.sngSelectScene = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the SNG select scene and clears sngSelectScene at once.
    /// </summary>
    public static void hideSNGSelectView()
    {
        if (_instance.sngSelectScene != null)
        {
            UnityEngine.Object.Destroy(_instance.sngSelectScene.gameObject);
            _instance.sngSelectScene = null;
        }
    }


    /// <summary>
    /// Unlike the other views, the slot machine is placed at a fixed local offset instead of the
    /// canvas centre and is moved in sibling order relative to ui_gameMenu, which decides whether
    /// the menu draws over it.
    /// </summary>
    public static void showSlotMachine()
    {
        if (_instance == null || _instance.slotMachine != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_SlotMachine", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                // Find looks only at direct children of the canvas; without ui_gameMenu the
                // machine stays the last child and therefore draws above its siblings.
                Transform tb = parent.Find("ui_gameMenu");
                if(tb != null)
                {
                    // The machine was just appended, so moving it to a-1 puts it two places before
                    // the menu. Example: children A,B,C,D,ui_gameMenu,E with the menu at 4 and the
                    // machine appended at 6; SetSiblingIndex(3) yields
                    // A,B,C,machine,D,ui_gameMenu,E, so both D and the menu draw over it.
                    int a = tb.GetSiblingIndex();
                    go.transform.SetSiblingIndex(a - 1);
                }
                go.transform.localScale = Vector3.one;
                // A fixed offset in the canvas's local space, applied after scale has been reset.
                go.transform.localPosition = new Vector3(515f, -148f, 0f);

                _instance.slotMachine = go.GetComponent<SlotMachine>();
                _instance.slotMachine.onDestroyListener = delegate ()
                {
                    _instance.slotMachine = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the slot machine and clears slotMachine immediately, as in hideBag.
    /// </summary>
    public static void hideSlotMachine()
    {
        if (_instance.slotMachine != null)
        {
            UnityEngine.Object.Destroy(_instance.slotMachine.gameObject);
            _instance.slotMachine = null;
        }
    }

    /// <summary>
    /// Opens the check-in view with the same load-once pattern as showBag.
    /// </summary>
    public static void showCheckInView()
    {
        if (_instance == null || _instance.checkInView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_CheckInView", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                _instance.checkInView = go.GetComponent<CheckInView>();
                _instance.checkInView.onDestroyListener = delegate ()
                {
                    _instance.checkInView = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the check-in view and clears checkInView at once.
    /// </summary>
    public static void hideCheckInView()
    {
        if (_instance.checkInView != null)
        {
            UnityEngine.Object.Destroy(_instance.checkInView.gameObject);
            _instance.checkInView = null;
        }
    }

    /// <summary>
    /// Opens the person view, stored in persionScene, with the same load-once pattern as showBag.
    /// </summary>
    public static void showPersionView()
    {
        if (_instance == null || _instance.persionScene != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_person", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                _instance.persionScene = go.GetComponent<PersonScene>();
                _instance.persionScene.onDestroyListener = delegate ()
                {
                    _instance.persionScene = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the person view and clears persionScene at once.
    /// </summary>
    public static void hidePersionView()
    {
        if (_instance.persionScene != null)
        {
            UnityEngine.Object.Destroy(_instance.persionScene.gameObject);
            _instance.persionScene = null;
        }
    }

    /// <summary>
    /// Opens the lottery view with the same load-once pattern as showBag.
    /// </summary>
    public static void showLotteryView()
    {
        if (_instance == null || _instance.lotteryView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_lottery", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                _instance.lotteryView = go.GetComponent<LotteryView>();
                _instance.lotteryView.onDestroyListener = delegate ()
                {
                    _instance.lotteryView = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the lottery view and clears lotteryView at once.
    /// </summary>
    public static void hideLotteryView()
    {
        if (_instance.lotteryView != null)
        {
            UnityEngine.Object.Destroy(_instance.lotteryView.gameObject);
            _instance.lotteryView = null;
        }
    }


    /// <summary>
    /// Opens the talk view once; handleKey sends it keys only while its GameObject is active, so it
    /// can stay loaded but deactivated without taking input.
    /// </summary>
    public static void showTalkView()
    {
        if (_instance == null || _instance.talkView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_talk", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.talkView = go.GetComponent<TalkView>();
                _instance.talkView.onDestroyListener = delegate ()
                {
                    _instance.talkView = null;
                };
            }
        });
    }

    /// <summary>
    /// Destroys the talk view and clears talkView at once, after which handleKey skips it.
    /// </summary>
    public static void hideTalkView()
    {
        if (_instance.talkView != null)
        {
            UnityEngine.Object.Destroy(_instance.talkView.gameObject);
            _instance.talkView = null;
        }
    }

    /// <summary>
    /// Keeps no reference and has no open check, so each call adds another touch-talk instance to
    /// the canvas; nothing in this class can hide it or send it keys.
    /// </summary>
    public static void showTouchTalkView()
    {
        if(_instance == null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_table_touch_talk", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
            }
        });
    }

    /// <summary>
    /// Synchronous variant: loads through Resources.Load and returns the component at once, or null
    /// when one is already open. It shares enterRoomDialog with the callback overload, so whichever
    /// opens first blocks the other until the dialog is closed.
    /// </summary>
    public static EnterRoomDialog showEnterRoomDialog()
    {
        if (_instance == null || _instance.enterRoomDialog != null)
        {
            return null;
        }
        GameObject go = Instantiate(Resources.Load("common/prefab/ui_enterDialog")) as GameObject;
        Transform parent = _instance.canvas;
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        _instance.enterRoomDialog = go.GetComponent<EnterRoomDialog>();
        _instance.enterRoomDialog.onDestroyListener = delegate ()
        {
            _instance.enterRoomDialog = null;
        };
        return _instance.enterRoomDialog;
    }

    /// <summary>
    /// Calls cb with the new dialog once the prefab has loaded; cb is invoked without a null check,
    /// so callers must pass one, and it is not called when a dialog is already open or the prefab
    /// fails to load.
    /// </summary>
    public static void showEnterRoomDialog(System.Action<EnterRoomDialog> cb)
    {
        if (_instance == null || _instance.enterRoomDialog != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_enterDialog", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.enterRoomDialog = go.GetComponent<EnterRoomDialog>();
                _instance.enterRoomDialog.onDestroyListener = delegate ()
                {
                    _instance.enterRoomDialog = null;
                };
                cb(_instance.enterRoomDialog);
            }
        });
    }

    /// <summary>
    /// Closes the enter-room dialog and clears the field at once, so either show overload can open
    /// it again.
    /// </summary>
    public static void hideEnterRoomDialog()
    {
        if (_instance.enterRoomDialog != null)
        {
            UnityEngine.Object.Destroy(_instance.enterRoomDialog.gameObject);
            _instance.enterRoomDialog = null;
        }
    }

    /// <summary>
    /// Synchronous variant for the quick-pay view, working like the synchronous
    /// showEnterRoomDialog: immediate component, or null when one is already open.
    /// </summary>
    public static QuickPayView showQuickPayView()
    {
        if (_instance == null || _instance.quickPayView != null)
        {
            return null;
        }
        GameObject go = Instantiate(Resources.Load("common/prefab/ui_quickPay")) as GameObject;
        Transform parent = _instance.canvas;
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        _instance.quickPayView = go.GetComponent<QuickPayView>();
        _instance.quickPayView.onDestroyListener = delegate ()
        {
            _instance.quickPayView = null;
        };
        return _instance.quickPayView;
    }

    /// <summary>
    /// Callback variant for the quick-pay view; as with showEnterRoomDialog, cb is required and
    /// runs only after a successful load.
    /// </summary>
    public static void showQuickPayView(System.Action<QuickPayView> cb)
    {
        if (_instance == null || _instance.quickPayView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_quickPay", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.quickPayView = go.GetComponent<QuickPayView>();
                _instance.quickPayView.onDestroyListener = delegate ()
                {
                    _instance.quickPayView = null;
                };
                cb(_instance.quickPayView);
            }
        });
    }

    /// <summary>
    /// Closes the quick-pay view and clears quickPayView at once.
    /// </summary>
    public static void hideQuickPayView()
    {
        if (_instance.quickPayView != null)
        {
            UnityEngine.Object.Destroy(_instance.quickPayView.gameObject);
            _instance.quickPayView = null;
        }
    }

    /// <summary>
    /// Opens the activity view with the same load-once pattern as showBag.
    /// </summary>
    public static void showActivityView()
    {
        if(_instance == null || _instance.activityView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_activity", delegate(GameObject go)
        {
            if(go != null)
            {
                
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.activityView = go.GetComponent<ActivityView>();
                _instance.activityView.onDestroyListener = delegate ()
                {
                    _instance.activityView = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the activity view and clears activityView at once.
    /// </summary>
    public static void hideActivityView()
    {
        if(_instance.activityView != null)
        {
            UnityEngine.Object.Destroy(_instance.activityView.gameObject);
            _instance.activityView = null;
        }
    }

    /// <summary>
    /// cb receives the view after it loads so the caller can fill it; like showEnterRoomDialog it
    /// is called without a null check. The award view is the first view handleKey serves, ahead of
    /// every other view and scene.
    /// </summary>
    public static void showAwardView(System.Action<AwardView> cb)
    {
        if(_instance == null || _instance.awardView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_award", delegate(GameObject go)
        {
            if(go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.awardView = go.GetComponent<AwardView>();
                _instance.awardView.onDestroyListener = delegate ()
                {
                    _instance.awardView = null;
                };
                cb(_instance.awardView);
            }
        });
    }

    /// <summary>
    /// Closes the award view and clears awardView at once, handing key priority back to the views
    /// after it.
    /// </summary>
    public static void hideAwardView()
    {
        if(_instance.awardView != null)
        {
            UnityEngine.Object.Destroy(_instance.awardView.gameObject);
            _instance.awardView = null;
        }
    }

    /// <summary>
    /// Two separate guards with the same effect as the combined check in showBag: no instance, or a
    /// mall already open, means nothing is loaded.
    /// </summary>
    public static void showMallScene()
    {
        if(_instance == null)
        {
            return;
        }
        if(_instance.mallScene != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_Mall", delegate(GameObject go)
        {
            if (go != null)
            {

                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.mallScene = go.GetComponent<MallScene>();
                _instance.mallScene.onDestroyListener = delegate ()
                {
                    _instance.mallScene = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the mall scene and clears mallScene at once.
    /// </summary>
    public static void hideMallScene()
    {
        if (_instance.mallScene != null)
        {
            UnityEngine.Object.Destroy(_instance.mallScene.gameObject);
            _instance.mallScene = null;
        }
    }

    /// <summary>
    /// Opens the bonus scene with the same guard and load pattern as showMallScene.
    /// </summary>
    public static void showBonusScene()
    {
        if (_instance == null)
        {
            return;
        }
        if (_instance.bonusScene != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_bonus", delegate (GameObject go)
        {
            if (go != null)
            {

                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.bonusScene = go.GetComponent<BonusScene>();
                _instance.bonusScene.onDestroyListener = delegate ()
                {
                    _instance.bonusScene = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the bonus scene and clears bonusScene at once.
    /// </summary>
    public static void hideBonusScene()
    {
        if (_instance.bonusScene != null)
        {
            UnityEngine.Object.Destroy(_instance.bonusScene.gameObject);
            _instance.bonusScene = null;
        }
    }

    /// <summary>
    /// Opens the VIP scene with the same guard and load pattern as showMallScene.
    /// </summary>
    public static void showVipScene()
    {
        if (_instance == null)
        {
            return;
        }
        if (_instance.vipScene != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_vip" , delegate (GameObject go)
        {
            if (go != null)
            {

                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.vipScene = go.GetComponent<VipScene>();
                _instance.vipScene.onDestroyListener = delegate ()
                {
                    _instance.vipScene = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the VIP scene and clears vipScene at once.
    /// </summary>
    public static void hideVipScene()
    {
        if (_instance.vipScene != null)
        {
            UnityEngine.Object.Destroy(_instance.vipScene.gameObject);
            _instance.vipScene = null;
        }
    }

    /// <summary>
    /// Opens the rank scene, which is the last view handleKey consults, so any other open view
    /// takes keys before it.
    /// </summary>
    public static void showRankScene()
    {
        if (_instance == null)
        {
            return;
        }
        if (_instance.rankScene != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_rank" , delegate (GameObject go)
        {
            if (go != null)
            {

                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.rankScene = go.GetComponent<RankScene>();
                _instance.rankScene.onDestroyListener = delegate ()
                {
                    _instance.rankScene = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the rank scene and clears rankScene at once.
    /// </summary>
    public static void hideRankScene()
    {
        if (_instance.rankScene != null)
        {
            UnityEngine.Object.Destroy(_instance.rankScene.gameObject);
            _instance.rankScene = null;
        }
    }

    /// <summary>
    /// callback is optional and runs only after a successful load; it is skipped when a ranking
    /// view is already open, so it cannot be used to reach an existing one.
    /// </summary>
    public static void showRankingView(System.Action<RankingView> callback = null)
    {
        if (_instance == null)
        {
            return;
        }
        if (_instance.rankingView != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_ranking_view" , delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.rankingView = go.GetComponent<RankingView>();
                _instance.rankingView.onDestroyListener = delegate ()
                {
                    _instance.rankingView = null;
                };
                if(callback != null)
                {
                    callback(_instance.rankingView);
                }
            }
        });
    }

    /// <summary>
    /// Closes the ranking view and clears rankingView at once.
    /// </summary>
    public static void hideRankingView()
    {
        if (_instance.rankingView != null)
        {
            UnityEngine.Object.Destroy(_instance.rankingView.gameObject);
            _instance.rankingView = null;
        }
    }

    /// <summary>
    /// cb is null-checked here, so it may be omitted; handleKey serves this view right after
    /// awardView.
    /// </summary>
    public static void showPayBackDialog(System.Action<PayBackDialog> cb)
    {
        if(_instance == null)
        {
            return;
        }
        if(_instance.paybackDialog != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_payback_dialog", delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                _instance.paybackDialog = go.GetComponent<PayBackDialog>();
                _instance.paybackDialog.onDestroyListener = delegate ()
                {
                    _instance.paybackDialog = null;
                };
                if(cb != null)
                {
                    cb(_instance.paybackDialog);
                }
            }
        });
    }

    /// <summary>
    /// Closes the payback dialog and clears paybackDialog at once.
    /// </summary>
    public static void hidePayBackDialog()
    {
        if (_instance.paybackDialog != null)
        {
            UnityEngine.Object.Destroy(_instance.paybackDialog.gameObject);
            _instance.paybackDialog = null;
        }
    }

    /// <summary>
    /// Opens the second happy view with the same load-once pattern as showBag; handleKey checks it
    /// after happySelectScene.
    /// </summary>
    public static void showHappy2View()
    {
        if (_instance == null || _instance.happy2View != null)
        {
            return;
        }
        FileUtil.getInstance().LoadPrefab("common/prefab/ui_happy2" , delegate (GameObject go)
        {
            if (go != null)
            {
                go = UnityEngine.Object.Instantiate(go);
                Transform parent = _instance.canvas;
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                _instance.happy2View = go.GetComponent<Happy2View>();
                _instance.happy2View.onDestroyListener = delegate ()
                {
                    _instance.happy2View = null;
                };
            }
        });
    }

    /// <summary>
    /// Closes the second happy view and clears happy2View at once.
    /// </summary>
    public static void hideHappy2View()
    {
        if (_instance.happy2View != null)
        {
            UnityEngine.Object.Destroy(_instance.happy2View.gameObject);
            _instance.happy2View = null;
        }
    }
}
