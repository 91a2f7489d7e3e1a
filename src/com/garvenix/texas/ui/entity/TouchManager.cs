/*
 * Routes screen taps to UI registered at eight priority levels. Objects register through
 * addNavigator or addGameObject, which attach a TouchListener and file it under a per-level
 * handle; removeListener takes it out again. Each frame Update turns a touch start or left mouse
 * press into a point for despatch. At each level the most recently enabled navigator and plain
 * listener are chosen: the navigator first gets to select or confirm the tapped button, then the
 * listener's callback is tried, and the first level that handles the tap ends the search.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace com.garvenix.texas.ui.entity
{
    public class TouchManager : MonoBehaviour
    {
        /// <summary>
        /// The underlying values 0 to 7 index the listener and handle arrays, and despatch visits
        /// higher values first, so SUPER is tried before BASE.
        /// </summary>
        public enum Priority
        {
            BASE,
            CHILD1,
            CHILD2,
            CHILD3,
            CHILD4,
            CHILD5,
            ERROR,
            SUPER
        };
        /// <summary>
        /// Set in Awake; every static method returns without effect while it is null, so
        /// registrations made before the manager wakes are dropped.
        /// </summary>
        private static TouchManager m_TouchManager;
        //父容器列表
        private Dictionary<ulong, TouchListener>[] m_Listeners;
        private ulong[] m_Handles;
        public TouchManager()
        {
            // Eight slots, one per Priority value; a level's dictionary is created on first
            // registration and nulled when it empties, and its handle counter is pre-incremented
            // per registration, so handles start at 1.
            m_Listeners = new Dictionary<ulong, TouchListener>[8];
            m_Handles = new ulong[8];
        }
        private void Awake()
        {
            m_TouchManager = this;
            DontDestroyOnLoad(gameObject);
        }
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            //移动端获取touch事件				
            if (Input.touchCount > 0)
            {
                // Only the first touch is read, and only in its Began phase, so each press
                // triggers despatch once.
                Touch t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Began)
                {
                    onTouchBegan(t.position);
                }
            }
            //PC端模拟点击
            else if (Input.GetMouseButtonDown(0))
            {
                // The mouse is read only when there are no touches; the Vector3 position converts
                // to Vector2 by dropping z.
                Vector3 t = Input.mousePosition;
                onTouchBegan(t);
            }
        }

        void onTouchBegan(Vector2 point)
        {
            Debug.Log("onTouchBegan:" + point);
            despatch(point);
        }

        //触摸逻辑入口
        private void despatch(Vector2 point)
        {
            Navigator maxNavigator = null;
            ulong maxSubPriority = 0;

            TouchListener maxListener = null;
            ulong maxListenerSubPriority = 0;

            // Levels run from SUPER (7) down to BASE (0); a return below stops the search, so a
            // tap reaches at most one target.
            for (int i = 7; i >= 0; i--)
            {
                Dictionary<ulong, TouchListener> listenerList = m_Listeners[i];
                if (listenerList == null)
                {
                    continue;
                }
                {
                    maxNavigator = null;
                    maxSubPriority = 0;

                    maxListener = null;
                    maxListenerSubPriority = 0;
                }
                foreach (TouchListener listener in listenerList.Values)
                {
                    // Disabled objects are skipped; the strict comparisons favour the highest
                    // sub-priority, and on a tie the one enumerated first is kept.
                    if (!listener.bEnable)
                    {
                        continue;
                    }
                    if (listener.bIsNavigator)
                    {
                        if (maxSubPriority < listener.curSubPrority)
                        {
                            maxSubPriority = listener.curSubPrority;
                            maxNavigator = listener.navigator;
                        }
                    }
                    else
                    {
                        // A plain listener without a RectTransform is never chosen, since no hit
                        // area can be computed for it.
                        RectTransform mTrans = listener.gameObject.GetComponent<RectTransform>();
                        if (mTrans != null && maxListenerSubPriority < listener.curSubPrority)
                        {
                            maxListenerSubPriority = listener.curSubPrority;
                            maxListener = listener;
                        }
                    }

                }
                //计算在这个等级下，按钮优先级最高的navigator
                if (maxNavigator != null)
                {
                    ButtonSwap[] bSwap = maxNavigator.singleSelect.list;
                    KeyMap keyMap = maxNavigator.keyMap;

                    for (int j = 0; j < bSwap.Length; j++)
                    {
                        ButtonSwap bS = bSwap[j];
                        GameObject obj = null;
                        // Hidden buttons and indices banned in the key map get no hit area;
                        // otherwise the target is the button itself if it has an Image, else its
                        // first active sprite, else its first select sprite.
                        if (bS.gameObject.activeInHierarchy && !keyMap.isBaned(j))
                        {

                            if (bS.gameObject.GetComponent<Image>() != null) { obj = bS.gameObject; }
                            else if (bS.activeSprites != null) { obj = bS.activeSprites[0].gameObject; }
                            else if (bS.selectSprites != null) { obj = bS.selectSprites[0].gameObject; }

                        }
                        if (obj != null)
                        {
                            RectTransform mTrans = obj.GetComponent<RectTransform>();
                            if (mTrans != null)
                            {
                                Rect mRect = mTrans.rect;
                                Vector3 mPos = obj.transform.position;
                                Vector3 mLocalScale = obj.transform.localScale;

                                // Scales the rect by the object's and the root canvas's scale,
                                // then places it by pivot around the world position: width 100,
                                // scale 1, root scale 0.5 gives 50, and with pivot 0.5 at x 200 it
                                // spans 175 to 225; the screen-pixel touch point is compared with
                                // these values directly.
                                Vector3 mCanvasScale = obj.transform.root.localScale;
                                mRect.width *= mLocalScale.x * mCanvasScale.x;
                                mRect.height *= mLocalScale.y * mCanvasScale.y;
                                mRect.x = mPos.x - mRect.width * mTrans.pivot.x;
                                mRect.y = mPos.y - mRect.height * mTrans.pivot.y;
                                if (mRect.Contains(point))
                                {
                                    // Tapping an unselected button only moves the selection to it;
                                    // tapping the button already selected sends KeypadEnter to
                                    // activate it.
                                    if (maxNavigator.getSelectIndex() != j)
                                    {
                                        maxNavigator.switchSub(j, true);
                                    }
                                    else
                                    {
                                        maxNavigator.navigate(KeyCode.KeypadEnter);
                                    }
                                    return;
                                }

                            }
                        }

                    }
                }
                if (maxListener != null)
                {
                    RectTransform mTrans = maxListener.gameObject.GetComponent<RectTransform>();
                    if (mTrans == null) { continue; }
                    Rect mRect = mTrans.rect;
                    Vector3 mPos = maxListener.transform.position;
                    Vector3 mLocalScale = maxListener.transform.localScale;
                    Vector3 mCanvasScale = maxListener.transform.root.localScale;
                    mRect.width *= mLocalScale.x * mCanvasScale.x;
                    mRect.height *= mLocalScale.y * mCanvasScale.y;
                    mRect.x = mPos.x - mRect.width * mTrans.pivot.x;
                    mRect.y = mPos.y - mRect.height * mTrans.pivot.y;
                    // Reached only if no navigator button was hit. With bContain true the callback
                    // fires for a tap inside the rect, with false for a tap outside; either way
                    // the tap is consumed, and on a mismatch the search moves to the next lower
                    // level.
                    if (mRect.Contains(point) == maxListener.bContain)
                    {
                        if (maxListener.listener != null)
                        {
                            maxListener.listener();
                        }
                        return;
                    }

                }
            }

        }
        public static TouchManager getInstance()
        {
            return m_TouchManager;
        }
        public static void addNavigator(Navigator navigator)
        {
            if (m_TouchManager == null)
            {
                return;
            }
            Debug.Log("addNavigator:" + navigator.name);

            // Reuses the TouchListener already on the navigator's object or adds one, then files
            // it at the navigator's m_Priority level under a fresh handle.
            GameObject mObj = navigator.gameObject;
            TouchListener mListener = mObj.GetComponent<TouchListener>();
            if (mListener == null)
            {
                mListener = mObj.AddComponent<TouchListener>();
            }

            int level = (int)navigator.m_Priority;
            mListener.bIsNavigator = true;
            mListener.navigator = navigator;
            mListener.priority = navigator.m_Priority;

            if (m_TouchManager.m_Listeners[level] == null)
            {
                m_TouchManager.m_Listeners[level] = new Dictionary<ulong, TouchListener>();
            }
            m_TouchManager.m_Handles[level]++;
            mListener.handle = m_TouchManager.m_Handles[level];
            m_TouchManager.m_Listeners[level].Add(m_TouchManager.m_Handles[level], mListener);
        }


        public static void addGameObject(Priority level, GameObject obj, Action onTouchCallback, bool contain = true)
        {
            if (m_TouchManager == null)
            {
                return;
            }
            // An existing listener is first taken out of the level and handle it was stored under;
            // this must precede the overwrites below, because removeListener finds the entry by
            // them.
            TouchListener mListener = obj.GetComponent<TouchListener>();
            if (mListener == null)
            {
                mListener = obj.AddComponent<TouchListener>();
            }
            else
            {
                removeListener(mListener);
            }
            mListener.listener = onTouchCallback;
            mListener.priority = level;
            mListener.bIsNavigator = false;
            mListener.bContain = contain;
            int i = (int)level;

            if (m_TouchManager.m_Listeners[i] == null)
            {
                m_TouchManager.m_Listeners[i] = new Dictionary<ulong, TouchListener>();
            }
            m_TouchManager.m_Handles[i]++;
            mListener.handle = m_TouchManager.m_Handles[i];
            m_TouchManager.m_Listeners[i].Add(m_TouchManager.m_Handles[i], mListener);
        }

        public static void removeListener(TouchListener listener)
        {
            if (m_TouchManager == null)
            {
                return;
            }
            int level = (int)listener.priority;
            ulong handle = listener.handle;
            if (m_TouchManager.m_Listeners[level] != null && m_TouchManager.m_Listeners[level].ContainsKey(handle))
            {
                m_TouchManager.m_Listeners[level].Remove(handle);
                // An emptied level is set to null so despatch skips it and the next registration
                // creates a new dictionary.
                if (m_TouchManager.m_Listeners[level].Count == 0)
                {
                    m_TouchManager.m_Listeners[level] = null;
                }
            }
        }


    }



}
