/*
 * Drives the example game end to end: each test feeds a script of player commands to Program.Play
 * and checks the text the run writes to the console. Play captures Console.Out for the run, Lines
 * keeps the output lines that begin with a given start, and Numbers turns a line's decimals into
 * floats, so tests can compare positions, angles and counts. PlantFirstSeed and WaterTheSeed are
 * command scripts that tests put in front of their own commands. Game time is the sum of the
 * waits, as the report times the tests split on show.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's own scene with the player's actions, as README's start does.</summary>
public class GameTests
{
    /// <summary>
    /// Waits until the first seed exists (it appears between 4.9 s and 5.1 s), carries it to just
    /// above the ground at the origin and lets go, which plants it there. The script takes 5.2 s of
    /// game time and prints two reports, which is why later tests Skip(2).
    /// </summary>
    const string PlantFirstSeed = "wait 5.1\ngrab Seed(Clone)\nmove 0 0.3 0\nwait 0.1\nrelease\n";
    /// <summary>
    /// Holds the can at (3, 0.2, -1), where it fills, for 5 s, then holds it upside down at (0, 1,
    /// 0) over the planted seed for 14 s and lets go. The script takes 19 s of game time.
    /// </summary>
    const string WaterTheSeed = "grab WateringCan\nmove 3 0.2 -1\nwait 5\nmove 0 1 0\nturn 0 180 0\nwait 14\nrelease\n";

    /// <summary>
    /// Console.Out is process-wide, so it is put back in finally even when the run throws;
    /// otherwise every later test would keep writing into this test's StringWriter.
    /// </summary>
    static string Play(string input, string scene = "Main lighting")
    {
        var output = new StringWriter();
        var before = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Play(scene, new StringReader(input));
        }
        finally
        {
            Console.SetOut(before);
        }
        return output.ToString();
    }

    /// <summary>
    /// Splits on '\n' only, so a line can keep a trailing '\r'. That is why some asserts TrimEnd
    /// the line or allow for \r in the pattern.
    /// </summary>
    static string[] Lines(string output, string start) => output.Split('\n').Where(l => l.StartsWith(start)).ToArray();

    /// <summary>
    /// Only numbers with a decimal point match, so integer fields such as the oxygen count are
    /// skipped. For example, "Seed(Clone) at (0.00, 1.60, -1.40) ..." gives 0, 1.6, -1.4 first; the
    /// tests read the first three numbers as a position.
    /// </summary>
    static float[] Numbers(string line) =>
        Regex.Matches(line, @"-?\d+\.\d+").Select(m => float.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();

    [Fact]
    public void ClockTicksEveryThreeSecondsAndEachPlantAndCreatureActsOnce()
    {
        // Skip(2) drops the two reports from PlantFirstSeed's waits, which leaves one report for
        // each 3 s wait. Fields 2 and 3 of a report are the word oxygen and its count.
        var output = Play(PlantFirstSeed + "wait 3\nwait 3\nwait 3\n");
        // The plant makes 2 oxygen a tick and its one creature breathes 1.
        Assert.Equal(new[] { "oxygen 1", "oxygen 2", "oxygen 3" }, Lines(output, "time").Skip(2).Select(l => l.Split(' ')[2] + " " + l.Split(' ')[3]));
    }

    [Fact]
    public void SpawnerPutsTheFirstSeedBeforeThePlayerThenSeedsInItsCylinder()
    {
        var output = Play("wait 4.9\nwhere Seed(Clone)\nwait 0.2\nwhere Seed(Clone)\nwait 10\nwhere Seed(Clone)\nwait 4.5\nwhere Seed(Clone)\n");
        // Splitting at "time " gives one chunk per wait report, holding the where lines printed
        // after it, so seeds[i] lists the seed positions after the i-th wait: 4.9 s, 5.1 s, 15.1 s
        // and 19.6 s.
        var seeds = output.Split("time ").Skip(1).Select(r => Lines(r, "Seed(Clone) at").Select(Numbers).ToArray()).ToArray();
        Assert.Empty(seeds[0]);
        Assert.Equal(new[] { 0f, 1.6f, -1.4f }, seeds[1].Single().Take(3).Select(v => MathF.Round(v, 1)));
        // The second seed is the one whose z is not the first seed's -1.4. It must lie within
        // radius 5 of the vertical axis (x² + z² ≤ 25) and between heights 1 and 2.1.
        var second = seeds[2].Single(s => s[2] != -1.4f);
        Assert.InRange(second[0] * second[0] + second[2] * second[2], 0, 25);
        Assert.InRange(second[1], 1, 2.1f);
        // The first seed is gone, and the next comes at least 5 s after the second.
        Assert.Equal(second[0], seeds[3].Single()[0]);
    }

    [Fact]
    public void SeedGrowsInDriftsUpSpinningAndShrinksAwayTenSecondsAfterItWasLetGo()
    {
        var output = Play("wait 5.1\nwhere Seed(Clone)\nwhere Visual\nwait 1\nwhere Seed(Clone)\nwhere Visual\n"
            + "wait 8\ngrab Seed(Clone)\nmove 4 3 4\nwait 5\nrelease\nwait 9.5\nwhere Seed(Clone)\nwait 1.5\nwhere Seed(Clone)\n");
        var seed = Lines(output, "Seed(Clone) at").Select(Numbers).ToArray();
        var visual = Lines(output, "Visual at").Select(Numbers).ToArray();
        // Index 1 is the height and index 4 is an angle; both must rise over the second between
        // the two samples.
        Assert.True(seed[1][1] > seed[0][1] && seed[1][4] > seed[0][4], "drifts upward, spinning");
        Assert.True(visual[0][6] < visual[1][6] && visual[1][6] >= 0.75f, "grows in");
        // Held from 14.1 s to 19.1 s: still there 9.5 s after, gone 11 s after.
        Assert.Contains(seed[2..], s => s[0] == 4 && s[2] == 4);
        // The waits add up to 5.1 + 1 + 8 + 5 + 9.5 + 1.5 = 30.1 s, so the text after "time 30.10"
        // holds only the last where.
        Assert.DoesNotContain(Lines(output.Split("time 30.10")[1], "Seed(Clone) at"), l => l.Contains("at (4.00,"));
    }

    [Fact]
    public void HeldSeedShowsItsMarkerOnTheGroundAndIsPlantedThereWhenLetGo()
    {
        var output = Play("wait 5.1\ngrab Seed(Clone)\nmove 0 0.3 0\nwait 0.1\nwhere PlacementChecker\nrelease\nwait 0.1\nwhere Seed(Clone)\n");
        // These RGBA values are the stub's Color.yellow, (1, 0.92, 0.016), printed with three
        // decimals.
        Assert.Contains("PlacementChecker _Color RGBA(1.000, 0.920, 0.016, 1.000)", output);
        Assert.Contains("PlacementChecker at (0.00, 0.00, 0.00)", output);
        Assert.Contains("Seed(Clone) at (0.00, 0.00, 0.00)", output);
        Assert.Contains("plant Seedling water 0.50 xp 0.00", output);
    }

    [Fact]
    public void SeedIsNotPlantedInTheAirNorOverATakenSpotAndNotGrabbedOncePlanted()
    {
        // The first grab comes at 5.2 s and finds only the planted seed, which is refused. A new
        // seed exists by 15.2 s. It is released high in the air, then released again near the
        // taken spot after 0.1 s. The last 0.1 s wait makes 5.2 + 10 + 0.1 + 0.1 = 15.4, so a
        // single plant line after "time 15.40" means no second plant was made.
        var output = Play(PlantFirstSeed + "grab Seed(Clone)\nwait 10\ngrab Seed(Clone)\nmove 1 3 1\nrelease\n"
            + "grab Seed(Clone)\nmove 0.3 0.3 0\nwait 0.1\nrelease\nwait 0.1\n");
        Assert.Single(Lines(output, "nothing named Seed(Clone) can be grabbed"));
        Assert.Contains("PlacementChecker _Color RGBA(1.000, 0.000, 0.000, 1.000)", output);
        Assert.Single(Lines(output.Split("time 15.40")[1], "plant "));
    }

    [Fact]
    public void CanFillsInTheHoleAndPoursDropsThatWaterThePlant()
    {
        // Half a second in the hole gives one unit, poured as drops of 0.1 that last 2 s.
        var output = Play(PlantFirstSeed + "grab WateringCan\nmove 3 0.2 -1\nwait 0.5\nmove 0 1 0\nturn 0 180 0\nwait 1\nwhere WaterUnit(Clone)\nwait 5\nwhere WaterUnit(Clone)\n");
        Assert.InRange(Lines(output, "WaterUnit(Clone) at").Length, 3, 5);
        // Planting gives water 0.50, so a final value of 0.7 to 0.75 means the drops added 0.2 to
        // 0.25.
        Assert.InRange(Numbers(Lines(output, "plant").Last())[0], 0.7f, 0.75f);
    }

    [Fact]
    public void EmptyCanPoursNothing()
    {
        var output = Play(PlantFirstSeed + "grab WateringCan\nmove 0 1 0\nturn 0 180 0\nwait 2\nwhere WaterUnit(Clone)\n");
        Assert.Empty(Lines(output, "WaterUnit(Clone) at"));
        // Without a stop in the hole the can pours no drops, and the water stays below its
        // planting value of 0.5.
        Assert.True(Numbers(Lines(output, "plant").Last())[0] < 0.5f);
    }

    [Fact]
    public void WateredPlantGainsXpLevelsUpAndKeysPlayItsAnimations()
    {
        var output = Play(PlantFirstSeed + "key A\nwait 0.1\nkey S\nwait 0.1\n" + WaterTheSeed + "wait 3\n");
        // The expected array is grouped by prefix, with the Plant(Clone) lines first and then the
        // Level line, not in time order.
        Assert.Equal(new[] { "Plant(Clone) animation: Upgrade", "Plant(Clone) animation: Die", "Plant(Clone) animation: Upgrade", "Level Change: Sapling" },
            Lines(output, "Plant(Clone)").Concat(Lines(output, "Level")));
        Assert.Contains("creatures 2", Lines(output, "time").Last());
    }

    [Fact]
    public void BarsShowTheFractionsAndFromLevelTwoThatLevelsPictureWithoutXp()
    {
        var output = Play(PlantFirstSeed + "wait 0.1\n" + WaterTheSeed + "wait 3\nwhere UI\nwhere UIReference\n");
        // At Seedling both the water bar and the xp bar show. The Sapling line below must end with
        // the water bar alone.
        Assert.Contains("plant Seedling water 0.50 xp 0.00 picture seedling bars: water xp", output);
        Assert.Matches(@"plant Sapling water \S+ xp \S+ picture sapling bars: water\r?$", Lines(output, "plant").Last());
        var ui = Numbers(Lines(output, "UI at").Single());
        // The UI's position equals UIReference's to the two decimals printed.
        Assert.Equal(ui[..3], Numbers(Lines(output, "UIReference at").Single())[..3]);
        // Faces away from the camera at (0, 1.6, -2).
        Assert.Equal(MathF.Atan2(1.6f - ui[1], ui[2] + 2) * 180 / MathF.PI, ui[3], 0.1f);
    }

    [Fact]
    public void DeadPlantNeitherDrinksNorMakesOxygenAndItsCreatureStopsBreathing()
    {
        // The reports run from 75.2 s (5.2 + 70) on. The oxygen count sits before " creatures",
        // and it is equal in the first and the last report, so it stopped changing once the plant
        // was dead.
        var output = Play(PlantFirstSeed + "wait 70\nwhere LivingCreature(Clone)\nwait 9\n" + WaterTheSeed + "wait 0.1\n");
        var reports = Lines(output, "time").Skip(2).ToArray();
        Assert.Contains("Plant(Clone) animation: Die", output);
        Assert.DoesNotContain("LivingCreature(Clone) at", output);
        Assert.Equal(reports[0].Split(" creatures")[0].Split(' ').Last(), reports.Last().Split(" creatures")[0].Split(' ').Last());
        Assert.All(Lines(output, "plant"), l => Assert.Equal("plant Seedling water 0.00 xp 0.00 picture seedling bars:", l.TrimEnd()));
        Assert.EndsWith("creatures 0", reports.Last().TrimEnd());
    }

    [Fact]
    public void LastLevelKeepsItsXpWithoutMovingOn()
    {
        var output = Play(PlantFirstSeed + WaterTheSeed + "wait 10\n" + WaterTheSeed + "wait 30\n");
        var last = Lines(output, "plant").Last();
        Assert.StartsWith("plant Tree", last);
        // Numbers skips the level name, so index 1 is the xp value.
        Assert.True(Numbers(last)[1] > 1, last);
        Assert.Equal(2, Lines(output, "Level Change").Length);
    }

    [Fact]
    public void OxygenBelowZeroShowsGameOverStopsTicksAndRestartsTheScene()
    {
        // The reports come at 12.2 s, 12.3 s (just after key W), 16.3 s and 17.8 s. Substring(11)
        // drops "time 12.20 ", which is 11 characters for any time from 10.00 to 99.99.
        var output = Play(PlantFirstSeed + "wait 7\nkey W\nwait 0.1\nwait 4\nwait 1.5\n");
        Assert.Equal(new[] { "oxygen 3 creatures 1", "oxygen -2 creatures 1 GAME OVER", "oxygen -2 creatures 1 GAME OVER", "oxygen 0 creatures 0" },
            Lines(output, "time").Skip(2).Select(l => l.Substring(11).TrimEnd()));
        // The report at 17.80 s comes after the restart, so plant lines appear only before it.
        Assert.Contains("plant Seedling", output.Split("time 17.80")[0]);
        Assert.DoesNotContain("plant", output.Split("time 17.80")[1]);
    }

    [Fact]
    public void CreatureGrowsInWalksAndIsPickedUpAndDropped()
    {
        var output = Play(PlantFirstSeed + "wait 0.1\nwhere Model\nwait 6\ngrab LivingCreature(Clone)\nmove 2 2 2\nwait 1\nwhere LivingCreature(Clone)\n"
            + "release\nwait 1\nwhere LivingCreature(Clone)\nwait 8\nwhere LivingCreature(Clone)\n");
        // Sampled 0.1 s after planting, the seventh number lies strictly between 0 and 1, so the
        // creature is partway through growing in.
        Assert.InRange(Numbers(Lines(output, "Model at").Single())[6], 0.01f, 0.99f);
        Assert.Contains("LivingCreature(Clone) animation: walk", output);
        var at = Lines(output, "LivingCreature(Clone) at").Select(Numbers).ToArray();
        // While held, the creature is at the hand's (2, 2, 2). One second after the release it is
        // on the ground at height 0, and eight seconds later it has moved.
        Assert.Equal(new[] { 2f, 2f, 2f }, at[0][..3]);
        Assert.Equal(0, at[1][1]);
        Assert.NotEqual(at[1][..3], at[2][..3]);
        // It walked towards the navmesh's second triangle (x > z), which is picked as often as the first.
        Assert.True(at[2][0] > at[2][2], Lines(output, "LivingCreature(Clone) at")[2]);
    }

    [Fact]
    public void HudStaysBeforeThePlayerAndUnreadableLinesAreAnswered()
    {
        var output = Play("wait 0.1\nwhere HUD\nfly away\n");
        // The HUD stands at the same spot as the first seed, (0, 1.6, -1.4).
        Assert.Contains("HUD at (0.00, 1.60, -1.40)", output);
        Assert.Contains("cannot do \"fly away\"", output);
    }

    [Fact]
    public void TestingSceneTurnsThenRollsSphereAgainAndAgain()
    {
        // The samples come at 0.5 s, 1.5 s and 2.5 s of the Testing scene; index 5 is an angle,
        // and indices 0 and 2 are x and z.
        var output = Play("wait 0.5\nwhere Sphere1\nwait 1\nwhere Sphere1\nwait 1\nwhere Sphere1\n", "Testing");
        var at = Lines(output, "Sphere1 at").Select(Numbers).ToArray();
        Assert.Equal(315, at[0][5], 1f);
        foreach (var a in at[1..])
        {
            // Both later samples must give angle 270 within 1 degree and x 1, z 3.5 within 0.2.
            Assert.Equal(270, a[5], 1f);
            Assert.Equal(1, a[0], 0.2f);
            Assert.Equal(3.5f, a[2], 0.2f);
        }
    }
}
