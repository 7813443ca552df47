/// <summary>
/// Looping sounds; each value indexes AudioMapper's loop audio paths.
/// </summary>
public enum LoopAudio
{
	SFX_LOOP_ITEM_ELEC,
	SFX_LOOP_TEXT,
	SFX_LOOP_WEAPON_SAW
}
