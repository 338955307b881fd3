/*
 * Runs the game end to end through HostRun: each test writes a script of newline-separated
 * commands (taps, clicks on named objects or numbered entries, hovers, key presses, waits in
 * seconds and looks), plays it against a save, and asserts on the text snapshots that come back.
 * The helpers build these scripts: Open gets from the main menu into a chapter entry, Next is a
 * left tap followed by two seconds, Look asks for a snapshot, and Play runs with selectAnyChapter
 * forced on. The assertions read looks[i] in the order of the script's look commands, so adding or
 * removing a Look shifts every later index.
 */
using Xunit;

// Jobs 7 and 8: the chapter selection, and a chapter told in bubbles with its tags, choices and variables.
public class ChapterTests
{
    /// <summary>
    /// A Look placed right after Next sees the screen two seconds after the tap, and many scripts
    /// advance through a chapter in these blocks.
    /// </summary>
    const string Next = "tap left\nwait 2\n";
    const string Look = "look\n";

    // The chapter's first line comes at 3 s (the shake of a screenshake tag lasts 0.4 s), Open waits 4 s.
    static string Open(int entry, string wait = "4")
    {
        // For Open(2) the script clicks chapterSelectionButton, waits 1 s, clicks chapterEntry#2
        // and waits 4 s. Passing "3" stops at the moment the first line arrives, while its 0.4 s
        // shake is still running, which is how the shake assertions catch it.
        return StartTests.ThroughSplash + "click chapterSelectionButton\nwait 1\nclick chapterEntry#" + entry + "\nwait " + wait + "\n";
    }

    static string[] Play(string commands, string save = null, string set = "selectAnyChapter=true")
    {
        // A null save gets a fresh one. selectAnyChapter=true is always passed, and set adds a
        // second --set, which by default repeats that same setting.
        return HostRun.Looks(HostRun.Play(save ?? HostRun.NewSave(), commands, "--set", "selectAnyChapter=true", "--set", set));
    }

    [Fact]
    public void ChapterSelectionOpensOnceChapterOneIsFinishedAndPlaysOnlyUnlockedChapters()
    {
        // All three runs use the same save file, so whatever the second run writes is what the
        // third run reads.
        var save = HostRun.NewSave();
        var fresh = HostRun.Looks(HostRun.Play(save, StartTests.ThroughSplash + Look));
        // Before any chapter is finished, the main menu has no chapterSelectionButton.
        Assert.DoesNotContain("chapterSelectionButton", fresh[0]);

        // chapter 1 played to its end (selectAnyChapter), then a setting changed: the save is written
        var first = Play(Open(2) + Next + "wait 1\n" + Next + "click bubble#1\nwait 2\n" + Next + Next + Next + Next +
            "wait 2\n" + Look + "click backButton\nwait 1\nclick settingsButton\nwait 1\nclick TEXTSPEED\nwait 1", save);
        // first[0] is the only Look in that script, taken when the chapter has ended and before
        // backButton and the text speed click.
        Assert.Contains("state: chapterSelection", first[0]);

        // This run calls HostRun.Play directly instead of Play, so selectAnyChapter is off and
        // only chapters the save unlocks can start.
        var looks = HostRun.Looks(HostRun.Play(save, StartTests.ThroughSplash + "click chapterSelectionButton\nwait 1\nlook\n" +
            "click chapterEntry#1\nwait 4\nlook\nclick backButton\nwait 1\nlook\nclick chapterSelectionButton\nwait 1\nclick chapterEntry#2\nwait 4\nlook"));
        // In the expected text, each child of an element is on its own line, indented by two
        // spaces under it.
        Assert.Contains("chapterEntry \"The arrival\"\n  image thumbnail: chapter0_thumbnail_locked\n  image lockedIcon", looks[0]);
        Assert.Contains("chapterEntry \"The school\"\n  image thumbnail: chapter1_thumbnail\n", looks[0]);
        // Clicking the locked entry #1 and waiting 4 s leaves the chapter selection on screen,
        // while the unlocked entry #2 opens its vignette in looks[3].
        Assert.Contains("state: chapterSelection", looks[1]);
        Assert.Contains("state: mainMenu", looks[2]);
        // After backButton the main menu shows chapterSelectionButton, unlike on the fresh save in
        // the first run.
        Assert.Contains("chapterSelectionButton", looks[2]);
        Assert.Contains("state: vignette", looks[3]);
        Assert.Contains("\"Class! Today I hand out the ranks.\"", looks[3]);
    }

    [Fact]
    public void AChapterIsToldLineByLineWithItsChoicesToTheChapterSelection()
    {
        // Eight snapshots: at the first line's arrival, one second later, then after each Next or
        // choice, and finally 2 s after the last line.
        var looks = Play(Open(2, "3") + Look + "wait 1\n" + Look + Next + "wait 1\n" + Look + Next + Look + "tap left\nwait 1\nclick bubble#1\nwait 2\n" + Look +
            Next + Look + Next + Look + Next + Next + "wait 2\n" + Look);
        // the first line's screenshake tag shakes the scene
        Assert.Contains("screen shaking", looks[0]);
        // looks[1] comes one second after the first line, once the shake is over and the images,
        // music and first bubble are in place.
        Assert.Contains("state: vignette", looks[1]);
        Assert.Contains("music: chapter1_music_0", looks[1]);
        Assert.Contains("image background: chapter1_background", looks[1]);
        Assert.Contains("image character1: Augustin_1", looks[1]);
        Assert.Contains("bubble \"Class! Today I hand out the ranks.\" said by Augustin (not interactable)\n  image body: bubble_body_anger\n  image tail", looks[1]);
        Assert.Contains("\"Which rank do I get?\"", looks[2]);
        // the click that passes the last line shows the choices, a choice has its own mood
        Assert.Contains("button bubble \"I want to be the captain.\" said by Tim\n  image body: bubble_body_whisper", looks[3]);
        Assert.Contains("button bubble \"I want to be the cook.\" said by Tim\n", looks[3]);
        // After bubble#1 is clicked, the chosen line stays on screen as a non-interactable bubble
        // and the other choice is gone.
        Assert.Contains("\"I want to be the captain.\" said by Tim (not interactable)", looks[4]);
        Assert.DoesNotContain("cook", looks[4]);
        // RegisterTim: the rank chosen fills the line; bubblemood_0 brings the plain bubble back
        Assert.Contains("\"So you are the captain, and I stay the headmaster.\" said by Augustin (not interactable)\n  image body: bubble_body_none", looks[5]);
        // narration: no speaker, no tail
        Assert.Contains("\"A whisper that nobody writes in the journal.\"", looks[6]);
        Assert.DoesNotContain("image tail", looks[6]);
        // Two seconds after the last line, the chapter has given way to the chapter selection and
        // its music has stopped.
        Assert.Contains("state: chapterSelection", looks[7]);
        Assert.Contains("music: none", looks[7]);
    }

    [Fact]
    public void QteRefusesTheLockedChoicesAndTakesTheOpenOne()
    {
        // The third argument to Play adds hideVisual=true next to selectAnyChapter. Bubbles #2 and
        // #3 are clicked before #1, so looks[2] expects both refused choices to be still offered
        // with no reply yet, and looks[3] expects the reply to #1.
        var looks = Play(Open(4, "3") + Look + "wait 1\n" + Next + Next + Look + "click bubble#2\nwait 1\nclick bubble#3\nwait 2\n" + Look +
            "click bubble#1\nwait 2\n" + Next + Look + Next + Next + "wait 2\n" + Look, null, "hideVisual=true");
        // "Hide visual effects" on: the first line's screenshake tag leaves the scene where it is
        Assert.DoesNotContain("screen shaking", looks[0]);
        Assert.Contains("image character0: Neil_1", looks[1]);
        Assert.Contains("ambience: chapter3_ambient_0", looks[1]);
        Assert.Contains("\"Grab the rope\"", looks[1]);
        Assert.Contains("\"Let go\"", looks[2]);
        Assert.Contains("\"Scream\"", looks[2]);
        Assert.DoesNotContain("Phew", looks[2]);
        Assert.Contains("\"Phew. You held on.\"", looks[3]);
        Assert.Contains("state: chapterSelection", looks[4]);
        // Both the music and the ambience are expected to have stopped once the chapter is over.
        Assert.Contains("music: none | ambience: none", looks[4]);
    }

    [Fact]
    public void TheFollowUpChapterComesAfterItsFirstPartThenTheChapterSelection()
    {
        // Six snapshots: the first line, the next one, the line after the first choice, the first
        // line of the follow-up chapter, the settings screen after the MUSICVOLUME click, and the
        // chapter selection at the end.
        var looks = Play(Open(6) + Look + Next + Look + "tap left\nwait 1\nclick bubble#2\nwait 2\n" + Next + Look +
            Next + "tap left\nwait 1\nclick bubble#1\nwait 2\n" + Next + Next + "wait 3\n" + Look + Next + "wait 2\npress Cancel\nwait 1\n" +
            "click settingsButton\nwait 1\nclick soundCategory\nclick MUSICVOLUME\nlook\nclick closeButton\nwait 1\nclick resumeButton\nwait 1\n" +
            Next + "tap left\nwait 1\nclick bubble#1\nwait 2\n" + Next + Next + Next + "wait 2\n" + Look);
        // ScrollingBackground: each line moves the background on
        Assert.Contains("image background: chapter5_scroll_0", looks[0]);
        Assert.Contains("\"The train leaves tonight.\"", looks[0]);
        Assert.Contains("image background: chapter5_scroll_1", looks[1]);
        Assert.Contains("image character1: Angelo_1", looks[1]);
        Assert.Contains("\"I will remember it.\"", looks[2]);
        Assert.Contains("image loveBar: lovebar", looks[2]);
        // chapter 6 follows, its music at 80% of the volume (hardfixVolumeMusic_80), its additional ambience
        Assert.Contains("image background: chapter6_background", looks[3]);
        Assert.Contains("\"The train is gone. I can still hear her:\"", looks[3]);
        // With the 80% factor, 0.64 means a music volume of 0.8, and the 0.72 expected in looks[4]
        // after one click on MUSICVOLUME means 0.9 × 0.8.
        Assert.Contains("music: chapter6_music_0 (vol 0.64)", looks[3]);
        Assert.Contains("chapter6_ambient_1", looks[3]);
        // The first part's love bar is no longer shown once the follow-up chapter has started.
        Assert.DoesNotContain("loveBar", looks[3]);
        // the ambience's fade-out leaves the music's factor alone: a new volume keeps the chapter's 80%
        Assert.Contains("music: chapter6_music_0 (vol 0.72)", looks[4]);
        Assert.Contains("state: chapterSelection", looks[5]);
    }

    [Fact]
    public void TheNameChosenInPoupousChapterIsReadInTheFinalChapter()
    {
        // When the first chapter ends on the chapter selection, chapterEntry#18 is clicked
        // directly in the same run, so the name chosen with bubble#2 has to outlast the change of
        // chapter.
        var looks = Play(Open(15) + "tap left\nwait 2\nclick bubble#2\nwait 2\n" + Next + Look + Next + Next + "wait 2\n" +
            "click chapterEntry#18\nwait 4\n" + Look + Next + Look + Next + Look);
        Assert.Contains("\"Then I am Pouplume, the Wise.\"", looks[0]);
        Assert.Contains("image character0: Poupou_2", looks[0]);
        Assert.Contains("\"The island is empty now.\"", looks[1]);
        Assert.Contains("image neilBackground: neil_background", looks[1]);
        // The chosen name is expected inside a line of the later chapter, not only in the chapter
        // where it was picked.
        Assert.Contains("\"Pouplume, the Wise, do you remember the park?\"", looks[2]);
        // waitEndLoopNeil: the story waits for the music's loop to end, then its second music plays
        Assert.Contains("music: chapter18_music_1", looks[3]);
        Assert.Contains("\"It was a good park. The end.\"", looks[3]);
    }

    [Fact]
    public void TheTutorialShowsTheMouseHintAndTheTagsChangeImagesAndSounds()
    {
        // Open waits 4 s and then 3 more, so looks[0] is taken 7 s after the entry is clicked.
        var looks = Play(Open(1) + "wait 3\n" + Look + Next + Look + Next + Next + Next + "click bubble#2\nwait 2\n" + Next + Look);
        Assert.Contains("music: chapter0_music_0 (vol 0.80) | ambience: chapter0_ambient_0", looks[0]);
        Assert.Contains("\"The sun rises over a small island.\"", looks[0]);
        Assert.Contains("text tutoText: Click to continue", looks[0]);
        Assert.Contains("image character0: Tim_1", looks[1]);
        // The hint is on screen before the first tap and gone after it.
        Assert.DoesNotContain("tutoText", looks[1]);
        Assert.Contains("\"Either way, the day begins.\"", looks[2]);
        Assert.Contains("image character1: Vicky_1", looks[2]);
        // By looks[2], after the choice, the ambience has stopped while a second character is
        // shown.
        Assert.Contains("ambience: none", looks[2]);
    }

    [Fact]
    public void AutoModeTellsTheLinesAloneAndAChoicePreviewsItsImageWhileHovered()
    {
        // Open's 4 s plus 8 more pass with no tap, so any line shown by then comes from auto mode.
        // looks[0] and looks[1], 3 s apart, expect the same line, which is how the test shows the
        // story waiting for a click.
        var looks = Play(Open(3) + "wait 8\n" + Look + "wait 3\n" + Look + Next + "hover bubble#1\nwait 1\n" + Look +
            "leave bubble#2\nwait 1\n" + Look);
        // localized lines: the key's text; after endAuto the line waits for a click
        Assert.Contains("image character0: Tim_2", looks[0]);
        Assert.Contains("image character1: Vicky_2", looks[0]);
        Assert.Contains("\"Shall we climb to the top?\"", looks[0]);
        Assert.Contains("\"Shall we climb to the top?\"", looks[1]);
        // While bubble#1 is hovered, Tim's image becomes Tim_3; after the leave, looks[3] expects
        // Tim_2 again with the choice still offered.
        Assert.Contains("image character0: Tim_3", looks[2]);
        Assert.Contains("image character0: Tim_2", looks[3]);
        Assert.Contains("\"Yes, let's climb.\"", looks[3]);
    }

    [Fact]
    public void SeveralSpeakersTalkAtOnceBubblesFlipAndLastResortChoicesGoOneByOne()
    {
        var looks = Play(Open(5) + Next + Look + Next + Next + Look + "click bubble#1\nwait 2\n" + Look + "click bubble#2\nwait 2\n" +
            Next + Next + "click bubble#1\nwait 2\n" + Look + "click bubble#2\nwait 2\nclick bubble#3\nwait 2\n" + Look);
        Assert.Contains("\"Heads!\" said by Tim (not interactable)", looks[0]);
        // Both speakers' bubbles are on screen together, and only Vicky's is expected to be marked
        // locked.
        Assert.Contains("\"Tails!\" said by Vicky (locked) (not interactable)", looks[0]);
        Assert.Contains("button bubble \"Coin one: heads\"", looks[1]);
        // the clicked bubble flips to the next choice in its place, the other one stays
        Assert.Contains("button bubble \"Coin one: tails\" said by Tim\n  image body: bubble_body_none\n  button bubble \"Coin two: heads\"", looks[2]);
        // In looks[3] the choice "No." is no longer offered while "Never!" is, and no reply has
        // come yet. Only after bubbles #2 and #3 are clicked does Tim's answer appear in looks[4].
        Assert.DoesNotContain("\"No.\"", looks[3]);
        Assert.Contains("\"Never!\"", looks[3]);
        Assert.DoesNotContain("Good.", looks[3]);
        Assert.Contains("\"...Fine, yes.\" said by Tim (not interactable)", looks[4]);
    }
}
