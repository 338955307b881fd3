using Xunit;

// Jobs 19 and 20: festival mode (R or inactivity sends the player back to a fresh menu) and the Steam demo.
public class ModeTests
{
    const string Settings = "click settingsButton\nwait 1\n";

    [Fact]
    public void FestivalRInTheParkGoesBackToTheMenuWithDefaultSettingsAndAFreshSave()
    {
        // AUTOTEXT is turned on before the park. After R, it must be back to No, and New game must
        // start at the exergue as on an empty save.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), StartTests.ThroughSplash + "look\n" + Settings +
            "click AUTOTEXT\nwait 1\nclick closeButton\nwait 1\n" + StartTests.NewGameToPark + "look\nkey R\nwait 3\nlook\n" + Settings +
            "look\nclick closeButton\nwait 1\nclick beginButton\nwait 2\nlook", "--set", "festimode=true"));
        // Festival mode offers no way to quit.
        Assert.DoesNotContain("quitButton", looks[0]);
        Assert.Contains("state: park", looks[1]);
        Assert.Contains("state: mainMenu", looks[2]);
        Assert.Contains("AUTOTEXT \"Auto text / No\"", looks[3]);
        Assert.Contains("state: exergue", looks[4]);
    }

    [Fact]
    public void FestivalRCountsInAChapterButNotInTheMenuAndInactivityCountsFromTheLastInput()
    {
        // R in the main menu does nothing, but in a chapter it ends it. The inactivity limit is
        // set to one minute, and only input restarts its count.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), StartTests.ThroughSplash + "key R\nwait 2\nlook\n" +
            "click chapterSelectionButton\nwait 1\nclick chapterEntry#2\nwait 4\ntap left\nwait 2\nkey R\nwait 3\nlook\n" +
            StartTests.NewGameToPark + "wait 40\nmouse 100 100\nwait 40\nlook\nwait 25\nlook",
            "--set", "festimode=true", "--set", "selectAnyChapter=true", "--set", "minuteOfInactivity=1"));
        Assert.Contains("top: mainMenuView", looks[0]);
        // No fade starts either, so R in the menu is ignored rather than replayed.
        Assert.DoesNotContain("fade", looks[0]);
        Assert.Contains("state: mainMenu", looks[1]);
        // 52 s without input, a move, 40 s: still there; 65 s more: a minute is over
        Assert.Contains("state: park", looks[2]);
        Assert.Contains("state: mainMenu", looks[3]);
    }

    // Buys the ride shown after `nexts` clicks on next in the build window (open, or opened first) and plays to its chapter;
    // a slot off screen is pointed at twice: the view scrolls towards it first.
    static string Build(int nexts, int slot, bool open = true)
    {
        // Pass open as false when a tutorial has already opened the build window.
        var s = open ? "click buildButton\nwait 1\n" : "";
        for (int i = 0; i < nexts; i++) s += "click nextButton\nwait 0.5\n";
        return s + "click validateSelectionButton\nwait 2\npoint slot" + slot + "\nwait 0.5\npoint slot" + slot + "\ntap left\nwait 2\nclick validationMenuYes\nwait 2\n" +
            EndTests.Taps(3, "1") + "wait 11\n";
    }

    /// <summary>
    /// Skips the day's chapter from the pause view and continues to the next morning.
    /// </summary>
    const string SkipToNextDay = "press TogglePauseMenu\nwait 1\nclick skipButton\nwait 3\nclick continueButton\nwait 3\n";

    [Fact]
    public void TheDemoHasItsButtonsItsChaptersAndRidesAndEndsOnDayFour()
    {
        // day 1 the teacups, day 2 (camera tutorial) the water slide, whose chapter 3 opens the demo's haunted house
        var output = HostRun.Play(HostRun.NewSave(), StartTests.ThroughSplash + "look\nclick demoContinueButton\nwait 3\nlook\nclick wishlistButton\nclick newsletterButton\n" +
            EndTests.Day0 + EndTests.Chapter0 + "click continueButton\nwait 3\n" + EndTests.Taps(5, "2") + EndTests.Day1 +
            Build(1, 2, false) + SkipToNextDay +
            "tap left\nwait 1\ntap left\nwait 1.5\nmouse 960 60\nwait 4\nmouse 960 540\n" + EndTests.Taps(3, "1.5") + Build(2, 3) + SkipToNextDay +
            EndTests.Taps(4, "1.5") + Build(2, 4) + "look\n" + SkipToNextDay + "key R\nwait 1\nlook\n" + EndTests.Taps(3, "1.5") + "look",
            "--set", "isSteamDemo=true", "--set", "startMoney=10");
        // After the last demo day, R must not act, because festival mode is off. The end lines
        // then lead to a menu offering only a new game.
        var looks = HostRun.Looks(output);
        // after the splash panels, the demo's own panel, until its button is clicked
        Assert.Contains("demoText:", looks[0]);
        Assert.Contains("betaLabel: Demo version", looks[1]);
        Assert.DoesNotContain("chapterSelectionButton", looks[1]);
        Assert.Contains("OpenURL: https://store.steampowered.com/app/", output);
        Assert.Contains("OpenURL: https://studio.example/newsletter", output);
        // the demo's chapter 7, not the full game's
        Assert.Contains("\"This is only a taste of the island.\"", looks[2]);
        // R is only for festival mode
        Assert.Contains("date Day 5 (day 4)", looks[3]);
        Assert.Contains("\"That's all for the demo!\"", looks[3]);
        Assert.Contains("state: mainMenu", looks[4]);
        Assert.Contains("beginButton \"New game\"", looks[4]);
    }
}
