/*
 * Tests the Ixlelia library with xUnit. They check that the native record wrappers keep their
 * values and release every engine record, and that rename results convert. They also check that a
 * scenario survives a text archive round trip, that bad files fail naming the line, that random
 * types resolve the same way for one seed, and that the definitions load. xUnit makes a new
 * LibraryTests for every test, so the constructor loads GalaxyScenarioDef.txt before each one. The
 * record tests measure Native.LiveObjectCount before and after, so a wrapper left undisposed shows
 * up as a count that does not return.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ixlelia.Archive;
using Ixlelia.Galaxy;
using Ixlelia.Network;
using Xunit;

// The scenario definitions, the canvas's template and the engine's live count are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalaxyForge.Tests
{
    public class LibraryTests
    {
        public LibraryTests()
        {
            Defs.Load();
        }

        [Fact]
        public unsafe void TriggerKeepsItsEventAndEveryRecordIsReleased()
        {
            // The count is noted first so the test checks only the change its own wrappers make.
            int live = Native.LiveObjectCount;
            // This is a plain struct on this method's stack, and the event wrapper is built over
            // its address. Whatever is assigned here has to come out of trigger.events later.
            Iron.GalaxyScenarioEvent record = new Iron.GalaxyScenarioEvent();
            record.typeWrite.Assign("PlanetCaptured");
            record.paramStdFxdString.Assign("Planet3");
            record.paramInt = 3;
            using (GalaxyScenarioEvent scenarioEvent = new GalaxyScenarioEvent(&record))
            using (GalaxyScenarioCondition condition = new GalaxyScenarioCondition())
            using (GalaxyScenarioAction action = new GalaxyScenarioAction())
            using (GalaxyScenarioTrigger trigger = new GalaxyScenarioTrigger())
            {
                // These two are set through the wrapper after it was built, while paramInt came
                // from the record, so both routes are checked.
                scenarioEvent.paramInt_2 = 7;
                scenarioEvent.paramFloat = 1.5f;
                // The enum declares no members, so any int can be cast to it; the test checks that
                // it reads back as 2.
                condition.type = (Iron.TriggerConditionType.Enum)2;
                condition.typeWrite = "PlanetOwned";
                trigger.AddEvent(scenarioEvent);
                trigger.AddCondition(condition);
                // ToUnmanagedPtr exposes the condition's own record, whose typeWrite is read as a
                // null-terminated char string.
                Iron.GalaxyScenarioCondition* added = condition.ToUnmanagedPtr();
                Assert.Equal("PlanetOwned 2", new string((char*)&added->typeWrite) + " " + (int)added->type);
                trigger.AddAction(action);
                // The event the trigger now holds is wrapped in its own using, so it is disposed
                // before the count is checked.
                using (GalaxyScenarioEvent events = trigger.events)
                {
                    Assert.Equal("PlanetCaptured", events.typeWrite);
                    Assert.Equal("Planet3", events.paramStdFxdString);
                    Assert.Equal(new object[] { 3, 7, 1.5f }, new object[] { events.paramInt, events.paramInt_2, events.paramFloat });
                }
                // While the four outer wrappers are open, the count must be exactly four above the
                // start.
                Assert.Equal(live + 4, Native.LiveObjectCount);
            }
            // Disposing them must bring the count back to where it began.
            Assert.Equal(live, Native.LiveObjectCount);
        }

        [Fact]
        public void EntityAndAsteroidRecordsHoldWhatIsSet()
        {
            int live = Native.LiveObjectCount;
            using (GalaxyScenarioEntity entity = new GalaxyScenarioEntity())
            using (GalaxyScenarioAsteroid asteroid = new GalaxyScenarioAsteroid())
            {
                entity.Type = "Frigate";
                entity.Owner = "Red";
                entity.X = 1;
                entity.Y = 2;
                entity.Z = 3;
                asteroid.Type = "AsteroidMetal";
                asteroid.MaxRefineryCount = 4;
                asteroid.ExtractionRate = 0.5f;
                asteroid.RefineryRate = 0.25f;
                asteroid.X = -1;
                asteroid.Y = -2;
                asteroid.Z = -3;
                // The expected values are boxed floats, so 1f and not 1 is needed for them to
                // compare equal.
                Assert.Equal(new object[] { "Frigate", "Red", 1f, 2f, 3f }, new object[] { entity.Type, entity.Owner, entity.X, entity.Y, entity.Z });
                Assert.Equal(new object[] { "AsteroidMetal", 4, 0.5f, 0.25f, -1f, -2f, -3f },
                    new object[] { asteroid.Type, asteroid.MaxRefineryCount, asteroid.ExtractionRate, asteroid.RefineryRate, asteroid.X, asteroid.Y, asteroid.Z });
            }
            // Both records are released when the usings end, so the count returns to its start.
            Assert.Equal(live, Native.LiveObjectCount);
        }

        [Fact]
        public void RenameResultsConvert()
        {
            // HasMaximumPlayers and NameChangedBySql map to Success, and the undefined value 99
            // maps to UnknownFailure. The first three map to the results of the same names.
            Assert.Equal(
                new[] { IcoRenamePlayerResult.Success, IcoRenamePlayerResult.InvalidName, IcoRenamePlayerResult.DuplicateName, IcoRenamePlayerResult.Success, IcoRenamePlayerResult.Success, IcoRenamePlayerResult.UnknownFailure },
                new[] { IcoAddPlayerResult.Success, IcoAddPlayerResult.InvalidName, IcoAddPlayerResult.DuplicateName, IcoAddPlayerResult.HasMaximumPlayers, IcoAddPlayerResult.NameChangedBySql, (IcoAddPlayerResult)99 }
                    .Select(IcoRenamePlayerResults.ConvertFromAddPlayerResult).ToArray());
            // Every rename result must go to the unmanaged enum member of the same name and come
            // back unchanged.
            foreach (IcoRenamePlayerResult result in Enum.GetValues(typeof(IcoRenamePlayerResult)))
            {
                Assert.Equal(result.ToString(), IcoRenamePlayerResults.ConvertToUnmanaged(result).ToString());
                Assert.Equal(result, IcoRenamePlayerResults.ConvertFromUnmanaged(IcoRenamePlayerResults.ConvertToUnmanaged(result)));
            }
            // A fresh login result info starts as UnknownFailure.
            Assert.Equal(IcoLoginAccountResult.UnknownFailure, IcoLoginAccountResultInfo.Create().Result);
        }

        [Fact]
        public void ScenarioIsWrittenAsTextAndReadBackWhole()
        {
            GalaxyScenario scenario = new GalaxyScenario();
            scenario.GalaxyWidth = 300;
            scenario.PlanetArtifactDensity = 0.15f;
            scenario.BrowseDescription = "Two stars";
            // Index 5 is the last starting home planet level, set here to 2.
            scenario.SetStartingHomePlanetLevel(5, 2);
            scenario.RecommendedGameTypes = new[] { new GalaxyScenarioGameType { Name = "Solo" } };
            scenario.Templates = new[] { new GalaxyScenarioPlanetItemsTemplate { Name = "Rich" }, new GalaxyScenarioPlanetItemsTemplate { Name = "Poor" } };
            scenario.AddPlayer(new GalaxyScenarioPlayer { DesignName = "Red", RaceName = "Human", TeamIndex = 1, StartingMetal = 800 });
            scenario.AddPlayer(new GalaxyScenarioPlayer { DesignName = "Blue", InGameName = "The Blue" });
            for (int i = 0; i < 2; i++)
            {
                // Star positions differ by i, so star 1 sits at y 151, which the read-back check
                // expects.
                GalaxyScenarioStar star = new GalaxyScenarioStar { DesignName = "Star" + i, Type = "StarRed", Position = new System.Drawing.PointF(150, 150 + i), Radius = 100 };
                GalaxyScenarioPlanet planet = new GalaxyScenarioPlanet { DesignName = "Planet" + i, Type = "Ice", Owner = "Red", IsHomePlanet = true, PlanetItemsTemplateName = "Rich" };
                planet.Entities.Add(new GalaxyScenarioEntity { Type = "Frigate", Owner = "Blue", X = 1.25f });
                planet.Asteroids.Add(new GalaxyScenarioAsteroid { Type = "AsteroidCrystal", MaxRefineryCount = 2, RefineryRate = 0.5f, Z = -3 });
                star.AddPlanet(planet);
                star.Entities.Add(new GalaxyScenarioEntity { Type = "TradePort" });
                star.AddConnection(new GalaxyScenarioConnection { EndPointA = "Star" + i, EndPointB = "Planet" + i });
                scenario.AddStar(star);
            }

            string fileName = Path.GetTempFileName();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE formats decimals with a comma. The file checks below therefore confirm that
            // the archive writes 300.000000 with a dot whatever the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (FileArchive archive = new FileArchive(fileName, FileArchiveParams.Write))
                {
                    scenario.WriteContents(archive);
                }
                string[] lines = File.ReadAllLines(fileName);
                Assert.Equal("TXT", lines[0]);
                Assert.Contains("galaxyWidth 300.000000", lines);
                Assert.Contains("starCount 2", lines);
                // Each level of nesting adds one tab: a star's fields sit one tab in, and a
                // planet's fields sit two tabs in.
                Assert.Contains("\tdesignName \"Star0\"", lines);
                Assert.Contains("\t\tisHomePlanet TRUE", lines);

                GalaxyScenario read = new GalaxyScenario();
                using (FileArchive archive = new FileArchive(fileName, FileArchiveParams.Read))
                {
                    read.ReadContents(archive);
                }
                // Equal on floats is exact, so 0.15f must survive being written as text and parsed
                // back.
                Assert.Equal(0.15f, read.PlanetArtifactDensity);
                Assert.Equal("Two stars", read.BrowseDescription);
                Assert.Equal(2, read.StartingHomePlanetLevels[5]);
                Assert.Equal("Solo", Assert.Single(read.RecommendedGameTypes).Name);
                Assert.Equal(new[] { "Rich", "Poor" }, read.Templates.Select(t => t.Name));
                Assert.Equal(new object[] { "Red", "Human", 1, 800, "The Blue" },
                    new object[] { read.Players[0].DesignName, read.Players[0].RaceName, read.Players[0].TeamIndex, read.Players[0].StartingMetal, read.Players[1].InGameName });
                GalaxyScenarioStar star1 = read.Stars[1];
                GalaxyScenarioPlanet planet1 = Assert.Single(star1.Planets);
                Assert.Equal(new object[] { "Star1", "StarRed", 151f, 100f, "TradePort" },
                    new object[] { star1.DesignName, star1.Type, star1.Position.Y, star1.Radius, Assert.Single(star1.Entities).Type });
                Assert.Equal(new object[] { "Planet1", "Ice", "Red", true, "Rich" },
                    new object[] { planet1.DesignName, planet1.Type, planet1.Owner, planet1.IsHomePlanet, planet1.PlanetItemsTemplateName });
                GalaxyScenarioEntity entity = Assert.Single(planet1.Entities);
                GalaxyScenarioAsteroid asteroid = Assert.Single(planet1.Asteroids);
                Assert.Equal(new object[] { "Frigate", "Blue", 1.25f }, new object[] { entity.Type, entity.Owner, entity.X });
                Assert.Equal(new object[] { "AsteroidCrystal", 2, 0.5f, -3f }, new object[] { asteroid.Type, asteroid.MaxRefineryCount, asteroid.RefineryRate, asteroid.Z });
                GalaxyScenarioConnection connection = Assert.Single(star1.Connections);
                Assert.Equal(new[] { "Star1", "Planet1" }, new[] { connection.EndPointA, connection.EndPointB });
            }
            finally
            {
                // Restored in finally so that a failed assertion does not leave de-DE on the test
                // thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Each case gives a file's text and part of the expected message. The cases are a missing
        /// TXT header, a key out of order, a bool that is neither TRUE nor FALSE, and a file that
        /// ends before the next key. Line numbers in the messages count from 1.
        /// </summary>
        [Theory]
        [InlineData("<galaxy/>\n", "line 1: not a text archive")]
        [InlineData("TXT\nisBrowsable TRUE\ngalaxyName \"X\"\n", "line 3: expected browsePictureName: 'galaxyName \"X\"'")]
        [InlineData("TXT\nisBrowsable MAYBE\n", "line 2: expected TRUE or FALSE")]
        [InlineData("TXT\nisBrowsable TRUE\n", "line 3: unexpected end of file, expected browsePictureName")]
        public void WrongOrTruncatedFileFailsNamingTheLine(string text, string message)
        {
            string fileName = Path.GetTempFileName();
            File.WriteAllText(fileName, text);
            // The exception may come from opening the archive or from ReadContents; either passes,
            // as long as it is an InvalidDataException.
            InvalidDataException error = Assert.Throws<InvalidDataException>(() =>
            {
                using (FileArchive archive = new FileArchive(fileName, FileArchiveParams.Read))
                {
                    new GalaxyScenario().ReadContents(archive);
                }
            });
            Assert.Contains(message, error.Message);
        }

        [Fact]
        public void RandomTypesAreResolvedTheSameWayForOneSeed()
        {
            // Both scenarios are built the same way, with four stars, each of type RandomStar with
            // a RandomPlanet and a TerranHome planet, so only the seed decides the outcome.
            Func<GalaxyScenario> makeRandom = () =>
            {
                GalaxyScenario scenario = new GalaxyScenario { IsRandom = true };
                for (int i = 0; i < 4; i++)
                {
                    GalaxyScenarioStar star = new GalaxyScenarioStar { Type = "RandomStar" };
                    star.AddPlanet(new GalaxyScenarioPlanet { Type = "RandomPlanet" });
                    star.AddPlanet(new GalaxyScenarioPlanet { Type = "TerranHome" });
                    scenario.AddStar(star);
                }
                return scenario;
            };
            GalaxyScenario first = makeRandom();
            GalaxyScenario second = makeRandom();
            first.Randomize(11);
            second.Randomize(11);

            Func<GalaxyScenario, string[]> types = s => s.Stars.SelectMany(star => new[] { star.Type }.Concat(star.Planets.Select(p => p.Type))).ToArray();
            // All twelve types must match between the two runs: one star type and two planet types
            // for each of the four stars.
            Assert.Equal(types(first), types(second));
            Assert.All(first.Stars, star => Assert.Contains(star.Type, new[] { "StarYellow", "StarRed", "StarBlue" }));
            Assert.All(first.Stars, star => Assert.Contains(star.Planets[0].Type, new[] { "Terran", "Desert", "Ice", "Volcanic", "GasGiant" }));
            // A planet type that is not a random one must come through unchanged.
            Assert.All(first.Stars, star => Assert.Equal("TerranHome", star.Planets[1].Type));
        }

        [Fact]
        public void DefinitionsAreLoadedFromTheShippedFile()
        {
            // StarNames is checked in full and in file order, with the random type included.
            Assert.Equal(new[] { "StarYellow", "StarRed", "StarBlue", "RandomStar" }, GalaxyScenarioDef.StarNames);
            Assert.Contains("Terran", GalaxyScenarioDef.PlanetNames);
            Assert.Contains("TerranHome", GalaxyScenarioDef.PlanetNames);
            Assert.Contains("Frigate", GalaxyScenarioDef.PlanetItemNames);
            Assert.Contains("Human", GalaxyScenarioDef.PlayerTypes);
            Assert.Contains("AsteroidMetal", GalaxyScenarioDef.AsteroidNames);
        }
    }

    static class Defs
    {
        public static void Load()
        {
            // BaseDirectory is the test output folder, so the definitions file must be copied
            // there with the build.
            GalaxyScenarioDef.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalaxyScenarioDef.txt"));
        }
    }
}
