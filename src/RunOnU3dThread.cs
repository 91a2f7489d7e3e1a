/*
 * Lets any thread hand actions to Unity's main thread, which runs them in Update in the order
 * added, logging any exception and carrying on.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunOnU3dThread : MonoBehaviour {
	private static RunOnU3dThread m_instance;
	private List<System.Action> m_EventFunc;
	
	private object threadLock = new object();
	
	void Awake () 
	{
		m_instance = this;
		DontDestroyOnLoad(gameObject);

		m_EventFunc = new List<System.Action> ();
	}

	void Start () {
	}

	void OnDestroy () 
	{
		m_instance = null;
	}
	
	// Update is called once per frame
	void Update () {
		if(m_EventFunc == null)return;
		if(m_EventFunc.Count == 0)return;

		List<System.Action> evs;
		// Swapping lists under the lock lets actions run outside it; one queued during the loop
		// waits for the next frame.
		lock(threadLock) {
			evs = m_EventFunc;
			m_EventFunc = new List<System.Action> ();
		}
		foreach (System.Action ev in evs) {
			try {
				ev();
			} catch (System.Exception e) {
				Debug.Log (e.ToString ());
			}
		}
	}
	
	public static RunOnU3dThread init(){
		if (m_instance == null) {
			GameObject obj = new GameObject ("RunOnU3dThread");
			m_instance = obj.AddComponent<RunOnU3dThread> ();
		}
		return m_instance;
	}
	
	public static void run(System.Action ev){
		// Actions sent before an instance exists are dropped; init creates one.
		if (m_instance != null) {
			lock(m_instance.threadLock) {
				m_instance.m_EventFunc.Add (ev);
			}
		}
	}
}
