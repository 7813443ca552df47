using UnityEngine;

/// <summary>
/// The dim of the language popup's apply button: it dims on a press, and is held dim, as any tk2dUIDimItem.
/// </summary>
public class tk2dUIDimItemAuto : tk2dUIDimItem
{
}
