using System;
using System.Collections.Generic;
using System.IO;
using Ixlelia.Archive;

namespace Ixlelia.Galaxy
{
    /// <summary>
    /// The names the game defines for galaxies, read from its def file. Each star and planet type
    /// stands for one or more orbit body types: a plain type for itself, a random type such as
    /// "RandomStar" for several. Until a file is loaded every list is empty.
    /// </summary>
    public static class GalaxyScenarioDef
    {
        static Dictionary<string, string[]> orbitBodyTypes = new Dictionary<string, string[]>();

        public static string[] StarNames { get; private set; } = new string[0];
        public static string[] PlanetNames { get; private set; } = new string[0];
        public static string[] PlanetItemNames { get; private set; } = new string[0];
        public static string[] PlayerTypes { get; private set; } = new string[0];
        public static string[] AsteroidNames { get; private set; } = new string[0];

        /// <summary>
        /// Reads the def file; without one the lists stay as they are.
        /// </summary>
        public static void Load(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }
            using (FileArchive archive = new FileArchive(fileName, FileArchiveParams.Read))
            {
                StarNames = ReadTypes(archive, "starType");
                PlanetNames = ReadTypes(archive, "planetType");
                PlanetItemNames = ReadNames(archive, "planetItemType");
                PlayerTypes = ReadNames(archive, "playerRace");
                AsteroidNames = ReadNames(archive, "asteroidType");
            }
        }

        /// <summary>
        /// One of the orbit body types that type stands for, when it stands for several; else the
        /// type itself, and random is not drawn from.
        /// </summary>
        internal static string PickOrbitBodyType(string type, Random random)
        {
            string[] bodies;
            if (orbitBodyTypes.TryGetValue(type, out bodies) && bodies.Length > 1)
            {
                return bodies[random.Next(bodies.Length)];
            }
            return type;
        }

        static string[] ReadNames(FileArchive archive, string name)
        {
            return archive.ReadList(name, a => a.ReadString("name")).ToArray();
        }

        static string[] ReadTypes(FileArchive archive, string name)
        {
            return archive.ReadList(name, a =>
            {
                string type = a.ReadString("name");
                orbitBodyTypes[type] = ReadNames(a, "orbitBodyType");
                return type;
            }).ToArray();
        }
    }
}
