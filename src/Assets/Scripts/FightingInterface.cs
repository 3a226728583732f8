/*
 * Runs a one-player-versus-AI fighting match made of timed rounds. Start spawns both fighters, and
 * Update ends a round on timeout or when exactly one fighter is inactive. After a round ends,
 * Update waits StartDelay seconds and then respawns the fighters. Stop scores the round from
 * Fighters[0]'s view, and End either hands the finished match to UserInterface or shows a
 * per-round message. OnGUI draws the health bars, win icons, timer and touch buttons from rects
 * that RealStart computes on the first active Update. The fields stoped and roundEnd are shared
 * state that decide what Update runs and what OnGUI draws.
 */
using UnityEngine;

public class FightingInterface : MonoBehaviour
{
    /// <summary>
    /// Static reference assigned in Start, so it holds the last instance whose Start ran.
    /// </summary>
    public static FightingInterface Instance;
    public Vector3[] Positions;
    /// <summary>
    /// Index 0 is the player and index 1 the AI opponent. Each is a prefab reference until Spawn
    /// replaces it with the spawned instance.
    /// </summary>
    public Fighter[] Fighters;
    public int WinsToWin = 2;
    public float RoundTime = 90;
    public Texture2D HealthTexture;
    public Texture2D HealthBackground;
    public Texture2D WinIcon;
    public Texture2D AttackButton;
    public Texture2D BlockButton;
    public Texture2D SecAttackButton;
    public Texture2D ForwardButton;
    public Texture2D BackwardButton;
    public Texture2D JumpButton;
    public Color timerColor = Color.red;
    public GUIText EndMessageWin;
    public GUIText EndMessageLoose;
    public GUIText EndMessageDraw;
    public string WinSound;
    public string LooseSound;
    public string[] AttackSound;
    public string[] SecondAttackSound;
    public string[] BlockSound;
    public string[] DamageSound;
    public string JumpSound;
    public string[] MoveSound;

    private float defaultButtonSize;

    /// <summary>
    /// Seconds elapsed in the current round. Stop and RealStart reset it to 0.
    /// </summary>
    public float roundTimer = 0;

    Rect timerRect;
    Rect leftHealthRect;
    Rect rightHealthRect;
    Rect realLeftHealthRect;
    Rect realRightHealthRect;
    Rect leftWinRect;
    Rect rightWinRect;
    Rect attackRect;
    Rect blockRect;
    Rect secAttackRect;
    Rect forwardRect;
    Rect backwardRect;
    Rect jumpRect;

    private GUIStyle timerStyle;

    /// <summary>
    /// Round results counted from Fighters[0]'s side. Wins and Looses also decide when the match
    /// ends and how many icons DrawWins shows.
    /// </summary>
    public int Wins;
    public int Looses;
    public int Draws;

    bool cameraMode = true;

    bool started = false;

    /// <summary>
    /// stoped is set when a round is scored and cleared again by End unless the match is over.
    /// roundEnd marks the post-round delay that startTimer measures.
    /// </summary>
    public bool stoped = false;
    public bool roundEnd;
    float startTimer;

    /// <summary>
    /// CanMove keeps positions inside this z range, bounds included.
    /// </summary>
    public float MinZ = -5;
    public float MaxZ = 5;
    public float StartDelay = 3;

    // Use this for initialization
    void Start()
    {
        Instance = this;
        Spawn();
    }

    /// <summary>
    /// Casts the fighter's Type value to an int.
    /// </summary>
    public static int GetIndex(Fighter f) {
        return (int)f.Type;
    }

    /// <summary>
    /// Spawns the enemy turned 180 degrees about y to face the player. The enemy gets a FighterAI
    /// component, half the prefab's Speed and the AI flag.
    /// </summary>
    void Spawn() {
        GameObject player = Instantiate(Fighters[0].gameObject, Positions[0], Fighters[0].transform.rotation) as GameObject;
        Fighters[0] = player.GetComponent<Fighter>();

        GameObject enemy = Instantiate(Fighters[1].gameObject, Positions[1], Fighters[1].transform.rotation) as GameObject;
        Fighters[1] = enemy.GetComponent<Fighter>();
        Fighters[1].transform.Rotate(new Vector3(0, 180, 0));
        Fighters[1].gameObject.AddComponent(typeof(FighterAI));
        Fighters[1].Speed /= 2f;
        Fighters[1].AI = true;
    }

    void RealStart() {
        // Gives the size unit for the whole layout. For example, on a 1920x1080 screen it is 1080
        // / 8 = 135, so each health bar is 675 wide.
        defaultButtonSize = Mathf.Min(Screen.width, Screen.height) / 8f;
        roundTimer = 0;
        InitElements();
    }

    void Restart() {

        try
        {
            // If "sceneNew" or its AudioSource is missing, the resulting exception is swallowed by
            // the empty catch.
            GameObject.Find("sceneNew").GetComponent<AudioSource>().enabled = false;
        }
        catch {
        }
      
        foreach (Fighter f in Fighters)
        {
            f.Respawn();
        }
    }

    private void InitElements()
    {
        timerRect = new Rect(Screen.width / 2 - defaultButtonSize / 2,
            10, defaultButtonSize, defaultButtonSize);
        timerStyle = new GUIStyle();
        timerStyle.alignment = TextAnchor.MiddleCenter;
        timerStyle.fontSize = 60;
        timerStyle.normal.textColor = timerColor;

        leftHealthRect = new Rect(defaultButtonSize * 1.1f, 10, defaultButtonSize * 5, defaultButtonSize / 2);
        rightHealthRect = new Rect(Screen.width - defaultButtonSize * 6.1f, 10, defaultButtonSize * 5, defaultButtonSize / 2);
        realLeftHealthRect = new Rect(defaultButtonSize * 1.1f, 10, defaultButtonSize * 5, defaultButtonSize / 2);
        realRightHealthRect = new Rect(Screen.width - defaultButtonSize * 6.1f, 10, defaultButtonSize * 5, defaultButtonSize / 2);
        leftWinRect = new Rect(defaultButtonSize * 1.1f, 20 + defaultButtonSize / 2, defaultButtonSize / 4, defaultButtonSize / 4);
        rightWinRect = new Rect(Screen.width - defaultButtonSize * 1.1f - defaultButtonSize / 4, 20 + defaultButtonSize / 2, defaultButtonSize / 4, defaultButtonSize / 4);
        // Each bottom row is lifted by the banner height so the buttons sit above it.
        attackRect = new Rect(Screen.width - defaultButtonSize * 3, Screen.height - defaultButtonSize - 10 - UserInterface.instance.bannerRect.height, defaultButtonSize, defaultButtonSize);
        blockRect = new Rect(Screen.width - defaultButtonSize * 1.5f, Screen.height - defaultButtonSize - 10 - UserInterface.instance.bannerRect.height, defaultButtonSize, defaultButtonSize);
        secAttackRect = new Rect(Screen.width - defaultButtonSize * 1.5f, Screen.height - defaultButtonSize * 2 - 10 - UserInterface.instance.bannerRect.height, defaultButtonSize, defaultButtonSize);
        forwardRect = new Rect(defaultButtonSize * 3, Screen.height - defaultButtonSize - 10 - UserInterface.instance.bannerRect.height, defaultButtonSize, defaultButtonSize); 
        backwardRect = new Rect(defaultButtonSize, Screen.height - defaultButtonSize - 10 - UserInterface.instance.bannerRect.height, defaultButtonSize, defaultButtonSize);
        jumpRect = new Rect(defaultButtonSize * 2, Screen.height - defaultButtonSize * 2 - 10 - UserInterface.instance.bannerRect.height, defaultButtonSize, defaultButtonSize);

    }

    // Update is called once per frame
    void Update()
    {

        // While the end-game menu is shown, the match is frozen, and no timers, camera follow or
        // input run.
        if (UserInterface.instance.IsEndGameMenuActive)
        {
            return;
        }

        // Switches the "sceneNew" audio on once either fighter drops below a third of max health.
        // Restart switches it off again.
        if (Fighters[0].Health < Fighters[0].MaxHealth / 3 && SoundPlayer.Enabled) {
            try
            {
                GameObject.Find("sceneNew").GetComponent<AudioSource>().enabled = true;
            }
            catch
            {
            }
        }
        if (Fighters[1].Health < Fighters[1].MaxHealth / 3 && SoundPlayer.Enabled)
        {
            try
            {
                GameObject.Find("sceneNew").GetComponent<AudioSource>().enabled = true;
            }
            catch
            {
            }
        }
        // Only the camera's z is moved, to match the player's z. Its x and y are kept.
        Camera.main.transform.position += new Vector3(0,0, Fighters[0].transform.position.z - Camera.main.transform.position.z);

        // Counts up to StartDelay after a round ends, then respawns both fighters. The return
        // skips input and the round timer during the delay.
        if (roundEnd)
        {
            if (startTimer > StartDelay)
            {
                startTimer = 0;
                roundEnd = false;
                Restart();
            }
            else {
                startTimer += Time.deltaTime;
            }
            return;
        }

        Test();

        // The layout is built here rather than in Start, on the first frame that gets past the
        // checks above.
        if (!started)
        {
            RealStart();
            started = true;
        }

        // A round ends when its time is used up, or as soon as exactly one fighter is inactive. If
        // both are inactive or both are active, the round keeps running.
        if (!stoped)
        {
            if (roundTimer > RoundTime)
            {
                Stop();
            }
            else {
                roundTimer += Time.deltaTime;
            }
            if (Fighters[0].Active && !Fighters[1].Active) {
                Stop();
            }
            if (!Fighters[0].Active && Fighters[1].Active)
            {
                Stop();
            }
        }
    }

    void Test() {

        if (Input.GetKeyDown(KeyCode.F1))
        {
            Fighters[0].TakeDamage(10);
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            Fighters[1].TakeDamage(10);
        }

        //MoveR
        if (Input.GetKey(KeyCode.Q))
        {
            Fighters[0].MoveForward();
        }

        //MoveL
        if (Input.GetKey(KeyCode.A))
        {
            Fighters[0].MoveBackward();
        }

        //Jump
        if (Input.GetKey(KeyCode.Space))
        {
            Fighters[0].DoJump();
        }

        //Attack
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            Fighters[0].DoAttack();
        }

        //Block
        if (Input.GetKey(KeyCode.W))
        {
            Fighters[0].DoBlock();
        }
        
    }

    void Stop() {
        // The guard keeps a round from being scored twice while its end delay is running.
        if (!roundEnd)
        {
                roundTimer = 0;
                stoped = true;
                // Equal health counts as a draw even if both fighters are at 0.
                if (Fighters[0].Health > Fighters[1].Health)
                {
                    Wins++;
                }
                else if (Fighters[0].Health == Fighters[1].Health)
                {
                    Draws++;
                }
                else {
                    Looses++;
                }

                // Each fighter with health at or below 0 plays its death, and the other one
                // stands.
                if (Fighters[0].Health <= 0)
                {
                    Fighters[0].DoDeath();
                }
                if (Fighters[0].Health > 0)
                {
                    Fighters[0].Stand();
                }
                if (Fighters[1].Health <= 0)
                {
                    Fighters[1].DoDeath();
                }
                if (Fighters[1].Health > 0)
                {
                    Fighters[1].Stand();
                }
                End();
            
        }
    }

    void End()
    {
        roundEnd = true;

        // Wins is checked before Looses. With WinsToWin 2, a second round win opens the win menu.
        // A single win only shows "Win!" and starts the next round after the delay.
        if (Wins >= WinsToWin)
        {
            SoundPlayer.PlaySound(WinSound, false);
            UserInterface.instance.Win = true;
            UserInterface.instance.IsEndGameMenuActive = true;
        }
        else
        {
            if (Looses >= WinsToWin)
            {
                SoundPlayer.PlaySound(LooseSound, false);
                UserInterface.instance.GameOver = true;
                UserInterface.instance.IsEndGameMenuActive = true;
            }
            else
            {
                if (Fighters[0].Health > Fighters[1].Health)
                {

                    GUIText ending = Instantiate(EndMessageWin) as GUIText;
                    // For a Russian system language, the text set on the message prefab is kept.
                    // Any other language gets the English text.
                    if (Application.systemLanguage != SystemLanguage.Russian)
                    {
                        ending.text = "Win!";
                    }
                    SoundPlayer.PlaySound(WinSound, false);
                }
                else if (Fighters[0].Health < Fighters[1].Health)
                {
                    GUIText ending = Instantiate(EndMessageLoose) as GUIText;
                    if (Application.systemLanguage != SystemLanguage.Russian)
                    {
                        ending.text = "Loose!";
                    }
                    SoundPlayer.PlaySound(LooseSound, false);
                }
                else
                {
                    GUIText ending = Instantiate(EndMessageDraw) as GUIText;
                    if (Application.systemLanguage != SystemLanguage.Russian)
                    {
                        ending.text = "Draw!";
                    }
                }
                // Clearing stoped lets the next round run its timer after Restart. After the match
                // ends it stays true.
                stoped = false;
            }
        }
    }

    void OnGUI() {
        // The buttons and timer are drawn only while a round is in progress. Health and win icons
        // are always drawn.
        if (!stoped)
        {
            if (roundEnd)
            {
                DrawHealth();
                DrawWins();
            }
            else
            {
                DrawButtons();
                DrawHealth();
                DrawTimer();
                DrawWins();
            }
        }
        else {
            DrawHealth();
            DrawWins();
        }
    }

    void DrawButtons() {

        if (AttackButton != null && GUI.Button(attackRect, AttackButton, new GUIStyle()))
        {
            Fighters[0].DoAttack();
        }

        if (SecAttackButton != null && GUI.Button(secAttackRect, SecAttackButton, new GUIStyle()))
        {
            Fighters[0].DoSecondAttack();
        }

        if (BlockButton != null && GUI.Button(blockRect, BlockButton, new GUIStyle()))
        {
            Fighters[0].DoBlock();
        }

        if (RepeatButton(forwardRect, ForwardButton))
        {
            // When Fighters[0].Rotated is true, the forward and backward buttons swap MoveForward
            // and MoveBackward.
            if (Fighters[0].Rotated)
            {
                Fighters[0].MoveBackward();
            }
            else {
                Fighters[0].MoveForward();
            }
        }

        if (RepeatButton(backwardRect, BackwardButton))
        {
            if (!Fighters[0].Rotated)
            {
                Fighters[0].MoveBackward();
            }
            else
            {
                Fighters[0].MoveForward();
            }
        }

        if (JumpButton != null && GUI.Button(jumpRect, JumpButton, new GUIStyle()))
        {
            Fighters[0].DoJump();
        }
    }

    bool RepeatButton(Rect rect, Texture2D texture) {

        if (GUI.RepeatButton(rect, texture, new GUIStyle()))
        {
            return true;
        }
     
        // GUI rects start at the top-left, while touch positions start at the bottom-left, so y is
        // flipped. For example, with a screen height of 1080 and a rect at y 900 with height 135,
        // a touch counts for y from 45 to 180. The result stays true for every frame the touch is
        // held.
        foreach (Touch touch in Input.touches)
        {
            if (touch.position.x >= rect.x && touch.position.x <= rect.x + rect.width &&
                touch.position.y >= Screen.height - rect.y - rect.height && touch.position.y <= Screen.height - rect.y)
            {
                return true;
            }
        }

        return false;
    }

    void DrawHealth() {
        // A fighter with health at or below 0 shows an empty bar, which keeps the width from going
        // negative.
        float health = (Fighters[0].Health <= 0) ? 0 : (float)Fighters[0].Health / Fighters[0].MaxHealth;
        float enemyHealth = (Fighters[1].Health <= 0) ? 0 : (float)Fighters[1].Health / Fighters[1].MaxHealth;

        realLeftHealthRect.width = leftHealthRect.width * health;
        realRightHealthRect.width = rightHealthRect.width * enemyHealth;
        // The right bar shrinks toward the screen edge. For example, with width 675 and 40%
        // health, the fill is 270 wide and starts 405 to the right of the background.
        realRightHealthRect.x = rightHealthRect.x + rightHealthRect.width * (1 - enemyHealth);

        GUI.DrawTexture(leftHealthRect, HealthBackground);
        GUI.DrawTexture(rightHealthRect, HealthBackground);

        GUI.DrawTexture(realLeftHealthRect, HealthTexture);
        GUI.DrawTexture(realRightHealthRect, HealthTexture);
    }

    void DrawTimer()
    {
        // Shows the remaining seconds rounded. For example, RoundTime 90 with roundTimer 12.6
        // shows 77.
        GUI.Label(timerRect, Mathf.RoundToInt(RoundTime - roundTimer).ToString(), timerStyle);
    }

    /// <summary>
    /// Draws at most two icons per side. Player wins grow rightward and player losses grow leftward
    /// from the right. Draws are not shown.
    /// </summary>
    void DrawWins() {
        if (Wins > 0)
        {
            GUI.DrawTexture(leftWinRect, WinIcon);
            if (Wins > 1)
            {
                GUI.DrawTexture(new Rect(leftWinRect.x + leftWinRect.width + 5, leftWinRect.y,
                    leftWinRect.width, leftWinRect.height), WinIcon);
            }
        }
        if (Looses > 0)
        {
            GUI.DrawTexture(rightWinRect, WinIcon);
            if (Looses > 1)
            {
                GUI.DrawTexture(new Rect(rightWinRect.x - rightWinRect.width - 5, rightWinRect.y,
                    rightWinRect.width, rightWinRect.height), WinIcon);
            }
        }
    }

    /// <summary>
    /// Only z is checked; x and y never block movement.
    /// </summary>
    public bool CanMove(Vector3 newPosition) {
        if (newPosition.z > MaxZ)
        {
            return false;
        }
        if (newPosition.z < MinZ)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the other fighter, or null if the argument is neither one.
    /// </summary>
    public Fighter GetEnemy(Fighter fighter) {
        if (fighter == Fighters[0])
        {
            return Fighters[1];
        }
        else if (fighter == Fighters[1])
        {
            return Fighters[0];
        }
        return null;
    }

    public void AttackEffect()
    {
        Handheld.Vibrate();
        // Gets the CameraRotator on this same GameObject, and Rotate vibrates the device as well.
        GetComponent<CameraRotator>().Rotate();
    }
}
