/*
 * Holds one mail record read from a server Hashtable through create, which returns null for null
 * input. clone copies every field into a new instance through the private field constructor, and
 * ToString lists the public fields by reflection.
 */
using System;
using System.Collections;
using System.Reflection;

public class MailItemInfo
{
    public int uid;
    public int mid;
    public int status;
    public string title;
    public string content;
    public string grid_1;
    public string grid_2;
    public string grid_3;
    public int type;
    public string endTime;
    public string fNick;
    public int fid;
    /// <summary>
    /// endTime and fNick default to empty strings and fid to -1 when they are not passed; clone
    /// always passes all of them.
    /// </summary>
    private MailItemInfo(int uid, int mid, int status,int type
        , string title, string content, string grid_1, string grid_2, string grid_3,string endTime = "",string fNick = "",int fid = -1)
    {
        this.uid = uid;
        this.mid = mid;
        this.status = status;
        this.type = type;
        this.title = title;
        this.content = content;
        this.grid_1 = grid_1;
        this.grid_2 = grid_2;
        this.grid_3 = grid_3;
        this.endTime = endTime;
        this.fNick = fNick;
        this.fid = fid;
    }
    private MailItemInfo(Hashtable info)
    {
        // Missing keys convert to 0 or an empty string, so a table without "fid" gives fid 0, not
        // the constructor default of -1.
        if (info != null)
        {
            uid = Convert.ToInt32(info["uid"]);
            mid = Convert.ToInt32(info["mid"]);
            status = Convert.ToInt32(info["status"]);
            type = Convert.ToInt32(info["type"]);
            title = Convert.ToString(info["title"]);
            content = Convert.ToString(info["content"]);
            grid_1 = Convert.ToString(info["grid_1"]);
            grid_2 = Convert.ToString(info["grid_2"]);
            grid_3 = Convert.ToString(info["grid_3"]);
            endTime = Convert.ToString(info["endTime"]);
            fNick = Convert.ToString(info["fNick"]);

            fid = Convert.ToInt32(info["fid"]);

        }
    }

    public static MailItemInfo create(Hashtable info)
    {
        if (info == null)
            return null;
        return new MailItemInfo(info);
    }

    public MailItemInfo clone()
    {
        return new MailItemInfo(uid, mid, status, type, title, content, grid_1, grid_2, grid_3, endTime, fNick, fid);
    }

    public override string ToString()
    {
        FieldInfo[] fs = this.GetType().GetFields();
        string str = string.Empty;
        for (int i = 0; i < fs.Length; ++i)
            str = str + fs[i].Name + "=" + fs[i].GetValue(this) + " ";
        return str;
    }

}
