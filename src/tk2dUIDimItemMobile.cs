/*
 * Tints this object's tk2dSprite toward onDownScale while its uiItem is pressed, and back to the
 * color read in Awake on release, either instantly or by a coroutine tween. OnEnable hooks
 * ButtonDown and, only for holdable buttons, ButtonUp to OnUp or OnRelease, and OnDisable must
 * unhook the same pair. The handlers set shared start and target fields, and one running
 * ScaleTween reads them each frame. Non-holdable buttons chain a second tween back to the up
 * color.
 */
using System.Collections;
using UnityEngine;

public class tk2dUIDimItemMobile : tk2dUIBaseItemControl
{
	
	public Color onDownScale = Color.white;
	Color onUpScale;
	[SerializeField]
	bool useOnReleaseInsteadOfOnUp = false;
	public bool UseOnReleaseInsteadOfOnUp
	{
		get {
			return useOnReleaseInsteadOfOnUp;
		}
	}
		
	public float tweenDuration = 0.1f;
	public bool canButtonBeHeldDown = true;
	bool internalTweenInProgress = false;
	Color tweenTargetScale = Color.white;
	Color tweenStartingScale = Color.white;
	float tweenTimeElapsed = 0; 
	
	void Awake()
	{
		onUpScale = GetTransformColor;
	}
	
	void OnEnable()
	{
		if (uiItem)
		{
			uiItem.OnDown += ButtonDown;
			if (canButtonBeHeldDown)
				if (useOnReleaseInsteadOfOnUp)
					uiItem.OnRelease += ButtonUp;
				else
					uiItem.OnUp += ButtonUp;
		}
		
		// Resets tween state so a tween that did not finish cannot leave the running flag set or
		// the sprite mid-color.
		internalTweenInProgress = false;
		tweenTimeElapsed = 0;
		GetTransformColor = onUpScale;
	}
	
	void OnDisable()
	{
		if (uiItem)
		{
			uiItem.OnDown -= ButtonDown;
			if (canButtonBeHeldDown)
				if (useOnReleaseInsteadOfOnUp)
					uiItem.OnRelease -= ButtonUp;
				else
					uiItem.OnUp -= ButtonUp;
		}
	}
		
	void ButtonDown()
	{
		if (tweenDuration <= 0.0f)
		{
			GetTransformColor = onDownScale;
		}
		else
		{
			// Snaps to the up color first, so every press tweens from the same start.
			GetTransformColor = onUpScale;
			tweenTargetScale = onDownScale;
			tweenStartingScale = GetTransformColor;
			if (!internalTweenInProgress) {
				StartCoroutine(ScaleTween());
				internalTweenInProgress = true;
			}
		}
	}	
	
	void ButtonUp()
	{
		if (tweenDuration <= 0.0f)
		{
			GetTransformColor = onUpScale;
		}
		else
		{
			tweenTargetScale = onUpScale;
			tweenStartingScale = GetTransformColor;
			if (!internalTweenInProgress) {
				StartCoroutine(ScaleTween());
				internalTweenInProgress = true;
			}
		}		
	}
	
	IEnumerator ScaleTween()
	{
		tweenTimeElapsed = 0;
		while (tweenTimeElapsed < tweenDuration)
		{
			// With a duration of 0.1 and 0.05 elapsed, the color is halfway between start and
			// target.
			GetTransformColor = Color.Lerp(tweenStartingScale, tweenTargetScale, tweenTimeElapsed / tweenDuration);
			yield return null;
			tweenTimeElapsed += tk2dUITime.deltaTime;
		}
		GetTransformColor = tweenTargetScale;
		internalTweenInProgress = false;
		// End of tween
		
		if (!canButtonBeHeldDown)
		{
			// Button click 
			if (tweenDuration <= 0.0f)
			{
				GetTransformColor = onUpScale;
			}
			else
			{
				tweenTargetScale = onUpScale;
				tweenStartingScale = GetTransformColor;
				StartCoroutine(ScaleTween());
				internalTweenInProgress = true;
			}		
		}
	}
	
	public void InternalSetUseOnReleaseInsteadOfOnUp(bool state)
	{
		useOnReleaseInsteadOfOnUp = state;
	}
	
	/// <summary>
	/// Looks up the tk2dSprite on every access, so one must be on this object.
	/// </summary>
	Color GetTransformColor
	{
		get {
			return transform.GetComponent<tk2dSprite>().color;
		}
		set {
			transform.GetComponent<tk2dSprite>().color = value;
		}
	}
}
