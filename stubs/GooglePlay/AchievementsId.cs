// Stand-in for the game's Google Play achievement ids (not the plug-in's code): the achievements the lobby unlocks.
public enum AchievementsId
{
	Start,
	NoviceTuner,
	Tunnder,
	HighLevelTuner,
	BestTecnician,
}
