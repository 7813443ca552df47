/*
 * Plays a tutorial popup animation: a sea mine falls, and wing bullets appear after half the fall
 * time. On reaching the item height, an eel sprite wobbles in a loop while a story string types
 * out one character at a time. ReadyThePop precomputes the fall speed and text timing and installs
 * updateOverTime as the delegate that Update calls each frame. When the mine reaches the collide
 * height, the delegate is cleared and PlayElectricEel runs. CloseThePop does nothing until that
 * coroutine clears m_isAnimateTV.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PopupTVUI : PopupBase {
	public tk2dTextMesh m_storyText;
	public Collider m_collider;
	public Transform m_seaMineTransform;
	public Transform m_eagleWingBulletParentTransform;
	public Transform[] m_eagleWingBulletsTransform;

	public tk2dSpriteAnimator m_powerItemAnimator;
	public tk2dSprite m_eelSprite;
	public GameObject m_bubbleAnimator;

	public float m_seaMineTime;
	
	protected float m_storyTextTime;
	protected float m_storyStartTime;
	
	public float m_seaMineTravelToY;
	public float m_seaMineCollideItemY;
	
	protected string m_storyStr;
	
	protected Vector3 m_seaMineOriLocalPosition;

	protected bool m_isAnimateTV = false;
	protected bool m_isAnimateText;
	
	protected float m_nowTime;
	protected float m_charsPerSecond;
	protected float m_fallSpeed;

	protected GlobalDefination.onVoidFunction m_update;
	
	public override void ReadyThePop ()
	{
		base.ReadyThePop ();
		
		m_seaMineOriLocalPosition = m_seaMineTransform.localPosition;
		m_isAnimateTV = true;
		m_isAnimateText = false;
		
		// set story to empty
		m_storyText.text = string.Empty;
		m_storyStr = Language.Get ("TUTORIAL_TV_MSG", "in_game");
		
		Bounds bound = m_storyText.GetEstimatedMeshBoundsForString(m_storyStr);
		
		// Fall speed in local units per second; e.g. start y 10, collide y 2 and time 4 give 2
		// units per second.
		m_fallSpeed = (m_seaMineOriLocalPosition.y - m_seaMineCollideItemY) / m_seaMineTime;
		
		// Typing lasts as long as the mine takes to fall the text's estimated height, and starts
		// once it has fallen 3.5 units; with speed 2 and height 6 that is 3 s of typing starting
		// at 1.75 s.
		m_storyTextTime = bound.size.y / m_fallSpeed;
		m_storyStartTime = 3.5f / m_fallSpeed;
		
		// E.g. 60 characters over 3 s types 20 per second.
		m_charsPerSecond = (m_storyStr.Length) / m_storyTextTime;

		m_eelSprite.scale = new Vector3(1.05f, 0.95f, 1f);
		
		m_update = updateOverTime;
	}

	protected override void OnAppearingDone ()
	{
		base.OnAppearingDone ();
	}
	
	public override void CloseThePop ()
	{
		if(!m_isAnimateTV)
		{
			MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_ITEM_ELEC);
			
			if(HOTween.IsTweening(m_eelSprite))
			{
				HOTween.Kill(m_eelSprite);
			}
			
			HOTween.To(m_eelSprite, 0.3f, new TweenParms().Prop("scale", Vector3.zero));
			
			base.CloseThePop ();
		}
	}
	
	IEnumerator PlayElectricEel()
	{
		// Lowers the stored origin by m_seaMineTravelToY and tweens the mine there over 0.6 s.
		m_seaMineOriLocalPosition.y -= m_seaMineTravelToY;
		HOTween.To(m_seaMineTransform, 0.6f, new TweenParms().Prop("localPosition", m_seaMineOriLocalPosition).Ease(EaseType.Linear));
		
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_PICKUP_ELEC_ITEM);
		m_powerItemAnimator.Play("CoralBayItemConsume");
		
		yield return new WaitForSeconds(0.1f);
		
		m_eelSprite.gameObject.SetActive(true);
		HOTween.From(m_eelSprite, 0.3f, new TweenParms().Prop("scale", Vector3.zero));
		
		yield return new WaitForSeconds(0.3f);
		
		MonoSingleton<AudioManager>.Instance.PlayLoopSound(LoopAudio.SFX_LOOP_ITEM_ELEC);

		HOTween.To(m_eelSprite, 0.8f, new TweenParms().Prop("scale", new Vector3(0.95f, 1.05f, 1f)).Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.YoyoInverse));

		m_powerItemAnimator.gameObject.SetActive(false);
		// From here CloseThePop proceeds.
		m_isAnimateTV = false;
	}
	
	void updateOverTime()
	{
		m_nowTime += Time.smoothDeltaTime;
		
		if(m_seaMineTransform.localPosition.y < m_seaMineTravelToY)
		{
			// Recomputed from the stored origin and total elapsed time rather than accumulated per
			// frame.
			m_seaMineTransform.localPosition = m_seaMineOriLocalPosition + Vector3.down * m_nowTime * m_fallSpeed;
			
			if((m_nowTime * 2f) > m_seaMineTime && !m_eagleWingBulletParentTransform.gameObject.activeSelf)
			{
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_WEAPON_WING);
				m_eagleWingBulletParentTransform.gameObject.SetActive(true);
				
				for(int i = 0; i < m_eagleWingBulletsTransform.Length; i++)
				{
					HOTween.From(m_eagleWingBulletsTransform[i], 0.3f, "localPosition", Vector3.zero);
				}
			}
			
			if(m_seaMineTransform.localPosition.y <= m_seaMineCollideItemY && !m_eelSprite.gameObject.activeSelf)
			{
				// Clearing the delegate stops all of updateOverTime, including the text typing
				// below.
				m_update = null;
				
				StartCoroutine(PlayElectricEel());
			}
		}
		
		if(m_nowTime > m_storyStartTime)
		{
			if(m_nowTime < m_storyTextTime + m_storyStartTime)
			{
				if(!m_isAnimateText)
				{
					MonoSingleton<AudioManager>.Instance.PlayLoopSound(LoopAudio.SFX_LOOP_TEXT);
					
					m_bubbleAnimator.SetActive(true);
					
					m_isAnimateText = true;
				}
				
				// Shown length grows with elapsed typing time; 0.5 s in at 20 chars/s shows 10
				// characters.
				m_storyText.text = m_storyStr.Substring(0, (int)((m_nowTime - m_storyStartTime) * m_charsPerSecond));
			}
			else
			{
				m_storyText.text = m_storyStr;
				
				MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_TEXT);
				
				m_isAnimateText = false;
			}
		}
	}
	
	void Update () {
		if(m_update != null) m_update();
	}
	
}
