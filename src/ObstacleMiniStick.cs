/*
 * Lets a small obstacle latch onto the player. A child trigger sphere notices the player, the
 * obstacle glides toward them, then it parents itself at a random point on a ring around the
 * current weapon. Player events decide its fate: a revive kills a latched obstacle, and a change
 * to burst or float mode either kills it silently or cancels the approach. In float mode, with a
 * mimic card power, or when flagged to change to a fish or as breakable, it skips all this and
 * behaves as a plain ObstacleCreature.
 */
using UnityEngine;

public class ObstacleMiniStick : ObstacleCreature {
	
	private enum MiniState{
		ON_NONE_TO_STICK, ON_STICK, ON_STICK_TO_NONE, NONE
	}
	
	private Vector3 m_onStickPos;
	private float m_detectRadius = 100;
	
	protected bool m_floatMode;
	protected bool m_mimicFish;
	protected SphereCollider m_detectionCollider;
	protected Transform m_target;
	
	private MiniState m_miniState = MiniState.NONE;
	
	/***********************************
	 *	Project logic
	 ***********************************/
	protected override void init(){
		base.init();
		// The radius is divided by the camera scale unit, so a unit value of 2 turns 100 into 50.
		m_detectRadius = m_detectRadius / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
		MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode += OnChangeMode;
		MonoSingleton<PlayerControlSystem>.Instance.m_onRevive += OnPlayerShieldTanking;
		m_mimicFish = MonoSingleton<CardSystem>.Instance.isPowerType(CardPowerType.Passive_MIMIC_FISH)
					|| MonoSingleton<CardSystem>.Instance.isPowerType(CardPowerType.Passive_MIMIC_ABSOBER)
					|| MonoSingleton<CardSystem>.Instance.isPowerType(CardPowerType.Passive_MIMIC_MEDUSA);
	}
	
	protected override void Start(){}
	
	private void createColliderDetection(){
		if (m_detectionCollider == null) {
			GameObject coll = new GameObject("PlayerDetectionCollider");
			coll.transform.parent = m_myTransform;
			coll.transform.localPosition = Vector3.zero;
			m_detectionCollider = coll.AddComponent<SphereCollider>();
			m_detectionCollider.isTrigger = true;
			m_detectionCollider.radius = m_detectRadius;
			ColliderDetectionDelegate detection = coll.AddComponent<ColliderDetectionDelegate>();
			detection.m_onTriggerEnter += OnMiniTriggerEntered;
			detection.m_onTriggerExit += OnMiniTriggerExit;
		}
		// The enabled state is refreshed on every call, so a reused object picks up the current
		// float and mimic flags.
		m_detectionCollider.enabled = (!m_floatMode) && (!m_mimicFish);
	}
	
	private void OnPlayerShieldTanking(){
		if (m_miniState == MiniState.ON_STICK) {
			Dead(true);
		}
	}
	
	private void OnChangeMode(GlobalDefination.PlayerPlayMode mode, bool burst) {
		if (!m_floatMode && mode == GlobalDefination.PlayerPlayMode.FLOAT) {
			m_floatMode = true;
		}
		
		if (m_floatMode) {
			if (m_detectionCollider != null && m_detectionCollider.enabled) {
				m_detectionCollider.enabled = false;
			}
		}
		
		if (m_miniState == MiniState.ON_STICK) {
			if (burst || m_floatMode) {
				DieSilence();
			}
		}
		if (m_miniState == MiniState.ON_NONE_TO_STICK){
			if (burst || m_floatMode) {
				m_miniState = MiniState.NONE;
			}
		}
	}
	
	protected void DieSilence(){
		// Stops when the base OnDead returns false, which skips the effect, the points and the
		// pool release.
		if (!base.OnDead(m_mainCollider)) return;

		Singleton<EffectSystem>.Instance.CreateFishDie(m_myTransform.position, false, m_size);
		addPoint();
		MonoSingleton<LevelControlManager>.Instance.Pooling.ReleaseElement(gameObject, false);
		MonoSingleton<FishManageManager>.Instance.removeCreature(this);
	}
	
	public override void onUpdateFunction(){
		if (m_stopBehaviour) {
			return;
		}
		
		if (m_floatMode || m_mimicFish || m_changeToFish || m_breakable) {
			base.onUpdateFunction();
			return;
		}
		
		#region non-playing mode
		switch (m_miniState) {
		case MiniState.ON_NONE_TO_STICK: // need to do animation before the spine
			// Moves at most 0.5 units per update toward the target and counts as arrived once it
			// is within 1 unit.
			m_myTransform.position = Vector3.MoveTowards(m_myTransform.position, m_target.position, 0.5f);
			if (Vector3.Distance(m_myTransform.position, m_target.position) < 1){
				m_miniState = MiniState.ON_STICK;
				m_myTransform.parent = MonoSingleton<PlayerControlSystem>.Instance.m_miniObstacleContainer;
				
				float angle = Random.Range(0f, 360);
				float dist = 0.9f * MonoSingleton<PlayerControlSystem>.Instance.m_currentWeapon.m_transform.localScale.x;
				
				// Example: angle 0 with weapon scale 2 gives local position (1.8, 0). A z rotation
				// of angle + 270 then turns the local up axis outward along that radius.
				Vector3 pos = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * dist, Mathf.Sin(angle * Mathf.Deg2Rad) * dist);
				Vector3 rot = m_myTransform.localEulerAngles;
				rot.z = angle + 270;
				
				m_myTransform.localEulerAngles = rot;
				m_myTransform.localPosition = pos;
				
				m_detectionCollider.enabled = false;
			}
			break;
		case MiniState.ON_STICK: // uh oh, the creature already harm other creature, no need to go back normal
			
			break;
		case MiniState.NONE:
		case MiniState.ON_STICK_TO_NONE:
			base.onUpdateFunction();
			break;
		}
		#endregion
	}
	
	// init only.
	public override void OnInit(){
		base.OnInit();
		// m_floatMode must be set before createColliderDetection, which reads it to decide whether
		// the sphere is enabled.
		m_floatMode = MonoSingleton<PlayerControlSystem>.Instance.CurrentPlayMode == GlobalDefination.PlayerPlayMode.FLOAT;
		m_miniState = MiniState.NONE;
		m_target = null;
		
		createColliderDetection();
	}
	
	/*****************************************
	 * trigger logic
	 * ***************************************/
	protected override void OnTriggerEnter(Collider collider){
		GameObjectIdentity id = collider.GetComponent<GameObjectIdentity>();
		if (id != null && id.Identity == GameObjectIdentity.Actor.Player) {
			// The body's own contact reports a collision only in these modes; otherwise the
			// detection sphere drives latching instead.
			if (m_floatMode || MonoSingleton<PlayerControlSystem>.Instance.GetBurstMode|| m_mimicFish || m_breakable) {
				MonoSingleton<PlayerControlSystem>.Instance.OnCreatureCollide(this);
			}
		}
	}
	
						
	private void OnMiniTriggerEntered(Collider hit){
		// Only the first player to enter is claimed, and no latching starts in float or burst
		// mode.
		if (m_target != null || m_floatMode || MonoSingleton<PlayerControlSystem>.Instance.GetBurstMode) return;
		
		GameObjectIdentity player = hit.GetComponent<GameObjectIdentity>();
		
		if (player != null && player.Identity == GameObjectIdentity.Actor.Player ) {
			m_target = hit.transform;
			m_miniState = MiniState.ON_NONE_TO_STICK;
		}
	}
	
	private void OnMiniTriggerExit(Collider hit){
		if (m_target == null || m_floatMode) return;
		
		GameObjectIdentity player = hit.GetComponent<GameObjectIdentity>();
		if (player != null && player.Identity == GameObjectIdentity.Actor.Player) {
			// Leaving the sphere drops the target and returns the obstacle to normal movement.
			m_target = null;
			m_miniState = MiniState.NONE;
		}
	}
}
