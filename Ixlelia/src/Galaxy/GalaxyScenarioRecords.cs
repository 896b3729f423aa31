/*
 * Holds one galaxy scenario in memory and moves it to and from a FileArchive text file.
 * GalaxyScenario owns the settings, players and stars; each star owns its entities, planets and
 * connections, and each planet owns its entities and asteroids. WriteContents walks this tree from
 * the top down: each level writes its own fields, then hands its child lists to WriteList with a
 * static Write method. ReadContents walks the tree again with the matching Read methods. Reading
 * expects every key in exactly the order it was written, so a field added, removed or moved must
 * change both sides together. Randomize is a separate step that settles random star and planet
 * types on a built or read scenario.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixlelia.Archive;

namespace Ixlelia.Galaxy
{
    /// <summary>
    /// One galaxy as the game's galaxy file holds it: its settings, players and stars, each star
    /// with its planets and connections.
    /// </summary>
    public class GalaxyScenario
    {
        // The starting home planet levels, in the order of the editor's UpgradePathTypes.
        static readonly string[] homePlanetLevelNames = { "population", "civilianModules", "tacticalModules", "home", "artifactLevel", "infrastructure" };

        /// <summary>
        /// These lists are not readonly because ReadContents replaces both with the lists it reads.
        /// A list taken from Players or Stars before a read is no longer the scenario's list
        /// afterwards.
        /// </summary>
        List<GalaxyScenarioPlayer> players = new List<GalaxyScenarioPlayer>();
        List<GalaxyScenarioStar> stars = new List<GalaxyScenarioStar>();

        public bool IsBrowsable { get; set; }
        public string BrowsePictureName { get; set; } = "";
        public string BrowseDescription { get; set; } = "";
        public float GalaxyWidth { get; set; }
        public float GalaxyHeight { get; set; }
        public bool IsFirstCapitalShipIsFlagship { get; set; }
        public float PlanetArtifactDensity { get; set; }
        public float PlanetBonusDensity { get; set; }
        public float MetersPerGalaxyUnit { get; set; }
        public float PixelsPerGalaxyUnit { get; set; }
        /// <summary>
        /// NextStarNameUniqueId and NextPlanetNameUniqueId are only stored and read back here;
        /// nothing in this file changes them.
        /// </summary>
        public int NextStarNameUniqueId { get; set; }
        public int NextPlanetNameUniqueId { get; set; }
        /// <summary>
        /// This array always has six entries, one per name in homePlanetLevelNames. Only its
        /// contents change, and ReadContents fills this same array in place.
        /// </summary>
        public int[] StartingHomePlanetLevels { get; } = new int[homePlanetLevelNames.Length];
        /// <summary>
        /// Only each element's Name goes into the file, so a read gives new objects that hold just
        /// the name.
        /// </summary>
        public GalaxyScenarioGameType[] RecommendedGameTypes { get; set; } = new GalaxyScenarioGameType[0];
        public GalaxyScenarioPlanetItemsTemplate[] Templates { get; set; } = new GalaxyScenarioPlanetItemsTemplate[0];

        /// <summary>
        /// The file's useRandomGenerator flag: its star and planet types may stand for several
        /// orbit body types, to be chosen by Randomize.
        /// </summary>
        public bool IsRandom { get; set; }

        /// <summary>
        /// Returns the live list, so adding to it does the same as AddPlayer.
        /// </summary>
        public List<GalaxyScenarioPlayer> Players
        {
            get { return players; }
        }

        public List<GalaxyScenarioStar> Stars
        {
            get { return stars; }
        }

        /// <summary>
        /// index follows homePlanetLevelNames from 0 to 5; for example, index 5 sets the
        /// infrastructure level. Any other index throws IndexOutOfRangeException.
        /// </summary>
        public void SetStartingHomePlanetLevel(int index, int level)
        {
            StartingHomePlanetLevels[index] = level;
        }

        public void AddPlayer(GalaxyScenarioPlayer player)
        {
            players.Add(player);
        }

        /// <summary>
        /// Stars keep the order they were added in, which is also the order in which they are
        /// written and randomized.
        /// </summary>
        public void AddStar(GalaxyScenarioStar star)
        {
            stars.Add(star);
        }

        /// <summary>
        /// Gives each star and planet whose type stands for several orbit body types one of them,
        /// drawn from new Random(seed) in file order, so one file and one seed give one galaxy.
        /// </summary>
        public void Randomize(int seed)
        {
            // All picks share one Random sequence, so a pick can depend on the picks made before
            // it. Reordering Stars or Planets can therefore change the result even with the same
            // seed.
            Random random = new Random(seed);
            foreach (GalaxyScenarioStar star in stars)
            {
                // Randomize does not check IsRandom itself; it works on whatever scenario it is
                // given.
                star.Type = GalaxyScenarioDef.PickOrbitBodyType(star.Type, random);
                foreach (GalaxyScenarioPlanet planet in star.Planets)
                {
                    planet.Type = GalaxyScenarioDef.PickOrbitBodyType(planet.Type, random);
                }
            }
        }

        public void WriteContents(FileArchive archive)
        {
            archive.Write("isBrowsable", IsBrowsable);
            archive.Write("browsePictureName", BrowsePictureName);
            archive.Write("browseDescription", BrowseDescription);
            archive.Write("galaxyWidth", GalaxyWidth);
            archive.Write("galaxyHeight", GalaxyHeight);
            archive.Write("isFirstCapitalShipIsFlagship", IsFirstCapitalShipIsFlagship);
            archive.Write("planetArtifactDensity", PlanetArtifactDensity);
            archive.Write("planetBonusDensity", PlanetBonusDensity);
            archive.Write("metersPerGalaxyUnit", MetersPerGalaxyUnit);
            archive.Write("pixelsPerGalaxyUnit", PixelsPerGalaxyUnit);
            archive.Write("nextStarNameUniqueId", NextStarNameUniqueId);
            archive.Write("nextPlanetNameUniqueId", NextPlanetNameUniqueId);
            archive.Write("useRandomGenerator", IsRandom);
            // The six levels go inside their own record, keyed by name in index order; the read
            // side opens the same record and reads them in the same order.
            archive.BeginRecord("startingHomePlanetLevels");
            for (int i = 0; i < homePlanetLevelNames.Length; i++)
            {
                archive.Write(homePlanetLevelNames[i], StartingHomePlanetLevels[i]);
            }
            archive.EndRecord();
            // For each list, WriteList records the item count, seen in the file as a line such as
            // starCount 2, and writes each item with the given delegate.
            archive.WriteList("recommendedGameType", RecommendedGameTypes, (a, gameType) => a.Write("name", gameType.Name));
            archive.WriteList("planetItemsTemplate", Templates, (a, template) => a.Write("name", template.Name));
            archive.WriteList("player", players, GalaxyScenarioPlayer.Write);
            archive.WriteList("star", stars, GalaxyScenarioStar.Write);
        }

        public void ReadContents(FileArchive archive)
        {
            // Each Read names the key it expects next. A file whose next key differs, or that ends
            // early, fails with an InvalidDataException naming the line, as the tests check.
            IsBrowsable = archive.ReadBool("isBrowsable");
            BrowsePictureName = archive.ReadString("browsePictureName");
            BrowseDescription = archive.ReadString("browseDescription");
            GalaxyWidth = archive.ReadFloat("galaxyWidth");
            GalaxyHeight = archive.ReadFloat("galaxyHeight");
            IsFirstCapitalShipIsFlagship = archive.ReadBool("isFirstCapitalShipIsFlagship");
            PlanetArtifactDensity = archive.ReadFloat("planetArtifactDensity");
            PlanetBonusDensity = archive.ReadFloat("planetBonusDensity");
            MetersPerGalaxyUnit = archive.ReadFloat("metersPerGalaxyUnit");
            PixelsPerGalaxyUnit = archive.ReadFloat("pixelsPerGalaxyUnit");
            NextStarNameUniqueId = archive.ReadInt("nextStarNameUniqueId");
            NextPlanetNameUniqueId = archive.ReadInt("nextPlanetNameUniqueId");
            IsRandom = archive.ReadBool("useRandomGenerator");
            archive.BeginRecord("startingHomePlanetLevels");
            for (int i = 0; i < homePlanetLevelNames.Length; i++)
            {
                StartingHomePlanetLevels[i] = archive.ReadInt(homePlanetLevelNames[i]);
            }
            archive.EndRecord();
            // ReadList gives a List, which is turned into the array these properties hold.
            RecommendedGameTypes = archive.ReadList("recommendedGameType", a => new GalaxyScenarioGameType { Name = a.ReadString("name") }).ToArray();
            Templates = archive.ReadList("planetItemsTemplate", a => new GalaxyScenarioPlanetItemsTemplate { Name = a.ReadString("name") }).ToArray();
            // The lists that are read replace the old ones outright rather than being appended to
            // them.
            players = archive.ReadList("player", GalaxyScenarioPlayer.Read);
            stars = archive.ReadList("star", GalaxyScenarioStar.Read);
        }

        /// <summary>
        /// Placed entities and asteroids go through the engine record wrappers.
        /// </summary>
        internal static void WriteEntity(FileArchive archive, GalaxyScenarioEntity entity)
        {
            // Stars and planets share this writer for their entity lists, so both store an entity
            // with the same five keys.
            archive.Write("type", entity.Type);
            archive.Write("owner", entity.Owner);
            archive.Write("x", entity.X);
            archive.Write("y", entity.Y);
            archive.Write("z", entity.Z);
        }

        /// <summary>
        /// Reads the five keys in the order WriteEntity wrote them: type, owner, x, y, z.
        /// </summary>
        internal static GalaxyScenarioEntity ReadEntity(FileArchive archive)
        {
            GalaxyScenarioEntity entity = new GalaxyScenarioEntity();
            entity.Type = archive.ReadString("type");
            entity.Owner = archive.ReadString("owner");
            entity.X = archive.ReadFloat("x");
            entity.Y = archive.ReadFloat("y");
            entity.Z = archive.ReadFloat("z");
            return entity;
        }

        /// <summary>
        /// Asteroids have no owner key, and their coordinates come before the refinery values,
        /// whereas an entity record ends with its position.
        /// </summary>
        internal static void WriteAsteroid(FileArchive archive, GalaxyScenarioAsteroid asteroid)
        {
            archive.Write("type", asteroid.Type);
            archive.Write("x", asteroid.X);
            archive.Write("y", asteroid.Y);
            archive.Write("z", asteroid.Z);
            archive.Write("maxRefineryCount", asteroid.MaxRefineryCount);
            archive.Write("extractionRate", asteroid.ExtractionRate);
            archive.Write("refineryRate", asteroid.RefineryRate);
        }

        internal static GalaxyScenarioAsteroid ReadAsteroid(FileArchive archive)
        {
            GalaxyScenarioAsteroid asteroid = new GalaxyScenarioAsteroid();
            asteroid.Type = archive.ReadString("type");
            asteroid.X = archive.ReadFloat("x");
            asteroid.Y = archive.ReadFloat("y");
            asteroid.Z = archive.ReadFloat("z");
            asteroid.MaxRefineryCount = archive.ReadInt("maxRefineryCount");
            asteroid.ExtractionRate = archive.ReadFloat("extractionRate");
            asteroid.RefineryRate = archive.ReadFloat("refineryRate");
            return asteroid;
        }
    }

    public class GalaxyScenarioStar
    {
        List<GalaxyScenarioPlanet> planets = new List<GalaxyScenarioPlanet>();
        List<GalaxyScenarioConnection> connections = new List<GalaxyScenarioConnection>();
        List<GalaxyScenarioEntity> entities = new List<GalaxyScenarioEntity>();

        public string DesignName { get; set; } = "";
        public string InGameName { get; set; } = "";
        public string Type { get; set; } = "";
        public PointF Position { get; set; }
        public float Radius { get; set; }

        public List<GalaxyScenarioPlanet> Planets
        {
            get { return planets; }
        }

        public List<GalaxyScenarioConnection> Connections
        {
            get { return connections; }
        }

        public List<GalaxyScenarioEntity> Entities
        {
            get { return entities; }
        }

        public void AddPlanet(GalaxyScenarioPlanet planet)
        {
            planets.Add(planet);
        }

        public void AddConnection(GalaxyScenarioConnection connection)
        {
            connections.Add(connection);
        }

        internal static void Write(FileArchive archive, GalaxyScenarioStar star)
        {
            archive.Write("designName", star.DesignName);
            archive.Write("inGameName", star.InGameName);
            archive.Write("type", star.Type);
            // Position is a PointF but is stored as two separate floats, x and y.
            archive.Write("x", star.Position.X);
            archive.Write("y", star.Position.Y);
            archive.Write("radius", star.Radius);
            // Children are written after the star's own fields, in the order entities, planets,
            // connections; Read reads them back in that order.
            archive.WriteList("entity", star.entities, GalaxyScenario.WriteEntity);
            archive.WriteList("planet", star.planets, GalaxyScenarioPlanet.Write);
            archive.WriteList("connection", star.connections, GalaxyScenarioConnection.Write);
        }

        internal static GalaxyScenarioStar Read(FileArchive archive)
        {
            GalaxyScenarioStar star = new GalaxyScenarioStar();
            star.DesignName = archive.ReadString("designName");
            star.InGameName = archive.ReadString("inGameName");
            star.Type = archive.ReadString("type");
            // C# evaluates the arguments left to right, so x is read before y, matching the write
            // order.
            star.Position = new PointF(archive.ReadFloat("x"), archive.ReadFloat("y"));
            star.Radius = archive.ReadFloat("radius");
            // Assigning the lists that were read replaces the empty lists the new star started
            // with.
            star.entities = archive.ReadList("entity", GalaxyScenario.ReadEntity);
            star.planets = archive.ReadList("planet", GalaxyScenarioPlanet.Read);
            star.connections = archive.ReadList("connection", GalaxyScenarioConnection.Read);
            return star;
        }
    }

    public class GalaxyScenarioPlanet
    {
        /// <summary>
        /// Planets carry entities and asteroids but no connections.
        /// </summary>
        List<GalaxyScenarioEntity> entities = new List<GalaxyScenarioEntity>();
        List<GalaxyScenarioAsteroid> asteroids = new List<GalaxyScenarioAsteroid>();

        public string DesignName { get; set; } = "";
        public string InGameName { get; set; } = "";
        public string Type { get; set; } = "";
        public PointF Position { get; set; }
        public string Owner { get; set; } = "";
        public bool IsHomePlanet { get; set; }
        public string PlanetItemsTemplateName { get; set; } = "";

        public List<GalaxyScenarioEntity> Entities
        {
            get { return entities; }
        }

        public List<GalaxyScenarioAsteroid> Asteroids
        {
            get { return asteroids; }
        }

        internal static void Write(FileArchive archive, GalaxyScenarioPlanet planet)
        {
            archive.Write("designName", planet.DesignName);
            archive.Write("inGameName", planet.InGameName);
            archive.Write("type", planet.Type);
            archive.Write("x", planet.Position.X);
            archive.Write("y", planet.Position.Y);
            archive.Write("owner", planet.Owner);
            archive.Write("isHomePlanet", planet.IsHomePlanet);
            archive.Write("planetItemsTemplateName", planet.PlanetItemsTemplateName);
            // Planet entities use the same shared writer as a star's entities, and asteroids
            // follow them.
            archive.WriteList("entity", planet.entities, GalaxyScenario.WriteEntity);
            archive.WriteList("asteroid", planet.asteroids, GalaxyScenario.WriteAsteroid);
        }

        /// <summary>
        /// Reads the eight planet fields, then the entity and asteroid lists, in the order Write
        /// produced them.
        /// </summary>
        internal static GalaxyScenarioPlanet Read(FileArchive archive)
        {
            GalaxyScenarioPlanet planet = new GalaxyScenarioPlanet();
            planet.DesignName = archive.ReadString("designName");
            planet.InGameName = archive.ReadString("inGameName");
            planet.Type = archive.ReadString("type");
            planet.Position = new PointF(archive.ReadFloat("x"), archive.ReadFloat("y"));
            planet.Owner = archive.ReadString("owner");
            planet.IsHomePlanet = archive.ReadBool("isHomePlanet");
            planet.PlanetItemsTemplateName = archive.ReadString("planetItemsTemplateName");
            planet.entities = archive.ReadList("entity", GalaxyScenario.ReadEntity);
            planet.asteroids = archive.ReadList("asteroid", GalaxyScenario.ReadAsteroid);
            return planet;
        }
    }

    /// <summary>
    /// A phase lane between two entities of one star, named by their design names.
    /// </summary>
    public class GalaxyScenarioConnection
    {
        public string EndPointA { get; set; } = "";
        public string EndPointB { get; set; } = "";

        internal static void Write(FileArchive archive, GalaxyScenarioConnection connection)
        {
            archive.Write("endPointA", connection.EndPointA);
            archive.Write("endPointB", connection.EndPointB);
        }

        internal static GalaxyScenarioConnection Read(FileArchive archive)
        {
            GalaxyScenarioConnection connection = new GalaxyScenarioConnection();
            connection.EndPointA = archive.ReadString("endPointA");
            connection.EndPointB = archive.ReadString("endPointB");
            return connection;
        }
    }

    public class GalaxyScenarioPlayer
    {
        public string DesignName { get; set; } = "";
        public string InGameName { get; set; } = "";
        public string RaceName { get; set; } = "";
        public int TeamIndex { get; set; }
        public int StartingCredits { get; set; }
        public int StartingMetal { get; set; }
        public int StartingCrystal { get; set; }

        /// <summary>
        /// Fields never set keep their defaults of empty text and zero and are still written, so
        /// every player record has all seven keys.
        /// </summary>
        internal static void Write(FileArchive archive, GalaxyScenarioPlayer player)
        {
            archive.Write("designName", player.DesignName);
            archive.Write("inGameName", player.InGameName);
            archive.Write("raceName", player.RaceName);
            archive.Write("teamIndex", player.TeamIndex);
            archive.Write("startingCredits", player.StartingCredits);
            archive.Write("startingMetal", player.StartingMetal);
            archive.Write("startingCrystal", player.StartingCrystal);
        }

        internal static GalaxyScenarioPlayer Read(FileArchive archive)
        {
            GalaxyScenarioPlayer player = new GalaxyScenarioPlayer();
            player.DesignName = archive.ReadString("designName");
            player.InGameName = archive.ReadString("inGameName");
            player.RaceName = archive.ReadString("raceName");
            player.TeamIndex = archive.ReadInt("teamIndex");
            player.StartingCredits = archive.ReadInt("startingCredits");
            player.StartingMetal = archive.ReadInt("startingMetal");
            player.StartingCrystal = archive.ReadInt("startingCrystal");
            return player;
        }
    }

    public class GalaxyScenarioPlanetItemsTemplate
    {
        public string Name { get; set; } = "";

        /// <summary>
        /// List boxes, combo boxes and property grids that show an object through ToString
        /// therefore show the template's name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A kind of game that a galaxy recommends, such as "Solo".
    /// </summary>
    public class GalaxyScenarioGameType
    {
        public string Name { get; set; } = "";

        /// <summary>
        /// Returns Name for the same reason, so a game type displays as its name, such as Solo.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
