using Xunit;

// Jobs 12 (end to end) and 17: a ride's memory plays its chapter from the park, the interscene leads to the next day;
// the pre-final chapter wipes the island, the last ride is built on it and the final chapter ends the game.
public class EndTests
{
    /// <summary>
    /// Taps(2, "1") gives "tap left\nwait 1\ntap left\nwait 1\n".
    /// </summary>
    public static string Taps(int n, string wait)
    {
        var s = "";
        for (int i = 0; i < n; i++) s += "tap left\nwait " + wait + "\n";
        return s;
    }

    // New game, day 0: the advisor's build tutorial (the teacups refused, the wheel bought and built on slot 1).
    public static readonly string Day0 = "click beginButton\nwait 4\ntap left\nwait 2\nclick continueButton\nwait 8\ntap left\nwait 6\n" +
        Taps(3, "1") + "wait 0.5\nclick buildButton\nwait 1.5\n" + Taps(2, "1") + "wait 0.5\nclick nextButton\nwait 1.5\n" + Taps(2, "1") +
        "wait 0.5\nclick validateSelectionButton\nwait 1.5\ntap left\nwait 1.5\nclick previousButton\nwait 0.5\nclick validateSelectionButton\n" +
        "wait 1.5\ntap left\nwait 3\npoint slot1\ntap left\nwait 2\nclick validationMenuYes\nwait 2\n" + Taps(2, "1") + "wait 1\n";
    // Its memory, chapter 0 (one choice), the interscene.
    public static readonly string Chapter0 = "wait 12\n" + Taps(4, "2") + "click bubble\nwait 2\n" + Taps(2, "2") + "wait 3\n";
    // Day 1: the build window's warning tutorial.
    public static readonly string Day1 = "click buildButton\nwait 1.5\n" + Taps(8, "1.5") +
        "click triggerWarningButton\nwait 1\nclick closeButton\nwait 1.5\n" + Taps(2, "1.5");

    [Fact]
    public void AMemoryPlaysItsChapterThenTheIntersceneLeadsToTheNextDayWithItsIncomeAndUnlocks()
    {
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), StartTests.ThroughSplash + Day0 + "look\nwait 12\nlook\n" +
            Taps(4, "2") + "click bubble\nwait 2\n" + Taps(2, "2") + "wait 3\nlook\nclick continueButton\nwait 3\nlook\n" +
            Taps(2, "1.5") + "tap left\nwait 2\nlook\ntap left\nwait 2\nlook\ntap left\nwait 2\nlook\nclick journalButton\nwait 1\nlook"));
        Assert.Contains("memory screen: The arrival", looks[0]);
        Assert.Contains("Big Wheel (id 1, chapter 0)", looks[0]);
        Assert.Contains("state: vignette", looks[1]);
        Assert.Contains("\"The sun rises over a small island.\"", looks[1]);
        // from the park the chapter ends in the interscene, then the next day: 0 + 10 a ride beyond the pier + 15
        Assert.Contains("state: interscene", looks[2]);
        Assert.Contains("continueButton \"Back to the park\"", looks[2]);
        // 25 = 0 + 10 + 15, as the comment above gives.
        Assert.Contains("HUD: money 25 | satisfaction", looks[3]);
        Assert.Contains("date Day 2 (day 1)", looks[3]);
        Assert.Contains("\"Good morning! Visitors came yesterday.\"", looks[3]);
        // chapter 0 opens chapters 2 and 3: their rides, and no other
        Assert.Contains("New ride unlocked! Ghost Train", looks[4]);
        Assert.Contains("New ride unlocked! Water Slide", looks[5]);
        Assert.Contains("park state: NONE", looks[6]);
        Assert.Contains("historyText: The sun rises over a small island. | Tim: Hello!", looks[7]);
        Assert.Contains("Tim: Let's build a park here. | Vicky: Either way, the day begins.", looks[7]);
    }

    [Fact]
    public void TheFinalChapterEndsTheGameOnlyWhenPlayedFromThePark()
    {
        // From the chapter selection the final chapter goes back to the selection, not to the
        // credits.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), StartTests.ThroughSplash +
            "click chapterSelectionButton\nwait 1\nclick chapterEntry#18\nwait 4\n" + Taps(4, "3") + "look", "--set", "selectAnyChapter=true"));
        Assert.Contains("state: chapterSelection", looks[0]);
    }

    [Fact]
    public void ThePreFinalChapterWipesTheIslandAndTheLastRideEndsInTheFinalCredits()
    {
        // A tester's shortcut: chapters 15 and 16 seen from the chapter selection (skipped), which opens Giovanni's stand
        // on day 1; the money to pay for it from the start (startMoney), as set in the inspector.
        var save = HostRun.NewSave();
        // Pauses the chapter and skips it, which counts it as seen.
        const string skip = "wait 4\npress TogglePauseMenu\nwait 1\nclick skipButton\nwait 4\n";
        var first = HostRun.Looks(HostRun.Play(save, StartTests.ThroughSplash + "click chapterSelectionButton\nwait 1\nclick chapterEntry#15\n" +
            skip + "click chapterEntry#16\n" + skip + "click backButton\nwait 1\n" + Day0 + Chapter0 + "click continueButton\nwait 3\n" +
            Taps(5, "2") + "look\n" + Taps(1, "2") + Day1 + Taps(3, "0.5").Replace("tap left", "click nextButton") +
            "click validateSelectionButton\nwait 1\nlook\nclick cancelButton\nwait 1\nclick validateSelectionButton\nwait 1\nclick confirmButton\nwait 1.5\n" +
            "point slot2\ntap left\nwait 2\nclick validationMenuYes\nwait 2\n" + Taps(3, "1") + "look\nwait 11\n" + Taps(6, "2") +
            "wait 3\nlook\nclick continueButton\nwait 3\nlook", "--set", "selectAnyChapter=true", "--set", "startMoney=10"));
        Assert.Contains("New ride unlocked! Giovanni's Stand", first[0]);
        // The prompt is cancelled once, then validated again and confirmed.
        Assert.Contains("promptText: This is the last memory. Build it?", first[1]);
        Assert.Contains("memory screen: The excavators", first[2]);
        Assert.Contains("continueButton \"Back to the park, one last time\"", first[3]);
        Assert.Contains("(island wiped)", first[4]);
        Assert.Contains("\"The island... it's empty.\"", first[4]);
        Assert.DoesNotContain("Big Wheel", first[4]);

        // next start: the game's own save continues on the empty island; the last ride, its chapter, the credits
        var looks = HostRun.Looks(HostRun.Play(save, "wait 1\nclick continueButton\nwait 20\nlook\nclick beginButton\nwait 3\n" + Taps(5, "1.5") +
            "click buildButton\nwait 1.5\nlook\nclick validateSelectionButton\nwait 1.5\npoint slot0\ntap left\nwait 2\n" +
            "click validationMenuYes\nwait 2\n" + Taps(2, "1.5") + "look\n" + Taps(2, "1.5") + "wait 10\n" + Taps(4, "3") +
            "look\nclick quitButton\nwait 1\nclick confirmButton\nwait 2\nlook"));
        Assert.DoesNotContain("chapterSelectionButton", looks[0]);
        Assert.Contains("nameLabel: The Last Ride", looks[1]);
        Assert.Contains("memory screen: The empty island", looks[2]);
        // The last ride stands on slot0 of the emptied island.
        Assert.Contains("slot0 (0, -26): The Last Ride (id 16, chapter 18)", looks[2]);
        Assert.Contains("state: credits", looks[3]);
        // the game is beaten (every chapter open) and the save starts anew
        Assert.Contains("state: mainMenu", looks[4]);
        Assert.Contains("beginButton \"New game\"", looks[4]);
        Assert.Contains("chapterSelectionButton", looks[4]);
    }
}
