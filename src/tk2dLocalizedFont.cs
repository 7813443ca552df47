/*
 * On Awake, records the text mesh's starting scale, spacing and line spacing and the object's
 * local position, then applies the font named fontName and the first m_data entry for the current
 * language, adding each of its offsets to the recorded starting value.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class tk2dLocalizedFont : MonoBehaviour {
    public tk2dTextMesh localizeTarget;

    public string fontName;
	public tk2dLocalizeTextMeshData[] m_data;
	
	protected Transform m_transform;
	
	protected Vector3 m_oriScale; 
	protected Vector3 m_oriPos; 
	protected float m_oriSpacing; 
	protected float m_oriLineSpacing;

	void Awake () {
		m_transform = GetComponent<Transform>();
		m_oriScale = localizeTarget.scale;
		m_oriPos = m_transform.localPosition;
		m_oriSpacing = localizeTarget.Spacing;
		m_oriLineSpacing = localizeTarget.LineSpacing;
		
		LocalizeAsset();
	}
	
	public void LocalizeAsset () {

		localizeTarget.font = MonoSingleton<MultiLanguageSetting>.Instance.getFontData(fontName);
		for(int i=0; i < m_data.Length; i++) {
			if(m_data[i].m_lcode == Language.CurrentLanguage()) {
				// A zero offset means no change, so that field keeps its current value; e.g.
				// offset scale (0,0.1,0) on base (1,1,1) gives (1,1.1,1).
				if(m_data[i].m_offsetScale != Vector3.zero) {
					localizeTarget.scale = m_oriScale + m_data[i].m_offsetScale;
				}
				if(m_data[i].m_offsetPos != Vector3.zero) {
					m_transform.localPosition = m_oriPos + m_data[i].m_offsetPos;
				}
				if(m_data[i].m_spacing != 0.0f) {
					localizeTarget.Spacing = m_oriSpacing + m_data[i].m_spacing;
				}
				if(m_data[i].m_lineSpacing != 0.0f) {
					localizeTarget.LineSpacing = m_oriLineSpacing + m_data[i].m_lineSpacing;
				}
				// Only the first entry matching the language is used.
				break;
			}
		}
	}
}
