// Stand-in for the DataEye analytics SDK (DCAgent, DCEvent, DCAccount, DCTask and the enums they take):
// each call logs what it would report, nothing more; dicToMap fills a Java HashMap. src/DCAccount.cs and src/DCTaskType.cs are left out of the build.
using System.Collections.Generic;
using UnityEngine;

public enum DCReportMode
{
    DC_AFTER_LOGIN = 2
}

public enum DCTaskType
{
    DC_Daily = 4
}

public class DCAgent
{
    private static DCAgent instance;

    public static DCAgent getInstance()
    {
        if (instance == null)
            instance = new DCAgent();
        return instance;
    }

    public static void setReportMode(DCReportMode mode)
    {
        Debug.Log("DCAgent.setReportMode " + mode);
    }

    public static void setDebugMode(bool debug)
    {
        Debug.Log("DCAgent.setDebugMode " + debug);
    }

    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
        Debug.Log("DCAgent.initWithAppIdAndChannelId " + appId + " " + channelId);
    }
}

public class DCEvent
{
    public static void onEvent(string eventId)
    {
        Debug.Log("DCEvent.onEvent " + eventId);
    }

    public static void onEvent(string eventId, string label)
    {
        Debug.Log("DCEvent.onEvent " + eventId + " " + label);
    }

    public static AndroidJavaObject dicToMap(Dictionary<string, string> dictionary)
    {
        AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap");
        foreach (KeyValuePair<string, string> e in dictionary)
            map.Call("put", e.Key, e.Value);
        return map;
    }
}

public class DCAccount
{
    public static void login(string accountId)
    {
        Debug.Log("DCAccount.login " + accountId);
    }

    public static void addTag(string tag, string subTag)
    {
        Debug.Log("DCAccount.addTag " + tag + " " + subTag);
    }

    public static void logout()
    {
        Debug.Log("DCAccount.logout");
    }
}

public class DCTask
{
    public static void begin(string taskId, DCTaskType type)
    {
        Debug.Log("DCTask.begin " + taskId + " " + type);
    }

    public static void complete(string taskId)
    {
        Debug.Log("DCTask.complete " + taskId);
    }
}
