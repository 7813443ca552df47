using UnityEngine;

/// <summary>
/// A toggle button: its tk2dToggleUI shows the OFF mark while the button is OFF and hides it while ON.
/// </summary>
public class tk2dToggleButton : tk2dToggleUI
{
	public enum ButtonState { ON, OFF }
}
