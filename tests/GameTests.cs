/*
 * Plays the game end to end through the example host, the way a player would. Start writes saved
 * prefs to a temp file and boots the host on it. Run sends text commands such as touch, tap, wait
 * and click, and Shown picks one line of the host's "show" report. Server reads a value straight
 * from the database under users/local-user. Most assertions check the scene, the 10-digit
 * "settings" pref or a shown line, often after rebooting on the same file.
 */
using System;
using System.IO;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using Xunit;

/// <summary>The game as the player plays it, through the example host.</summary>
public class GameTests
{
    // Starts the game on a phone whose saved prefs are these "key\tvalue" lines; returns the file.
    static string Start(params string[] prefs)
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, prefs);
        Host.Boot(file);
        return file;
    }

    /// <summary>
    /// Runs the commands in order and joins their replies, so one call can return the messages from
    /// every step.
    /// </summary>
    static string Run(params string[] commands) => string.Concat(commands.Select(Host.Run));

    /// <summary>
    /// Returns the first line of the "show" report that starts with the given text; First throws
    /// when no such line is shown.
    /// </summary>
    static string Shown(string start) => Host.Run("show").Split('\n').First(line => line.StartsWith(start));

    static string Server(string key)
    {
        // Blocks on .Result, so the value is read before the assertion; the test at the end
        // expects null when the key was never written.
        DataSnapshot snapshot = FirebaseDatabase.DefaultInstance.RootReference.Child("users/local-user/" + key).GetValueAsync().Result;
        return (string)snapshot.Value;
    }

    [Fact]
    public void StartLoadsTheSettingsAndOpensTheFirstLevelWithoutStars()
    {
        // With no prefs, booting creates an all-zero settings string and opens Level1.
        Start();
        Assert.Equal("Level1", Engine.scene);
        Assert.Equal("background (0.85, 0.85, 0.85), text (-0.13, -0.13, -0.13)", Shown("background"));
        Assert.Equal("0000000000", PlayerPrefs.GetString("settings"));
        // With "3302", level 3 is the first level with no stars, so the game opens Level3; with
        // every level starred it falls back to Level1.
        Start("settings\t3302");
        Assert.Equal("Level3", Engine.scene);
        Start("settings\t3333333333");
        Assert.Equal("Level1", Engine.scene);
    }

    [Fact]
    public void StartMigratesTheOldSaveOnceAndSkipsAWrongLevelNumber()
    {
        // Level 2 scored 3: level digits at 0, 4, 2 and score digits at 5, 1, 3. Level1 holds level 152.
        string file = Start("Level2\t002300", "Level1\t123456");
        Assert.Equal("0300000000", PlayerPrefs.GetString("settings"));
        Assert.Equal("Level1", Engine.scene);
        // Changing the old Level2 entry and booting again leaves settings as they were, so the
        // migration happened only once.
        PlayerPrefs.SetString("Level2", "002100");
        Host.Boot(file);
        Assert.Equal("0300000000", PlayerPrefs.GetString("settings"));
    }

    [Fact]
    public void ScoresKeepTheBetterOneAndLevelsStayInRange()
    {
        Start("settings\t3100000000");
        Run("wait 1");
        UserHandler user = UserHandler.instance;
        // The scores "1300" merge with the saved "3100000000" digit by digit and keep the higher
        // one, giving "3300000000".
        Assert.Equal(3, user.DivideScore("1300", true));
        Assert.StartsWith("levels 1:3 2:3 3:0", Shown("levels"));
        Assert.Equal("3300000000", PlayerPrefs.GetString("settings"));
        // Asking for level 99 ends on Level10, and asking for level 0 then leaves the game on
        // Level10.
        user.ChangeLevel(99);
        Run("show");
        Assert.Equal("Level10", Engine.scene);
        user.ChangeLevel(0);
        Run("show");
        Assert.Equal("Level10", Engine.scene);
    }

    [Fact]
    public void CameraFitsTheBoardAreaOnATallScreen()
    {
        // The taller screen is reset in finally, so later tests run with the default height of
        // 2560.
        UnityEngine.Screen.height = 3200;
        try
        {
            Start();
            Vector3 corner = Camera.main.WorldToScreenPoint(new Vector3(1.35f, 2.4f, 0));
            // The board area's corner lands on x 1440 to one decimal place, and its top stays
            // below the screen height.
            Assert.Equal(1440, corner.x, 1);
            Assert.True(corner.y < 3200);
        }
        finally
        {
            UnityEngine.Screen.height = 2560;
        }
    }

    [Fact]
    public void DraggingAroundABoardTurnsItByTheSweptAngle()
    {
        Start();
        Run("touch 800 1920", "move 720 2000");
        // A quarter turn around the board, times the sensitivity of 0.35.
        Assert.Equal("rotator at (720, 1920), angle 328.5, position (0, 1.2)", Shown("rotator"));
        Assert.StartsWith("degrees -32° at", Shown("degrees"));
        Run("release");
        Assert.DoesNotContain("degrees", Run("show"));
        // The same drag around the spin board at (720, 640) gives it the same 328.5 angle.
        Run("touch 800 640", "move 720 720", "release");
        Assert.StartsWith("spin at (720, 640), angle 328.5", Shown("spin"));
    }

    [Fact]
    public void DraggingTheSliderMovesItAlongItsRailOnly()
    {
        Start();
        Run("touch 1093 1280", "move 1093 1380");
        // A 100-pixel pull moves the slider only 33.68 pixels along its rail.
        Assert.Equal("slider at (1093.33, 1313.68), angle 90, position (0.7, 0.06)", Shown("slider"));
        Run("move 1093 1480", "move 1093 1580", "move 1093 1680", "move 1300 1680", "release");
        // Further pulls and a sideways move leave it stopped at 0.13, with x unchanged at 1093.33.
        Assert.Equal("slider at (1093.33, 1347.36), angle 90, position (0.7, 0.13)", Shown("slider"));
    }

    [Fact]
    public void ADoubleTapDropsTheBallAndTheNextResets()
    {
        Start();
        // The first double tap on empty space drops the ball, and the second resets it.
        Run("tap 100 100 2");
        Assert.True(GameHandler.instance.levelRunning);
        Run("tap 100 100 2");
        Assert.False(GameHandler.instance.levelRunning);
        // A double tap on the rotator does not drop the ball.
        Run("tap 720 1920 2");
        Assert.False(GameHandler.instance.levelRunning);
        // Dragging a board while the ball is dropped stops the run.
        Run("tap 100 100 2", "touch 1093 1280", "move 1093 1300");
        Assert.False(GameHandler.instance.levelRunning);
    }

    [Fact]
    public void HitsGiveFewerPointsEachTimeWithRisingPopUps()
    {
        Start();
        // Hits score only while the ball is dropped.
        Assert.Equal("the ball is not dropped\n", Run("hit rotator"));
        // Three hits on one board show +2 and +1, and the third shows no popup because it is worth
        // nothing.
        Run("tap 100 100 2", "hit rotator", "hit rotator", "hit rotator");
        string shown = Run("show");
        Assert.Contains("popup +2 at", shown);
        Assert.Contains("popup +1 at", shown);
        Assert.DoesNotContain("popup +0", shown);
        Run("wait 1");
        // A second later the popup has risen above y 1.35, and after three seconds in all it is
        // gone.
        Assert.True(UnityEngine.Object.FindObjectsOfType<ScorePopUp>()[0].transform.position.y > 1.35f);
        Run("wait 2");
        Assert.DoesNotContain("popup", Run("show"));
        // Once the goal is reached, hits show no popup.
        Run("goal", "hit spin");
        Assert.DoesNotContain("popup", Run("show"));
    }

    [Fact]
    public void ResetGivesThePointsBackAndRunsTheSpinBoardMotor()
    {
        Start();
        Run("touch 800 640", "move 720 720", "release", "tap 100 100 2", "hit spin", "hit spin", "wait 3");
        // The ball swings the board on its hinge.
        UnityEngine.Object.FindObjectsOfType<HingeJoint>()[0].transform.rotation = Quaternion.Euler(0, 0, 10);
        Run("tap 100 100 2");
        // Resetting puts the spin board back at its position and angle and turns its motor on;
        // after 0.4 seconds the motor is off again.
        Assert.Equal("spin at (720, 640), angle 328.5, position (0, -1.2), motor on", Shown("spin"));
        Run("wait 0.4");
        Assert.DoesNotContain("motor", Shown("spin"));
        Run("tap 100 100 2", "hit spin");
        // After the reset, the first hit on the spin board shows +2 again, so the earlier hits no
        // longer count.
        Assert.Contains("popup +2", Run("show"));
    }

    [Fact]
    public void FinishingKeepsTheBestStars()
    {
        Start();
        // Reaching the goal with no hits gives one star for level 1.
        Run("tap 100 100 2", "goal");
        Assert.Equal("1000000000", PlayerPrefs.GetString("settings"));
        // Two rotator hits and one spin hit raise it to two stars.
        Run("tap 100 100 2", "tap 100 100 2", "hit rotator", "hit rotator", "hit spin", "goal");
        Assert.Equal("2000000000", PlayerPrefs.GetString("settings"));
        Run("tap 100 100 2", "tap 100 100 2");
        foreach (string board in new[] { "rotator", "spin", "slider" })
            Run("hit " + board, "hit " + board);
        // Three stars from two hits on each board stay saved after a later zero-hit finish.
        Run("goal", "tap 100 100 2", "tap 100 100 2", "goal", "click menu");
        Assert.Equal("3000000000", PlayerPrefs.GetString("settings"));
        Assert.Contains("stars 3", Shown("menu"));
    }

    [Fact]
    public void TheMenuOpensClosesAndShowsTheCurrentLevel()
    {
        Start("settings\t3300000000");
        // Opening the menu during a run stops the level.
        Run("tap 100 100 2", "click menu");
        Assert.False(GameHandler.instance.levelRunning);
        Assert.True(MainMenu.instance.open);
        // The menu starts narrower than its full 1450 width and fully transparent, and it fades in
        // over about a second.
        Assert.True(MainMenu.instance.rectMenu.sizeDelta.x < 1450);
        Assert.Equal(0, MainMenu.instance.groupMainMenu.alpha);
        Run("wait 1");
        Assert.True(MainMenu.instance.groupMainMenu.alpha > 0.9f);
        Assert.StartsWith("menu open, width 1450, alpha 0.", Shown("menu"));
        // "stars 6" is the sum of the saved 3 and 3.
        Assert.EndsWith("stars 6, scroll 0.8, banner shown", Shown("menu"));
        // A tap inside the menu keeps it open, a tap near the bottom edge closes it, and Escape
        // opens and closes it.
        Run("tap 720 1280");
        Assert.True(MainMenu.instance.open);
        Run("tap 720 100");
        Assert.StartsWith("menu closed", Shown("menu"));
        Assert.EndsWith("banner hidden", Shown("menu"));
        Run("key escape");
        Assert.True(MainMenu.instance.open);
        Run("key escape");
        Assert.False(MainMenu.instance.open);
    }

    [Fact]
    public void BackClosesThePanelThenTheMenu()
    {
        Start();
        // Settings can't be clicked until the menu is open.
        Assert.Equal("that is not on the screen\n", Run("click settings"));
        Run("click menu", "click shop", "click confirm");
        Assert.Equal("panels shop confirm", Shown("panels"));
        // Back first closes the shop and confirm panels together, and only a second Back closes
        // the menu.
        Run("click back");
        Assert.Equal("panels none", Shown("panels"));
        Assert.True(MainMenu.instance.open);
        Run("click back");
        Assert.False(MainMenu.instance.open);
    }

    [Fact]
    public void TheLevelListShowsTheStarsAndOpensALevel()
    {
        Start("settings\t3210000000");
        Run("wait 1");
        Assert.Equal("levels 1:3 2:2 3:1 4:0 5:0 6:0 7:0 8:0 9:0 10:0", Shown("levels"));
        // Picking level 7 from the menu loads Level7 and shows its label.
        Run("click menu", "click level 7");
        Assert.Equal("Level7", Engine.scene);
        Assert.Equal("level 7", Shown("level"));
    }

    [Fact]
    public void TheFirstTipShowsOnceAndThePanelCloses()
    {
        string file = Start();
        Assert.StartsWith("message \"You can double tap to drop the ball\"", Shown("message"));
        // The tip is still shown after 6.5 seconds and gone after 9, with the panel collapsed to
        // height 0.
        Run("wait 6.5");
        Assert.StartsWith("message \"You", Shown("message"));
        Run("wait 2.5");
        Assert.Equal("message none, panel height 0", Shown("message"));
        // Booting again on the same file does not show the tip again.
        Host.Boot(file);
        Assert.StartsWith("message none", Shown("message"));
    }

    [Fact]
    public void SettingsApplyAndAreRestoredAtTheNextStart()
    {
        string file = Start();
        Run("click menu", "click settings", "set antialiasing 1");
        // Setting 1 gives 2× antialiasing, and the first change shows no message.
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.StartsWith("message none", Shown("message"));
        // After the toggle back and forth, the restart message is shown.
        Run("wait 3", "set antialiasing 0", "set antialiasing 1");
        Assert.StartsWith("message \"This setting might need a restart", Shown("message"));
        Run("set background 0.2", "set brightness -1", "set textcolor 0.3", "set textblack 0.2", "set sensitivity 0.7", "set speed 2", "set sound 0", "set trail 0");
        Assert.Equal("background (1, 1, 1), text (0.7, 0.7, 0.7)", Shown("background"));
        Assert.Equal(0.8f, MainMenu.instance.rectMenu.GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.Equal("time scale 2, not signed in", Shown("time"));
        // After a reboot on the same file, speed, sensitivity, sound, trail, antialiasing and
        // colours all come back.
        Host.Boot(file);
        UserHandler user = UserHandler.instance;
        Assert.Equal((0.7f, 2f, 0, 0, 1), (user.sensitivity, Time.timeScale, user.sound, user.trail, user.antiAliasing));
        Assert.Equal("background (1, 1, 1), text (0.7, 0.7, 0.7)", Shown("background"));
        // Text reset brings back only the default text colour and leaves the background white.
        Run("click menu", "click settings", "click textreset");
        Assert.Equal("background (1, 1, 1), text (-0.13, -0.13, -0.13)", Shown("background"));
    }

    [Fact]
    public void MaterialsTakeTheirListsColours()
    {
        Start();
        MaterialHandler materials = MaterialHandler.instance;
        // The second material of the second list has the third colour of the colour list.
        Assert.Equal(materials.colorList[2], materials.materialList2[1].color);
        // Balls 0, 2 and 5 take the first material of lists 1, 2 and 3.
        Assert.Same(materials.materialList1[0], materials.GetBallMaterial(0));
        Assert.Same(materials.materialList2[0], materials.GetBallMaterial(2));
        Assert.Same(materials.materialList3[0], materials.GetBallMaterial(5));
    }

    [Fact]
    public void BallsAreSavedForTheUserAndTheStarterBallsStay()
    {
        Start();
        UserHandler user = UserHandler.instance;
        user.SetPrefChoseBall(3);
        Assert.Equal(3, PlayerPrefs.GetInt("ChosenBall"));
        Run("click menu", "click signin");
        // After sign-in, owning "0010" is saved as a 13-digit string where the first two starter
        // balls are still owned along with ball 3.
        user.DivideOwnedBalls("0010");
        user.SaveOwnedBalls();
        Assert.Equal("1110000000000", Server("ownedBalls"));
    }

    [Fact]
    public void SigningInMergesTheServerScoresAndSendsNewBests()
    {
        Start("settings\t0000000003");
        Run("tap 100 100 2", "goal");
        // Before sign-in, finishing a level writes no highscores to the server.
        Assert.Null(Server("highscores"));
        FirebaseDatabase.DefaultInstance.RootReference.Child("users/local-user/highscores").SetValueAsync("02");
        // Signing in keeps the higher score per level from the local "1000000003" and the server's
        // "02", and writes the result back.
        Run("click menu", "click signin", "click menu");
        Assert.EndsWith("signed in", Shown("time"));
        Assert.Equal("1200000003", PlayerPrefs.GetString("settings"));
        Assert.Equal("1200000003", Server("highscores"));
        Assert.StartsWith("levels 1:1 2:2 3:0", Shown("levels"));
        // A new best of two stars on level 1 is sent to the server right away.
        Run("tap 100 100 2", "hit rotator", "hit rotator", "hit spin", "goal");
        Assert.Equal("2200000003", Server("highscores"));
    }
}
