/*
 * A scene that passes each key release to its TaskView and keeps the base per-frame update.
 */
using UnityEngine;

using com.garvenix.texas.ui.entity;
using com.garvenix.texas.net;
using UnityEngine.SceneManagement;

namespace com.garvenix.texas.ui.scene
{
    public class TaskScene : BaseScene
    {
        public TaskView taskView;
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Key-up events reach the view through its onKeyDown.
        /// </summary>
        public override void onKeyUp(KeyCode keyCode)
        {
            taskView.onKeyDown(keyCode);
        }
    }
}
