// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (a game service that can't be had
// here): the device's account signs in as the local user on a later frame (not while offline); scores
// (the best per leaderboard) and achievements' progress are kept in memory; the leaderboard and
// achievement screens are not drawn, the platform keeps which one is showing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_active;

		static Social() { EngineHost.Resetting += () => s_active = null; }

		public static ISocialPlatform Active
		{
			get { return s_active ?? (s_active = new Local()); }
			set { s_active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}

	public class Local : ISocialPlatform
	{
		// The account signed in on this device; a test may switch to another.
		public static string AccountId, AccountName;

		static Local() { EngineHost.Resetting += SignInDefault; SignInDefault(); }
		static void SignInDefault() { AccountId = "player-1"; AccountName = "Player"; }

		readonly LocalUser m_user = new LocalUser();
		readonly Dictionary<string, Achievement> m_achievements = new Dictionary<string, Achievement>();
		public readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

		// The service screen that is showing ("leaderboard", "leaderboard <id>", "achievements"), or null.
		public string ShownUI { get; protected set; }

		public ILocalUser localUser { get { return m_user; } }

		// Answers on a later frame: true when the local user is signed in and the work was done.
		protected void Answer(Action<bool> callback, Action work)
		{
			EngineHost.Post(() =>
			{
				if (m_user.authenticated) work();
				if (callback != null) callback(m_user.authenticated);
			});
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Answer(callback, () => { long best; BestScores[board] = BestScores.TryGetValue(board, out best) ? Math.Max(best, score) : score; });
		}

		// Progress never goes back; 100 or more completes the achievement.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Answer(callback, () =>
			{
				Achievement a;
				if (!m_achievements.TryGetValue(achievementID, out a)) m_achievements[achievementID] = a = new Achievement(achievementID, 0);
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
				a.SetCompleted(a.percentCompleted >= 100);
				a.SetLastReportedDate(DateTime.Now);
			});
		}

		public double Progress(string achievementID)
		{
			Achievement a;
			return m_achievements.TryGetValue(achievementID, out a) ? a.percentCompleted : 0;
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			EngineHost.Post(() => callback(m_user.authenticated ? m_achievements.Values.ToArray<IAchievement>() : new IAchievement[0]));
		}

		protected void Show(string screen)
		{
			if (!m_user.authenticated) return;
			ShownUI = screen;
			Debug.Log("Showing the " + screen + " screen");
		}

		public void ShowLeaderboardUI() { Show("leaderboard"); }
		public void ShowAchievementsUI() { Show("achievements"); }
		public void SignOut() { m_user.SignOut(); ShownUI = null; }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		public string id { get; private set; }
		public string userName { get; private set; }

		// The sign-in reaches the service, so it fails while offline.
		public void Authenticate(Action<bool> callback)
		{
			EngineHost.Post(() =>
			{
				authenticated = Application.internetReachability != NetworkReachability.NotReachable;
				id = authenticated ? Local.AccountId : null;
				userName = authenticated ? Local.AccountName : null;
				if (callback != null) callback(authenticated);
			});
		}

		internal void SignOut() { authenticated = false; id = userName = null; }
	}

	public class Achievement : IAchievement
	{
		public string id { get; private set; }
		public double percentCompleted { get; set; }
		public bool completed { get; private set; }
		public DateTime lastReportedDate { get; private set; }

		public Achievement(string id, double percentCompleted) { this.id = id; this.percentCompleted = percentCompleted; }
		public void SetCompleted(bool value) { completed = value; }
		public void SetLastReportedDate(DateTime date) { lastReportedDate = date; }
	}
}
