/*
 * Runs the game end to end through the Device simulator. Each test loads a level, advances frames
 * with held keys, clicks or held touch buttons, then checks fighter state, the lines
 * Device.Display draws and the text the game writes to Device.Out. The constructor runs before
 * each test and resets output, saved progress and the music and sound switches, so no test depends
 * on another. Fight and Rounds build the usual fight situations, and Shows looks up a drawn
 * texture by name.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Collects everything the game prints, so tests can search it for lines such as "level 1
    /// loaded", "play Win" or "vibrate".
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    public GameTests()
    {
        Levels.Register();
        Device.Out = printed;
        // With "completed" at 0 only Level1 is open in the level choice, which the locking and
        // next-level tests rely on.
        PlayerPrefs.SetInt("completed", 0);
        MusicPlayer.Enabled = true;
        SoundPlayer.Enabled = true;
    }

    /// <summary>
    /// Loads the level and then advances one frame before any test looks at the scene.
    /// </summary>
    static void Start(int level)
    {
        Device.Load(level);
        Device.Frame();
    }

    /// <summary>
    /// Index 0 is the player, an Ogre with no FighterAI, and index 1 is the enemy Elf. Passing
    /// false turns off the enemy's FighterAI, so the enemy moves and attacks only when a test tells
    /// it to.
    /// </summary>
    static Fighter[] Fight(bool ai = true)
    {
        Start(1);
        var fighters = FightingInterface.Instance.Fighters;
        fighters[1].GetComponent<FighterAI>().enabled = ai;
        return fighters;
    }

    /// <summary>
    /// Each pass deals 100 damage, which is at least either starting health (100 or 66), and then
    /// gives 200 frames for the round to end and the fighters to come back. Two passes on the enemy
    /// give the player the two won rounds that end a game.
    /// </summary>
    static void Rounds(Fighter loser, int count)
    {
        for (int i = 0; i < count; i++)
        {
            loser.TakeDamage(100);
            Device.Frames(200);
        }
    }

    /// <summary>
    /// Matches a drawn line such as "Texture HealthTexture (66, 10, 270, 30)". The space before the
    /// name and " (" after it keep "Level1" from matching a longer name such as "Level10".
    /// </summary>
    static bool Shows(string texture)
    {
        return Device.Display().Any(l => l.Contains(" " + texture + " ("));
    }

    [Fact]
    public void PlayOpensTheLevelChoiceOrWithoutItLoadsLevelOne()
    {
        Start(0);
        Device.Click("PlayButtonEn");
        Assert.True(Shows("Level1"));
        // The level is loaded again for the second case. LevelChange set to false skips the level
        // choice and loads level 1 directly.
        Start(0);
        Camera.main.GetComponent<MainMenu>().LevelChange = false;
        Device.Click("PlayButtonEn");
        Assert.Contains("level 1 loaded", printed.ToString());
    }

    [Fact]
    public void LevelChoiceLocksTheLevelsPastTheCompletedOnes()
    {
        Start(0);
        Device.Click("PlayButtonEn");
        Assert.False(Shows("Level2"));
        Device.Click("LockedButton");
        Device.Click("BackButton");
        Assert.True(Shows("PlayButtonEn"));
        Device.Click("PlayButtonEn");
        Device.Click("Level1");
        Assert.DoesNotContain("level 2 loaded", printed.ToString());
        Assert.Contains("level 1 loaded", printed.ToString());
    }

    [Fact]
    public void OptionsSwitchMusicOffAndOnAndSoundOff()
    {
        Start(0);
        var music = Camera.main.audio;
        Device.Click("OptionsButton");
        Device.Click("MusicButtonOn");
        Device.Frame();
        // After one frame the music is disabled and has stopped playing.
        Assert.False(music.enabled || music.isPlaying);
        Device.Click("MusicButtonOff");
        Assert.True(music.isPlaying);
        Device.Click("SoundButtonOn");
        Assert.True(Shows("SoundButtonOff"));
        // Sound stays off across the load of the fight level, so the player's attack prints no
        // OgreAttack.
        Fight();
        Device.Frames(1, KeyCode.LeftControl);
        Assert.DoesNotContain("OgreAttack", printed.ToString());
    }

    [Fact]
    public void CloseButtonQuits()
    {
        Start(0);
        Device.Click("CloseButton");
        Assert.True(Device.Quitting);
    }

    [Fact]
    public void FightStartsWithTheFightersFacingEachOtherAndAWeakerSlowerEnemy()
    {
        var f = Fight();
        Assert.Equal(new[] { FighterType.Ogre, FighterType.Elf }, f.Select(x => x.Type));
        Assert.Equal(1, f[0].transform.forward.z, 3);
        Assert.Equal(-1, f[1].transform.forward.z, 3);
        Assert.True(f[1].AI && !f[0].AI && f[0].GetComponent<FighterAI>() == null);
        Assert.Equal(f[0].Speed / 2, f[1].Speed);
        Assert.Equal(100, f[0].Health);
        // The enemy starts with 66 health against the player's 100.
        Assert.Equal(66, f[1].Health);
    }

    [Fact]
    public void KeysAndTouchButtonsMoveJumpAttackBlockAndHurt()
    {
        var f = Fight(false);
        var player = f[0].transform;
        // Twenty frames of Q bring the player to z -1. Twenty frames of holding BackwardButton
        // then bring the player to z -2.
        Device.Frames(20, KeyCode.Q);
        Assert.Equal(-1, player.position.z, 2);
        Device.Hold("BackwardButton", 20);
        Assert.Equal(-2, player.position.z, 2);
        Device.Frames(1, KeyCode.Space);
        Device.Frames(10);
        // Ten frames after Space the player is above 1, and after 120 more frames the player is
        // back at 0.
        Assert.True(player.position.y > 1);
        Device.Frames(120);
        Assert.Equal(0, player.position.y);
        Device.Frames(1, KeyCode.LeftControl);
        Assert.True(f[0].Anim.IsPlaying("BasicAttack"));
        Device.Frames(70);
        Device.Click("SecAttackButton");
        Assert.True(f[0].Anim.IsPlaying("SecondAttack"));
        // The fighters are far apart here, so only the F1 and F2 keys change health: the player
        // goes from 100 to 90 and the enemy from 66 to 56.
        Device.Frames(1, KeyCode.F1);
        Device.Frames(1, KeyCode.F2);
        Assert.Equal(90, f[0].Health);
        Assert.Equal(56, f[1].Health);
        Device.Click("BlockButton");
        Assert.True(f[0].Blocked);
        // With the enemy moved behind the player (z -4 against the player's -2), one frame turns
        // the player to face -z. Holding ForwardButton for 20 frames then moves the player from -2
        // to -1.
        f[1].transform.position = new Vector3(0, 0, -4);
        Device.Frame();
        Assert.True(f[0].Rotated);
        Assert.Equal(-1, player.forward.z, 3);
        Device.Hold("ForwardButton", 20);
        Assert.Equal(-1, player.position.z, 2);
    }

    [Fact]
    public void AttackDamageLandsHalfwayAndOnlyWithinReach()
    {
        var f = Fight(false);
        f[1].transform.position = new Vector3(0, 0, -1);
        Device.Frames(1, KeyCode.LeftControl);
        // The hit has not landed 26 frames after the key press but has 36 frames after it. The
        // enemy at z -1 drops from 66 to 51, so a basic attack does 15.
        Device.Frames(25);
        Assert.Equal(66, f[1].Health);
        Device.Frames(10);
        Assert.Equal(51, f[1].Health);
        Device.Frames(30);
        // With the enemy at z 0, a full attack leaves its health at 51, so the enemy is out of
        // reach.
        f[1].transform.position = new Vector3(0, 0, 0);
        Device.Frames(1, KeyCode.LeftControl);
        Device.Frames(60);
        Assert.Equal(51, f[1].Health);
    }

    [Fact]
    public void ABlockCutsTheDamageUntilBlockTimeEnds()
    {
        var f = Fight(false);
        f[1].transform.position = new Vector3(0, 0, -1);
        // W starts a block. The enemy's 15-damage attack then takes only 3 (100 to 97). After 70
        // more frames the block has ended, and the same attack takes the full 15 (97 to 82).
        Device.Frames(1, KeyCode.W);
        f[1].DoAttack();
        Device.Frames(40);
        Assert.Equal(97, f[0].Health);
        Device.Frames(30);
        Assert.False(f[0].Blocked);
        f[1].DoAttack();
        Device.Frames(40);
        Assert.Equal(82, f[0].Health);
    }

    [Fact]
    public void EnemyWalksUpAndHurtsThePlayerUntilTheEndGameMenu()
    {
        var f = Fight();
        Device.Frames(300);
        Assert.True(Vector3.Distance(f[0].transform.position, f[1].transform.position) < f[1].BasicAttackDistance);
        Assert.True(f[0].Health < 100);
        // While the end-game menu flag is set, the enemy stays put even though the player has
        // walked away to z -5.
        UserInterface.instance.IsEndGameMenuActive = true;
        f[0].transform.position = new Vector3(0, 0, -5);
        var z = f[1].transform.position.z;
        Device.Frames(120);
        Assert.Equal(z, f[1].transform.position.z);
    }

    [Fact]
    public void ADeathEndsTheRoundWithARisingMessageAndTheFightersComeBack()
    {
        var f = Fight(false);
        f[1].TakeDamage(100);
        Device.Frame();
        // The win is counted in the same frame as the death.
        Assert.Equal(1, FightingInterface.Instance.Wins);
        var message = GameObject.Find("EndMessageWin(Clone)");
        Assert.Equal("Win!", message.GetComponent<GUIText>().text);
        Device.Frames(100);
        Assert.True(message.transform.position.y > 0.6f);
        // At frame 101 the message has risen above 0.6 and the dead enemy has sunk to about y
        // -0.6. By frame 131 the message is gone, and by frame 191 the enemy is back at 66 health
        // at (0, 0, 2).
        Assert.Equal(-0.6, f[1].transform.position.y, 1);
        Device.Frames(30);
        Assert.Null(GameObject.Find("EndMessageWin(Clone)"));
        Device.Frames(60);
        Assert.Equal(66, f[1].Health);
        Assert.Equal(new Vector3(0, 0, 2), f[1].transform.position);
    }

    [Fact]
    public void ARoundOutOfTimeGoesToTheHealthierFighterOrIsADraw()
    {
        var f = Fight(false);
        FightingInterface.Instance.RoundTime = 1;
        // 100 - 34 = 66 equals the enemy's health, so the one-second round times out as a draw.
        // The following round starts again from 100 against 66 and times out as a win for the
        // player.
        f[0].AddHealth(-34);
        Device.Frames(70);
        Assert.Equal(1, FightingInterface.Instance.Draws);
        Assert.NotNull(GameObject.Find("EndMessageDraw(Clone)"));
        Device.Frames(270);
        Assert.Equal(1, FightingInterface.Instance.Wins);
        Assert.NotNull(GameObject.Find("EndMessageWin(Clone)"));
        Assert.Contains("play Win", printed.ToString());
    }

    [Fact]
    public void TwoWonRoundsShowTheWinScreenAndTwoLostTheGameOverScreen()
    {
        // Two enemy deaths end the game with the win screen. A fresh fight with two player deaths
        // ends it with the game-over screen, which offers no next level.
        Rounds(Fight(false)[1], 2);
        Assert.True(Shows("NextLevelButton"));
        Assert.Contains(Device.Display(), l => l.EndsWith("text \"You win!\""));
        Rounds(Fight(false)[0], 2);
        Assert.True(Shows("RestartButton") && !Shows("NextLevelButton"));
        Assert.Contains(Device.Display(), l => l.EndsWith("text \"Game over\""));
    }

    [Fact]
    public void HudShowsHealthTimeAndWonRounds()
    {
        var f = Fight(false);
        Device.Frames(1, KeyCode.F1);
        // The HUD is checked by exact drawn rectangles, so any layout change breaks these asserts.
        Assert.Contains("Texture HealthTexture (66, 10, 270, 30)", Device.Display());
        Device.Frames(120);
        Assert.Contains("Label \"88\" (370, 10, 60, 60)", Device.Display());
        f[1].TakeDamage(100);
        Device.Frame();
        Assert.Contains("Texture WinIcon (66, 50, 15, 15)", Device.Display());
    }

    [Fact]
    public void PauseStopsTimeAndTheMenuResumesRestartsOrLeaves()
    {
        var f = Fight();
        Device.Click("PauseButton");
        var z = f[1].transform.position.z;
        Device.Frames(30);
        // While paused, 30 frames leave the enemy's z unchanged. After PlayButton the enemy walks
        // on toward smaller z.
        Assert.Equal(z, f[1].transform.position.z);
        Device.Click("PlayButton");
        Device.Frames(30);
        Assert.True(f[1].transform.position.z < z);
        Device.Click("PauseButton");
        Device.Click("RestartButton");
        // Restart reloads level 1, which prints its load line a second time.
        Assert.Equal(2, Regex.Matches(printed.ToString(), "level 1 loaded").Count);
        Device.Frame();
        Device.Click("PauseButton");
        Device.Click("MenuButton");
        Assert.Contains("level 0 loaded", printed.ToString());
    }

    [Fact]
    public void AWinOpensTheNextLevelWhichNextLevelLoads()
    {
        Rounds(Fight(false)[1], 2);
        Device.Click("NextLevelButton");
        Device.Frame();
        // The next level's player fighter is an Elf. Back in the menu, the win has unlocked
        // Level2.
        Assert.Equal(FighterType.Elf, FightingInterface.Instance.Fighters[0].Type);
        Start(0);
        Device.Click("PlayButtonEn");
        Assert.True(Shows("Level2"));
    }

    [Fact]
    public void MusicPlaysATrackAndAnotherWhenItEnds()
    {
        Start(0);
        Device.Frames(330);
        // 330 frames are enough for the first track to end and a second to start.
        Assert.Equal(2, Regex.Matches(printed.ToString(), "play Track").Count);
    }

    [Fact]
    public void EachFighterPlaysItsOwnSoundsAndANamePicksANumberedFile()
    {
        var f = Fight(false);
        Device.Frames(1, KeyCode.LeftControl);
        f[1].DoAttack();
        Device.Frames(1, KeyCode.F1);
        Assert.Contains("play OgreAttack", printed.ToString());
        Assert.Contains("play ElfAttack", printed.ToString());
        // The damage sound name is completed with 1 or 2, so either numbered file may play.
        Assert.Matches("play OgreDamage[12]\n", printed.ToString());
    }

    [Fact]
    public void TheAlarmSoundsUnderAThirdOfHealthUntilTheRoundRestarts()
    {
        var f = Fight(false);
        var alarm = GameObject.Find("sceneNew").GetComponent<AudioSource>();
        // 100 - 60 = 40 is still above a third of 100, so the alarm stays off. 30 is below a
        // third, so the alarm is enabled and playing. After the round restarts, the alarm is
        // disabled again.
        f[0].AddHealth(-60);
        Device.Frame();
        Assert.False(alarm.enabled);
        f[0].AddHealth(-10);
        Device.Frame();
        Assert.True(alarm.enabled && alarm.isPlaying);
        f[1].TakeDamage(100);
        Device.Frames(200);
        Assert.False(alarm.enabled);
    }

    [Fact]
    public void PlayLoopSoundStartsAgainOnlyOnceTheClipHasStopped()
    {
        Fight(false);
        // PlayLoopSound returns true when it starts the clip. It returns false while the Win clip
        // is still playing 20 frames later, and true again once the clip has stopped by 40 frames.
        Assert.True(SoundPlayer.instance.PlayLoopSound("Win"));
        Device.Frames(20);
        Assert.False(SoundPlayer.instance.PlayLoopSound("Win"));
        Device.Frames(20);
        Assert.True(SoundPlayer.instance.PlayLoopSound("Win"));
    }

    [Fact]
    public void AHitOnThePlayerVibratesAndTiltsTheCameraWhichComesBack()
    {
        Fight(false);
        var camera = Camera.main.transform;
        Device.Frames(1, KeyCode.F1);
        Assert.Contains("vibrate", printed.ToString());
        Device.Frames(5);
        // Five frames after the hit the camera is tilted to between 350 and 359 degrees on x. By
        // 66 frames it is back within half a degree of 0 and no longer changing.
        Assert.InRange(camera.rotation.eulerAngles.x, 350, 359);
        Device.Frames(60);
        var x = camera.rotation.eulerAngles.x;
        Device.Frames(10);
        Assert.Equal(x, camera.rotation.eulerAngles.x);
        Assert.True(x < 0.5f || x > 359.5f);
    }

    [Fact]
    public void TheMenuModelTurnsAlsoAfterLeavingAPausedFight()
    {
        Fight();
        Device.Click("PauseButton");
        Device.Click("MenuButton");
        Device.Frames(61);
        // The menu model reaches about 45.75 degrees on y after 61 frames, so time still runs
        // after a paused fight is left for the menu.
        Assert.Equal(45.75, GameObject.Find("Model").transform.rotation.eulerAngles.y, 1);
    }
}
