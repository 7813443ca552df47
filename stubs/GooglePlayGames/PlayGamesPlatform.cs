// Stand-in for Google Play games services' Unity plugin (a game service that can't be had here): once
// activated it is the Social platform, so the device's account signs in as its local user; scores and
// achievements are kept in memory (an incremental achievement counts 100 steps); saved games, when the
// configuration enables them, are kept in files under the data folder, one folder per account. Answers
// come on a later frame.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform s_instance;

		static PlayGamesPlatform() { EngineHost.Resetting += () => { s_instance = null; DebugLogEnabled = false; }; }

		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Instance { get { return s_instance ?? (s_instance = new PlayGamesPlatform()); } }

		public PlayGamesClientConfiguration Configuration { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance.Configuration = configuration; }

		// Makes the plugin the platform that UnityEngine.Social answers through.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ISavedGameClient SavedGame { get { return new SavedGameClient(this); } }

		public void ShowLeaderboardUI(string leaderboardId) { Show("leaderboard " + leaderboardId); }

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			ReportProgress(achievementID, Progress(achievementID) + steps, callback);
		}
	}

	class SavedGameClient : ISavedGameClient
	{
		class Metadata : ISavedGameMetadata
		{
			public bool IsOpen { get; set; }
			public string Filename { get; set; }
			public TimeSpan TotalTimePlayed { get; set; }
		}

		readonly PlayGamesPlatform m_platform;

		public SavedGameClient(PlayGamesPlatform platform) { m_platform = platform; }

		// A saved game's file: the time played (ticks), then the data.
		string FilePath(string filename)
		{
			string folder = Path.Combine(Application.persistentDataPath, "SavedGames", m_platform.localUser.id);
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, filename);
		}

		bool Ready { get { return m_platform.localUser.authenticated && Application.internetReachability != NetworkReachability.NotReachable; } }

		static void Later(Action answer) { EngineHost.Post(answer); }

		// One device never makes a conflict, so the conflict callback is never called.
		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			Later(() =>
			{
				if (!Ready) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
				if (m_platform.Configuration == null || !m_platform.Configuration.EnableSavedGames) { completedCallback(SavedGameRequestStatus.InternalError, null); return; }
				// Any filename is taken here; the plugin throws on a name that is not 1 to 100
				// letters, digits, '-', '.', '_' or '~'.
				var game = new Metadata { Filename = filename, IsOpen = true };
				if (File.Exists(FilePath(filename)))
					using (var reader = new BinaryReader(File.OpenRead(FilePath(filename)))) game.TotalTimePlayed = TimeSpan.FromTicks(reader.ReadInt64());
				completedCallback(SavedGameRequestStatus.Success, game);
			});
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			Later(() =>
			{
				if (!Ready) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				else if (!metadata.IsOpen) completedCallback(SavedGameRequestStatus.BadInputError, null);
				else
				{
					string path = FilePath(metadata.Filename);
					byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[8];
					completedCallback(SavedGameRequestStatus.Success, data.AsSpan(8).ToArray());
				}
			});
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Later(() =>
			{
				if (!Ready) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
				if (!metadata.IsOpen) { callback(SavedGameRequestStatus.BadInputError, null); return; }
				// Here the metadata passed stays open, so it can be read or committed again, and
				// only the returned copy is closed; the plugin closes the metadata on commit, so a
				// later write needs a new open.
				var saved = new Metadata { Filename = metadata.Filename, TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed };
				using (var writer = new BinaryWriter(File.Create(FilePath(saved.Filename))))
				{
					writer.Write(saved.TotalTimePlayed.Ticks);
					writer.Write(updatedBinaryData);
				}
				callback(SavedGameRequestStatus.Success, saved);
			});
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }

	public class PlayGamesClientConfiguration
	{
		public bool EnableSavedGames { get; private set; }

		public class Builder
		{
			bool m_savedGames;

			public Builder EnableSavedGames() { m_savedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = m_savedGames }; }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

	public interface ISavedGameClient
	{
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	public class SavedGameMetadataUpdate
	{
		public TimeSpan? UpdatedPlayedTime { get; private set; }

		public class Builder
		{
			TimeSpan? m_playedTime;

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { m_playedTime = newPlayedTime; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedPlayedTime = m_playedTime }; }
		}
	}
}

// The plugin's other parts, which the game names in its usings but never calls.
namespace GooglePlayGames.BasicApi.Events { public interface IEventsClient { } }
namespace GooglePlayGames.BasicApi.Multiplayer { public class Invitation { } }
namespace GooglePlayGames.BasicApi.Video { public class VideoCapabilities { } }
namespace GooglePlayGames.OurUtils { public static class Misc { } }
