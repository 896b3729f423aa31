/*
 * Exercises GalaxyTemplate directly, without any window: the layout a new template starts with,
 * how adding and removing stars, planets, connections, placed entities and asteroids keeps each
 * owner's lists in step, and the reasons a connection is refused. It also checks how player and
 * items-template renames and removals reach the planets and entities that name them, and how
 * moving a star drags its unlocked planets and resizes the map. Saving then loading must reproduce
 * the same file. Each test builds a fresh template, so no state passes between tests.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ixlelia.Archive;
using Ixlelia.Galaxy;
using Xunit;

namespace GalaxyForge.Tests
{
    public class TemplateTests
    {
        /// <summary>
        /// xUnit constructs this class afresh for every test, so Defs.Load runs before each one.
        /// </summary>
        public TemplateTests()
        {
            Defs.Load();
        }

        [Fact]
        public void NewTemplateHasOneStarAndTwoOwnedHomePlanets()
        {
            // The other tests lean on these defaults: Stars[0] at (150,150) holding Planets[0] at
            // (50,150) owned by NewPlayer0 and Planets[1] at (250,150) owned by NewPlayer1, both
            // home planets.
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyStar star = Assert.Single(template.Stars);
            Assert.Equal(new Point(150, 150), star.Position);
            Assert.Equal(new[] { "NewPlayer0", "NewPlayer1" }, template.Players.Select(p => p.DesignName));
            Assert.Equal(new[] { new Point(50, 150), new Point(250, 150) }, star.Planets.Select(p => p.Position));
            Assert.Equal(new[] { "NewPlayer0", "NewPlayer1" }, star.Planets.Select(p => p.Owner));
            Assert.All(star.Planets, p => Assert.True(p.IsHomePlanet));
        }

        [Fact]
        public void EntitiesJoinTheirBodiesAndGoWithWhatTheyHangOn()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyStar star = template.Stars[0];
            GalaxyPlanet planet = template.AddPlanet("Ice", new Point(150, 100), star);
            // The connection is kept in star.Connections, with the first argument as EndPointA, as
            // the assertions below check.
            template.AddConnection(star, planet);
            // A second connection, to the default Planets[0], so that star.Connections[1] can be
            // removed on its own below while Connections[0] survives until the planet goes.
            template.AddConnection(star, star.Planets[0]);
            GalaxyConnection connection = star.Connections[0];
            // The entity is listed on the body passed first: planet.Entities here, star.Entities
            // for the next one.
            GalaxyPlacedEntity entity = template.AddPlacedEntity(planet, 100, 0);
            GalaxyPlacedEntity starEntity = template.AddPlacedEntity(star, 0, 100);
            GalaxyPlacedAsteroid asteroid = template.AddAsteroid(planet, 0, 50);
            Assert.Same(entity, Assert.Single(planet.Entities));
            Assert.Same(asteroid, Assert.Single(planet.Asteroids));
            Assert.Same(starEntity, Assert.Single(star.Entities));
            Assert.Equal(new[] { connection.EndPointA, connection.EndPointB }, new GalaxyPosEntity[] { star, planet });
            // Subset, not equality: template.Entities also holds the star, the default planets and
            // the second connection.
            Assert.Subset(new HashSet<GalaxyEntity>(template.Entities), new HashSet<GalaxyEntity> { planet, connection, entity, starEntity, asteroid });

            template.RemoveEntity(star.Connections[1]);
            template.RemoveEntity(starEntity);
            Assert.Empty(star.Entities);
            // Selecting the asteroid, which hangs on the planet, checks that removing the planet
            // also clears a selection that pointed into it.
            template.SelectedEntity = asteroid;
            // Removing a planet cascades: its connection, its placed entities and its asteroids
            // all leave the template with it.
            template.RemoveEntity(planet);
            Assert.Empty(star.Connections);
            Assert.DoesNotContain(planet, star.Planets);
            Assert.Null(template.SelectedEntity);
            Assert.Empty(template.Entities.Intersect(new GalaxyEntity[] { planet, connection, entity, starEntity, asteroid }));

            // Removing the last star leaves the template with no entities at all.
            template.RemoveEntity(star);
            Assert.Empty(template.Entities);
            Assert.Empty(template.Stars);
        }

        [Fact]
        public void ConnectionsAreRefusedForEachReason()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyStar star = template.Stars[0];
            GalaxyPlanet a = star.Planets[0];
            GalaxyPlanet b = star.Planets[1];
            GalaxyStar other = template.AddStar("StarRed", new Point(150, 400));
            // Each refusal reason is checked on one pair: the same pair reversed, a planet paired
            // with itself, and a planet under star paired with a different star.
            Assert.Equal(GalaxyTemplate.CanAddConnection.Yes, template.GetCanAddConnection(a, b));
            template.AddConnection(a, b);
            Assert.Equal(GalaxyTemplate.CanAddConnection.NoAsAlreadyExists, template.GetCanAddConnection(b, a));
            Assert.Equal(GalaxyTemplate.CanAddConnection.NoAsDuplicateEndPoints, template.GetCanAddConnection(a, a));
            Assert.Equal(GalaxyTemplate.CanAddConnection.NoAsStarsDiffer, template.GetCanAddConnection(a, other));
            // AddConnection makes the same check and adds nothing when refused: the reversed pair
            // and the cross-star pair leave one connection on star and none on other.
            template.AddConnection(b, a);
            template.AddConnection(a, other);
            Assert.Single(star.Connections);
            Assert.Empty(other.Connections);
        }

        [Fact]
        public void OwnersFollowPlayerRenamesAndAreClearedOnRemoval()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyPlanet planet = template.Stars[0].Planets[0];
            GalaxyPlacedEntity entity = template.AddPlacedEntity(planet, 0, 0);
            // Owner holds a player's design name, so a rename has to rewrite it on every planet
            // and entity that holds the old name.
            entity.Owner = "NewPlayer0";
            List<GalaxyPlayerChangeType> changes = new List<GalaxyPlayerChangeType>();
            template.onPlayerChanged += (p, change) => changes.Add(change);
            // The default is applied when a player is added, so Blue starts with 5 metal.
            template.DefaultPlayerStartingMetal = 5;
            template.AddPlayer("Blue", "Blue");
            Assert.Equal(5, template.GetPlayer("Blue").StartingMetal);

            GalaxyPlayer player = template.GetPlayer("NewPlayer0");
            // Only this rename reaches the handler: AddPlayer above, though the handler was
            // already subscribed, raised no change it saw.
            player.DesignName = "Red";
            Assert.Equal(new[] { "Red", "Red" }, new[] { planet.Owner, entity.Owner });
            Assert.Equal(GalaxyPlayerChangeType.Name, Assert.Single(changes));
            // TeamIndex is clamped: 42 is stored as 9.
            player.TeamIndex = 42;
            Assert.Equal(9, player.TeamIndex);

            // Removing a player blanks owners that named it to the empty string and keeps the
            // remaining players in their original order.
            template.RemovePlayer(player);
            Assert.Equal(new[] { "", "" }, new[] { planet.Owner, entity.Owner });
            Assert.Equal(new[] { "NewPlayer1", "Blue" }, template.Players.Select(p => p.DesignName));
        }

        [Fact]
        public void APlayerHasOneHomePlanet()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyStar star = template.Stars[0];
            GalaxyPlanet planet = template.AddPlanet("Ice", new Point(150, 100), star);
            planet.Owner = "NewPlayer0";
            // Setting a new home planet for NewPlayer0 clears the flag on that player's old one:
            // Planets[0] drops to false, while Planets[1], NewPlayer1's home, stays true.
            planet.IsHomePlanet = true;
            Assert.Equal(new[] { false, true, true }, star.Planets.Select(p => p.IsHomePlanet));
        }

        [Fact]
        public void PlanetsFollowTemplateRenamesAndRemovals()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyPlanet planet = template.Stars[0].Planets[0];
            // Planets name their items template by string, so renames and removals have to be
            // carried out to them.
            template.AddTemplate("Rich");
            template.AddTemplate("Poor");
            planet.PlanetItemsTemplateName = "Rich";
            // Renaming keeps the template's place in the list: Gold stays ahead of Poor.
            template.HandleTemplateNameChanged("Rich", "Gold");
            Assert.Equal("Gold", planet.PlanetItemsTemplateName);
            Assert.Equal(new[] { "Gold", "Poor" }, template.Templates.Select(t => t.Name));
            // Removing a template blanks every planet that named it.
            template.HandleTemplateRemoved("Gold");
            Assert.Equal("", planet.PlanetItemsTemplateName);
            Assert.Equal("Poor", Assert.Single(template.Templates).Name);
        }

        [Fact]
        public void MovingAStarMovesItsUnlockedPlanetsAndTheMapFollows()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyStar star = template.Stars[0];
            GalaxyPlanet planet = star.Planets[0];
            GalaxyPlanet locked = star.Planets[1];
            // Locked planets stay put when their star moves; unlocked ones move by the same
            // amount.
            locked.Locked = true;
            // Moving the star from x 150 to 350 shifts the unlocked planet by 200, from 50 to 250,
            // and the map width grows to 450.
            star.Position = new Point(350, 150);
            Assert.Equal(new[] { new Point(350, 150), new Point(250, 150), new Point(250, 150) }, new[] { star.Position, planet.Position, locked.Position });
            Assert.Equal(450, template.GalaxyWidth);

            // Past the left edge: the fixup moves the star back in, and the planet with it once.
            star.Position = new Point(40, 150);
            // From x 350 to 40 is a shift of -310, and the fixup's shift back by 60 gives the
            // planet a net -250, taking it from 250 to 0; the locked planet stays at 250.
            Assert.Equal(new[] { new Point(100, 150), new Point(0, 150), new Point(250, 150) }, new[] { star.Position, planet.Position, locked.Position });
        }

        [Fact]
        public void SavedGalaxyLoadsBackWhole()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyStar star = template.Stars[0];
            GalaxyPlanet planet = star.Planets[1];
            // Stars, connections, placed entities, asteroids, items templates, game types, player
            // and map settings are all set, so the text compare further down notices anything
            // written but not read back.
            template.AddStar("StarBlue", new Point(500, 400)).InGameName = "Far";
            template.AddConnection(star, planet);
            template.AddPlacedEntity(star, 10, 20).Type = "TradePort";
            GalaxyPlacedEntity entity = template.AddPlacedEntity(planet, 1, 2);
            entity.Type = "Frigate";
            entity.Owner = "NewPlayer1";
            template.AddAsteroid(planet, 3, 4).MaxRefineryCount = 2;
            template.AddTemplate("Rich");
            template.AddTemplate("Poor");
            planet.PlanetItemsTemplateName = "Poor";
            template.RecommendedGameTypes = new[] { new GalaxyScenarioGameType { Name = "Solo" } };
            template.GetPlayer("NewPlayer1").RaceName = "Human";
            template.ArtifactDensity = 20;
            template.HomePlanetsInfrastructure = 4;
            // Two temporary files: the original template is saved to one and the reloaded copy to
            // the other.
            string first = Path.GetTempFileName();
            string second = Path.GetTempFileName();
            template.Save(first);

            GalaxyTemplate loaded = new GalaxyTemplate();
            loaded.Load(first);
            Assert.Equal(first, loaded.LastUsedFileName);
            loaded.Save(second);
            // Equal text after save, load and save shows Load reads back everything Save writes.
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
            Assert.Equal(new[] { "Rich", "Poor" }, loaded.Templates.Select(t => t.Name));
            // Lookups go by design name, because the loaded objects are new instances, not the
            // ones in template.
            GalaxyPlanet loadedPlanet = loaded.GetPlanet(planet.DesignName);
            GalaxyPlacedEntity loadedEntity = Assert.Single(loadedPlanet.Entities);
            Assert.Equal(new[] { "Frigate", "NewPlayer1", "Poor" }, new[] { loadedEntity.Type, loadedEntity.Owner, loadedPlanet.PlanetItemsTemplateName });
            Assert.Equal(2, Assert.Single(loadedPlanet.Asteroids).MaxRefineryCount);
            // The loaded connection points at the loaded planet itself.
            Assert.Same(loadedPlanet, loaded.Stars[0].Connections.Single().EndPointB);
            Assert.Equal(template.Entities.Count, loaded.Entities.Count);
        }

        [Fact]
        public void RandomGalaxyIsResolvedFromTheSeedWhichThenAdvances()
        {
            // A random scenario whose star and planet types, RandomStar and RandomPlanet, must be
            // resolved to concrete types when it is loaded.
            GalaxyScenario scenario = new GalaxyScenario { IsRandom = true, GalaxyWidth = 300, GalaxyHeight = 300, MetersPerGalaxyUnit = 25000, PixelsPerGalaxyUnit = 2 };
            for (int i = 0; i < 4; i++)
            {
                GalaxyScenarioStar star = new GalaxyScenarioStar { DesignName = "Star" + i, Type = "RandomStar", Position = new PointF(150, 150), Radius = 100 };
                star.AddPlanet(new GalaxyScenarioPlanet { DesignName = "Planet" + i, Type = "RandomPlanet" });
                scenario.AddStar(star);
            }
            string fileName = Path.GetTempFileName();
            // Disposing the archive at the end of the using block closes the file before Load
            // opens it.
            using (FileArchive archive = new FileArchive(fileName, FileArchiveParams.Write))
            {
                scenario.WriteContents(archive);
            }

            GalaxyTemplate first = new GalaxyTemplate();
            GalaxyTemplate second = new GalaxyTemplate();
            // With the same seed, both loads must pick identical types; a load then advances the
            // seed, from 5 to 6.
            first.RandomSeed = second.RandomSeed = 5;
            first.Load(fileName);
            second.Load(fileName);
            Assert.Equal(6, first.RandomSeed);
            Assert.Equal(first.Stars.Select(s => s.Type + s.Planets[0].Type), second.Stars.Select(s => s.Type + s.Planets[0].Type));
            // No random type survives the load.
            Assert.DoesNotContain(first.Stars, s => s.Type == "RandomStar" || s.Planets[0].Type == "RandomPlanet");
        }

        [Fact]
        public void TriggerPartJoinsItsFields()
        {
            // ToString joins its parts with spaces and unset ones come out empty, which is why the
            // expected text has a double space and a trailing space.
            TriggerPart part = new TriggerPart();
            part.targetA = "Star0";
            part.paramX = "5";
            Assert.Equal("NOT YET DEFINED Star0  5 ", part.ToString());
        }
    }
}
