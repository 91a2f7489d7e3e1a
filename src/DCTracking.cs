/*
 * Sends effect-point tracking calls to a static Java tracking class on Android. The Java class
 * name is chosen by publish channel, and the dictionary is converted to a Java map before each
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCTracking
{
    /// <summary>
    /// Built once when the class is first used, so the channel value read at that moment is kept
    /// for the rest of the process.
    /// </summary>
    private static AndroidJavaObject task = new AndroidJavaClass(JAVA_CLASS);

    private static string JAVA_CLASS
    {
        get
        {
            if (PublishConfig.CHANNEL == "tongjie")
                return "com.dataeye.tv.DCTracking";
            else
                return "com.dataeye.DCTracking";
        }
    }

    //设置效果点
    public static void setEffectPoint(string pointId, Dictionary<string, string> dictionary)
    {
        if (pointId == null)
            return;

        using (AndroidJavaObject javaMap = DCEvent.dicToMap(dictionary))
        {
            task.CallStatic("setEffectPoint", new object[] { pointId, javaMap });
        }
    }
}
