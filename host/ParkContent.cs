/*
 * Builds the park's game data at runtime as new Unity ScriptableObject instances, filling each
 * from a compact table or from literal values. Asset names and localization keys are derived from
 * a short stem, and sprites and sounds are fetched from SceneKit under those names. The only
 * shared state is the readonly rows table. Every public factory call creates fresh objects, so two
 * calls never return the same instances.
 */
using UnityEngine;

// The park's content, as the Unity project's assets would hold it: attractions, decorations, debris and
// events, the advisor's lines. Plain data; the texts are localization keys (Assets/Resources/Localization.tsv).
public static class ParkContent
{
    // ---- attractions ----
    // One row an entry of ParcManager.attractionDatas (index = row):
    // attractionID, chapter sceneID, price, danger level (1..3), key stem, type, relation, slot (-1: not built at start).
    // The ponton is id 0 on slot 0; ids 0, 1 and 3 are open at start (ParcManager.InitSave);
    // index 16 is the attraction that NewDay shows for id 17 (Giovanni), index 17 the last one, built on the empty island;
    // index 18 holds chapter 16, which NewDay needs seen (with 15) to open Giovanni.
    // Chapters (host/Chapters.cs): 0 tutorial, 1 school, 2, 3 rope, 4, 5 train (followed by 6), 7..16, 17 pre-final, 18 final.
    // The ponton is never built, so it holds the follow-up chapter 6, which no attraction plays on its own.
    static readonly (int id, int scene, int price, int danger, string stem, string type, string relation, int slot)[] rows =
    {
        (0, 6, 0, 1, "Ponton", "AttrType_Base", "Relation_Self", 0),
        (1, 0, 5, 1, "Wheel", "AttrType_Family", "Relation_Friend", -1),
        (2, 2, 15, 2, "GhostTrain", "AttrType_Scary", "Relation_Family", -1),
        (3, 1, 20, 1, "Teacups", "AttrType_Family", "Relation_Love", -1),
        (4, 4, 25, 2, "Coaster", "AttrType_Thrill", "Relation_Friend", -1),
        (5, 5, 30, 1, "Carousel", "AttrType_Family", "Relation_Family", -1),
        (6, 3, 35, 3, "WaterSlide", "AttrType_Water", "Relation_Self", -1),
        (7, 7, 40, 2, "HauntedHouse", "AttrType_Scary", "Relation_Love", -1),
        (8, 8, 45, 1, "BumperCars", "AttrType_Thrill", "Relation_Friend", -1),
        (9, 9, 50, 2, "DropTower", "AttrType_Thrill", "Relation_Family", -1),
        (10, 10, 55, 3, "Mirrors", "AttrType_Scary", "Relation_Self", -1),
        (11, 11, 60, 1, "LogFlume", "AttrType_Water", "Relation_Love", -1),
        (12, 12, 65, 2, "PirateShip", "AttrType_Thrill", "Relation_Friend", -1),
        (13, 13, 70, 2, "Swings", "AttrType_Family", "Relation_Family", -1),
        (14, 14, 75, 3, "Circus", "AttrType_Show", "Relation_Self", -1),
        (15, 15, 80, 2, "Aquarium", "AttrType_Water", "Relation_Love", -1),
        (17, 17, 30, 3, "Giovanni", "AttrType_Show", "Relation_Friend", -1),
        (16, 18, 0, 3, "LastRide", "AttrType_Thrill", "Relation_Self", -1),
        (18, 16, 85, 1, "Lighthouse", "AttrType_Show", "Relation_Family", -1),
    };

    /// <summary>
    /// Builds one AttractionData per table row, 19 in all, in table order, so each array index
    /// equals its row index.
    /// </summary>
    public static AttractionData[] Attractions() => Attractions(rows.Length);

    // The demo's park: the ponton and the first seven attractions (same ids and chapters).
    public static AttractionData[] AttractionsDemo() => Attractions(8);

    // The first count rows.
    static AttractionData[] Attractions(int count)
    {
        // count must not exceed rows.Length, or rows[row] throws IndexOutOfRangeException; a count
        // of zero returns an empty array.
        var res = new AttractionData[count];
        for (int i = 0; i < count; i++)
            res[i] = Attraction(i);
        return res;
    }

    /// <summary>
    /// Every key and asset name comes from the stem. For the Wheel row that gives the asset name
    /// Attraction_Wheel, the keys Attr_Wheel_Name, Attr_Wheel_Desc and Attr_Wheel_Quote, and the
    /// sprites attraction_Wheel and attraction_focus_Wheel.
    /// </summary>
    static AttractionData Attraction(int row)
    {
        var r = rows[row];
        var a = ScriptableObject.CreateInstance<AttractionData>();
        a.name = "Attraction_" + r.stem;
        a.nameKey = "Attr_" + r.stem + "_Name";
        a.descriptionKey = "Attr_" + r.stem + "_Desc";
        a.quoteKey = "Attr_" + r.stem + "_Quote";
        a.typeKey = r.type;
        a.relationTypeKey = r.relation;
        a.image = SceneKit.Sprite("attraction_" + r.stem);
        a.focusImage = SceneKit.Sprite("attraction_focus_" + r.stem);
        a.dangerLevel = r.danger;
        a.animator = Controller("anim_attraction_" + r.stem);
        a.sounds = SceneKit.Clips("sfx_attraction_" + r.stem, 2, 1.5f);
        a.price = r.price;
        // The id is copied from the row, not taken from its position, so from index 16 on the id
        // can differ from the index: index 16 holds id 17, index 17 holds id 16, and index 18
        // holds id 18 with chapter 16.
        a.attractionID = r.id;
        a.sceneID = r.scene;
        // slodId takes the slot column unchanged: 0 for the ponton and -1 for every other row.
        a.slodId = r.slot;
        return a;
    }

    // ---- decorations: decoID = index; rarity gives the daily income (1, 3, 5) ----
    public static DecoData[] Decorations()
    {
        // Array order sets each entry's index, which must stay equal to its decoID, so an entry
        // added mid-list needs renumbered ids. Prices rise with rarity: COMMON 5, MEDIUM 10 to 12,
        // LUXURY 20 to 25.
        return new[]
        {
            Deco(0, "Palm", Rarity.COMMON, 5, 4),
            Deco(1, "Flowers", Rarity.COMMON, 5, 4),
            Deco(2, "Bench", Rarity.MEDIUM, 10, 5),
            Deco(3, "Statue", Rarity.MEDIUM, 12, 6),
            Deco(4, "Fountain", Rarity.LUXURY, 20, 7),
            Deco(5, "Windmill", Rarity.LUXURY, 25, 9),
        };
    }

    static DecoData Deco(int id, string stem, Rarity rarity, int price, int day)
    {
        var d = ScriptableObject.CreateInstance<DecoData>();
        d.name = "Deco_" + stem;
        d.nameKey = "Deco_" + stem + "_Name";
        d.descriptionKey = "Deco_" + stem + "_Desc";
        d.image = SceneKit.Sprite("deco_" + stem);
        d.sounds = SceneKit.Clips("sfx_deco_" + stem, 1, 1f);
        d.rarity = rarity;
        d.price = price;
        d.decoID = id;
        // The last argument becomes dayUnlockID, for example 4 for the Palm and Flowers and 9 for
        // the Windmill.
        d.dayUnlockID = day;
        return d;
    }

    // ---- the beach: debris kinds (allDebris[5], the bottle, is the first debris of day 3) ----
    public static DebrisData[] Debris(GameObject splashFX)
    {
        // The six spawn percentages (30, 20, 10, 15, 10 and 15) add up to 100.
        var can = Debris("Debris_Can", DebrisType.DECHET, 30);
        can.satisfactionValue = 5;
        var weed = Debris("Debris_Seaweed", DebrisType.DECHET, 20);
        weed.satisfactionValue = 3;
        // Only the seaweed gets alternative looks: three sprites under debris_seaweed.
        weed.variousAppearances = SceneKit.Sprites("debris_seaweed", 3);
        var tire = Debris("Debris_Tire", DebrisType.DECHET, 10);
        tire.satisfactionValue = 8;
        var coin = Debris("Debris_Coin", DebrisType.TRESOR, 15);
        coin.bonusValue = 5;
        coin.deleteFX = splashFX;
        var chest = Debris("Debris_Chest", DebrisType.TRESOR, 10);
        chest.bonusValue = 15;
        // After a click the chest switches to its open sprite, and it is the only beach debris
        // with an interactTime, set to 1.
        chest.afterClicImage = SceneKit.Sprite("debris_chest_open");
        chest.interactTime = 1f;
        var bottle = Debris("Debris_Bottle", DebrisType.BOUTEILLE, 15);
        // The bottle gets six message keys, Bottle_0 to Bottle_5; the water and sky message events
        // below get three each.
        bottle.messageKeys = new[] { "Bottle_0", "Bottle_1", "Bottle_2", "Bottle_3", "Bottle_4", "Bottle_5" };
        return new[] { can, weed, tire, coin, chest, bottle };
    }

    // ---- events from day 3: on the water, in the sky, the weather ----
    public static DebrisData[] WaterEvents()
    {
        // Both water events spawn at 50 percent and move horizontally, the whale more slowly (1.5
        // against 2). With deleteOnInteract false, the whale is not removed on interaction.
        var whale = Debris("Event_Whale", DebrisType.TRESOR, 50, MoveType.HORIZONTAL, 1.5f);
        whale.bonusValue = 3;
        whale.deleteOnInteract = false;
        var boat = Debris("Event_Boat", DebrisType.BOUTEILLE, 50, MoveType.HORIZONTAL, 2f);
        boat.messageKeys = new[] { "Boat_0", "Boat_1", "Boat_2" };
        return new[] { whale, boat };
    }

    public static DebrisData[] SkyEvents()
    {
        var plane = Debris("Event_Plane", DebrisType.TRESOR, 50, MoveType.MOVE, 5f);
        plane.bonusValue = 2;
        // The plane is also kept on interaction, and it must leave the screen before it is
        // deleted.
        plane.leaveScreenBeforeDelete = true;
        plane.deleteOnInteract = false;
        var balloon = Debris("Event_Balloon", DebrisType.BOUTEILLE, 50, MoveType.MOVE, 1.5f);
        balloon.messageKeys = new[] { "Balloon_0", "Balloon_1", "Balloon_2" };
        return new[] { plane, balloon };
    }

    public static DebrisData[] MeteoEvents()
    {
        // Both weather events use the TRESOR type but have hasInteraction set to false, so neither
        // offers an interaction.
        var cloud = Debris("Event_Cloud", DebrisType.TRESOR, 50, MoveType.HORIZONTAL, 1f);
        cloud.hasInteraction = false;
        var rain = Debris("Event_Rain", DebrisType.TRESOR, 50, MoveType.IMMOBILE, 0f);
        rain.hasInteraction = false;
        // The rain is immobile with speed 0 and has its own animator, and it ends by
        // autoDestroyTime at 8.
        rain.autoDestroyTime = 8f;
        rain.animator = Controller("anim_rain");
        return new[] { cloud, rain };
    }

    /// <summary>
    /// The defaults, IMMOBILE movement and speed 0, are what every beach debris uses. The key is
    /// lowercased only for asset lookups, so Debris_Can gives the sprite debris_can and the sounds
    /// under sfx_debris_can, while NameKey keeps the original case.
    /// </summary>
    static DebrisData Debris(string key, DebrisType type, float percentage, MoveType move = MoveType.IMMOBILE, float speed = 0f)
    {
        var d = ScriptableObject.CreateInstance<DebrisData>();
        // Because the key also becomes the object name, renaming a key changes the saved name as
        // well as the sprite and sound lookups.
        d.name = key; // saved by name (gameData.debrisID)
        d.NameKey = key;
        d.image = SceneKit.Sprite(key.ToLowerInvariant());
        d.type = type;
        d.moveType = move;
        d.speed = speed;
        d.percentageSpawn = percentage;
        d.soundEffects = SceneKit.Clips("sfx_" + key.ToLowerInvariant(), 2, 0.5f);
        // Every debris and event gets the same delayedDestroyTime of 0.3.
        d.delayedDestroyTime = 0.3f;
        return d;
    }

    // ---- the advisor ----
    public static AdvisorData Advisor()
    {
        var a = ScriptableObject.CreateInstance<AdvisorData>();
        a.name = "OrcoAdvisor";
        a.emotions = SceneKit.Sprites("orco_mood", 4);
        a.sounds = SceneKit.Clips("sfx_orco", 3, 0.8f);
        a.IDCardSound = SceneKit.Clip("sfx_orco_idcard", 1f);

        // The date keys count from 1: index 0 holds Date1Key and index 59 holds Date60Key.
        a.dateKeys = new string[60];
        for (int i = 0; i < a.dateKeys.Length; i++)
            a.dateKeys[i] = "Date" + (i + 1) + "Key";

        // The count passed to Lines fixes how many steps a sequence has. Orco_Intro gives the keys
        // Orco_Intro_0 to Orco_Intro_4, and raising a count needs matching keys in the
        // localization table.
        a.introTutoSteps = Lines("Orco_Intro", 5);
        a.buildTutoSteps = Lines("Orco_BuildTuto", 2);
        a.buildTutoSteps2 = Lines("Orco_BuildTutoB", 2);
        a.buildEndsTutoSteps = Lines("Orco_BuildEnd", 2);
        // whereToBuild and noMoney hold one plain key each, with no _0 suffix, unlike the arrays
        // around them.
        a.whereToBuild = "Orco_WhereToBuild";
        a.triggerWarningTutoSteps = Lines("Orco_WarningTuto", 7);
        a.triggerWarningTutoPart2 = Lines("Orco_WarningTutoB", 2);
        a.tutoCamFail = Lines("Orco_CamFail", 1);
        a.tutoCamSucceed = Lines("Orco_CamSucceed", 2);
        a.tutoPause = Lines("Orco_Pause", 1);
        a.tutoDecoBegin = Lines("Orco_DecoBegin", 2);
        a.tutoDecoClick = Lines("Orco_DecoClick", 1);
        a.tutoDecoMenu = Lines("Orco_DecoMenu", 2);
        a.tutoCantBuy = Lines("Orco_CantBuy", 1);
        a.noMoney = "Orco_NoMoney";
        a.decoTooExpensive = Lines("Orco_DecoTooExpensive", 1);

        // The day-1 lines go into backToParcTutoSteps. From day 2 on, the field number matches the
        // key, so attractionBuilt7 holds Orco_Day7_0.
        a.backToParcTutoSteps = Lines("Orco_Day1", 3);
        a.attractionBuilt2 = Lines("Orco_Day2", 2);
        a.attractionBuilt3 = Lines("Orco_Day3", 3);
        a.attractionBuilt4 = Lines("Orco_Day4", 2);
        a.attractionBuilt5 = Lines("Orco_Day5", 1);
        a.attractionBuilt6 = Lines("Orco_Day6", 1);
        a.attractionBuilt7 = Lines("Orco_Day7", 1);
        a.attractionBuilt8 = Lines("Orco_Day8", 1);
        a.attractionBuilt9 = Lines("Orco_Day9", 1);
        a.attractionBuilt10 = Lines("Orco_Day10", 1);
        a.attractionBuilt11 = Lines("Orco_Day11", 1);
        a.attractionBuilt12 = Lines("Orco_Day12", 1);
        a.attractionBuilt13 = Lines("Orco_Day13", 1);
        a.attractionBuilt14 = Lines("Orco_Day14", 1);
        a.attractionBuilt15 = Lines("Orco_Day15", 1);
        a.attractionBuilt16 = Lines("Orco_Day16", 1);
        a.attractionBuilt17 = Lines("Orco_Day17", 1);
        a.attractionBuilt18 = Lines("Orco_Day18", 1);
        a.attractionBuilt19 = Lines("Orco_Day19", 1);
        a.attractionBuilt20 = Lines("Orco_Day20", 1);
        a.endDemoTxt = Lines("Orco_EndDemo", 2);

        // The generic build line has eight alternatives, Orco_BuiltAlt to Orco_BuiltAlt8, each a
        // single line.
        a.attractionBuilt = Lines("Orco_Built", 1);
        a.attractionBuiltAlt = Lines("Orco_BuiltAlt", 1);
        a.attractionBuiltAlt2 = Lines("Orco_BuiltAlt2", 1);
        a.attractionBuiltAlt3 = Lines("Orco_BuiltAlt3", 1);
        a.attractionBuiltAlt4 = Lines("Orco_BuiltAlt4", 1);
        a.attractionBuiltAlt5 = Lines("Orco_BuiltAlt5", 1);
        a.attractionBuiltAlt6 = Lines("Orco_BuiltAlt6", 1);
        a.attractionBuiltAlt7 = Lines("Orco_BuiltAlt7", 1);
        a.attractionBuiltAlt8 = Lines("Orco_BuiltAlt8", 1);

        a.beforeGiovanniLines = Lines("Orco_Giovanni", 2);
        a.beforeEndingScene = Lines("Orco_Ending", 2);
        a.beforeEndingScenePart2 = Lines("Orco_EndingB", 2);
        a.OrcoLastWords = Lines("Orco_LastWords", 2);
        return a;
    }

    /// <summary>
    /// Builds n keys from stem_0 to stem_(n-1); an n of zero gives an empty array.
    /// </summary>
    static string[] Lines(string stem, int n)
    {
        var res = new string[n];
        for (int i = 0; i < n; i++)
            res[i] = stem + "_" + i;
        return res;
    }

    /// <summary>
    /// The controller carries only its name, with no states set here. It is public, and within this
    /// class it names the attraction animators (anim_attraction_ plus the stem) and the rain's.
    /// </summary>
    public static RuntimeAnimatorController Controller(string name)
    {
        var c = new RuntimeAnimatorController();
        c.name = name;
        return c;
    }
}
