/*
 * Fills one charge-history row from a JSON record, showing the time, the name and the amount
 * converted from fen to yuan.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace com.garvenix.texas.ui.entity
{
	/// <summary>
	/// 充值清单的一行：{"time":string, "name":string, "rmb":int(分)}
	/// </summary>
	public class ChargeListInfo : MonoBehaviour
	{
		public Text ui_time;
		public Text ui_name;
		public Text ui_rmb;

		public void init(JsonData record)
		{
			ui_time.text = (string)record["time"];
			ui_name.text = (string)record["name"];
			int rmb = (int)record["rmb"];
			// 1250 fen gives "12.5元" and 600 gives "6元", because the "0.##" format drops trailing
			// zeros.
			ui_rmb.text = (rmb / 100f).ToString("0.##") + "元";
		}
	}
}
