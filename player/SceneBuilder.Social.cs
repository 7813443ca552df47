using System.Linq;
using UnityEngine;

namespace Player
{
	// The social services' agents, kept across scene loads, and the plugins' demo screens, each a scene
	// of its own that the player loads by name (`load`).
	public static partial class SceneBuilder
	{
		public const string GameServiceDemoScene = "GameServiceDemo", GoogleAdsDemoScene = "GoogleAdsDemo";

		// The agents make their own object ("Plugins") the first time; later scenes find them kept.
		static void BuildSocial()
		{
			if (GameAgent.getIsInitialized()) return;
			FBAgent.createInstanceIfNeed(new[] { "public_profile", "user_friends" }, new[] { "publish_actions" });
			GameAgent.createInstanceIfNeed();
			GameAgent.Instance.setupClient(GServiceSetting.isCloudSave, GServiceSetting.isLogging, GServiceSetting.isAutoLogin, 3, true);
		}

		static bool BuildDemoScene(string scene)
		{
			if (scene == GameServiceDemoScene)
				Blanks.Object<gameservicedemoscript>(scene, d => d.m_uiLogin.text = "Login");
			else if (scene == GoogleAdsDemoScene)
				Blanks.Object<GoogleAdsDemoScript>(scene);
			else
				return false;
			return true;
		}

		// The agents' sign-ins, a UI text, an input field, or what a script drew with the immediate-mode GUI.
		static string ShowsSocial(GameObject go)
		{
			var fb = go.GetComponent<FBAgent>();
			var games = go.GetComponent<GameAgent>();
			if (fb != null && games != null)
				return "Facebook: " + (fb.isFBLogined ? fb.UserName + " with " + fb.FriendListIdsIncludeMe.Count(id => id != fb.UserId) + " friends" : "signed out")
					+ "; Play Games: " + (games.getIsAuthenticated() ? games.getAccountName() : "signed out");
			var text = go.GetComponent<UnityEngine.UI.Text>();
			if (text != null) return "\"" + text.text + "\"";
			var field = go.GetComponent<UnityEngine.UI.InputField>();
			if (field != null) return "field \"" + field.text + "\"";
			return string.Join(" ", go.GetComponents<MonoBehaviour>().SelectMany(GUILayout.Drawn));
		}
	}
}
