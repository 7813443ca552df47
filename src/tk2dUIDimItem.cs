using UnityEngine;

/// <summary>
/// A button's dim: pressing dims it as tk2dUIDimItemMobile does, and setDim holds it at the pressed colour
/// while the button can't be used, until releaseDim.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class tk2dUIDimItem : tk2dUIDimItemMobile
{
	public void setDim()
	{
		// Disabled, it stops listening to presses; enabled again, it goes back to the released colour.
		enabled = false;
		GetComponent<tk2dSprite>().color = onDownScale;
	}

	public void releaseDim()
	{
		enabled = true;
	}

	public void setLocalScale(Vector3 _scale)
	{
		transform.localScale = _scale;
	}
}
