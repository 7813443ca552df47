using UnityEngine;

/// <summary>
/// How one language's text sits in a localized text mesh, as set in the editor: offsets added to the
/// mesh's own scale, position, spacing and line spacing (zero leaves that value as it is).
/// </summary>
[System.Serializable]
public class tk2dLocalizeTextMeshData
{
	public LanguageCode m_lcode;
	public Vector3 m_offsetScale;
	public Vector3 m_offsetPos;
	public float m_spacing;
	public float m_lineSpacing;
}
