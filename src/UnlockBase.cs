/*
 * Runs an unlock popup from opening to removal. OpenThePop shows the object, plays a sound, tweens
 * m_popMain in from zero scale or from off screen above or left, and fades the backdrop to 40%
 * black. With m_goForNext set, Update drives a real-time timer that closes the pop after
 * m_stayTime seconds. Closing removes the pop from UnlockSystem's list and tweens it back out.
 * TerminatePop then asks UnlockSystem for the next pop and destroys this object. Subclasses hook
 * in through the sound and appearance methods.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UnlockBase : MonoBehaviour
{
	public GameObject m_popBg;
	public tk2dBaseSprite m_popBlackBg;
	/// <summary>
	/// Picks the enter tween in OpenThePop and the matching exit tween in DestroyThePop.
	/// </summary>
	[HideInInspector] public UnlockSystem.UnlockPopupMethod m_popMethod;
	public GameObject m_popMain;
	protected bool m_isAnimating;
	protected bool m_isClosing;

	public GameObject m_shineObj;

	protected float				m_timer;
	protected float				m_lastTime;

	public bool m_goForNext = true;
	public float m_stayTime = 3f;

	/// <summary>
	/// Per-frame callback run by Update. It is null when idle and updateTime while the stay timer
	/// counts.
	/// </summary>
	protected GlobalDefination.onVoidFunction m_update;

	protected virtual void Start()
	{
	}

	public virtual void ReadyThePop()
	{
		// Drops any running stay timer and keeps the pop hidden until OpenThePop.
		m_update = null;
		m_isAnimating = false;
		gameObject.SetActive(false);
	}

	protected virtual void PlaySoundSfx()
	{
	}

	protected virtual void PlayCloseSoundSfx()
	{
	}

	public virtual void OpenThePop()
	{
		m_isAnimating = true;
		OnShowActivePop();
		PlaySoundSfx();

		if (m_popMethod == UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER)
		{
			// From tweens run from the given value to the current one, so the panel grows from
			// zero to its authored scale.
			HOTween.From(m_popMain.transform, 0.5f, new TweenParms()
				.Prop("localScale", Vector3.zero, false)
				.Ease(EaseType.EaseOutBack)
				.OnComplete(OnAppearingDone)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.TimeScale(1));
		}
		else if (m_popMethod == UnlockSystem.UnlockPopupMethod.TOP_TO_CENTER)
		{
			// With relative false the panel starts at exactly one screen height up, for example
			// 0,1080,0 when Height is 1080, and eases back to its resting spot.
			HOTween.From(m_popMain.transform, 0.5f, new TweenParms()
				.Prop("localPosition", Vector3.up * ScreenManager.Instance.Height, false)
				.Ease(EaseType.EaseOutBack)
				.OnComplete(OnAppearingDone)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.TimeScale(1));
		}
		else if (m_popMethod == UnlockSystem.UnlockPopupMethod.LEFT_TO_CENTER)
		{
			HOTween.From (m_popMain.transform, 0.5f, new TweenParms ()
				.Prop ("localPosition", Vector3.left * ScreenManager.Instance.Width, false)
				.Ease (EaseType.EaseOutBack)
				.OnComplete (OnAppearingDone)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.TimeScale (1));
		}

		HOTween.To(m_popBlackBg.GetComponent<tk2dBaseSprite>(), 0.5f, new TweenParms()
			.Prop("color", new Color(0, 0, 0, 0.4f), false).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1));

		// Starts the countdown now, so it overlaps the half-second entry tween.
		if (m_goForNext)
			GoForNext ();
	}

	void Update(){
		if (m_update != null)
			m_update ();
	}

	void updateTime(){
		// Real time, not Time.deltaTime, keeps the countdown running while timeScale is 0, like
		// the tweens. With m_stayTime 3, the first frame where the summed gaps exceed 3 seconds
		// closes the pop.
		float deltaTime = Time.realtimeSinceStartup - m_lastTime;
		
		m_timer += deltaTime;
		
		m_lastTime = Time.realtimeSinceStartup;
		
		if (m_timer > m_stayTime) {

			// Cleared first so updateTime cannot call CloseThePop again on later frames.
			m_update = null;
			
			CloseThePop();
		}
	}

	protected void GoForNext(){
		m_update = updateTime;
		m_timer = 0;
		m_lastTime = Time.realtimeSinceStartup;
	}

	public virtual void CloseThePop()
	{
		// A pop closes once: a back press during its exit tween, or the stay timer running out
		// after one, finds it closing already.
		if (m_isClosing)
			return;
		m_isClosing = true;
		Singleton<UnlockSystem>.Instance.RemovePopFromList(this);

		DestroyThePop();
	}

	public virtual void OnBackPressed()
	{
		CloseThePop();
	}

	public virtual void CloseThePopImmediately()
	{
		// Skips the exit tween and the close guard and goes straight to TerminatePop.
		Singleton<UnlockSystem>.Instance.RemovePopFromList(this);
		TerminatePop();
	}

	public virtual void DestroyThePop()
	{
		m_isAnimating = true;
		PlayCloseSoundSfx();

		if (m_popMethod == UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) {

			// Mirrors the entry tween with EaseInBack. TerminatePop fires only when this finishes.
			HOTween.To(m_popMain.transform, 0.5f, new TweenParms()
				.Prop("localScale", Vector3.zero, false)
				.Ease(EaseType.EaseInBack)
				.OnComplete(TerminatePop)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.TimeScale(1));
		}
		else if (m_popMethod == UnlockSystem.UnlockPopupMethod.TOP_TO_CENTER)
		{
			HOTween.To(m_popMain.transform, 0.5f, new TweenParms()
				.Prop("localPosition", Vector3.up * ScreenManager.Instance.Height, false)
				.Ease(EaseType.EaseInBack)
				.OnComplete(TerminatePop)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.TimeScale(1));
		}
		else if (m_popMethod == UnlockSystem.UnlockPopupMethod.LEFT_TO_CENTER)
		{
			HOTween.To (m_popMain.transform, 0.5f, new TweenParms ()
				.Prop ("localPosition", Vector3.left * ScreenManager.Instance.Width, false)
				.Ease (EaseType.EaseInBack)
				.OnComplete (TerminatePop)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.TimeScale (1));
		}

		// Fades the backdrop back to fully transparent alongside the panel.
		HOTween.To(m_popBlackBg.GetComponent<tk2dBaseSprite>(), 0.5f, new TweenParms()
			.Prop("color", new Color(0, 0, 0, 0f), false).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1));
	}

	public virtual void HideThePop()
	{
		m_isAnimating = true;
		onHidePop();
	}

	protected virtual void TerminatePop()
	{
		Singleton<UnlockSystem>.Instance.RemovePopFromList(this);
		// The next pop is requested before this object is destroyed. Nothing should use the
		// instance after this method.
		Singleton<UnlockSystem>.Instance.CheckNextPop();
		DestroyImmediate(gameObject);
	}

	protected virtual void OnShowActivePop()
	{
		gameObject.SetActive(true);
	}

	protected virtual void onHidePop()
	{
		// Hides without leaving UnlockSystem's list or destroying the object, unlike the close
		// paths.
		m_isAnimating = false;
		gameObject.SetActive(false);
	}

	protected virtual void OnAppearingDone()
	{
		m_isAnimating = false;
	}
}
