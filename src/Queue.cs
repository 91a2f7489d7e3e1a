/*
 * Holds a list of command Hashtables, plus a separate idle list that push fills whenever a flag is
 * given. shift takes commands from the front. Before that, it moves idle commands ahead of the
 * rest when its flag differs from the last stored one.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// 队列 指令调度
/// </summary>
public class Queue
{
    //队列
    private System.Collections.ArrayList queue;
    private System.Collections.ArrayList idleQueue;
    protected string name;
    /// <summary>
    /// Flag from the last flagged push. It starts empty and is not reset by clear.
    /// </summary>
    private string flag = string.Empty;
    public Queue(string name)
    {
        this.name = name;
        queue = new System.Collections.ArrayList();
        idleQueue = new ArrayList();
    }
    /// <summary>
    /// 新指令入栈
    /// </summary>
    /// <param name="o"></param>
    /// <param name="flag"></param>
    /// <returns></returns>
    public int push(Hashtable o, string flag = null)
    {
        if (flag != null)
        {
            // The flag is stored even when o is null.
            this.flag = flag;
            if (o != null)
            {
                idleQueue.Add(o);
                Debug.Log("push idle:" + IdleCount + name + LitJson.JsonMapper.ToJson(o));
            }

            return IdleCount;
        }
        //入栈
        if (o != null)
        {
            queue.Add(o);
            Debug.Log("push:" + Count + name + LitJson.JsonMapper.ToJson(o));
        }
        return Count;
    }
    /// <summary>
    /// 指令出栈
    /// </summary>
    /// <returns></returns>
    public Hashtable pop()
    {
        //出栈
        if (Count == 0)
            return null;
        // pop takes the most recently pushed command, unlike shift.
        Hashtable um = queue[queue.Count - 1] as Hashtable;
        queue.RemoveAt(queue.Count - 1);
        return um;
    }
    /// <summary>
    /// 插入指令
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    public int unshift(Hashtable o)
    {
        //插入新命令
        if (o != null)
        {
            // Inserts at index 1 so the current head stays first: [a,b] becomes [a,c,b]. An empty
            // list gets the new command at index 0.
            queue.Insert(System.Math.Min(1, queue.Count), o);
        }
        return queue.Count;
    }
    /// <summary>
    /// 队列首指令出栈
    /// </summary>
    /// <returns></returns>
    public Hashtable shift(string flag = null)
    {
        //弹出队列首命令
        if (this.flag != flag && IdleCount > 0)
        {
            // Idle commands keep their order and go before everything else. After push(x, "wait"),
            // calling shift() with no flag releases them, while shift("wait") does not.
            queue.InsertRange(0, idleQueue);
            idleQueue.Clear();
        }
        if (Count == 0)
            return null;
        Hashtable um = queue[0] as Hashtable;
        UnityEngine.Debug.Log("shift data:" + flag + " \n" + IdleCount+ name + LitJson.JsonMapper.ToJson(um));
        queue.RemoveAt(0);

        return um;
    }
    /// <summary>
    /// 清除指命队列
    /// </summary>
    public void clear()
    {
        queue.Clear();
        idleQueue.Clear();
    }
    /// <summary>
    /// 指令队列长度
    /// </summary>
    public int Count
    {
        get
        {
            return queue.Count;
        }
    }
    public int IdleCount
    {
        get
        {
            return idleQueue.Count;
        }
    }
}
