/*
 * Tests the game's data layer on the engine loop: spreadsheet XML read by Xml2Table, level and
 * chapter unlocking read from the profile's Stats, upgrade prices and their effect on a CarDesc,
 * and car ratings. Most tests build Settings through StartSettings first. Price and rating tests
 * then instantiate LevelDataCommon, and some reload the upgrade tables after it. Profile records
 * are written directly through Won, so each assertion checks what the code derives from those
 * records.
 */
using System.Collections.Generic;
using System.Text;
using PelvaLix;
using UnityEngine;
using Xunit;

public class DataTests : EngineTest
{
    /// <summary>
    /// Loads the workbook shipped as the UpgradeDataXml resource, so the J15 numbers below change
    /// whenever that sheet changes.
    /// </summary>
    static Xml2Table.XmlData Shipped() => Xml2Table.LoadXmlFromResources("UpgradeDataXml");

    [Fact]
    public void J15_UpgradeTablesReadFromShippedXml()
    {
        var data = Shipped();
        // GetValue takes the row key first and the column header second, as the hand-written sheet
        // below shows with GetValue("r", "A").
        Assert.Equal(100f, Xml2Table.GetTable<float>(data, "UpgradeBasePrice").GetValue("Chapter1", "Common"));
        Assert.Equal(1.2f, Xml2Table.GetTable<float>(data, "UpgradeModPrice").GetValue("Engine", "Mod"));
        Assert.Equal(-1f, Xml2Table.GetTable<float>(data, "UpgradeShare").GetValue("Weight", "Weight"));
        var ladder = Xml2Table.GetTable<int>(data, "OnlineLadder");
        // Column headers stay strings, so the ladder's numeric column is looked up as "2".
        Assert.True(ladder.HasColumn("2"));
        Assert.Equal(70, ladder.GetValue("PacketPrices", "2"));
    }

    [Fact]
    public void Xml2TableHonoursSkippedCellsAndReportsMissingValues()
    {
        // The first sheet stays as raw string cells in data.data, header row included, so [0][1]
        // is its "text" cell. In sheet T the first row names columns A, B and C and the first cell
        // of each row is its key. Row r's second cell carries ss:Index='4', which jumps over
        // column B at index 3 and lands in C.
        var xml = "<Workbook xmlns='urn:schemas-microsoft-com:office:spreadsheet' xmlns:ss='urn:schemas-microsoft-com:office:spreadsheet'>"
            + "<Worksheet ss:Name='First'><Table><Row><Cell>key</Cell><Cell>text</Cell></Row></Table></Worksheet>"
            + "<Worksheet ss:Name='T'><Table><Row><Cell/><Cell>A</Cell><Cell>B</Cell><Cell>C</Cell></Row>"
            + "<Row><Cell>r</Cell><Cell><Data ss:Type='Number'>1.5</Data></Cell><Cell ss:Index='4'>7</Cell></Row></Table></Worksheet></Workbook>";
        var data = Xml2Table.LoadXmlFromAsset(new TextAsset(Encoding.UTF8.GetBytes(xml)));
        Assert.Equal("text", data.data[0][1]);
        var table = Xml2Table.GetTable<float>(data, "T");
        Assert.Equal(1.5f, table.GetValue("r", "A"));
        // B has no cell of its own because of that jump, so it reads as the default 0.
        Assert.Equal(0f, table.GetValue("r", "B"));
        Assert.Equal(7f, table.GetValue("r", "C"));

        var errors = new List<string>();
        // Captures logged messages so the two failing lookups below can be counted. An unknown row
        // gives 0 and a missing sheet gives null, each logging one error, 2 in all.
        Application.LogCallback log = (c, s, t) => errors.Add(c);
        Application.logMessageReceived += log;
        Assert.Equal(0f, table.GetValue("nope", "A"));
        Assert.Null(Xml2Table.GetTable<float>(data, "Missing"));
        Application.logMessageReceived -= log;
        Assert.Equal(2, errors.Count);
    }

    /// <summary>
    /// The GameObject name doubles as the level name that the chapter checks below look up.
    /// </summary>
    static LevelData Level(string name) => new GameObject(name).AddComponent<LevelData>();

    /// <summary>
    /// Replaces the profile record for a level; passing false records a level that was played but
    /// not won.
    /// </summary>
    static void Won(string level, bool won = true) =>
        Settings.Instance.profile.Stats[level] = new NetworkModel.LevelStats { IsWon = won };

    /// <summary>
    /// The price and rating tests need this LevelDataCommon instance in the scene before they query
    /// UpgradeData2 or CarRating.
    /// </summary>
    static void LoadCommon() => Object.Instantiate(Resources.Load("LevelDataCommon"));

    [Fact]
    public void J14_LevelOpensOnceThePreviousOneIsWon()
    {
        StartSettings();
        var l1 = Level("Ladder1_1");
        var l2 = Level("Ladder1_2");
        var l3 = Level("Ladder1_3");
        // Make adds the levels while the chapter object is inactive, so they are in place before
        // it is switched on.
        var chapter = Make<LevelsSequence>("Chapter1", s => s.levelsSequence.AddRange(new[] { l1, l2, l3 }));
        Assert.True(chapter.LevelIsAvailable("Ladder1_1"));
        Assert.False(chapter.LevelIsAvailable("Ladder1_2"));

        // A record with IsWon false is not enough, because the next level opens only once the
        // previous one is won.
        Won("Ladder1_1", false);
        Assert.False(chapter.LevelIsAvailable("Ladder1_2"));
        Won("Ladder1_1");
        Assert.True(chapter.LevelIsAvailable("Ladder1_2"));
        Assert.False(chapter.LevelIsAvailable("Ladder1_3"));
        // LastAvailableLevel returns l2 here, since l1 is already won and l3 is not open yet.
        Assert.Same(l2, chapter.LastAvailableLevel());
        Assert.True(LevelsSequence.LevelIsComplete(Settings.Instance.profile, "Ladder1_1"));
    }

    [Fact]
    public void J14_ChapterNeedsEveryEarlierLevelWonAndStaysOpenOncePlayed()
    {
        StartSettings();
        var l1 = Level("A1");
        var l2 = Level("A2");
        var first = Make<LevelsSequence>("A", s => s.levelsSequence.AddRange(new[] { l1, l2 }));
        // B lists A as a previous sequence, so B opens only after every level of A is won; H is
        // marked hidden.
        var next = Make<LevelsSequence>("B", s => { s.levelsSequence.Add(Level("B1")); s.previousSequences.Add(first); });
        var hidden = Make<LevelsSequence>("H", s => { s.hidden = true; s.levelsSequence.Add(Level("H1")); });

        Won("A1");
        Assert.False(next.ChapterIsAvailable());
        Assert.False(next.LevelIsAvailable("B1"));
        Won("A2");
        Assert.True(next.ChapterIsAvailable());
        Assert.True(first.ChapterIsCompleted());
        // With every level of A won no level of it is left to play, so LastAvailableLevel gives
        // null.
        Assert.Null(first.LastAvailableLevel());

        // Without A2's record B would close again by the previous-chapter rule. A record for B1,
        // even a lost one, keeps B open once it has been played.
        Settings.Instance.profile.Stats.Remove("A2");
        Won("B1", false);
        Assert.True(next.ChapterIsAvailable());
        Assert.False(hidden.ChapterIsAvailable());
        // Passing true lets a hidden chapter count as available; without it the hidden flag keeps
        // H closed.
        Assert.True(hidden.ChapterIsAvailable(true));
    }

    [Fact]
    public void J15_PriceAndUpgradedCarComeFromShippedTable()
    {
        // Order matters here: Settings comes first, then the LevelDataCommon instance, and only
        // then are the tables reloaded.
        StartSettings();
        LoadCommon();
        UpgradeData2.ReloadTables();
        var grade = UpgradeData2.UpgradeGrade.Common;
        // The same common engine part costs 120 on one car and 180 on another, and grade Nothing
        // costs 0.
        Assert.Equal(120, UpgradeData2.GetPartPrice(UpgradeData2.UpgradeCategory.Engine, grade, "ford_focus_rs", false).common, 3);
        Assert.Equal(180, UpgradeData2.GetPartPrice(UpgradeData2.UpgradeCategory.Engine, grade, "golf_gti", false).common, 3);
        Assert.Equal(0, UpgradeData2.GetPartPrice(UpgradeData2.UpgradeCategory.Engine, UpgradeData2.UpgradeGrade.Nothing, "golf_gti", false).common);
        var turbo = UpgradeData2.GetSystemPrice(UpgradeData2.UpgradeCategory.Induction, "ford_focus_rs", false);
        Assert.Equal(new Money(0, 8), turbo);

        var stock = new CarDesc();
        stock.Reset();
        // With a single torque sample of 120 the effect is easy to trace: the Street engine
        // upgrade in slot 0 gives 120 × 1.06 = 127.2.
        stock.engine.torqueCurveSamples = new[] { new CarDesc.TorqueCurveSample { rpm = 3400, torque = 120 } };
        var list = new UpgradeData2.UpgradeList(false);
        list.SetUpgrade(UpgradeData2.UpgradeCategory.Engine, UpgradeData2.UpgradeGrade.Street, 0);
        list.SetUpgrade(UpgradeData2.UpgradeCategory.Tires, UpgradeData2.UpgradeGrade.Race, 1);
        var result = UpgradeData2.ApplyUpgrades(stock, "ford_focus_rs", list, null);
        Assert.Equal(127.2f, result.carDescr.engine.torqueCurveSamples[0].torque, 3);
        Assert.Equal(1.04f, result.carDescr.rearTyre.frictionMultiplier, 3);
        // ApplyUpgrades works on a copy, so the stock description keeps its 120 and comes back
        // unchanged as stockCarDescr.
        Assert.Equal(120f, stock.engine.torqueCurveSamples[0].torque);
        Assert.Same(stock, result.stockCarDescr);
    }

    [Fact]
    public void UpgradeListSlotsAndGripOfDefaultTyres()
    {
        // A new list has no turbo, and an Induction upgrade at Common in slot 4 sets turboCharged.
        var list = new UpgradeData2.UpgradeList(false);
        Assert.False(list.turboCharged);
        list.SetUpgrade(UpgradeData2.UpgradeCategory.Induction, UpgradeData2.UpgradeGrade.Common, 4);
        Assert.True(list.turboCharged);
        // The other Induction slots stay empty, so the minimum is Nothing and the maximum is the
        // Common just set.
        Assert.Equal(UpgradeData2.UpgradeGrade.Nothing, list.MinGrade(UpgradeData2.UpgradeCategory.Induction));
        Assert.Equal(UpgradeData2.UpgradeGrade.Common, list.MaxGrade(UpgradeData2.UpgradeCategory.Induction));

        // CreateUpgrades(Street) leaves engine slot 5 at Nothing. Once that slot is removed,
        // Convert2Race pads the engine list back to 6 entries.
        var model = UpgradeData2.UpgradeList.CreateUpgrades(UpgradeData2.UpgradeGrade.Street);
        Assert.Equal(UpgradeData2.UpgradeGrade.Nothing, (UpgradeData2.UpgradeGrade)model.Engine[5].Grade);
        model.Engine.RemoveAt(5);
        UpgradeData2.Convert2Race(model);
        Assert.Equal(6, model.Engine.Count);
        var race = new UpgradeData2.UpgradeList(model);
        Assert.Equal(UpgradeData2.UpgradeGrade.Nothing, race.MinGrade(UpgradeData2.UpgradeCategory.Engine));
        Assert.Equal(UpgradeData2.UpgradeGrade.Street, race.MaxGrade(UpgradeData2.UpgradeCategory.Engine));

        var desc = new CarDesc();
        desc.Reset();
        // Default tyres after Reset already show a grip figure above 1.
        Assert.True(UpgradeData2.GripGUI(desc) > 1);
    }

    [Fact]
    public void J16_UpgradesLikeTheBestCarOfTheClass()
    {
        StartSettings();
        LoadCommon();
        // Before any rating is set the answer is null. A tiny positive rating on the profile's
        // first car is then enough for that car to be returned.
        Assert.Null(CarRating.GetUpgradesLikeBestCar("golf_gti", false));
        Settings.Instance.profile.Cars[0].Rating = 0.00002;
        var answer = CarRating.GetUpgradesLikeBestCar("golf_gti", false);
        Assert.Equal(0.00002, answer.raiting);
        Assert.True(answer.list.turboCharged);
        // The returned upgrades carry turbo and five Uncommon nitro parts.
        Assert.Equal(5, answer.list.Count(UpgradeData2.UpgradeCategory.Nitro, UpgradeData2.UpgradeGrade.Uncommon));
    }

    [Fact]
    public void J16_OverlappingRatingUpdatesBothFinish()
    {
        StartSettings();
        LoadCommon();
        UpgradeData2.ReloadTables();
        var rating = Make<CarRating>();
        var first = Settings.Instance.profile.Cars[0];
        var second = new NetworkModel.Car("golf_gti", 1, UpgradeData2.UpgradeList.CreateUpgrades(), new List<NetworkModel.DragTime>(), 0);
        // Two UpdateRatingAsync coroutines overlap on one CarRating; ten frames are enough for
        // both to end and for IsRatingUpdating to clear.
        rating.StartCoroutine(rating.UpdateRatingAsync(first, Settings.TimeType.Basic, -1));
        rating.StartCoroutine(rating.UpdateRatingAsync(second, Settings.TimeType.Basic, -1));
        for (int i = 0; i < 10; i++)
            EngineLoop.Frame();

        Assert.False(rating.IsRatingUpdating);
        Assert.True(first.Rating > 0);
        Assert.True(second.Rating > 0);
        // Rating the second car fills one drag time for each distance in
        // Opponents.Distance.Lengths.
        Assert.Equal(Opponents.Distance.Lengths.Length, second.DragTimes.Count);

        // In the second round the first car gets a nitro system and the Half time type. Its rating
        // stays 0, while the overlapping Basic update of the second car still finishes.
        first.Upgrades.NitroSystem = true;
        first.Rating = 0;
        second.Rating = 0;
        rating.StartCoroutine(rating.UpdateRatingAsync(first, Settings.TimeType.Half, -1));
        rating.StartCoroutine(rating.UpdateRatingAsync(second, Settings.TimeType.Basic, -1));
        for (int i = 0; i < 10; i++)
            EngineLoop.Frame();
        Assert.Equal(0, first.Rating);
        Assert.True(second.Rating > 0);
    }
}
