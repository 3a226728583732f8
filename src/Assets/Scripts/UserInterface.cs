/*
 * Draws the in-level GUI: a pause button, a pause menu, and win or game-over screens with menu,
 * restart and next-level buttons, plus an optional banner and text labels. Awake computes all
 * rectangles from the screen size and picks the localized title objects. OnGUI then draws
 * according to the public Win, GameOver and IsGameMenuActive flags; Win and GameOver are never set
 * in this class. Each end or pause screen writes its own time scale, and a win can store progress
 * in the "completed" key that MainMenu uses to unlock levels.
 */
using UnityEngine;

public enum FighterType { None, Ogre, Elf };

[RequireComponent(typeof(MusicPlayer), typeof(SoundPlayer), typeof(AudioSource))]
public class UserInterface : MonoBehaviour
{
    public static UserInterface instance;

    /// <summary>
    /// Used as this level's scene index: Restart reloads it, Next loads the following index, and a
    /// win stores it as the completed count.
    /// </summary>
    public int LevelNumber = 1;

    public bool AccelerationControl = false;

    public bool LeftUpInfo = false;
    public bool CenterInfo = false;

    public bool BannerShow = false;

    public bool ShowOldScores = false;

    public bool CompletedLevelStore = false;

    public string LeftUpText;
    public string CenterText;

    public bool IsGameMenuActive = false;
    public bool IsEndGameMenuActive = false;

    public bool Win = false;
    public bool GameOver = false;

    public int OldScores = 0;


    public GUIText GameOverRu;
    public GUIText GameOverEn;
    public GUIText YouWinRu;
    public GUIText YouWinEn;

    public Texture2D PlayButton;
    public Texture2D NextLevelButton;
    public Texture2D CloseButton;
    public Texture2D PauseButton;
    public Texture2D MenuButton;
    public Texture2D RestartButton;
    public Texture2D Banner;



    public float PauseTimeScale = 0;
    public float WinTimeScale = 0;
    public float GameOverTimeScale = 0;


    float defaultButtonSizeX; //размер по оси X кнопок
    float defaultButtonSizeY; //размер по оси Y кнопок
    float bannerSizeX;//размер по оси X баннера
    float bannerSizeY; //размер по оси Y баннера
    Rect centerButton;
    Rect centerLeftButton;
    Rect centerRightButton;
    Rect centerDownButton;
    Rect leftTopButton;
    Rect rightTopButton;

    public Rect bannerRect;
    Rect fullScreen;

    Rect leftup_position;
    Rect centerup_position;

    GUIText gameOver;
    Object gameOverTitle;
    GUIText youWin;
    Object youWinTitle;
    GUIStyle text_style;

    void Awake()
    {
        UserInterface.instance = this;

        //if AccelerationControl enabled, than dont turn OFF display       
        if (AccelerationControl)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // Resets time in case a previous scene was left paused or stopped by a pause or end
        // screen.
        Time.timeScale = 1;
        InitTextStyle();

        InitElements();

        InitButtons();
    }

    void InitTextStyle()
    {
        text_style = new GUIStyle();
        text_style.fontStyle = FontStyle.Bold;
        text_style.fontSize = 28;
        text_style.normal.textColor = Color.yellow;
    }


    void InitElements()
    {
        float minSize = Mathf.Min(Screen.width, Screen.height);
        defaultButtonSizeX = minSize / 8f;
        defaultButtonSizeY = minSize / 8f;

        bannerSizeX = Screen.width;
        bannerSizeY = minSize * 50 / 320;


        bannerRect = new Rect(0, Screen.height - bannerSizeY,
            bannerSizeX, bannerSizeY);

        fullScreen = new Rect(0, 0,
            Screen.width, Screen.height);

        centerButton = new Rect(
            Screen.width / 2 - (defaultButtonSizeX / 2), Screen.height / 2 - defaultButtonSizeY / 2,
            defaultButtonSizeX, defaultButtonSizeY);
        centerLeftButton = new Rect(
           (centerButton.x - defaultButtonSizeX) - defaultButtonSizeX / 2, centerButton.y,
            defaultButtonSizeX, defaultButtonSizeY);
        centerRightButton = new Rect(
            (centerButton.x + centerButton.width) + defaultButtonSizeX / 2, centerButton.y,
            defaultButtonSizeX, defaultButtonSizeY);

        leftTopButton = new Rect(
            10, 10,
            defaultButtonSizeX, defaultButtonSizeY);
        // Unlike the top-left button, this one has no margin on its right and sits flush with the
        // screen edge.
        rightTopButton = new Rect(
            Screen.width - defaultButtonSizeX, 10,
            defaultButtonSizeX, defaultButtonSizeY);

        leftup_position = new Rect(
            defaultButtonSizeX/8,
            defaultButtonSizeY/8,
            defaultButtonSizeX, defaultButtonSizeY);

        // Starts one eighth of a button left of the horizontal center, so the text begins near
        // mid-screen rather than being centered on it.
        centerup_position = new Rect(
            Screen.width/2 - defaultButtonSizeX/8,
            defaultButtonSizeY / 8,
            defaultButtonSizeX, defaultButtonSizeY);
    }

    void InitButtons()
    {
        if (Application.systemLanguage.Equals(SystemLanguage.Russian))
        {
            gameOver = GameOverRu;
            youWin = YouWinRu;
        }
        else
        {
            gameOver = GameOverEn;
            youWin = YouWinEn;
        }
    }




    void DrawCommonInfo()
    {

        if (BannerShow)
        {
            GUI.DrawTexture(bannerRect, Banner, ScaleMode.StretchToFill);
        }
        if (LeftUpInfo)
        {
            GUI.Label(leftup_position, LeftUpText, text_style);
        }
        if (CenterInfo)
        {
            GUI.Label(centerup_position, CenterText, text_style);
        }
    }

    /// <summary>
    /// Runs on every GUI pass while Win is set, so the time scale and the progress save repeat on
    /// each pass; SaveProgress writes only when the stored count is lower, so repeats leave the
    /// value unchanged.
    /// </summary>
    void OnWin()
    {
        if (CompletedLevelStore)
        {
            SaveProgress();
        }
        
        Time.timeScale = WinTimeScale;
        // The null check makes the title object get instantiated once, tinted with the same yellow
        // as the label style.
        if (youWinTitle == null)
        {
            youWinTitle = Instantiate(youWin);
            ((GUIText)youWinTitle).color = text_style.normal.textColor;
        }

        if (GUI.Button(centerLeftButton, MenuButton, new GUIStyle()))
        {
            Application.LoadLevel(0);
        }
        if (GUI.Button(centerButton, RestartButton, new GUIStyle()))
        {
            Application.LoadLevel(LevelNumber);
        }
        // Next appears only if a scene exists after this one. Example: with 4 scenes in the build
        // and LevelNumber 3, 3 + 1 < 4 fails, so only Menu and Restart show.
        if (LevelNumber + 1 < Application.levelCount)
        {
            if (GUI.Button(centerRightButton, NextLevelButton, new GUIStyle()))
            {
                Application.LoadLevel(LevelNumber + 1);
            }
        }
    }

    void OnGameOver()
    {
        Time.timeScale = GameOverTimeScale;
        if (gameOverTitle == null)
        {
            gameOverTitle = Instantiate(gameOver);
            ((GUIText)gameOverTitle).color = text_style.normal.textColor;

            // Appended only inside the creation branch, so the record line is added once and not
            // repeated on later passes.
            if (ShowOldScores)
            {
                ((GUIText)gameOverTitle).text += "\n (Record: " + OldScores + ")";
            }
        }

        if (GUI.Button(centerLeftButton, MenuButton, new GUIStyle()))
        {
            Application.LoadLevel(0);
        }       
        if (GUI.Button(centerButton, RestartButton, new GUIStyle()))
        {
            Application.LoadLevel(LevelNumber);
        }        
    }

    /// <summary>
    /// Keeps the highest level number won: winning level 1 after level 3 leaves completed at 3.
    /// </summary>
    void SaveProgress()
    {
        int completedLevels = PlayerPrefs.GetInt("completed");
        if (completedLevels < LevelNumber)
        {
            PlayerPrefs.SetInt("completed", LevelNumber);
            PlayerPrefs.Save();
        }
    }

    void DrawMenu()
    {
        // Reapplied on each pass while the menu is open; Play resets time to 1 before closing the
        // menu.
        Time.timeScale = PauseTimeScale;
        if (GUI.Button(centerLeftButton, MenuButton, new GUIStyle()))
        {
            Application.LoadLevel(0);
        }
        if (GUI.Button(centerButton, RestartButton, new GUIStyle()))
        {
            Application.LoadLevel(LevelNumber);
        }
        if (GUI.Button(centerRightButton, PlayButton, new GUIStyle()))
        {
            Time.timeScale = 1;
            IsGameMenuActive = false;
        }
    }

    void DrawPauseButton()
    {
        if (GUI.Button(rightTopButton, PauseButton, new GUIStyle()))
        {
            IsGameMenuActive = true;
        }
    }

    /// <summary>
    /// Priority is win, then game over, then the pause menu, and otherwise only the pause button;
    /// the shared banner and labels are drawn last so they sit on top.
    /// </summary>
    void OnGUI()
    {
        if (Win)
        {
            OnWin();
        }
        else if (GameOver)
        {
            OnGameOver();
        }
        else if (IsGameMenuActive)
        {
            DrawMenu();
        }
        else
        {
            DrawPauseButton();
        }

        DrawCommonInfo();
    }
}
