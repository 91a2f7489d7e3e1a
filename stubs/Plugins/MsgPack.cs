// Stand-in for the MsgPack plug-in's component: hands out the MessagePack encoder of the object it sits on.
using UnityEngine;

public class MsgPack : MonoBehaviour
{
    private MessagePack instance;

    public MessagePack getInstance()
    {
        if (instance == null)
            instance = new MessagePack();
        return instance;
    }
}
