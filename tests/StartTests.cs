/*
 * These tests start the game through HostRun. Each one makes a new save or reuses one, then passes
 * Play a script of wait, click, tap and look steps, sometimes with --set overrides. It checks the
 * snapshots that Looks returns, in the order of the script's look steps. The shared script
 * constants take a run past the splash panels to the main menu, or on to the park. When a save is
 * passed to a second Play call, that run starts with the first run's settings and progress.
 */
using Xunit;

// Jobs 1, 2, 3 and 18: start-up, new game, quit, save and continue.
public class StartTests
{
    /// <summary>
    /// Picks English, then continues past the reminder panel. The final 20-second wait lets the
    /// studio logo finish, so steps appended after this string start at the main menu.
    /// </summary>
    public const string ThroughSplash = "wait 1\nclick englishButton\nwait 2\nclick continueButton\nwait 20\n";
    /// <summary>
    /// The tap leaves the exergue early, and the continue click ends the computer intro. The
    /// 12-second wait lets the park load before later steps run.
    /// </summary>
    public const string NewGameToPark = "click beginButton\nwait 4\ntap left\nwait 2\nclick continueButton\nwait 12\n";

    [Fact]
    public void SplashPanelsComeInOrderInTheChosenLanguageThenTheMenu()
    {
        // The script has six look steps, so looks holds indexes 0 to 5. The left tap between
        // looks[3] and looks[4] is what removes the studio logo.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(),
            "wait 1\nlook\nclick frenchButton\nlook\nwait 2\nlook\nclick dontShowAgainToggle\nclick continueButton\nwait 1\nlook\ntap left\nwait 3\nlook\nwait 20\nlook"));
        Assert.Contains("Choose your language", looks[0]);
        Assert.Contains("Choisissez votre langue", looks[1]);
        Assert.Contains("reminderText", looks[2]);
        Assert.DoesNotContain("fullscreen", looks[2]);
        Assert.Contains("studioLogo", looks[3]);
        Assert.DoesNotContain("studioLogo", looks[4]);
        Assert.Contains("state: mainMenu", looks[5]);
        Assert.Contains("\"Nouvelle partie\"", looks[5]);
    }

    [Fact]
    public void FullscreenPromptOnlyWhenNotFullscreenAndTheArteReminderHiddenByItsSetting()
    {
        // Play takes --set overrides after the script. Here fullscreen=false is what makes the
        // fullscreen prompt appear.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), "wait 1\nclick englishButton\nwait 2\nlook", "--set", "fullscreen=false"));
        Assert.Contains("fullscreenButton", looks[0]);
        looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), "wait 1\nclick englishButton\nwait 2\nlook", "--set", "hideArte=true"));
        Assert.DoesNotContain("reminderText", looks[0]);
        Assert.Contains("studioLogo", looks[0]);
    }

    [Fact]
    public void SecondStartSkipsTheFirstLaunchPanelsAndKeepsTheSettings()
    {
        var save = HostRun.NewSave();
        // The first run only prepares the save. It chooses German, ticks the don't-show-again
        // toggle and switches AUTOTEXT on, and the second run must then find all three.
        HostRun.Play(save, "wait 1\nclick germanButton\nwait 2\nclick dontShowAgainToggle\nclick continueButton\nwait 20\nclick settingsButton\nwait 1\nclick AUTOTEXT\nwait 1");
        var looks = HostRun.Looks(HostRun.Play(save, "wait 1\nlook\nwait 20\nclick settingsButton\nwait 1\nlook"));
        Assert.DoesNotContain("languageTitle", looks[0]);
        Assert.DoesNotContain("reminderText", looks[0]);
        Assert.Contains("\"Neues Spiel\"", looks[1]);
        Assert.Contains("AUTOTEXT \"Automatischer Text / Ja\"", looks[1]);
    }

    [Fact]
    public void NewGameGoesThroughExergueAndComputerToThePark()
    {
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), ThroughSplash +
            "click beginButton\nwait 2\nlook\nwait 2\ntap left\nwait 2\nlook\nclick continueButton\nwait 12\nlook"));
        Assert.Contains("state: exergue", looks[0]);
        Assert.Contains("state: computerIntro", looks[1]);
        Assert.Contains("state: park", looks[2]);
        Assert.Contains("money 5", looks[2]);
        Assert.Contains("(day 0)", looks[2]);
    }

    [Fact]
    public void ExergueGoesOnAloneAfterThirteenSeconds()
    {
        // The first look comes after 10 seconds and the second after 16. Because 10 < 13 < 16, the
        // two looks fall on either side of the thirteen-second change.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), ThroughSplash + "click beginButton\nwait 10\nlook\nwait 6\nlook"));
        Assert.Contains("state: exergue", looks[0]);
        Assert.Contains("state: computerIntro", looks[1]);
    }

    [Fact]
    public void ContinueOnAStartedGameGoesStraightToThePark()
    {
        var save = HostRun.NewSave();
        HostRun.Play(save, ThroughSplash + NewGameToPark);
        var looks = HostRun.Looks(HostRun.Play(save, "wait 1\nclick continueButton\nwait 20\nlook\nclick beginButton\nwait 3\nlook"));
        Assert.Contains("beginButton \"Continue\"", looks[0]);
        Assert.Contains("state: park", looks[1]);
    }

    [Fact]
    public void QuitAsksForConfirmation()
    {
        var output = HostRun.Play(HostRun.NewSave(), ThroughSplash +
            "click quitButton\nwait 1\nlook\nclick cancelButton\nwait 1\nlook\nclick quitButton\nwait 1\nclick confirmButton\nlook");
        var looks = HostRun.Looks(output);
        Assert.Contains("Quit the game?", looks[0]);
        Assert.Contains("top: mainMenuView", looks[1]);
        // The final look comes after confirmButton and adds no snapshot, which shows the
        // application has already quit.
        Assert.Equal(2, looks.Length);
        Assert.Contains("Application quit.", output);
    }
}
