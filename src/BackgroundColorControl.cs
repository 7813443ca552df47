/*
 * Tints the background by the player's depth, blending between neighbouring entries of m_bgColors
 * and wrapping from the last one back to the first. StartGame sets up the colour pair and the
 * depth range, then installs onUpdate as m_update. FixedUpdate then recomputes the gradient and
 * advances the parallax every physics step, and endGame clears m_update to stop both.
 */
using UnityEngine;
using Holoville.HOTween;

public class BackgroundColorControl : Singleton<BackgroundColorControl> {
	protected Color	m_fromColor;
	protected Color m_toColor;
	public Color[] m_bgColors;
		
	public FishParallaxController	m_fishParallaxBackground;
	public tk2dSlicedSprite			m_darkGradientBackground;
	public tk2dSprite				m_myColorGradientBackgroundSprite;
	
	private float bgColorRange;
	private int bgIndex;
	
	protected GlobalDefination.onVoidFunction m_update;
	
	private void Start(){
		useGUILayout = false;
	}
	
	private void UpdateColorGradient() {
		// Depth is counted in multiples of bgColorRange: with y = -2.5 * range the ratio is 2.5,
		// which gives colour segment 2 and a blend fraction of 0.5.
		float depthRatio = Mathf.Abs(MonoSingleton<PlayerControlSystem>.Instance.m_transform.localPosition.y / bgColorRange);
		int bgLoopCount = (int)depthRatio;
		depthRatio = (depthRatio % 1f);
		if (bgLoopCount != bgIndex){
			setBgIndex(bgLoopCount);
		}
		
		Color updateColor = m_fromColor + (m_toColor - m_fromColor) * depthRatio;
		// Alpha is forced to 1 so the blended colour stays opaque whatever alphas the palette
		// entries carry.
		updateColor.a = 1f;
		SetColorGradient(updateColor);
	}
	
	private void setBgIndex(int loopCount){
		bgIndex = loopCount;
		
		if (bgIndex >= m_bgColors.Length) {
			bgIndex = bgIndex % m_bgColors.Length;
		}
		
		// The last entry blends into entry 0, so the palette cycles.
		if (bgIndex == m_bgColors.Length - 1){
			m_fromColor = m_bgColors[bgIndex];
			m_toColor = m_bgColors[0];			
			
		}else{
			m_fromColor = m_bgColors[bgIndex];
			m_toColor = m_bgColors[bgIndex + 1];
		}
	}
	
	private void UpdateMineLightArea(){
		float maxRadius = GameSystem.Instance.GetLightAreaValue;
		m_darkGradientBackground.dimensions = new Vector2(maxRadius, maxRadius);
	}

	public void SetColorGradient(Color color){
		m_myColorGradientBackgroundSprite.color = color;
	}
	
	public void SetDarkGradient(float alpha, float duration = 1f){
		if (m_darkGradientBackground != null) {
			HOTween.To(m_darkGradientBackground, duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, alpha), false));
		}
	}
	
	public void StartGame() {
		SetDarkGradient(0f, 0f);
		// setBgIndex must run before SetColorGradient so that m_fromColor holds the first palette
		// colour.
		setBgIndex(0);
		SetColorGradient(m_fromColor);
		
		m_darkGradientBackground.gameObject.SetActive(true);
		UpdateMineLightArea();
		m_update = onUpdate;
		
		if (GameSystem.Instance.GetCurrentFishMap() == GlobalDefination.GameMap.BLUEHOLE){
			bgColorRange = LevelControlManager.GET_PIXEL_BY_METER(2500f) - LevelControlManager.m_startPosY;
			
		}else{
			bgColorRange = MonoSingleton<LevelControlManager>.Instance.MaxLevelHeight - LevelControlManager.m_startPosY;
		}
		
		// bgColorRange has to be assigned above this call, because UpdateColorGradient divides by
		// it.
		UpdateColorGradient();
	}
	
	public void endGame() {
		m_update = null;
	}
	
	void FixedUpdate(){
		if (m_update != null) {
			m_update();
		}
	}
	
	private void onUpdate(){
		UpdateColorGradient();
		m_fishParallaxBackground.onUpdate();
	}
}
