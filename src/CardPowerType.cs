/// <summary>
/// What a card does in a round. Passives last the whole round; actives work during the burst, at a
/// kill streak of power_var kills, or on their own every power_var seconds. The catalogue
/// (GameData/Card/CardData) names them by number, in this order.
/// </summary>
public enum CardPowerType
{
	Passive_SHIELD,
	Passive_BLASTER,
	Passive_LAUNCHER,
	Passive_MINESIZE,
	Passive_INGAME_COMBO,
	Passive_ENDGAME_EXP,
	Passive_BURST_SCORE,
	Passive_ENGAME_MUL,
	Passive_FASTER_BURST,
	Passive_FUEL_TANK,
	Passive_MUL_REQUIREMENT,
	Passive_AUTO_RESTORE_FUEL,
	Passive_MIMIC_FISH,
	Passive_MIMIC_ABSOBER,
	Passive_MIMIC_MEDUSA,
	Passive_TAIL_BLADE_A,
	Active_BURST_GIANT,
	Active_BURST_MEDUSA_KILLER,
	Active_BURST_WEAPON,
	Active_BURST_BOUNCING,
	Active_BURST_VORTEX,
	Active_STREAK_LIGHTNING,
	Active_STREAK_BLASTER,
	Active_STREAK_MEDUSA,
	Active_STREAK_SUMMON,
	Active_AUTO_FIREBALL,
	Active_AUTO_CRAB,
	Active_AUTO_MEDUSA_LASER
}
