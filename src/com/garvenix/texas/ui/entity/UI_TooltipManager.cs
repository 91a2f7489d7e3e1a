namespace com.garvenix.texas.ui.entity
{
	/// <summary>
	/// 提示框管理（LotteryView 只以 using 别名引用它）
	/// </summary>
	public class UI_TooltipManager
	{
	}
}
