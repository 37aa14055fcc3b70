/*
 * Connects the game to Google Play Games for sign-in, cloud saves, achievements and a leaderboard.
 * The constructor configures and activates the platform with saved games enabled, then starts
 * sign-in. A successful sign-in loads the cloud save. Only after that save has been read does
 * saveGame begin writing. A failed sign-in, and every Logout, schedules WaitForAuth on
 * Game.instance, which signs in again after one second, so sign-in is retried until it succeeds.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using System.Collections;
using GooglePlayGames.BasicApi.SavedGame;


public class GPGSController
{

    /// <summary>
    /// Set to true only in onSuccessAuthenticate; nothing in this class sets it back to false, not
    /// even Logout.
    /// </summary>
    private bool _isAuthenticated = false;
    public bool IsAuthenticated
    {
        get
        {
            return _isAuthenticated;
        }
    }

	public const string saveName = "SaveGame";

	public delegate void InitGame();
    InitGame InitGameDel;
    /// <summary>
    /// Becomes true only after LoadSavedGame has read the cloud save, so saveGame cannot overwrite
    /// cloud data that was never loaded; Logout clears it.
    /// </summary>
    bool _isOpenToSave = false;
    /// <summary>
    /// Guards Logout against repeated calls; it stays true until WaitForAuth runs its retry one
    /// second later.
    /// </summary>
    bool isLogOut = false;

    public GPGSController(InitGame InitGameDel)
    {
		this.InitGameDel = InitGameDel;
		
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = 
			new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
				.EnableSavedGames()
				.Build();
		// Must run before Activate so the platform starts with saved games enabled.
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		// recommended for debugging:
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = Application.platform == RuntimePlatform.WindowsEditor;
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(onSuccessAuthenticate);
    }

    /// <summary>
    /// Shared callback for every sign-in attempt in this class, so each successful attempt,
    /// including one started by saveGame or the UI methods, reloads the save through
    /// Game.instance.LoadGame.
    /// </summary>
    void onSuccessAuthenticate(bool success)
    {
        if (success)
        {
            _isAuthenticated = true;            
            Debug.Log("try load game");
            LoadSavedGame(saveName);                 
        }
        else
        {
            // Each failure schedules another delayed attempt, so failures keep retrying about once
            // a second.
            Game.instance.StartCoroutine(WaitForAuth());
        }
    }

	/// <summary>
	/// Does nothing until a load has succeeded. If the user is signed out, it starts sign-in and
	/// drops this data; the caller must save again later.
	/// </summary>
	public void saveGame(byte[] savedData, string filename)
	{
		if (_isOpenToSave)
		{
			if(!Social.localUser.authenticated)
			{
				Social.localUser.Authenticate(onSuccessAuthenticate);
				return;
			}

			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			// Reads only from the network and keeps the most recent copy on conflict. Then it
			// commits the bytes with an empty metadata update and ignores the commit result.
			savedGameClient.OpenWithAutomaticConflictResolution(
				filename,
				DataSource.ReadNetworkOnly, 
				ConflictResolutionStrategy.UseMostRecentlySaved,
				(SavedGameRequestStatus status, ISavedGameMetadata game) => {
				if (status == SavedGameRequestStatus.Success && game != null)
				{
					SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
					SavedGameMetadataUpdate updatedMetadata = builder.Build();
					savedGameClient.CommitUpdate(game, updatedMetadata, savedData,
						(SavedGameRequestStatus status1, ISavedGameMetadata game1) => { });
				}
			});
		}
	}

	/// <summary>
	/// A failure at either step only logs, leaving _isOpenToSave false, so later saves stay blocked
	/// until a load succeeds.
	/// </summary>
	private void LoadSavedGame(string filename)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadNetworkOnly
			, ConflictResolutionStrategy.UseMostRecentlySaved, (SavedGameRequestStatus status, ISavedGameMetadata game) => {
			if (status == SavedGameRequestStatus.Success)
			{
				savedGameClient.ReadBinaryData(game, (SavedGameRequestStatus sstatus, byte[] data) => {
					if (sstatus != SavedGameRequestStatus.Success)
					{
						Debug.Log("error read save");
						return;
					}
					_isOpenToSave = true;
					Game.instance.LoadGame(data);
				});
			}
			else
			{
				Debug.Log("error open save");
			}
		});
	}

    public void Logout()
    {
        if (!isLogOut)
        {
            isLogOut = true;
            _isOpenToSave = false;
            Debug.Log("tryLogout");
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
            Debug.Log("IsAuthenticated " + PlayGamesPlatform.Instance.IsAuthenticated());
            Game.instance.StartCoroutine(WaitForAuth());
        }

    }

    public IEnumerator WaitForAuth()
    {
        yield return new WaitForSeconds(1f);
        Debug.Log("tryAuthenticate");
        isLogOut = false;
        Social.localUser.Authenticate(onSuccessAuthenticate);
    }

    /// <summary>
    /// Reporting 100 percent unlocks the achievement; it is skipped when the user is signed out or
    /// it is already unlocked.
    /// </summary>
    public void AddAchievement(string achievementId)
    {
        if (Social.localUser.authenticated)
        {
            var achievement = ((PlayGamesPlatform)Social.Active).GetAchievement(achievementId);
            if (!achievement.IsUnlocked)
            {
                Social.ReportProgress(achievementId, 100f, success => { });
            }

        }
    }

    /// <summary>
    /// Adds delta steps to an incremental achievement unless it is already unlocked; the result is
    /// ignored.
    /// </summary>
    public void IncrementAchievement(string achievementId, int delta)
    {
        var achievement = ((PlayGamesPlatform)Social.Active).GetAchievement(achievementId);
        if (!achievement.IsUnlocked)
        {          
            PlayGamesPlatform.Instance.IncrementAchievement(achievementId, delta, success => { });
        }
    }

    public void ReportScore(int value)
    {
        Social.ReportScore(value, "LEADERBOARD_ID_PLACEHOLDER", success => { });
    }

    /// <summary>
    /// When the user is signed out, this starts sign-in instead of opening the UI. Success then
    /// loads the save, and the user must ask again to see the list.
    /// </summary>
    public void showAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate(onSuccessAuthenticate);
        }
    }

    public void showRating()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
        else
        {
            Social.localUser.Authenticate(onSuccessAuthenticate);
        }
    }
}
