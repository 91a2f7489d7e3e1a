/*
 * Two enums for data reporting: the report mode (default or after login) and the account type,
 * where values 6 to 15 are generic slots kept clear of the fixed types 0 to 5.
 */
using UnityEngine;

public enum DCReportMode {
	DC_DEFAULT=1,
	DC_AFTER_LOGIN=2
}

// 上报类型
public enum DCAccountType {
	DC_Anonymous = 0,
	DC_Registered = 1,			// 注册账号
	
	DC_SianWeibo = 2, 			// 新浪微博
	DC_QQ = 3,			// QQ
	DC_TencentWeibo = 4,		// 腾讯微博
	DC_ND91 = 5,			// 帐号平台
	
	// 下面的是第三方合作分配的类型，保证不与上面的类型冲突即可。
	DC_Type1 = 6,
	DC_Type2 = 7,
	DC_Type3 = 8,
	DC_Type4 = 9,
	DC_Type5 = 10,
	DC_Type6 = 11,
	DC_Type7 = 12,
	DC_Type8 = 13,
	DC_Type9 = 14,
	DC_Type10 = 15,
};
