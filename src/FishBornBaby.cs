/*
 * Extends the random-burst swimmer so that each new burst angle also spawns m_babyCount babies
 * from the level pool at the parent's position, while the pre-burst hook adds a stretch tween.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class FishBornBaby : RandomBurstAngle
{
	public GameObject m_baby;
	public int m_babyCount = 2;
	
	IEnumerator BornBaby()
	{
		HOTween.To(m_fishCreature.m_mySprite, 0.5f, new TweenParms().Prop("scale", Vector3.one));
		
		GameObject baby = null;
		
		//change to very near the adult fish
		float babyZ = 0.1f;
		
		for (int i = 0; i < m_babyCount; i++) {
			baby = MonoSingleton<LevelControlManager>.Instance.Pooling.GetElement(m_baby);
			FishBaby babyScript = baby.GetComponent<FishBaby>();
			babyScript.OnInit();
			
			baby.SetActive(true);
			baby.transform.position = m_fishCreature.m_myTransform.position;
			// Every baby takes the parent's position, offset by 0.1 in z.
			baby.transform.SetZ(m_fishCreature.m_myTransform.position.z + babyZ);
		}
		
		yield return null;
	}
	
	protected override void BeforeBurst()
	{
		base.BeforeBurst();
		HOTween.To(m_fishCreature.m_mySprite, 0.3f, new TweenParms().Prop("scale", new Vector3(0.7f, 1.2f, 1)));
	}
	
	protected override void UpdateAngle()
	{
		base.UpdateAngle();
		
		StartCoroutine(BornBaby());
	}
}
