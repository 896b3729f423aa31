/*
 * Models one player slot, with names, race, team and starting resources, that the property grid
 * edits. Every setter reports itself to the template through OnChanged with a Name or
 * MinorProperty change type. A design name change also goes to the template with the old and new
 * names, so planets and placed entities that store the owner by name can follow. Conversion to and
 * from the scenario form copies field by field.
 */
using System;
using System.ComponentModel;
using Ixlelia.Galaxy;
using System.Drawing.Design;

namespace GalaxyForge
{
    /// <summary>
    /// A player slot of the galaxy. Planets and placed entities name their owner by its design
    /// name, so a rename is passed on to them through the template.
    /// </summary>
    public class GalaxyPlayer
    {
        GalaxyTemplate galaxyTemplate;
        string designName;
        string inGameName;
        string raceName;
        int teamIndex;
        int startingCredits;
        int startingMetal;
        int startingCrystal;

        #region static
        static public GalaxyScenarioPlayer ToScenario(GalaxyPlayer player)
        {
            GalaxyScenarioPlayer scenarioPlayer = new GalaxyScenarioPlayer();
            scenarioPlayer.DesignName = player.designName;
            scenarioPlayer.InGameName = player.inGameName;
            scenarioPlayer.RaceName = player.raceName;
            scenarioPlayer.TeamIndex = player.teamIndex;
            scenarioPlayer.StartingCredits = player.startingCredits;
            scenarioPlayer.StartingMetal = player.startingMetal;
            scenarioPlayer.StartingCrystal = player.startingCrystal;
            return scenarioPlayer;
        }

        static public GalaxyPlayer FromScenario(GalaxyTemplate galaxyTemplate, GalaxyScenarioPlayer scenarioPlayer)
        {
            // The constructor fills the resource defaults first, and the saved values below then
            // overwrite them.
            GalaxyPlayer player = new GalaxyPlayer(galaxyTemplate, scenarioPlayer.DesignName, scenarioPlayer.InGameName);
            player.raceName = scenarioPlayer.RaceName;
            player.teamIndex = scenarioPlayer.TeamIndex;
            player.startingCredits = scenarioPlayer.StartingCredits;
            player.startingMetal = scenarioPlayer.StartingMetal;
            player.startingCrystal = scenarioPlayer.StartingCrystal;
            return player;
        }
        #endregion

        /// <summary>
        /// The template must not be null, since the starting resources are read from its defaults.
        /// </summary>
        public GalaxyPlayer(GalaxyTemplate _galaxyTemplate, string _designName, string _inGameName)
        {
            galaxyTemplate = _galaxyTemplate;
            designName = _designName;
            inGameName = _inGameName;
            raceName = "";
            // -1 is no team.
            teamIndex = -1;
            startingCredits = galaxyTemplate.DefaultPlayerStartingCredits;
            startingMetal = galaxyTemplate.DefaultPlayerStartingMetal;
            startingCrystal = galaxyTemplate.DefaultPlayerStartingCrystal;
        }

        [Category("1 - Name")]
        [Description("Controls the name that is used in GalaxyForge. Planets and entities owned by this player follow a rename.")]
        public string DesignName
        {
            get
            {
                return designName;
            }
            // No check for an unchanged, empty or already used name; the old name is kept so the
            // template can find the owners that still hold it.
            set
            {
                string oldName = designName;
                designName = value;
                // The template is told before the change event, so owners are renamed by the time
                // listeners see Name.
                galaxyTemplate.HandlePlayerNameChanged(oldName, value);
                OnChanged(GalaxyPlayerChangeType.Name);
            }
        }

        [Category("1 - Name")]
        [Description("Controls the name that will show up in the game.")]
        public string InGameName
        {
            get
            {
                return inGameName;
            }
            set
            {
                inGameName = value;
                OnChanged(GalaxyPlayerChangeType.MinorProperty);
            }
        }

        [Category("2 - Race")]
        [Description("The race this player plays.")]
        [Editor(typeof(PlayerRaceNameEditor), typeof(UITypeEditor))]
        public string RaceName
        {
            get
            {
                return raceName;
            }
            set
            {
                raceName = value;
                OnChanged(GalaxyPlayerChangeType.MinorProperty);
            }
        }

        [Category("3 - Team")]
        [Description("The team this player is on, from 0 to 9, or -1 for no team.")]
        public int TeamIndex
        {
            get
            {
                return teamIndex;
            }
            set
            {
                // The template's GetBoundedTeamIndex decides the stored value, which can differ
                // from what was typed in.
                teamIndex = galaxyTemplate.GetBoundedTeamIndex(value);
                OnChanged(GalaxyPlayerChangeType.MinorProperty);
            }
        }

        [Category("4 - Resources")]
        [Description("Credits this player starts with.")]
        public int StartingCredits
        {
            get
            {
                return startingCredits;
            }
            set
            {
                startingCredits = value;
                OnChanged(GalaxyPlayerChangeType.MinorProperty);
            }
        }

        [Category("4 - Resources")]
        [Description("Metal this player starts with.")]
        public int StartingMetal
        {
            get
            {
                return startingMetal;
            }
            set
            {
                startingMetal = value;
                OnChanged(GalaxyPlayerChangeType.MinorProperty);
            }
        }

        [Category("4 - Resources")]
        [Description("Crystal this player starts with.")]
        public int StartingCrystal
        {
            get
            {
                return startingCrystal;
            }
            set
            {
                startingCrystal = value;
                OnChanged(GalaxyPlayerChangeType.MinorProperty);
            }
        }

        /// <summary>
        /// PlayersDialog shows this text in its list and rebuilds the list after a rename so the
        /// text updates.
        /// </summary>
        public override string ToString()
        {
            return designName;
        }

        /// <summary>
        /// Passes every change to the template together with this player.
        /// </summary>
        void OnChanged(GalaxyPlayerChangeType changeType)
        {
            galaxyTemplate.HandlePlayerChanged(this, changeType);
        }
    }
}
