using UnityEngine;

public class CheckUpdate : MonoBehaviour
{
    public System.Action<string> EventListener;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    public void check()
    {
        Debug.Log("CheckUpdate check");

#if UNITY_ANDROID
        string packageName = PublishConfig.PACKAGE_NAME;
        using (AndroidJavaClass jcls = new AndroidJavaClass(packageName))
        using (AndroidJavaObject obj = jcls.GetStatic<AndroidJavaObject>("m_instance"))
        {
            obj.Call("checkUpdate");
        }
#endif
    }

    public void javaCallback(string msg)
    {
        Debug.Log("=================================");
        Debug.Log(string.Format("========  CheckUpdate {0}  =========", msg));
        Debug.Log("=================================");
        if (EventListener != null)
        {
            EventListener(msg);
        }
    }
}
