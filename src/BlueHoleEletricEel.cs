/*
 * Runs a timed electric power. StartPower grows the object in from zero with a HOTween From tween.
 * onScaleIn then starts an endless squash-and-stretch pulse on the sprite and schedules StopPower
 * after m_intervalTime. StopPower kills the pulse and shrinks the object back to zero, and
 * onScaleOut hides it. m_powerScale and m_powerPos hold where the grow-in ends, and mode and size
 * changes update them; any non-item fish entering the trigger gets ElectricDead.
 */
using UnityEngine;
using Holoville.HOTween;

public class BlueHoleEletricEel : PowerItemBase
{
	public tk2dSprite m_sprite;
	public float m_intervalTime;
	public Vector3 m_mineVec;
	public Vector3 m_torpedoVec;

	/// <summary>
	/// Target local scale and position for the next grow-in, rewritten by mode and size changes.
	/// </summary>
	protected Vector3 m_powerScale;
	protected Vector3 m_powerPos;
	protected Sequence m_scaleSequence;
	
	public override void Init ()
	{
		base.Init ();
		m_powerScale = Vector3.one;
		m_powerPos = m_mineVec;

		createSequence ();
	}

	void createSequence()
	{
		// StopPower kills and nulls the sequence, so the next start builds a fresh one while
		// repeat calls reuse the existing one.
		if(m_scaleSequence != null)
			return;

		m_scaleSequence = new Sequence();
		m_scaleSequence.Append(HOTween.To(m_sprite, 0.5f, "scale", new Vector3(1f, 1.1f, 1f)));
		m_scaleSequence.Append(HOTween.To(m_sprite, 0.5f, "scale", new Vector3(1.1f, 1f, 1f)));
		// -1 loops forever, and YoyoInverse plays the two steps back and forth, so the sprite
		// keeps swinging between the two stretched scales.
		m_scaleSequence.loops = -1;
		m_scaleSequence.loopType = LoopType.YoyoInverse;
	}
	
	protected override void onChangedMode(GlobalDefination.PlayerPlayMode mode, bool _isBurst)
	{
		if(!m_isFloatMode && mode == GlobalDefination.PlayerPlayMode.FLOAT)
		{
			m_isFloatMode = true;

			m_transform.parent = Singleton<PowerSystem>.Instance.m_torpedoPowerContainer;

			m_transform.localPosition = m_torpedoVec;
			
			m_transform.localScale = Vector3.one;
			
			m_powerScale = Vector3.one;
			
			m_powerPos = m_torpedoVec;
		}

		else if(mode == GlobalDefination.PlayerPlayMode.FINISH)
		{
			StopPower();
		}
	}
	
	public override void StartPower()
	{
		// A repeat call while on restarts the full m_intervalTime countdown; during the grow-in no
		// stop is pending yet, so nothing changes.
		if(m_isRunning)
		{
			if(IsInvoking("StopPower"))
			{
				CancelInvoke();

				Invoke("StopPower", m_intervalTime);
			}

			return;
		}

		// A shrink-out left from an earlier StopPower is cut off, so its onScaleOut never runs;
		// the sprite scale it would have reset is reset here instead.
		if(HOTween.IsTweening(m_transform))
		{
			HOTween.Kill(m_transform);

			m_sprite.scale = new Vector3(1.1f, 1f, 1f);
		}

		gameObject.SetActive(true);

		m_isRunning = true;

		// Set first because HOTween.From below animates from zero up to whatever the transform
		// holds now.
		m_transform.localScale = m_powerScale;
		
		m_transform.localPosition = m_powerPos;
		
		if(m_isFloatMode)
		{
			m_transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		}

		else
		{
			m_transform.localEulerAngles = Vector3.zero;
		}
		
		MonoSingleton<AudioManager>.Instance.PlayLoopSound(LoopAudio.SFX_LOOP_ITEM_ELEC);

		createSequence ();
		
		HOTween.From(m_transform, 0.3f,
		             new TweenParms().Prop("localScale",Vector3.zero)
		             .Prop("localPosition", Vector3.zero)
		             .OnComplete(onScaleIn));
	}

	void onScaleIn()
	{
		createSequence ();
		m_scaleSequence.Play();

		Invoke("StopPower", m_intervalTime);
	}
	
	public override void StopPower()
	{
		if(m_isRunning)
		{
			m_isRunning = false;
			
			m_scaleSequence.Kill();
			m_scaleSequence = null;

			// A grow-in still running is cut off, so its completion cannot start the pulse and the
			// stop timer again.
			HOTween.Kill(m_transform);

			HOTween.To(m_transform, 0.3f, new TweenParms()
			           .Prop("localScale", Vector3.zero)
			           .Prop("localPosition", Vector3.zero)
			           .OnComplete(onScaleOut));

			MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_ITEM_ELEC);

			MonoSingleton<PlayerControlSystem>.Instance.setInvincible();
		}
	}

	protected override void onSizeChanged(float _from, float _to, float _time)
	{
		float _scale = 1f/_to;

		if(_scale < 1f)
		{
			_scale = 1f;
		}

		// Example: _to = 0.5 gives scale 2 and twice m_mineVec; _to = 2 gives 0.5, clamped to 1,
		// and half m_mineVec. Only a running power is tweened; otherwise the values wait for the
		// next StartPower.
		m_powerPos  = m_mineVec / _to;
		m_powerScale = new Vector3(_scale, _scale, 1f);

		if(m_isRunning)
		{
			HOTween.To(m_transform, _time,
			           new TweenParms()
			           .Prop("localScale", m_powerScale)
			           .Prop("localPosition", m_powerPos)
			           .Ease(EaseType.EaseOutExpo)
			           .Delay(0.1f));
		}
	}

	void onScaleOut()
	{
		m_sprite.scale = new Vector3(1.1f, 1f, 1f);

		gameObject.SetActive(false);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		FishCollider fish = collider.gameObject.GetComponent<FishCollider>();
		
		if(fish!=null)
		{
			if (fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM)
			{
				return;
			}
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_KILL_ELECT_ITEM);
			
			fish.m_fishCreature.ElectricDead(true);
		}
	}
}
