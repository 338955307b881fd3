using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 11 to 16: the park, played through the host (new game, the days one after the other).
public class ParkTests
{
    const string Look = "look\n";

    /// <summary>
    /// The tile count of the island, taken from a look.
    /// </summary>
    static int Land(string look) => int.Parse(Regex.Match(look, @"land: (\d+) tiles").Groups[1].Value);
    /// <summary>
    /// One click on the current line, then a second for the next one to appear.
    /// </summary>
    const string Tap = "tap left\nwait 1\n";
    // The advisor's day-0 lines (the ID card stays 4 s), then the build tutorial up to the confirmed first ride.
    const string Intro = Tap + "wait 4.5\n" + Tap + Tap + "tap left\nwait 1.5\n";
    const string BuildTuto = "click buildButton\nwait 1.5\n" + Tap + "tap left\nwait 1.5\nclick nextButton\nwait 1.5\n" + Tap +
        "tap left\nwait 1.5\nclick previousButton\nwait 0.5\nclick validateSelectionButton\nwait 1.5\n" + Tap +
        "wait 0.5\npoint slot1\ntap left\nwait 2\nclick validationMenuYes\nwait 2\n";
    // The last advisor line, the memory screen, the chapter (skipped from the pause menu), the interscene, the next day.
    const string Memory = Tap + "tap left\nwait 12\n";
    /// <summary>
    /// Pauses the chapter, skips it, waits for the interscene and continues to the next day.
    /// </summary>
    const string Skip = "press Cancel\nwait 1\nclick skipButton\nwait 6\nclick continueButton\nwait 4\n";
    const string Day0 = StartTests.ThroughSplash + StartTests.NewGameToPark + Intro + BuildTuto + Memory + Skip;
    // Day 1: the advisor, two unlocks, the trigger-warning tutorial, the teacups on slot3.
    const string Morning1 = Tap + Tap + "tap left\nwait 1.5\n" + Tap + Tap;
    const string Warning = "click buildButton\nwait 1.5\n" + Tap + Tap + Tap + Tap + Tap + Tap + Tap + "tap left\nwait 1.5\n";
    const string Warned = "click triggerWarningButton\nwait 1\nclick closeButton\nwait 1.5\n" + Tap + "tap left\nwait 1.5\n";
    const string Day1 = Morning1 + Warning + Warned + "click nextButton\nwait 0.5\nclick validateSelectionButton\nwait 2\n" +
        "point slot3\ntap left\nwait 2\nclick validationMenuYes\nwait 1.5\n" + "tap left\nwait 12\n" + Skip;
    // Day 2: the camera tutorial (the view brought south), then the ghost train on slot4.
    const string CamTuto = Tap + "tap left\nwait 1.5\nmouse 960 60\nwait 4\nmouse 960 540\n" + Tap + "tap left\nwait 1.5\n" + Tap;
    const string Build2 = "mouse 960 540\nclick buildButton\nwait 1\nclick validateSelectionButton\nwait 1\npoint slot4\ntap left\nwait 2\n" +
        "click validationMenuYes\nwait 2\ntap left\nwait 12\n" + Skip;
    // Day 3: the advisor and an unlock, the coaster on slot2. Continue: a saved game, back to the park at the saved day.
    const string Morning3 = Tap + Tap + "tap left\nwait 1.5\n" + Tap;
    const string Build3 = Tap + "mouse 960 540\nclick buildButton\nwait 1\nclick validateSelectionButton\nwait 1\npoint slot2\ntap left\nwait 2\n" +
        "click validationMenuYes\nwait 2\ntap left\nwait 12\n" + Skip;
    const string ToDay3 = Day0 + Day1 + CamTuto + Build2;
    const string ToDay4 = ToDay3 + Morning3 + Build3;
    /// <summary>
    /// Days 0 to 3 are played once and shared. Tests copy this save so that none writes into it.
    /// </summary>
    static readonly Lazy<string> Day3Save = new Lazy<string>(() => { var s = HostRun.NewSave(); HostRun.Play(s, ToDay3); return s; });
    // Day 4: the advisor, three unlocks, the decoration tutorial's first lines; then the decoration window and its lines.
    const string Morning4 = Tap + "tap left\nwait 1.5\n" + Tap + Tap + Tap + Tap + Tap;
    const string DecoWindow = "click decoButton\nwait 1.5\n" + Tap + "tap left\nwait 1.5\n";
    const string Continue = "wait 1\nclick continueButton\nwait 20\nclick beginButton\nwait 12\n";

    /// <summary>
    /// Without a save each call starts from a fresh one, so earlier tests leave nothing behind.
    /// </summary>
    static string[] Play(string commands, string save = null) => HostRun.Looks(HostRun.Play(save ?? HostRun.NewSave(), commands));

    [Fact]
    public void DayZeroTheAdvisorTalksLineByLineThenTheBuildTutorialGoesStepByStep()
    {
        // Each Look adds one entry: looks[0] is the first advisor line, and the last is the ride
        // picked after the refused one.
        var looks = Play(StartTests.ThroughSplash + StartTests.NewGameToPark + "wait 2\n" + Look + Tap + Look + "wait 4.5\n" + Look + Tap + Tap +
            "tap left\nwait 1.5\n" + Look + "click buildButton\nwait 1.5\n" + Look + Tap + "tap left\nwait 1.5\nclick nextButton\nwait 1.5\n" +
            Look + Tap + "tap left\nwait 1.5\nclick validateSelectionButton\nwait 1.5\n" + Look + Tap + "click previousButton\nwait 0.5\n" +
            "click validateSelectionButton\nwait 1.5\n" + Look);
        Assert.Contains("advisor (orco_mood_1): \"Welcome to Orco Parc! I am Orco, your advisor.\"", looks[0]);
        Assert.Contains("last sound: sfx_orco_0", looks[0]);
        Assert.Contains("tutorial pointer: click to go on", looks[0]);
        Assert.Contains("advisor (orco_mood_2): \"Here is my card. Very official.\" [ID card shown]", looks[1]);
        Assert.Contains("last sound: sfx_orco_idcard", looks[1]);
        // the card goes away alone after 4 s, the next line comes
        Assert.Contains("advisor (orco_mood_0): \"For now the island is just our little pier.\"", looks[2]);
        Assert.DoesNotContain("ID card", looks[2]);
        Assert.Contains("park state: NONE (tutorial)", looks[3]);
        Assert.Contains("tutorial arrow on: buildButton", looks[3]);
        Assert.Contains("\"This is the build window.\"", looks[4]);
        Assert.DoesNotContain("nextButton", looks[4]);
        Assert.Contains("\"Each ride has a price and a memory.\"", looks[5]);
        Assert.Contains("text nameLabel: Teacups", looks[5]);
        // 20 coins with 5 in hand: the tutorial's own refusal
        Assert.Contains("\"Too expensive! Pick one you can pay.\"", looks[6]);
        Assert.Contains("\"Now choose a free spot near the pier.\"", looks[7]);
        Assert.Contains("placing: attraction_Wheel", looks[7]);
        Assert.Contains("slot1 (-6, -18): free", looks[7]);
    }

    [Fact]
    public void BuildingARideWarningNoMoneyCancelConfirmLandMemoryChapterAndTheNextDay()
    {
        // On day 1 the water slide is refused, a slot2 placement is declined, and the teacups go
        // on slot3. Then come the memory, the chapter with a chosen bubble, the journal and the
        // next day.
        var looks = Play(Day0 + Look + Morning1 + Warning + Look + "click triggerWarningButton\nwait 1\n" + Look + "click closeButton\nwait 1.5\n" +
            Tap + "tap left\nwait 1.5\nclick nextButton\nwait 0.5\nclick nextButton\nwait 0.5\nclick validateSelectionButton\nwait 1.5\n" + Look +
            Tap + "click previousButton\nwait 0.5\nclick validateSelectionButton\nwait 2\npoint slot2\ntap left\nwait 2\n" + Look +
            "click validationMenuNo\nwait 1\n" + Look + "point slot3\ntap left\nwait 2\nclick validationMenuYes\nwait 1.5\n" + Look +
            "tap left\nwait 2\n" + Look + "wait 10\n" + Look + "wait 1\ntap left\nwait 2\ntap left\nwait 2\nclick bubble#2\nwait 2\ntap left\nwait 2\n" +
            "press Cancel\nwait 1\nclick journalButton\nwait 1\n" + Look + "click exitButton\nwait 1\nclick resumeButton\nwait 1\n" + Skip + Look);
        // Money carried over from day 0 with the Big Wheel built.
        Assert.Contains("HUD: money 25 |", looks[0]);
        Assert.Contains("date Day 2 (day 1)", looks[0]);
        Assert.Contains("\"Good morning! Visitors came yesterday.\"", looks[0]);
        Assert.Contains("slot1 (-6, -18): Big Wheel (id 1, chapter 0)", looks[0]);
        Assert.Contains("[in the background]", looks[1]);
        Assert.Contains("tutorial arrow on: triggerWarningButton", looks[1]);
        Assert.Contains("top: contentWarningView", looks[2]);
        // 35 coins with 25 in hand: refused, the money stays
        Assert.Contains("text nameLabel: Water Slide", looks[3]);
        Assert.Contains("\"Not enough coins! You only have 25.\"", looks[3]);
        Assert.Contains("park state: VALIDATION", looks[4]);
        Assert.Contains("camera: (6, -18) FIXED", looks[4]);
        Assert.Contains("slot2 (6, -18): chosen, waiting for confirmation", looks[4]);
        // "No": back to choosing a slot, nothing paid
        Assert.Contains("park state: PLACEMENT", looks[5]);
        Assert.Contains("slot2 (6, -18): free", looks[5]);
        Assert.Contains("money 25 |", looks[5]);
        Assert.Contains("money 5 |", looks[6]);
        Assert.Contains("slot3 (-12, -10): Teacups (id 3, chapter 1) under construction", looks[6]);
        // the land grows around the new ride
        Assert.True(Land(looks[6]) > Land(looks[5]));
        Assert.Contains("memory screen: ", looks[7]);
        Assert.Contains("state: vignette", looks[8]);
        // the rank chosen fills the line in the journal too
        Assert.Contains("Tim: I want to be the cook. | Augustin: So you are the cook, and I stay the headmaster.", looks[9]);
        // next day: 5 + 10 a ride + 15
        Assert.Contains("HUD: money 40 |", looks[10]);
        Assert.Contains("date Day 3 (day 2)", looks[10]);
        Assert.Contains("\"The island grew in the night!\"", looks[10]);
    }

    [Fact]
    public void DecorationsFromDayFourBrowseBuyAndPlaceOnAFreeSlot()
    {
        var looks = Play(ToDay4 + Look + Morning4 + "click buildButton\nwait 1\n" + Look + "tap left\nwait 1.5\n" + DecoWindow +
            "mouse 1160 640\npress Submit\nwait 0.5\n" + Look + "click decoNextButton\nwait 0.5\n" + Look +
            "click decoPreviousButton\nwait 0.5\nclick decoValidateSelectionButton\nwait 1\npoint decoSlot0\ntap left\nwait 2\n" + Look +
            "click validationMenuYes\nwait 1.5\n" + Look);
        Assert.Contains("HUD: money 100 |", looks[0]);
        Assert.Contains("date Day 5 (day 4)", looks[0]);
        Assert.Contains("\"Good news: decorations have arrived!\"", looks[0]);
        Assert.Contains("\"Not that one: the decoration button!\"", looks[1]);
        // Submit with the cursor inside the window (its background fills it) leaves the window open
        Assert.Contains("text decoNameLabel: Palm Tree", looks[2]);
        Assert.Contains("text incomeLabel: Income: 1 coin a day", looks[2]);
        Assert.Contains("text decoNameLabel: Flower Bed", looks[3]);
        Assert.Contains("validationSentance: Place this decoration here?", looks[4]);
        Assert.Contains("HUD: money 95 |", looks[5]);
        Assert.Contains("decoSlot0 (0, -18): Palm Tree (COMMON)", looks[5]);
    }

    // A day-4 save with 34 coins (the cheapest ride left costs 30) and three decorations, one of each rarity.
    [Fact]
    public void ADecorationThatLeavesNoMoneyForARideIsRefusedAndDecorationsPayByRarity()
    {
        var save = HostRun.NewSave();
        HostRun.Play(save, ToDay4);
        var file = Path.Combine(save, "gamedata.json");
        // These replacements match the raw save text. If "money" or the three empty decoration
        // slots (-1) are written differently, nothing is replaced and the asserts fail later.
        var json = Regex.Replace(File.ReadAllText(file), "\"money\":\\d+", "\"money\":34");
        File.WriteAllText(file, Regex.Replace(json, "\"decoSlotSave\":\\[-1,-1,-1", "\"decoSlotSave\":[0,2,4"));
        var looks = Play(Continue + Morning4 + DecoWindow + "click decoValidateSelectionButton\nwait 1\n" + Look + Tap +
            "click crossDecoButton\nwait 1\nclick buildButton\nwait 1\nclick validateSelectionButton\nwait 1\nmouse 960 900\ndrag 960 220\n" +
            "point slot7\ntap left\nwait 2\nclick validationMenuYes\nwait 2\ntap left\nwait 12\n" + Skip + Look, save);
        Assert.Contains("\"Keep enough coins for a ride!\"", looks[0]);
        Assert.Contains("HUD: money 34 |", looks[0]);
        Assert.Contains("decoSlot2 (6, -10) off screen: Fountain (LUXURY)", looks[0]);
        // 34 - 30 for the carousel, then 10 a ride besides the pier (5), 15, and 1 + 3 + 5 for the decorations
        Assert.Contains("HUD: money 78 |", looks[1]);
        Assert.Contains("(day 5)", looks[1]);
    }

    // The day-3 save (events from day 3 on), its beach replaced by three known kinds: a tire, a coin and a bottle,
    // its island by the cells x -10..10, y -15..4.
    [Fact]
    public void TheBeachRubbishTreasuresBottlesAndFromDayThreeTheEvents()
    {
        // A copy, so the shared day-3 save stays as it was for the other tests.
        var save = Copy(Day3Save.Value);
        var file = Path.Combine(save, "gamedata.json");
        // [^\]]* stops at the first ']'. That works only because these arrays hold strings or flat
        // objects, never a nested array.
        var json = Regex.Replace(File.ReadAllText(file), "\"debrisID\":\\[[^\\]]*\\]", "\"debrisID\":[\"Debris_Tire\",\"Debris_Coin\",\"Debris_Bottle\"]");
        var cells = new System.Collections.Generic.List<string>();
        // 21 columns by 20 rows: 420 cells.
        for (int x = -10; x <= 10; x++)
            for (int y = -15; y <= 4; y++)
                cells.Add("{\"x\":" + x + ",\"y\":" + y + ",\"z\":0}");
        json = Regex.Replace(json, "\"islandTiles\":\\[[^\\]]*\\]", "\"islandTiles\":[" + string.Join(",", cells) + "]");
        // Positions are cells, and the looks show twice them in world units: (0, -10) shows as (0,
        // -20), and (-1, -8) as (-2, -16).
        File.WriteAllText(file, Regex.Replace(json, "\"debrisPosition\":\\[[^\\]]*\\]",
            "\"debrisPosition\":[{\"x\":0,\"y\":-10,\"z\":0},{\"x\":-1,\"y\":-8,\"z\":0},{\"x\":1,\"y\":-8,\"z\":0}]"));
        var looks = Play(Continue + Look + Morning3 + Look + "point debris1\ntap left\nwait 1.5\n" + Look + "point debris1\ntap left\nwait 1.5\n" + Look +
            "point debris1\ntap left\nwait 1\n" + Look + "wait 20\n" + Look, save);
        Assert.Contains("debris1 (0, -20): Old tire (DECHET -8%)", looks[0]);
        Assert.Contains("debris2 (-2, -16): Gold coin (TRESOR +5)", looks[0]);
        Assert.Contains("debris3 (2, -16): Bottle (BOUTEILLE)", looks[0]);
        // the day's new debris lie on the shore: the outer ring of cells
        var laid = Regex.Matches(looks[0], @"debris([4-9]|\d\d+) \((-?\d+), (-?\d+)\)");
        Assert.NotEmpty(laid);
        foreach (Match m in laid)
            Assert.True(Math.Abs(int.Parse(m.Groups[2].Value)) == 20 || m.Groups[3].Value == "-30" || m.Groups[3].Value == "8", m.Value);
        // Money and satisfaction are read before the clicks so the checks hold whatever the day
        // added.
        int money = int.Parse(Regex.Match(looks[1], "HUD: money (\\d+)").Groups[1].Value);
        int sat = int.Parse(Regex.Match(looks[1], "satisfaction (\\d+)%").Groups[1].Value);
        // the tire cleared: satisfaction up by its 8%; the coin: 5 coins; the bottle: its message
        Assert.Contains("satisfaction " + (sat + 8) + "%", looks[2]);
        Assert.DoesNotContain("(0, -20): Old tire", looks[2]);
        Assert.Contains("HUD: money " + (money + 5) + " |", looks[3]);
        Assert.Matches("bubble: \"[^\"]+\"", looks[4]);
        Assert.Contains("events:", looks[5]);
    }

    [Fact]
    public void VisitorsOneAndAHalfARideWalkAndAnswerAClick()
    {
        var looks = Play(Continue + Morning3 + Look + "wait 3\n" + Look + "point visitor2\ntap left\nwait 0.5\n" + Look + Tap + "wait 3\n" + Look, Copy(Day3Save.Value));
        // the pier and three rides: six visitors
        Assert.Contains("visitor6", looks[0]);
        Assert.DoesNotContain("visitor7", looks[0]);
        // Visitors walk, so their line changes within 3 s.
        Assert.NotEqual(Visitors(looks[0]), Visitors(looks[1]));
        Assert.Matches("visitor2 \\([^)]*\\)( off screen)? talking", looks[2]);
        Assert.Contains("bubble: \"", looks[2]);
        Assert.DoesNotContain("talking", looks[3]);
    }

    [Fact]
    public void CameraFollowsTheCursorAndDragsPauseStopsTheParkFocusWindowOpensTheJournal()
    {
        var looks = Play(Day0 + Day1 + Tap + "tap left\nwait 1.5\n" + Look + "mouse 960 60\nwait 4\n" + Look + "mouse 960 540\n" + Tap +
            "tap left\nwait 1.5\n" + Tap + "mouse 960 540\ndrag 600 300\n" + Look + "point slot1\ntap left\nwait 0.5\n" + Look +
            "click focusHistoryButton\nwait 1\n" + Look + "click exitButton\nwait 1\nmouse 960 540\nclick pauseButton\nwait 1.5\n" + Look +
            "wait 3\n" + Look + "tap left\nwait 1\nclick pauseButton\nwait 3\n" + Look + "mouse 960 1000\nwait 1\n" + Look + "point moneyGauge\n" + Look + "wait 1\n" + Look);
        Assert.Contains("camera: (0, 9.7)", looks[0]);
        Assert.Contains("tutorial arrow on: camera", looks[0]);
        // the cursor at the bottom of the screen brings the view south
        Assert.Contains("camera: (0, -26) FOLLOW_CURSOR", looks[1]);
        Assert.Contains("\"There you are! You can move the view that way.\"", looks[1]);
        Assert.Contains("camera: (5.6, -22.3)", looks[2]);
        Assert.Contains("focus window: Big Wheel (memory: ", looks[3]);
        Assert.Contains("top: journalView", looks[4]);
        Assert.Contains("(park paused)", looks[5]);
        Assert.Contains("\"The park is paused. Click again to wake it up.\"", looks[5]);
        // While the park is paused, the visitors do not move.
        Assert.Equal(Visitors(looks[5]), Visitors(looks[6]));
        Assert.DoesNotContain("park paused", looks[7]);
        // Clicking the pause button again wakes the park, and the visitors move once more.
        Assert.NotEqual(Visitors(looks[6]), Visitors(looks[7]));
        // the cursor at the top centre brings the view north, over the money gauge (the HUD) it does not
        Assert.True(CameraY(looks[8]) > CameraY(looks[7]));
        Assert.Equal(CameraY(looks[9]), CameraY(looks[10]));
    }

    /// <summary>
    /// Only gamedata.json is copied: the whole game state lives in it.
    /// </summary>
    static string Copy(string from)
    {
        var to = HostRun.NewSave();
        File.Copy(Path.Combine(from, "gamedata.json"), Path.Combine(to, "gamedata.json"));
        return to;
    }

    /// <summary>
    /// The invariant culture keeps "." as the decimal point whatever the machine locale.
    /// </summary>
    static float CameraY(string look) => float.Parse(Regex.Match(look, @"camera: \([-\d.]+, ([-\d.]+)\)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// The whole line from "visitors:" on, so any visitor moving changes it.
    /// </summary>
    static string Visitors(string look) => Regex.Match(look, "visitors:.*").Value;
}
