/// <summary>
/// State of a race
/// </summary>
public enum GAMESTATE
{
	/// <summary>
	/// IDLE is 0, so an unset GAMESTATE field reads as IDLE.
	/// </summary>
	IDLE,
	READY,
	PLAY,
	RESET,
	END
}
