/// <summary>
/// enum DCGender
/// 玩家性别类型：DC_MALE 男性，DC_FEMALE 女性，DC_UNKNOWN 未知。
/// </summary>
public enum DCGender{
	DC_UNKNOWN = 0,
	DC_MALE = 1,
	DC_FEMALE = 2
}
