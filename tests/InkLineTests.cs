/*
 * Two xUnit facts each build a new InkManager and check its name, text and parameter reads, once
 * on a line with a speaker and parameters and once on plain narration.
 */
using UnityEngine;
using Xunit;

// How InkManager reads a story line "Name @ text @ param @ param".
public class InkLineTests
{
    static InkManager NewInkManager() => new GameObject("ink").AddComponent<InkManager>();

    [Fact]
    public void SplitsSpeakerTextAndParameters()
    {
        var ink = NewInkManager();
        const string line = "Tim @ Hello there @ position_2 @ bubblemood_1";
        Assert.Equal("Tim", ink.GetName(line));
        Assert.Equal("Hello there", ink.ParseTXT(line));
        // Parameters are found by their key, not their position, and come back whole, key
        // included.
        Assert.Equal("bubblemood_1", ink.GetAdditionalParam(line, "bubblemood"));
        Assert.Equal("position_2", ink.GetAdditionalParam(line, "position"));
        // A key with no matching parameter gives an empty string.
        Assert.Equal("", ink.GetAdditionalParam(line, "preview"));
    }

    [Fact]
    public void NarrationHasNoSpeakerNorParameters()
    {
        var ink = NewInkManager();
        const string line = "The rain falls on the island.";
        Assert.Equal("", ink.GetName(line));
        Assert.Equal(line, ink.ParseTXT(line));
        Assert.Equal("", ink.GetAdditionalParam(line, "lock"));
    }
}
