// Stands in for the Google Play Games plugin's BasicApi and BasicApi.SavedGame types.
using System;

namespace GooglePlayGames.BasicApi
{
    // Saved games are always on here, so the configuration holds nothing.
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// EnableSavedGames records nothing and Build gives an empty configuration, whereas the
            /// plugin's builder carries the setting into what it builds.
            /// </summary>
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    public enum DataSource { ReadNetworkOnly = 1 }

    public class Achievement
    {
        public string Id { get; set; }
        public bool IsUnlocked { get; set; }
        public int CurrentSteps { get; set; }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, InternalError = -2, AuthenticationError = -3 }

    public enum ConflictResolutionStrategy { UseMostRecentlySaved = 3 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }
}
