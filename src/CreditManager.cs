/*
 * Fits a scrolling credits list to the screen and returns to the main menu. Awake sizes the
 * visible area and scroll bar from the camera height plus the top background's y offset. Start,
 * which Unity runs after every Awake, then measures the content and adds that same offset.
 */
using UnityEngine;

public class CreditManager : MonoSingleton<CreditManager>
{
    public tk2dCamera m_uiCamera;
    public GameObject m_topUIBg;

    public tk2dUIScrollableArea m_scrollableArea;

    void Awake()
    {
        m_scrollableArea.VisibleAreaLength = (Mathf.Abs(m_uiCamera.ScreenExtents.height) + m_topUIBg.transform.localPosition.y);
        m_scrollableArea.scrollBar.scrollBarLength = m_scrollableArea.VisibleAreaLength + (m_scrollableArea.scrollBar.thumbLength / 2f);
    }

    void Start()
    {
        UpdateContentLength(m_topUIBg.transform.localPosition.y);
    }

    protected void UpdateContentLength(float offset)
    {
        m_scrollableArea.ContentLength = m_scrollableArea.MeasureContentLength() + offset;
    }

    public void Home()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
        GameSystem.Instance.MenuState = MainMenuState.MAP;
        GameSystem.Instance.LoadScene(GlobalDefination.GameScene.MAIN_MENU, true);
    }

}
