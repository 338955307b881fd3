using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 4, 5, 6, 9 and 10: settings, content warning, credits, pause in a chapter, journal.
public class MenuTests
{
    const string Menu = StartTests.ThroughSplash;
    const string Settings = "click settingsButton\nwait 1\n";

    // From the park of day 0 through the build tutorial to the first ride's chapter, "The arrival", two lines in.
    static readonly string ParkChapter = Menu + StartTests.NewGameToPark +
        string.Concat(System.Linq.Enumerable.Repeat("tap left\nwait 2\n", 7)) +
        "click buildButton\nwait 2\ntap left\nwait 2\ntap left\nwait 2\nclick nextButton\nwait 1\ntap left\nwait 2\ntap left\nwait 2\n" +
        "click previousButton\nwait 1\nclick validateSelectionButton\nwait 2\ntap left\nwait 2\npoint slot1\nwait 1\ntap left\nwait 2\n" +
        "click validationMenuYes\nwait 5\ntap left\nwait 3\ntap left\nwait 9\ntap left\nwait 3\ntap left\nwait 3\ntap left\nwait 3\n";

    [Fact]
    public void EachOptionChangesShowsItsValueAndIsKeptForTheNextStart()
    {
        // Both runs share this save, so the second start reads what the first one stored.
        var save = HostRun.NewSave();
        var looks = HostRun.Looks(HostRun.Play(save, Menu + Settings +
            "click HIDEVISUAL\nclick AUTOTEXT\nclick TEXTSPEED\nclick ALLOWDRAGDROP\nclick PARCCURSORSENSITIVITY\nclick COMMAND\nlook\n" +
            "click commandValidateButton\nwait 1\nlook\nclick displayCategory\nclick FONTID\nclick FONTSIZE\nclick PARCFONTID\nclick PARCFONTSIZE\n" +
            "click FULLSCREEN\nclick RESOLUTION\nclick soundCategory\nclick MUSICVOLUME\nclick SFXVOLUME\nclick AUDIOTYPE\nlook"));
        Assert.Contains("HIDEVISUAL \"Hide visual effects / Yes\"", looks[0]);
        Assert.Contains("AUTOTEXT \"Auto text / Yes\"", looks[0]);
        Assert.Contains("TEXTSPEED \"Auto text speed / Fast\"", looks[0]);
        Assert.Contains("ALLOWDRAGDROP \"Drag the park camera / No\"", looks[0]);
        Assert.Contains("PARCCURSORSENSITIVITY \"Park cursor speed / Fast\"", looks[0]);
        Assert.Contains("text commandsText:", looks[0]);
        // Validating the command screen closes it.
        Assert.DoesNotContain("commandsText", looks[1]);
        Assert.Contains("music: music_mainMenu (vol 0.90)", looks[2]);
        Assert.Contains("effects vol 0.90", looks[2]);
        Assert.Contains("MUSICVOLUME \"Music volume / 90%\"", looks[2]);
        Assert.Contains("AUDIOTYPE \"Audio output / Mono\"", looks[2]);

        looks = HostRun.Looks(HostRun.Play(save, "wait 1\nlook\nclick continueButton\nwait 2\nclick continueButton\nwait 20\nlook\n" + Settings + "look\nclick displayCategory\nlook"));
        Assert.Contains("fullscreenButton", looks[0]); // not fullscreen any more: the splash offers it
        Assert.Contains("music: music_mainMenu (vol 0.90)", looks[1]);
        Assert.Contains("TEXTSPEED \"Auto text speed / Fast\"", looks[2]);
        foreach (var shown in new[] { "Font / Font1", "Font size / Medium", "Park font / ParcFont1", "Park font size / Very large", "Fullscreen / No", "Resolution / 1600x900" })
            Assert.Contains(shown, looks[3]);
    }

    [Fact]
    public void MusicVolumeGoesUpByTenthsThenBackToSilence()
    {
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), Menu + Settings + "click soundCategory\nclick MUSICVOLUME\nclick MUSICVOLUME\nlook\nclick MUSICVOLUME\nlook"));
        // The volume starts at 0.80 and each click adds a tenth: 0.80, 0.90, 1.00, then 0.00
        // instead of 1.10.
        Assert.Contains("music: music_mainMenu (vol 1.00)", looks[0]);
        Assert.Contains("music: music_mainMenu (vol 0.00)", looks[1]);
        Assert.Contains("Music volume / 0%", looks[1]);
    }

    [Fact]
    public void LanguageOptionCyclesThroughTheFiveAndWrapsFromTheSplash()
    {
        var save = HostRun.NewSave();
        // This starts at the splash without Menu, so LANG is cycled before the main menu exists.
        // Five clicks go French, German, Spanish, Portuguese, then back to English.
        var looks = HostRun.Looks(HostRun.Play(save, "wait 1\n" + Settings + "click LANG\nlook\nclick LANG\nlook\nclick LANG\nlook\nclick LANG\nlook\nclick LANG\nlook"));
        Assert.Contains("Choisissez votre langue", looks[0]);
        Assert.Contains("LANG \"Langue / Français\"", looks[0]);
        Assert.Contains("settingsTitle: Einstellungen", looks[1]);
        Assert.Contains("settingsTitle: Ajustes", looks[2]);
        Assert.Contains("settingsTitle: Definições", looks[3]);
        Assert.Contains("LANG \"Language / English\"", looks[4]);
        Assert.Contains("Choose your language", looks[4]);
        // The wrap back to English is written to the save as index 0.
        Assert.Contains("\"language\":0", File.ReadAllText(Path.Combine(save, "gamedata.json")));
    }

    [Fact]
    public void DeleteAndDefaultAskFirstAndACancelledPromptChangesNothing()
    {
        // UNLOCKALLCHAPTERS gives the menu its chapter selection button, so a confirmed delete
        // shows by its absence. Each cancel must leave that button and the 90% volume as they
        // were.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), Menu + Settings +
            "click otherCategory\nclick UNLOCKALLCHAPTERS\nclick DELETE\nwait 1\nlook\nclick cancelButton\nwait 1\nclick closeButton\nwait 1\nlook\n" + Settings +
            "click soundCategory\nclick MUSICVOLUME\nclick otherCategory\nclick DEFAULT\nwait 1\nclick cancelButton\nwait 1\nclick soundCategory\nlook\n" +
            "click otherCategory\nclick DEFAULT\nwait 1\nclick confirmButton\nwait 1\nclick soundCategory\nlook\n" +
            "click otherCategory\nclick DELETE\nwait 1\nclick confirmButton\nwait 1\nclick closeButton\nwait 1\nlook"));
        Assert.Contains("promptText: Delete your save?", looks[0]);
        Assert.Contains("chapterSelectionButton", looks[1]);
        Assert.Contains("Music volume / 90%", looks[2]);
        // DEFAULT confirmed brings the volume back from 90% to its starting 80%.
        Assert.Contains("Music volume / 80%", looks[3]);
        Assert.Contains("music: music_mainMenu (vol 0.80)", looks[3]);
        Assert.DoesNotContain("chapterSelectionButton", looks[4]);
    }

    [Fact]
    public void AutoSpeedPreviewStaysAsLongAsAutoTextWouldKeepALine()
    {
        // The waits fall between the two durations. At 2.2 s the normal preview (about 2.6 s) is
        // still up, and 2 s after switching to fast (about 1.8 s) it is gone.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), Menu + Settings +
            "hover TEXTSPEED\nlook\nwait 2.2\nlook\nclick TEXTSPEED\nwait 2\nlook\nleave TEXTSPEED\nwait 1\nlook"));
        Assert.Contains("previewText: This is how fast", looks[0]);
        Assert.Contains("previewText", looks[1]); // normal speed: about 2.6 s for this line
        Assert.DoesNotContain("previewText", looks[2]); // fast: about 1.8 s
        Assert.Contains("Auto text speed / Fast", looks[2]);
        Assert.DoesNotContain("previewText", looks[3]);
    }

    [Fact]
    public void ParkHudSettingsAndTheCheatWhichTheMenuRefusesBeforeAPark()
    {
        // DEBUG clicked in the main menu adds nothing (money stays 5 in the park). Clicked from
        // the park it adds 500: 5 becomes 505.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), Menu + Settings + "click otherCategory\nclick DEBUG\nclick closeButton\nwait 1\n" +
            StartTests.NewGameToPark + "look\n" + Settings + "click otherCategory\nclick DEBUG\nclick soundCategory\nclick MUSICVOLUME\nlook"));
        Assert.Contains("money 5 ", looks[0]);
        // Settings opened from the park are stacked above it rather than replacing it.
        Assert.Contains("top: settingsView | stack: orcoParcLoadingView > parkView > settingsView", looks[1]);
        Assert.Contains("money 505 ", looks[1]);
        Assert.Contains("park music: music_parc_loop (vol 0.90)", looks[1]);
    }

    [Fact]
    public void ContentWarningAsksOnceForTheSpoilers()
    {
        // The first showMore asks before spoiling. Cancel keeps the details hidden, and after a
        // confirm the question is not asked again.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), Menu +
            "click contentWarningButton\nwait 1\nclick showMoreButton\nwait 1\nlook\nclick cancelButton\nwait 1\nlook\nclick showMoreButton\nwait 1\nclick confirmButton\nwait 1\nlook\n" +
            "click closeButton\nwait 1\nclick contentWarningButton\nwait 1\nclick showMoreButton\nwait 1\nlook"));
        Assert.Contains("spoil the story", looks[0]);
        Assert.DoesNotContain("journal", looks[1]);
        Assert.Contains("Each chapter lists its own warnings in the journal.", looks[2]);
        Assert.DoesNotContain("spoil the story", looks[3]);
        Assert.Contains("Each chapter lists its own warnings in the journal.", looks[3]);
    }

    [Fact]
    public void CreditsScrollPauseOnAClickAndGoBack()
    {
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), Menu +
            "click creditsButton\nwait 1\nlook\nwait 10\nlook\ntap left\nwait 5\nlook\ntap left\nwait 5\nlook\n" +
            "axis Mouse ScrollWheel 1\naxis Mouse ScrollWheel 0\nwait 1\nlook\nwait 5\nlook\nclick quitButton\nwait 1\nlook"));
        var at = new double[6];
        for (int i = 0; i < 6; i++)
            at[i] = double.Parse(Regex.Match(looks[i], @"scroll creditsScroll: ([\d.]+)%").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        Assert.True(at[1] > at[0]);
        // A tap pauses the scroll and the next tap resumes it.
        Assert.Equal(at[1], at[2]);
        Assert.True(at[3] > at[2]);
        // the mouse wheel pauses them too
        Assert.Equal(at[4], at[5]);
        Assert.Contains("top: mainMenuView", looks[6]);
    }

    [Fact]
    public void BackToTheMenuFromAChaptersPauseWhileItsNextLineIsComing()
    {
        // selectAnyChapter lets a new save open chapterEntry#3 without playing to it.
        var looks = HostRun.Looks(HostRun.Play(HostRun.NewSave(), Menu + "click chapterSelectionButton\nwait 1\nclick chapterEntry#3\nwait 4\n" +
            "tap left\nwait 2\npress Cancel\nwait 1\nclick menuButton\nwait 3\nlook", "--set", "selectAnyChapter=true"));
        // no prompt outside the park; the story stops with the chapter (its next line is not placed in the closed view)
        Assert.Contains("state: mainMenu | top: mainMenuView", looks[0]);
        Assert.Contains("music: music_mainMenu", looks[0]);
    }

    [Fact]
    public void PauseInAParkChapterJournalWarningSettingsMenuPromptAndSkip()
    {
        var save = HostRun.NewSave();
        // ParkChapter ends two lines into the chapter. The pause view is then walked through the
        // journal, the warning, a volume change (0.80 to 0.90), a cancelled menu prompt, resume
        // and skip.
        var looks = HostRun.Looks(HostRun.Play(save, ParkChapter + "press Cancel\nwait 1\nlook\nclick journalButton\nwait 1\nlook\nclick exitButton\nwait 1\n" +
            "click warningButton\nwait 1\nlook\nclick closeButton\nwait 1\n" + Settings + "click soundCategory\nclick MUSICVOLUME\nclick closeButton\nwait 1\n" +
            "click menuButton\nwait 1\nlook\nclick cancelButton\nwait 1\nclick resumeButton\nwait 1\nlook\npress Cancel\nwait 1\nclick skipButton\nwait 6\nlook\nclick continueButton\nwait 5\npress TogglePauseMenu\nwait 1\nlook\nclick resumeButton\nwait 1\npress TogglePauseMenu\nwait 1\nlook"));
        Assert.Contains("top: pauseView", looks[0]);
        Assert.Contains("paused (timeScale 0)", looks[0]);
        Assert.Contains("button journalChapter \"The arrival\"", looks[1]);
        Assert.Contains("historyText: The sun rises over a small island. | Tim: Hello!", looks[1]);
        Assert.Contains("warningName: The arrival", looks[2]);
        Assert.Contains("promptText: Return to the main menu?", looks[3]);
        // The volume changed from the pause applies to the chapter's music at once.
        Assert.Contains("music: chapter0_music_0 (vol 0.90)", looks[3]);
        Assert.Contains("top: vignetteView", looks[4]);
        // Resuming clears the paused state, so the chapter runs again.
        Assert.DoesNotContain("paused", looks[4]);
        Assert.Contains("state: interscene", looks[5]);
        // A skipped chapter is recorded in the save as such.
        Assert.Contains("(Chapter skipped)\"", File.ReadAllText(Path.Combine(save, "gamedata.json")));
        // after a chapter's pause, the park's pause opens each time
        Assert.Contains("top: pauseView", looks[6]);
        Assert.Contains("top: pauseView", looks[7]);
    }
}
