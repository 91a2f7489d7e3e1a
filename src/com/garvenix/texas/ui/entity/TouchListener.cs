/*
 * Holds one object's touch registration for TouchManager: its level and handle, callback or
 * navigator, inside-or-outside mode and an enabled flag; the entry is removed from the manager
 * when the object is destroyed.
 */
using System;
using UnityEngine;
using com.garvenix.texas.ui.entity;


namespace com.garvenix.texas.ui.entity
{
    public class TouchListener : MonoBehaviour
    {
        public ulong handle;
        public TouchManager.Priority priority;
        public Action listener;
        public bool bIsNavigator = false;
        public Navigator navigator;

        public bool bEnable = false;

        private static ulong subPriority = 0;
        public ulong curSubPrority;

        public bool bContain = true;

        void OnDestroy()
        {
            TouchManager.removeListener(this);
        }

        public void init(ulong handle, TouchManager.Priority priority)
        {
            this.handle = handle;
            this.priority = priority;
        }
        //The current sprite should have higher priority
        void OnEnable()
        {
            // A shared counter makes each newly enabled listener outrank every listener enabled
            // earlier at the same level.
            curSubPrority = ++subPriority;
            bEnable = true;
        }

        void OnDisable()
        {
            bEnable = false;
        }
    }
}
