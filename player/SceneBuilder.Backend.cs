using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	// The backend: the Parse agents, kept across scene loads, and the Parse demo screen, a scene of its own.
	public static partial class SceneBuilder
	{
		public const string ParseDemoScene = "ParseDemo";

		// In every scene (from BuildSystems): each agent makes its own kept object on first use, as the game's
		// start does; the older one (PFAgent) is given the current server set's keys.
		static void BuildBackend()
		{
			ParseAgent.createInstanceIfNeed();
			ParseServerSet set = ParseSetting.CurrentServerSet;
			PFAgent.createInstanceIfNeed(set.appId, set.dotNetKey);
		}

		// The demo screen (`load ParseDemo`): each login method's fields on its own panel, the data and merge
		// panels, and the list that picks the function panel (wired to the script, as the editor does).
		static bool BuildParseDemo(string scene)
		{
			if (scene != ParseDemoScene) return false;
			Blanks.Object<ParseDemoScript>("ParseDemo", d =>
			{
				Panel(d.m_normalLoginObj, d.m_usernameField, d.m_passwordField);
				Panel(d.m_anonymousObj, d.m_anonymousIDField, d.m_sessionTokenIDField);
				Panel(d.m_facebookObj, d.m_fbIdField, d.m_fbAccessTokenField);
				Panel(d.m_gpgamesObj, d.m_gpgamesIdField, d.m_gpgamesAccessTokenField);
				Panel(d.m_gcenterObj, d.m_gcenterIdField, d.m_gcenterPKUrlField, d.m_gcenterSigField, d.m_gcenterSaltField, d.m_gcenterTimeStampField, d.m_gcenterBundleIDField);
				Panel(d.m_xiaomiObj, d.m_xiaomiIdField, d.m_xiaomiLoginTokenField, d.m_xiaomiDebug);
				Panel(d.m_dataObj, d.m_dataField);
				Panel(d.m_mergeObj, d.m_userId1Field, d.m_userId2Field);
				var functions = Blanks.Object<Dropdown>("FunctionList", null, d.transform);
				functions.AddOptions(new List<string> { "Data", "Cloud", "Merge" });
				functions.onValueChanged.AddListener(d.OnFunctionListChanged);
				d.OnFunctionListChanged(0);
			});
			return true;
		}

		static void Panel(GameObject panel, params Component[] parts)
		{
			foreach (var part in parts) part.transform.SetParent(panel.transform, false);
		}

		// The agents' Parse user; what a UI toggle or dropdown shows (texts and fields show as on the social
		// demo screens).
		static string ShowsUI(GameObject go)
		{
			if (go.GetComponent<ParseAgent>() != null || go.GetComponent<PFAgent>() != null)
				return Parse.ParseUser.CurrentUser != null ? "Parse user " + Parse.ParseUser.CurrentUser.ObjectId : "no Parse user";
			var toggle = go.GetComponent<Toggle>();
			if (toggle != null) return toggle.isOn ? "(on)" : "(off)";
			var dropdown = go.GetComponent<Dropdown>();
			if (dropdown != null) return "<" + (dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : string.Empty) + ">";
			return null;
		}
	}
}
