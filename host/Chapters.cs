using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The chapters (SceneData assets) as the Unity project holds them, built in code: their characters, art, sound,
// localization keys and ink story (Assets/Stories, copied next to the program).
//   0 tutorial (mouse tutorial)      1 school (ranks, unlocks the chapter selection button)
//   2 localized chapter              3 QTE and special positions      4 multiple speakers, bubble flip, last resort
//   5 train, followed by 6 station   7..14, 16 short memories         15 Poupou's school (name and title)
//   17 pre-final (wipes the island)  18 final (Neil's scroll, final credits)
public static class Chapters
{
    // Characters: name used in the ink lines, number of images (the first one shown first), bubble color.
    static readonly Dictionary<string, (int images, Color color)> Cast = new Dictionary<string, (int, Color)>
    {
        { "Tim", (4, new Color(0.75f, 0.9f, 1f)) },
        { "Vicky", (4, new Color(1f, 0.8f, 0.85f)) },
        { "Augustin", (3, new Color(0.85f, 1f, 0.8f)) },
        { "Neil", (3, new Color(0.9f, 0.85f, 1f)) },
        { "Paolina", (3, new Color(1f, 0.95f, 0.7f)) },
        { "Angelo", (3, new Color(0.8f, 0.95f, 0.95f)) },
        { "Giovanni", (3, new Color(0.9f, 0.9f, 0.9f)) },
        { "Poupou", (3, new Color(1f, 0.85f, 0.7f)) },
    };

    public static SceneData[] Build()
    {
        return new[]
        {
            Scene(0, "chapter0_tutorial.ink", new[] { "Tim", "Vicky" }, unlocks: new[] { 2, 3 }),
            Scene(1, "chapter1_school.ink", new[] { "Tim", "Augustin" }, unlocks: new[] { 4 }, localized: true),
            Scene(2, "chapter2_localized.ink", new[] { "Tim", "Vicky" }, unlocks: new[] { 5 }, localized: true),
            Scene(3, "chapter3_rope.ink", new[] { "Neil", "Tim" }, unlocks: new[] { 7 }),
            Scene(4, "chapter4_coins.ink", new[] { "Tim", "Vicky" }, unlocks: new[] { 8 }),
            Scene(5, "chapter5_train.ink", new[] { "Paolina", "Angelo" }, unlocks: new[] { 9, 10 }, followUp: 6),
            Scene(6, "chapter6_station.ink", new[] { "Angelo", "Paolina" }),
            Scene(7, "memory.ink", new[] { "Tim" }, unlocks: new[] { 11 }),
            Scene(8, "memory.ink", new[] { "Tim" }, unlocks: new[] { 12 }),
            Scene(9, "memory.ink", new[] { "Tim" }, unlocks: new[] { 13 }),
            Scene(10, "memory.ink", new[] { "Tim" }, unlocks: new[] { 14 }),
            Scene(11, "memory.ink", new[] { "Tim" }, unlocks: new[] { 15 }),
            Scene(12, "memory.ink", new[] { "Tim" }, unlocks: new[] { 16 }),
            Scene(13, "memory.ink", new[] { "Tim" }),
            Scene(14, "memory.ink", new[] { "Tim" }),
            Scene(15, "chapter15_poupou.ink", new[] { "Poupou" }, localized: true),
            Scene(16, "memory.ink", new[] { "Tim" }),
            Scene(17, "chapter17_prefinal.ink", new[] { "Giovanni" }, unlocks: new[] { 18 }, preFinal: true),
            Scene(18, "chapter18_final.ink", new[] { "Neil" }, localized: true, final: true),
        };
    }

    // The Steam demo's chapters (GameManager.sceneListDemo replaces the list in demo mode): the first ones and
    // the demo's own memory, so that every id of the demo's attractions finds its chapter.
    public static SceneData[] BuildDemo()
    {
        return new[]
        {
            Scene(0, "chapter0_tutorial.ink", new[] { "Tim", "Vicky" }, unlocks: new[] { 2, 3 }),
            Scene(1, "chapter1_school.ink", new[] { "Tim", "Augustin" }, unlocks: new[] { 4 }, localized: true),
            Scene(2, "chapter2_localized.ink", new[] { "Tim", "Vicky" }, unlocks: new[] { 5 }, localized: true),
            Scene(3, "chapter3_rope.ink", new[] { "Neil", "Tim" }, unlocks: new[] { 7 }),
            Scene(4, "chapter4_coins.ink", new[] { "Tim", "Vicky" }),
            Scene(5, "chapter5_train.ink", new[] { "Paolina", "Angelo" }, followUp: 6),
            Scene(6, "chapter6_station.ink", new[] { "Angelo", "Paolina" }),
            Scene(7, "demo.ink", new[] { "Tim" }),
        };
    }

    static SceneData Scene(int id, string file, string[] cast, int[] unlocks = null, bool localized = false,
        int followUp = -1, bool preFinal = false, bool final = false)
    {
        var s = ScriptableObject.CreateInstance<SceneData>();
        s.name = "Scene" + id;
        s.sceneID = id;
        s.nameKey = "Chapter" + id + "Name";
        s.descriptionKey = "Chapter" + id + "Desc";
        s.triggerWarningKey = "Chapter" + id + "TW";
        s.triggerWarningExtendedKey = "Chapter" + id + "TWExt";
        s.sceneIcon = SceneKit.Sprite("chapter" + id + "_icon");
        s.sceneThumbnail = SceneKit.Sprite("chapter" + id + "_thumbnail");
        s.sceneThumbnailLocked = SceneKit.Sprite("chapter" + id + "_thumbnail_locked");
        s.backgroundLayer = SceneKit.Sprite("chapter" + id + "_background");
        s.inkAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Stories", file)));
        s.inkAsset.name = Path.GetFileNameWithoutExtension(file);

        s.characters = new CharacterData[cast.Length];
        for (int i = 0; i < cast.Length; i++)
            s.characters[i] = Character(cast[i]);

        s.sceneUnlockedAfter = unlocks ?? new int[0];
        s.music = SceneKit.Clips("chapter" + id + "_music", 2, 2f);
        s.ambientSounds = SceneKit.Clips("chapter" + id + "_ambient", 2, 3f);
        s.soundEffects = SceneKit.Clips("chapter" + id + "_sound", 2, 0.5f);
        s.choiceBranchSound = SceneKit.Clip("choice_branch", 0.3f);
        s.scrollingBackgroundSprites = SceneKit.Sprites("chapter" + id + "_scroll", 3);
        // where the choices of a "specialposition" tag go (screen coordinates of the 1920x1080 reference)
        s.specialPositions = new[] { new Vector3(560, 620, 0), new Vector3(960, 360, 0), new Vector3(1360, 620, 0) };
        s.useLocalization = localized;
        s.preFinalScene = preFinal;
        s.isFinalScene = final;
        s.followUpScene = followUp;
        // the follow-up chapter is played after its first part; the chapter selection shows the first part
        s.visibleInChapterSelection = id != 6;
        return s;
    }

    static CharacterData Character(string name)
    {
        var info = Cast[name];
        var c = ScriptableObject.CreateInstance<CharacterData>();
        c.name = name;
        c.Name = name;
        c.nameKey = "Char" + name;
        c.charaLayers = SceneKit.Sprites(name, info.images);
        c.bubbleBGColor = info.color;
        c.bubbleBGHighlightColor = Color.Lerp(info.color, Color.white, 0.5f);
        c.bubbleBGPressedColor = Color.Lerp(info.color, Color.black, 0.2f);
        c.voiceClips = SceneKit.Clips(name + "_voice", 3, 0.4f);
        return c;
    }
}
