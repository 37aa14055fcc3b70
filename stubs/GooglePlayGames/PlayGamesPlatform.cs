// Stands in for the Google Play Games plugin: sign-in answers a second of game time later, saved games
// are files in Application.persistentDataPath, achievements and scores are recorded for reading back.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool DebugLogEnabled { get; set; }

        // Recorded state, for tests: achievements by id, and every score reported while signed in.
        public readonly Dictionary<string, Achievement> Achievements = new Dictionary<string, Achievement>();
        public readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();

        // For tests: while set, sign-in fails in the next frame (as offline or cancelled), and reading
        // a saved game answers an internal error. Attempts count every sign-in asked for.
        public static bool SignInFails, ReadFails;
        public int SignInAttempts;

        bool _authenticated;

        // A fresh platform with nothing recorded.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here, whereas the plugin sets up its client from it.
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return _authenticated; } }

        public void Authenticate(Action<bool> callback)
        {
            SignInAttempts++;
            if (SignInFails)
                Player.After(0f, () => callback(false));
            else
                Player.After(1f, () => { _authenticated = true; callback(true); });
        }

        public bool IsAuthenticated() { return _authenticated; }
        public void SignOut() { _authenticated = false; }

        public ISavedGameClient SavedGame { get { return new SavedGameClient(this); } }

        public Achievement GetAchievement(string achievementId)
        {
            Achievement achievement;
            if (!Achievements.TryGetValue(achievementId, out achievement))
                Achievements[achievementId] = achievement = new Achievement { Id = achievementId };
            return achievement;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (_authenticated && progress >= 100) GetAchievement(achievementID).IsUnlocked = true;
            callback(_authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (_authenticated) GetAchievement(achievementID).CurrentSteps += steps;
            callback(_authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (_authenticated) Scores.Add(new KeyValuePair<string, long>(board, score));
            callback(_authenticated);
        }

        /// <summary>
        /// Only logs a line and opens no screen, whereas the plugin shows its own interface.
        /// </summary>
        public void ShowAchievementsUI() { Debug.Log("Play Games: achievements UI"); }
        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("Play Games: leaderboard UI " + leaderboardId); }

        // Each saved game is the file "<name>.sav" in Application.persistentDataPath; answers at once.
        class SavedGameClient : ISavedGameClient
        {
            readonly PlayGamesPlatform _platform;
            public SavedGameClient(PlayGamesPlatform platform) { _platform = platform; }

            public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
                ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                // The source and the conflict strategy are ignored, whereas the plugin uses them
                // to choose where to read and how to settle conflicting saves.
                if (!_platform._authenticated)
                    callback(SavedGameRequestStatus.AuthenticationError, null);
                else
                    callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = filename });
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                string path = PathOf(metadata);
                if (ReadFails)
                    completedCallback(SavedGameRequestStatus.InternalError, null);
                else
                    completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
                byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                // The metadata update is ignored and no sign-in is checked, so a write happens
                // even when signed out.
                File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
                callback(SavedGameRequestStatus.Success, metadata);
            }

            static string PathOf(ISavedGameMetadata metadata)
            {
                return Path.Combine(Application.persistentDataPath, metadata.Filename + ".sav");
            }
        }

        class SavedGameMetadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }
    }
}
