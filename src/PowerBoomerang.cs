/*
 * Throws a pair of blades out from the player and pulls them back. PowerBoomerang picks the
 * distance and the return duration from its power level, and it fires through BoomerangSpawner
 * when the play mode changes. For each shot, the spawner takes a pooled BoomerangBlade, places it
 * at the player under the spawner and starts it. Each blade runs a timed chain of tweens, outward
 * and then back, and finally releases itself to its pool.
 */
using UnityEngine;
using Holoville.HOTween;


public class BoomerangBlade : MonoBehaviour
{
	public Transform m_leftBladeTransform;
	public Transform m_rightBladeTransform;

	public GameObject m_leftBlade;
	public GameObject m_rightBlade;

	public float m_startSpeed;
	
	protected float m_distance;
	protected float m_returnSpeed = 0.3f;
	protected PoolingSystem<GameObject> m_poolParent;
	
	protected Transform m_transform;
	protected Vector3 m_defaultLeftBladePos = Vector3.zero;
	protected Vector3 m_defaultRightBladePos = Vector3.zero;
	protected Vector3 m_defaultScale = new Vector3( 0.4f, 0.4f, 1 );

	public void init( PoolingSystem<GameObject> _pool, Vector3 _pos, float _distance, float _speed, Transform _parent )
	{
		// The pool and the blades' rest positions are captured only on the first init. A reused
		// instance therefore keeps its first pool and returns its blades to the original layout.
		if( m_poolParent == null) m_poolParent = _pool;

		if( m_defaultLeftBladePos == Vector3.zero ) m_defaultLeftBladePos = m_leftBladeTransform.localPosition;
		if( m_defaultRightBladePos == Vector3.zero ) m_defaultRightBladePos = m_rightBladeTransform.localPosition;

		if( m_transform == null) m_transform = transform;
		m_transform.position = _pos;
		m_transform.parent = _parent;
		m_transform.SetLocalZ( 0 );

		m_returnSpeed = _speed;
		m_distance = _distance;

		// Scale is reset to the small default so every launch grows from the same starting size.
		m_leftBladeTransform.localScale = m_defaultScale;
		m_rightBladeTransform.localScale = m_defaultScale;
		
	}

	public void startBoomerang()
	{
		gameObject.SetActive( true );
		
		HOTween.To( m_leftBladeTransform, m_startSpeed, new TweenParms().Prop( "localPosition", Vector3.left * m_distance ));
		HOTween.To( m_rightBladeTransform, m_startSpeed, new TweenParms().Prop( "localPosition", Vector3.right * m_distance ));

		HOTween.To( m_leftBladeTransform, m_startSpeed, new TweenParms().Prop("localScale", Vector3.one ) );
		HOTween.To( m_rightBladeTransform, m_startSpeed, new TweenParms().Prop("localScale", Vector3.one ) ); 

		// The Invoke delay equals the outward tween time, so the return phase starts as those
		// tweens end. For a distance of 4.5, the blades end at local x = -4.5 and 4.5.
		Invoke( "onBoomerangReached", m_startSpeed );
	}

	void onBoomerangReached()
	{
		HOTween.To( m_leftBladeTransform, m_returnSpeed, new TweenParms().Prop("localScale", m_defaultScale ) );
		HOTween.To( m_rightBladeTransform, m_returnSpeed, new TweenParms().Prop("localScale", m_defaultScale ) );

		HOTween.To( m_leftBladeTransform, m_returnSpeed, new TweenParms().Prop( "localPosition",  m_defaultLeftBladePos) );
		HOTween.To( m_rightBladeTransform, m_returnSpeed, new TweenParms().Prop( "localPosition", m_defaultRightBladePos ));

		Invoke( "onBoomerangDone", m_returnSpeed );
	}

	void onBoomerangDone()
	{
		// Any tween still running is forced to its end state before pooling, so leftover motion
		// cannot move a released blade.
		if( HOTween.IsTweening( m_leftBladeTransform ) ) HOTween.Complete( m_leftBladeTransform );
		if( HOTween.IsTweening( m_rightBladeTransform ) ) HOTween.Complete( m_rightBladeTransform );

		// Both blade objects are switched back on so a reused instance starts with each blade
		// visible.
		m_leftBlade.SetActive( true );
		m_rightBlade.SetActive( true );

		gameObject.SetActive( false );

		m_poolParent.ReleaseElement( this.gameObject, false );
	}
}
public class BoomerangSpawner : SpawnerBase
{
	protected float m_distance;
	protected float m_speed;
	
	public void setDistanceSpeed( float _distance, float _speed )
	{
		m_speed = _speed;
		m_distance = _distance;
	}
	
	public override void FireOneTime()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect( m_shootSoundId );
		Vector3 centerPos = PlayerControlSystem.Instance.m_transform.position;
		
		for( int i = 0; i < m_numOfBullet; ++i ) 
		{
			BoomerangBlade boomerang = m_poolingSys.GetElement().GetComponent<BoomerangBlade>();
			boomerang.init( m_poolingSys, centerPos, m_distance, m_speed, m_transform );
			boomerang.startBoomerang();
		}
	}

	/// <summary>
	/// Left empty, so m_angle is never built; this spawner's FireOneTime does not read it.
	/// </summary>
	protected override void generateAngle()
	{

	}
}
public class PowerBoomerang : PowerBase
{
	public BoomerangSpawner m_spawner;

	protected bool m_floatMode;

	public override void initialization ()
	{
		m_spawner.Initialization( 1 );
		m_spawner.setDistanceSpeed( GetDistanceByPowerLevel(), GetSpeedByPowerLevel());
	}

	private void Fire()
	{
		m_spawner.FireOneTime();
	}

	/// <summary>
	/// Fires on a burst in the battery. On fish collisions it fires only while float mode is set or
	/// the power stays active during a burst. FLOAT turns float mode on.
	/// </summary>
	protected override void OnChangedMode( GlobalDefination.PlayerPlayMode mode, bool burstMode )
	{
		switch( mode )
		{
		case GlobalDefination.PlayerPlayMode.IN_BATTERY:
		{
			if (burstMode )
			{
				Fire();
			}
		}
		break;
		case GlobalDefination.PlayerPlayMode.FLOAT:
		{
			if( !m_floatMode )
			{
				m_floatMode = true;
			}
		}
		break;
		case GlobalDefination.PlayerPlayMode.DIVE:
		{
			// A plain dive leaves float mode.
			if( !burstMode )
				m_floatMode = false;
		}
		break;
		case GlobalDefination.PlayerPlayMode.ON_FISH_COLLIDE:
		{
			if( m_floatMode || Singleton<PowerSystem>.Instance.isPowerActiveDuringBurst )
				Fire();
		}
		break;
		}
	}

	private float GetDistanceByPowerLevel()
	{
		float distance = 0.0f;
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
			distance =  90.0f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_2:
			distance = 120.0f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_3:
			distance = 150.0f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_4:
			distance =  180.0f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_5:
			distance = 210.0f;
			break;
		}

		// Table values are divided by 20, so level 1 gives 4.5 and level 5 gives 10.5. An unlisted
		// level stays at 0.
		distance /= 20;

		return distance;
	}

	/// <summary>
	/// The value becomes the duration in seconds of the return tweens, so higher levels bring the
	/// blades back more slowly: 0.3 s at level 1 up to 0.7 s at level 5.
	/// </summary>
	private float GetSpeedByPowerLevel()
	{
		float speed = 0.0f;
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
			speed =  0.3f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_2:
			speed =  0.4f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_3:
			speed =  0.5f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_4:
			speed =  0.6f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_5:
			speed =  0.7f;
			break;
		}
		
		return speed;
	}

}
