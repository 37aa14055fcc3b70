/*
 * Settings menu with sound and music toggles, plus buttons that forward to the games-service
 * controller, app rating and purchase restore. Start wires the listeners once for the object's
 * lifetime. Init is called each time the menu is opened, to redraw the toggle icons and labels
 * from Game's current flags. Each toggle flips its Game flag and then redraws only its own button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour {

	public Button soundsButton;
    public Button musicButton;
    public Button gameServiceButton;
    public Button achievementsButton;
	public Button ratingButton;
	public Button makeReviewButton;
	public Button restoreButton;
	public Sprite onSoundSprite;
	public Sprite offSoundSprite;
    public Sprite onMusicSprite;
    public Sprite offMusicSprite;



    public Image SoundImageIcon;
    public Image MusicImageIcon;

	private static UnityEngine.Events.UnityAction rb;

    // Use this for initialization
    void Start ()
    {        
        soundsButton.onClick.AddListener(ToggleSounds);
        musicButton.onClick.AddListener(ToggleMusic);
        gameServiceButton.onClick.AddListener(InitGameService);
        achievementsButton.onClick.AddListener(ShowAchievements);
        makeReviewButton.onClick.AddListener(MakeReview);
		restoreButton.onClick.AddListener(Restore);

		ratingButton.onClick.AddListener(()=>{ Game.instance.mGPGSController.showRating();});
    }

    public void Init ()
    {
        UpdateSound();
        UpdateMusic();      
    }

    void UpdateSound()
    {
        SoundImageIcon.sprite = Game.instance.IsSound ? onSoundSprite : offSoundSprite;
        // The label names the action the button will perform, so "offSound" is shown while sound
        // is on.
        soundsButton.transform.Find("Text").GetComponent<Text>().text = Localization.instance.Get(Game.instance.IsSound ? "offSound" : "onSound");
    }

    void UpdateMusic()
    {
        MusicImageIcon.sprite = Game.instance.IsMusic ? onMusicSprite : offMusicSprite;
        // Same rule as for sound: "offMusic" while music is on, "onMusic" while it is off.
        musicButton.transform.Find("Text").GetComponent<Text>().text = Localization.instance.Get(Game.instance.IsMusic ? "offMusic" : "onMusic");
    }
    
    public void OnCloseClick()
    {
        // Only deactivates the menu; the listeners from Start stay attached for the next opening.
        gameObject.SetActive(false);
    }

    public void ToggleSounds()
    {
        Game.instance.IsSound = !Game.instance.IsSound;
        UpdateSound();
    }

    public void ToggleMusic ()
    {
        Game.instance.IsMusic = !Game.instance.IsMusic;
        UpdateMusic();
    }

	public void InitGameService()
	{
		// The game-service button signs out through mGPGSController.
		Game.instance.mGPGSController.Logout();
	}

	public void ShowAchievements()
	{
		Game.instance.mGPGSController.showAchievements();
	}

	public void MakeReview()
	{
        Game.instance.RankApp();
	}

	public void Restore()
	{
		Game.instance.iapController.RestorePurchases();
	}
}
