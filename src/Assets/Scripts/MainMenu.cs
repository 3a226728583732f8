/*
 * Draws the main menu with immediate-mode GUI and switches among a start screen, a level chooser
 * and an options screen. Awake computes every button rectangle once from the screen size, and
 * OnGUI redraws from them on each GUI event. OnGUI picks the screen from the two window flags,
 * which the buttons set and clear. Level unlocking reads the "completed" PlayerPrefs key that
 * UserInterface raises on a win, and the options screen toggles the static Enabled flags of
 * MusicPlayer and SoundPlayer.
 */
using UnityEngine;

[RequireComponent(typeof(MusicPlayer), typeof(AudioSource))]
public class MainMenu : MonoBehaviour
{

    public bool LevelChange = false;
    public bool LockedLevels = false;

    public bool BannerShow = false;

    public bool IsOptionsWidowActive = false;
    public bool IsLevelChooseWindowActive = false;

    public float LevelButtonSizeCoeff = 1;

    public Texture2D MainMenuBackground;
    public Texture2D MainMenuTitle;
    public Texture2D[] Levels;
    public Texture2D LockedButton;
    public Texture2D CloseButton;
    public Texture2D Banner;

    public Texture2D MusicButtonOn;
    public Texture2D SoundButtonOn;
    public Texture2D MusicButtonOff;
    public Texture2D SoundButtonOff;
    public Texture2D BackButton;
    public Texture2D OptionsButton;

    public Texture2D PlayButtonRu;
    public Texture2D PlayButtonEn;
    Texture2D PlayButton;

    public int LevelChooseColumns = 3;
    public int LevelChooseRows = 1;

    float defaultButtonSizeX;
    float defaultButtonSizeY;
    float levelButtonSizeX;
    float levelButtonSizeY;
    float bannerSizeX;
    float bannerSizeY;

    Rect bannerRect;
    Rect fullScreen;
    Rect titleScreen;
    Rect centerButton;
    Rect centerLeftButton;
    Rect centerRightButton;
    Rect leftTopButton;
    Rect rightTopButton;

    Rect[] levelsRects = null;
    Rect playRect;

    void Awake()
    {
        // Restores normal time, since UserInterface can leave Time.timeScale at its pause or end
        // value when it loads this scene.
        Time.timeScale = 1;
        if (LockedLevels)
        {
            InitProgress();
        }
        InitElements();
    }

    void InitProgress()
    {
        // Writes 0 only when the key is absent, so progress saved in earlier runs survives.
        if (!PlayerPrefs.HasKey("completed"))
        {
            PlayerPrefs.SetInt("completed", 0);
            PlayerPrefs.Save();
        }
    }

    void InitElements()
    {
        // Sizes come from the shorter screen side so buttons stay square in either orientation. At
        // 1280x720: minSize 720, buttons 90x90, and the banner is 1280 wide and 720*50/320 = 112.5
        // high, at y 607.5 on the bottom edge.
        float minSize = Mathf.Min(Screen.width, Screen.height);

        defaultButtonSizeX = minSize / 8f;
        defaultButtonSizeY = minSize / 8f;

        bannerSizeX = Screen.width;
        bannerSizeY = minSize * 50 / 320;

        bannerRect = new Rect(0, Screen.height - bannerSizeY, bannerSizeX, bannerSizeY);

        fullScreen = new Rect(0, 0, Screen.width, Screen.height);

        titleScreen = new Rect(defaultButtonSizeX / 2, 0, Screen.width - defaultButtonSizeX / 2, Screen.height - defaultButtonSizeY * 2);
        
        // Screen.width / 2 is integer division. At 1280x720 the center button sits at (595, 315);
        // the side buttons are offset by one button plus half a button of gap, at x 460 and 730.
        centerButton = new Rect(
            Screen.width / 2 - defaultButtonSizeX / 2, Screen.height / 2 - defaultButtonSizeY / 2, 
            defaultButtonSizeX, defaultButtonSizeY);
        centerLeftButton = new Rect(
            (centerButton.x - defaultButtonSizeX) - defaultButtonSizeX / 2, centerButton.y,
            defaultButtonSizeX, defaultButtonSizeY);
        centerRightButton = new Rect(
            (centerButton.x + centerButton.width) + defaultButtonSizeX / 2, centerButton.y, 
            defaultButtonSizeX, defaultButtonSizeY);
        
        leftTopButton = new Rect(10, 10, defaultButtonSizeX, defaultButtonSizeY);
        rightTopButton = new Rect(Screen.width - defaultButtonSizeX - 10, 10, defaultButtonSizeX, defaultButtonSizeY);
    
        float width = minSize / 2f;
        float height = minSize / 8f;
        
        // Four buttons wide and horizontally centered, with its top two button heights above 55/60
        // of the height: at 1280x720 it spans x 460 to 820 and y 480 to 570.
        playRect = new Rect(
            Screen.width / 2 - width / 2, Screen.height * 55f / 60f - height * 2,
            width, height);

        if (Application.systemLanguage.Equals(SystemLanguage.Russian))
        {
            PlayButton = PlayButtonRu;
        }
        else
        {
            PlayButton = PlayButtonEn;
        }

        InitLevelButtons();
    }

    void InitLevelButtons()
    {
        if (Levels.Length > 0)
        {
            levelsRects = new Rect[Levels.Length];
            levelButtonSizeX = defaultButtonSizeX * LevelButtonSizeCoeff;
            levelButtonSizeY = defaultButtonSizeY * LevelButtonSizeCoeff;

            //получаем верхний левый угол области для кнопок уровней
            float xStart = (Screen.width / 2) - (LevelChooseColumns * (levelButtonSizeX + (defaultButtonSizeX / 2))) / 2;
            // The grid is centered using LevelChooseColumns and LevelChooseRows, not the level
            // count, with a pitch of the scaled button plus half a default button. At 1280x720
            // with coefficient 1, three columns and one row: pitch 135, xStart 640 - 405/2 =
            // 437.5, yStart 360 - 67.5 = 292.5.
            float yStart = (Screen.height / 2) - (LevelChooseRows * (levelButtonSizeY + (defaultButtonSizeY / 2))) / 2;

            for (int i = 0; i < Levels.Length; i++)
            {
                //номер строки, в которой должна быть расположена кнопка
                int row = i / (LevelChooseColumns);
                //номер столбца, в которой должна быть расположена кнопка
                int column = i % (LevelChooseColumns);

                // Rows fill left to right: with three columns, index 4 is row 1, column 1, at
                // (572.5, 427.5) in that example; levels beyond columns times rows add rows below
                // the centered area.
                float x = xStart + (levelButtonSizeX + (defaultButtonSizeX / 2)) * column;
                float y = yStart + (levelButtonSizeY + (defaultButtonSizeY / 2)) * row;

                levelsRects[i] = new Rect(
                    x, y,
                    levelButtonSizeX, levelButtonSizeY);
            }
        }
    }

    void DrawBackground()
    {
        GUI.DrawTexture(fullScreen, MainMenuBackground);
        GUI.DrawTexture(titleScreen, MainMenuTitle, ScaleMode.StretchToFill);
        if (BannerShow)
        {
            GUI.DrawTexture(bannerRect, Banner, ScaleMode.StretchToFill);
        }
    }

    void DrawStartMenu()
    {
        // GUI.Button returns true only on the event that completes a click; the empty GUIStyle
        // draws the bare texture with no box.
        if (GUI.Button(playRect, PlayButton, new GUIStyle()))
        {
            if (LevelChange)
            {
                IsLevelChooseWindowActive = true;
            }
            else
            {
                Application.LoadLevel(1);
            }
        }
        if (GUI.Button(rightTopButton, CloseButton, new GUIStyle()))
        {
            Application.Quit();
        }  
        if (GUI.Button(leftTopButton, OptionsButton, new GUIStyle()))
        {
            IsOptionsWidowActive = true;
        }
    }

    void DrawLevelChoose()
    {
        int completedLevels = PlayerPrefs.GetInt("completed");

        for (int i = 0; i < Levels.Length; i++)
        {
            if (LockedLevels)
            {
                // Button i unlocks when i <= completed and loads scene i + 1, so after
                // UserInterface stores completed = 2, buttons 0 to 2 open and button 2 loads scene
                // 3.
                if ( i <= completedLevels)
                {
                    if (GUI.Button(levelsRects[i], Levels[i], new GUIStyle()))
                    {
                        Application.LoadLevel(i + 1);
                    }
                }
                else
                {
                    GUI.Button(levelsRects[i], LockedButton, new GUIStyle());
                }
            }
            else
            {
                if (GUI.Button(levelsRects[i], Levels[i], new GUIStyle()))
                {
                    Application.LoadLevel(i + 1);
                }
            }
        }

        if (GUI.Button(rightTopButton, BackButton, new GUIStyle()))
        {
            IsLevelChooseWindowActive = false;
        }
    }

    void DrawOptions()
    {
        // These flags are static and persist across scene loads; MusicPlayer.Update stops or
        // restarts playback from its flag, and the main camera's audio component is switched along
        // with it.
        if (GetMusicButton())
        {
            if(MusicPlayer.Enabled) 
            {
                MusicPlayer.Enabled = false;
                Camera.mainCamera.audio.enabled = false;
            }
            else
            {
                MusicPlayer.Enabled = true;
                Camera.mainCamera.audio.enabled = true;
            }
        }
        if(GetSoundButton())
        {
            if(SoundPlayer.Enabled)
            {
                SoundPlayer.Enabled = false;
            }
            else
            {
                SoundPlayer.Enabled = true;
            }
        }
        if(GUI.Button(rightTopButton, BackButton, new GUIStyle()))
        {
            IsOptionsWidowActive = false;
        }
    }

    /// <summary>
    /// Background first, then exactly one screen, with options taking priority over the chooser and
    /// the chooser over the start screen.
    /// </summary>
    void OnGUI()
    {
        DrawBackground();
        if (IsOptionsWidowActive)
        {
            DrawOptions();
        }
        else if (IsLevelChooseWindowActive)
        {
            DrawLevelChoose();
        }
        else
        {
            DrawStartMenu();
        }
    }

    bool GetMusicButton()
    {
        if(MusicPlayer.Enabled)
        {
            return GUI.Button(centerLeftButton, MusicButtonOn, new GUIStyle());
        }
        return GUI.Button(centerLeftButton, MusicButtonOff, new GUIStyle());
    }

    bool GetSoundButton()
    {
        if(SoundPlayer.Enabled)
        {
            return GUI.Button(centerRightButton, SoundButtonOn, new GUIStyle());
        }
        return GUI.Button(centerRightButton, SoundButtonOff, new GUIStyle());
    }
}
