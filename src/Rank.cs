using System.Collections;

/// <summary>
/// 一个排行榜：data[0] 为自己的名次下标 (-1 表示榜外)，其后是各行 Hashtable
/// </summary>
public class Rank
{
	public ArrayList data = new ArrayList();

	public Rank()
	{
	}
}
