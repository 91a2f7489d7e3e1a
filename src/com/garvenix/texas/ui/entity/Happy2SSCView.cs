/*
 * Fills a panel with an item's previous draw details and shows it, returning false and leaving the
 * panel untouched when the item or its SSC data is missing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
	/**
	 * 等待开售：上一期的开奖详情（时时彩）。
	 * ssc: {issue:时时彩期号, number:时时彩开奖号码, lucky:中奖号码}
	 */
	public class Happy2SSCView : MonoBehaviour
	{
		public Image ui_image;
		public Text ui_name;
		public Text ui_id;
		public Text ui_issue;
		public Text ui_number;
		public Text ui_lucky;

		public bool initView(Happy2Item item)
		{
			if (item == null || item.SSC == null) {
				return false;
			}
			this.ui_name.text = item.ItemName;
			this.ui_id.text = "期号:" + item.ItemId;
			this.ui_issue.text = "时时彩期号:" + Convert.ToString(item.SSC["issue"]);
			this.ui_number.text = "开奖号码:" + Convert.ToString(item.SSC["number"]);
			this.ui_lucky.text = "中奖号码:" + Convert.ToString(item.SSC["lucky"]);
			// Reuses the sprite already loaded on the item's own image instead of loading it
			// again.
			this.ui_image.overrideSprite = item.ui_item_image.overrideSprite;
			this.gameObject.SetActive(true);
			return true;
		}
	}
}
