/*
 * A Unity scene component that logs the user name, machine name, OS version, runtime version and
 * working directory when it wakes, and logs each pause and focus change the engine reports.
 */
using UnityEngine;
using UnityEngine.UI;

using KeyCode = UnityEngine.KeyCode;
using System;
using System.Net.NetworkInformation;

using Environment = System.Environment;

namespace com.garvenix.texas.ui.scene {
	public class TempScene : BaseScene {

		public Text debugText;

		private Vector3 m_mouse_pos = new Vector3();
		public TempScene(){
		}

		void Awake(){


			// Concatenating with string.Empty turns each value into a string, so a null value logs
			// as an empty line.
			Debug.Log (string.Empty + Environment.UserName);
			Debug.Log (string.Empty + Environment.MachineName);

			Debug.Log (string.Empty + Environment.OSVersion);
			Debug.Log (string.Empty + Environment.Version);
			Debug.Log (string.Empty + Environment.CurrentDirectory);
		}

		// Use this for initialization
		void Start () {
		}

		// Update is called once per frame
		void Update () {
		}

		void OnGUI()
		{
			
		}
		public override void onKeyDown(KeyCode keyCode){
		}
		private void test()
		{
		}

		void OnApplicationPause(bool f){
		    // Unity passes true when the application is paused and false when it resumes.
		    Debug.Log("... OnApplicationPause ..."+f);
		}

	    void OnApplicationFocus(bool f)
	    {
			// f is true when the application gains focus and false when it loses it.
			Debug.Log("... OnApplicationFocus ..."+f);
	    }

	}
}
