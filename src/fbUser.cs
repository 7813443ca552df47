using UnityEngine;

/// <summary>
/// A Facebook user that the game knows: the player or a friend. The user's own copy of the profile
/// material takes the profile picture once it has loaded.
/// </summary>
public class fbUser
{
	public string m_userId;
	public string m_name;
	public Material m_profileMat;

	public fbUser(string _id, string _name, Material _profileMat)
	{
		m_userId = _id;
		m_name = _name;
		if(_profileMat != null)
		{
			m_profileMat = new Material(_profileMat);
			FBAgent.Instance.LoadProfilePicture(_id, (Texture2D _picture) => m_profileMat.mainTexture = _picture);
		}
	}
}
