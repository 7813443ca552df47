/*
 * Base behaviour for popup windows. OpenThePop activates the object, plays a sound, places the
 * main panel, and fades the black background to 40% alpha. With DIRECT it finishes at once; with
 * MOVE_TOP_CENTER it first slides the panel in from above the screen. DestroyThePop is the closing
 * path: it plays the close sound and either terminates at once or slides the panel up first.
 * TerminatePop then runs the close callback, leaves PopupSystem's list, lets it show the next
 * popup and destroys the object. HideThePop slides out and only deactivates the object.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupBase : MonoBehaviour {

	public GameObject m_popBg;
	public tk2dBaseSprite m_popBlackBg;
	public GameObject m_popMain;

	public GlobalDefination.PopUpMethod m_popMethod = GlobalDefination.PopUpMethod.DIRECT;

	/// <summary>
	/// Set true when an open, close or hide starts; cleared only by OnAppearingDone or onHidePop.
	/// </summary>
	protected bool m_isAnimating = false;

	private bool m_initDefaultPos = false;
	private Vector3 m_defaultPos;
	private Action m_onHidepopCallback;


	// Use this for initialization
	protected virtual void Start () {
	    
	}

	public virtual void ReadyThePop() {
		m_isAnimating = false;
		gameObject.SetActive(false);
	}

	protected virtual void PlaySoundSfx () {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_GEAR_ROTATE);
	}

	protected virtual void PlayCloseSoundSfx() {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_GEAR_ROTATE);
	}

	public virtual void OpenThePop() {

		m_isAnimating = true;

		OnShowActivePop();

		//sound sfx
		PlaySoundSfx();

		// The first open records the panel's resting position. Later opens restore it, because
		// closing or hiding leaves the panel off screen.
		if (!m_initDefaultPos) {
			m_initDefaultPos = true;
			m_defaultPos = m_popMain.transform.localPosition;
		}
		else {
			m_popMain.transform.localPosition = m_defaultPos;
		}

		if (m_popMethod == GlobalDefination.PopUpMethod.DIRECT) {
			OnAppearingDone();
		}
		else if (m_popMethod == GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) {
			// From tweens the panel from Height plus half the popup's y scale above its position
			// back to where it rests, over 0.5s. The tween ignores time scale, so it still plays
			// while the game is paused.
			HOTween.From(m_popMain.transform, 0.5f, new TweenParms()
				.Prop ("localPosition", Vector3.up * (MonoSingleton<ScreenManager>.Instance.Height + gameObject.transform.localScale.y / 2f ), false)
				.Ease (EaseType.EaseOutBack)
				.OnComplete (OnAppearingDone)
				.UpdateType (UpdateType.TimeScaleIndependentUpdate));
		}

		HOTween.To (m_popBlackBg, 0.5f, new TweenParms () 
			.Prop ("color", new Color (0f, 0f, 0f, 0.4f), false));
	}

	public virtual void CloseThePop() {
		PopupSystem.Instance.RemovePopFromList (this);
		DestroyThePop();
	}

	public virtual void OnBackPressed () {
		CloseThePop ();
	}

	public virtual void CloseThePopImmediately() {
		PopupSystem.Instance.RemovePopFromList (this);
		TerminatePop ();
	}

	public virtual void DestroyThePop() {

		m_isAnimating = true;

		PlayCloseSoundSfx ();

		if (m_popMethod == GlobalDefination.PopUpMethod.DIRECT) {
			TerminatePop();
		}
		else if (m_popMethod == GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) {
			// Moves the panel up to the screen's top edge, and only then calls TerminatePop.
			HOTween.To(m_popMain.transform, 0.5f, new TweenParms()
				.Prop ("localPosition", Vector3.up * MonoSingleton<ScreenManager>.Instance.Top, false)
				.Ease (EaseType.EaseInBack)
				.OnComplete (TerminatePop)
				.UpdateType (UpdateType.TimeScaleIndependentUpdate));
		}

		if (m_popBlackBg != null) {
			HOTween.To (m_popBlackBg, 0.5f, new TweenParms () 
				.Prop ("color", new Color (0f, 0f, 0f, 0f), false));
		}
	}

	public virtual void HideThePop(Action callbackOnHide = null) {

		m_onHidepopCallback = callbackOnHide;

		m_isAnimating = true;

		// Starts the hide from the resting position. onHidePop deactivates the object and then
		// runs the stored callback.
		m_popMain.transform.localPosition = m_defaultPos;

		if (m_popMethod == GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) {
			HOTween.To (m_popMain.transform, 0.5f, new TweenParms ()
				.Prop ("localPosition", Vector3.up * (MonoSingleton<ScreenManager>.Instance.Height), false)
				.Ease (EaseType.EaseOutBack)
				.OnComplete (onHidePop)
				.UpdateType (UpdateType.TimeScaleIndependentUpdate));
		}

	
	}

	/// <summary>
	/// The close callback runs before the popup leaves the list and the next popup is checked.
	/// DestroyImmediate comes last.
	/// </summary>
	protected virtual void TerminatePop() {
		callCloseCallback ();
		PopupSystem.Instance.RemovePopFromList (this);
		PopupSystem.Instance.CheckNextPop ();
		GameObject.DestroyImmediate (gameObject);
	}

	protected virtual void OnShowActivePop() {

		gameObject.SetActive (true);

	}

	protected virtual void onHidePop() {

		m_isAnimating = false;

		gameObject.SetActive (false);

		if (m_onHidepopCallback != null) {
			m_onHidepopCallback ();
		}
	}

	protected virtual void OnAppearingDone() {
		m_isAnimating = false;
	}

	/// <summary>
	/// Public delegate field, so several listeners can be chained with +=.
	/// </summary>
	public Action m_onCloseCallback;
	protected void callCloseCallback() {
		if (m_onCloseCallback != null) {
			m_onCloseCallback();
		}
	}
}
