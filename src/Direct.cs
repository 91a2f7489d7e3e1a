/// <summary>
/// Two horizontal directions, with Right as 0 and Left as 1.
/// </summary>
public enum Direct {
	Right = 0,
	Left = 1
}
