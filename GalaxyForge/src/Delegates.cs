/*
 * Declares delegate signatures for mapping galaxy positions to pixel coordinates and for change
 * notifications on entities, players and templates, each paired with an enum naming which aspect
 * changed, plus enums for item spawn conditions, editor selection, creation kinds and upgrade
 * paths.
 */
using System;
using System.Drawing;

namespace GalaxyForge
{
    public delegate Point ConvertGalaxyEntityPosToPixelPoint(Point pos);

    /// <summary>
    /// Floating-point counterpart of the integer position converter above.
    /// </summary>
    public delegate PointF ConvertGalaxyEntityPosToPixelPointF(PointF pos);

    public delegate void GalaxyEntityChangedEventHandler(GalaxyEntity entity, GalaxyEntityChangeType changeType);
    public enum GalaxyEntityChangeType { MinorProperty, Position, Name, Owner, Items, Type, Radius }

    public delegate void GalaxyPlayerChangedEventHandler(GalaxyPlayer player, GalaxyPlayerChangeType changeType);
    public enum GalaxyPlayerChangeType { MinorProperty, Name }

    public delegate void GalaxyTemplateChangedEventHandler(GalaxyTemplate template, GalaxyTemplateChangeType changeType);
    public enum GalaxyTemplateChangeType { MinorProperty, Dimensions, Players, Entities, SelectedEntity }


    public enum GalaxyScenarioItemSpawnConditionType
    {
        Always = 0,
        PlanetOwnerIsRaceNormalStart = 1,
        PlanetOwnerIsRaceQuickStart = 2,
        PlanetOwnerIsMilitia = 3,
        PlanetOwnerIsMilitiaWithChance = 4,
        NoPlanetOwner = 5,
        NoPlanetOwnerWithChance = 6,
    }


    public enum SelectedType { NONE, EVENT, CONDITION, ACTION }
    public enum CreationType { NONE, STAR, PLANET, ENTITY, ASTEROID }
    public enum UpgradePathTypes
    {
	    Invalid = -1,
	    Population = 0,
	    CivilianModules = 1,
	    TacticalModules = 2,
	    Home = 3,
	    ArtifactLevel = 4,
        Infrastructure = 5,
	    /// <summary>
	    /// Equals the count of valid paths, 0 through 5, so it can size a per-path array; Invalid
	    /// at -1 falls outside that range.
	    /// </summary>
	    EnumSize = 6,
    };
}
