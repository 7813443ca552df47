/*
 * Runs a timed two-armed power as a chain of Invoke calls. StartPower plays the opening animation,
 * and after 0.5 s ArmStarted swaps it for the static arm sprites and schedules StopPower after
 * m_totalTime. StopPower plays the closing animation, and ArmClosed ends the run 0.5 s later. Init
 * records the saw sprites' authored local positions, which setFloatMode restores and setDiveMode
 * mirrors vertically, and m_localScale carries a size change made while idle in dive mode into the
 * next start.
 */
using UnityEngine;
using Holoville.HOTween;

public class FrozenExtendArm : PowerItemBase
{
	public float m_totalTime;
	public tk2dSprite m_leftArmSprite;
	public tk2dSprite m_rightArmSprite;
	public tk2dSpriteAnimator m_leftArmSpriteAni;
	public tk2dSpriteAnimator m_rightArmSpriteAni;
	
	public tk2dSprite m_leftArmObjSprite;
	public tk2dSprite m_leftSawObjSprite;
	public tk2dSprite m_leftSawSmallObjSprite;
	
	public tk2dSprite m_rightArmObjSprite;
	public tk2dSprite m_rightSawObjSprite;
	public tk2dSprite m_rightSawSmallObjSprite;
	
	protected Vector3 m_localPosLeftSaw;
	protected Vector3 m_localPosLeftSawSmall;
	protected Vector3 m_localPosRightSaw;
	protected Vector3 m_localPosRightSawSmall;
	protected Vector3 m_localScale;

	public override void Init ()
	{
		base.Init ();

		// Cached once so both mode layouts are rebuilt from the same originals instead of flipping
		// the current values again.
		m_localPosLeftSaw = m_leftSawObjSprite.transform.localPosition;
		m_localPosLeftSawSmall = m_leftSawSmallObjSprite.transform.localPosition;
		
		m_localPosRightSaw = m_rightSawObjSprite.transform.localPosition;
		m_localPosRightSawSmall = m_rightSawSmallObjSprite.transform.localPosition;

		m_localScale = Vector3.one;

		setDiveMode();
	}
	
	protected override void onChangedMode(GlobalDefination.PlayerPlayMode mode, bool _isBurst)
	{
		if(!m_isFloatMode && mode == GlobalDefination.PlayerPlayMode.FLOAT)
		{
			m_isFloatMode = true;
			
			m_transform.parent = Singleton<PowerSystem>.Instance.m_torpedoPowerContainer;
			
			m_transform.localScale = Vector3.one;
			
			m_transform.localPosition = Vector3.zero;

			m_localScale = Vector3.one;

			setFloatMode();
		}

		else if(mode == GlobalDefination.PlayerPlayMode.FINISH)
		{
			StopPower();
		}
	}

	void setFloatMode()
	{
		// The arm sprites are flipped on y here; the right arm keeps x = -1 in both layouts so it
		// mirrors the left one.
		m_leftArmSprite.scale = m_leftArmObjSprite.scale = new Vector3(1f, -1f, 1f);
		m_leftSawObjSprite.transform.localPosition = m_localPosLeftSaw;
		m_leftSawSmallObjSprite.transform.localPosition = m_localPosLeftSawSmall;

		m_rightArmSprite.scale = m_rightArmObjSprite.scale = new Vector3(-1f, -1f, 1f);
		m_rightSawObjSprite.transform.localPosition = m_localPosRightSaw;
		m_rightSawSmallObjSprite.transform.localPosition = m_localPosRightSawSmall;
	}

	void setDiveMode()
	{
		m_leftArmSprite.scale = m_leftArmObjSprite.scale = new Vector3(1f, 1f, 1f);
		// Negating y places each saw opposite its authored height, matching the unflipped arms.
		m_leftSawObjSprite.transform.localPosition = new Vector3(m_localPosLeftSaw.x, m_localPosLeftSaw.y * -1f, m_localPosLeftSaw.z);
		m_leftSawSmallObjSprite.transform.localPosition = new Vector3(m_localPosLeftSawSmall.x, m_localPosLeftSawSmall.y * -1f, m_localPosLeftSawSmall.z);
		
		m_rightArmSprite.scale = m_rightArmObjSprite.scale = new Vector3(-1f, 1f, 1f);
		m_rightSawObjSprite.transform.localPosition =new Vector3(m_localPosRightSaw.x, m_localPosRightSaw.y * -1f, m_localPosRightSaw.z);
		m_rightSawSmallObjSprite.transform.localPosition = new Vector3(m_localPosRightSawSmall.x, m_localPosRightSawSmall.y * -1f, m_localPosRightSawSmall.z);
	}
	
	public override void StartPower()
	{
		// A repeat call while on restarts the full m_totalTime countdown; during the opening or
		// closing animation no StopPower is pending, so it does nothing.
		if(m_isRunning)
		{
			if(IsInvoking("StopPower"))
			{
				CancelInvoke("StopPower");

				Invoke("StopPower", m_totalTime);
			}
		}

		else
		{
			MonoSingleton<AudioManager>.Instance.PlayLoopSound(LoopAudio.SFX_LOOP_ITEM_ARM);

			m_isRunning = true;

			m_leftArmSprite.gameObject.SetActive(true);

			m_leftArmSpriteAni.Play("StartArm");

			m_rightArmSprite.gameObject.SetActive(true);

			m_rightArmSpriteAni.Play("StartArm");

			m_transform.localScale = m_localScale;

			m_transform.localEulerAngles = Vector3.zero;

			m_transform.localPosition = Vector3.zero;

			// The 0.5 s delay matches the StartArm animation before ArmStarted swaps sprites.
			Invoke("ArmStarted", 0.5f);
		}
	}

	void ArmStarted()
	{
		m_leftArmSprite.gameObject.SetActive(false);
		m_rightArmSprite.gameObject.SetActive(false);

		m_leftArmObjSprite.gameObject.SetActive(true);
		m_rightArmObjSprite.gameObject.SetActive(true);

		Invoke("StopPower", m_totalTime);
	}

	public override void StopPower()
	{
		if(m_isRunning)
		{
			m_leftArmObjSprite.gameObject.SetActive(false);
			m_rightArmObjSprite.gameObject.SetActive(false);
			
			m_leftArmSprite.gameObject.SetActive(true);
			m_leftArmSpriteAni.Play("CloseArm");
			
			m_rightArmSprite.gameObject.SetActive(true);
			m_rightArmSpriteAni.Play("CloseArm");

			MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.SFX_CLOSE_ARM);
			
			Invoke("ArmClosed", 0.5f);

			MonoSingleton<PlayerControlSystem>.Instance.setInvincible();
		}
	}

	void ArmClosed()
	{
		m_leftArmSprite.gameObject.SetActive(false);
		m_rightArmSprite.gameObject.SetActive(false);

		// Cleared only here, after the close animation, so the power counts as running through the
		// whole close.
		m_isRunning = false;

		MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_ITEM_ARM);
	}

	protected override void onSizeChanged(float _from, float _to, float _time)
	{
		float _scale = 1f/_to;

		if(_scale < 1f)
		{
			_scale = 1f;
		}

		// While on, the scale is tweened at once; while off in dive mode it is stored for the next
		// StartPower, and in float mode it is dropped, leaving m_localScale at one. Example: _to =
		// 0.25 gives scale 4, while _to = 4 gives 0.25, clamped to 1.
		if(m_isRunning)
		{
			HOTween.To(m_transform, _time,
			           new TweenParms()
			           .Prop("localScale", new Vector3(_scale, _scale, 1f))
			           .Ease(EaseType.EaseOutExpo)
			           .Delay(0.1f));
		}

		else if(!m_isFloatMode)
		{
			m_localScale = new Vector3(_scale, _scale, 1f);
		}
	}
}
