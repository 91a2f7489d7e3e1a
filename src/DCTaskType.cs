using UnityEngine;
using com.garvenix.texas.ui.scene;

public enum DCTaskType{
	DC_GuideLine = 1,	//新手引导
	DC_MainLine = 2,	//主线
	DC_BranchLine = 3,	//分支任务线(非主线)
	DC_Daily = 4,		//每日任务
	DC_Activity = 5,  // 活动任务
	DC_Other = 6
}
