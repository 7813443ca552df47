/*
 * Shows m_object while the toggle is OFF and hides it while the toggle is ON.
 */
using UnityEngine;

public class tk2dToggleUI : MonoBehaviour 
{
	public GameObject m_object;
	
	public void ChangeButtonStateTo(tk2dToggleButton.ButtonState state)
	{
		switch(state)
		{
		case tk2dToggleButton.ButtonState.OFF : 
			m_object.SetActive(true);
			break;
			
		case tk2dToggleButton.ButtonState.ON :
			m_object.SetActive(false);
			break;
		}
	}
}
