/*
 * On Awake, points the anchor at the camera on an active object tagged m_uiCameraTag, leaving it
 * unchanged if none is found.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dCameraAnchor))]
public class tk2dSetUICamera : MonoBehaviour {
	[HideInInspector]
	public int m_index;
	
	[HideInInspector]
	public string m_uiCameraTag;

	void Awake () {
		GameObject uiCamera = GameObject.FindWithTag(m_uiCameraTag);
		if(uiCamera != null) {
            GetComponent<tk2dCameraAnchor>().AnchorCamera = uiCamera.GetComponent<Camera>();
		}
	}
}
