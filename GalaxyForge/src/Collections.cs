/*
 * Declares the change-notification types for galaxy entities, players and templates, where each
 * enum says what changed and each delegate passes it with the changed object, plus a
 * Point-to-Point delegate and the upgrade path kinds.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace GalaxyForge {
	#region Collections
	public delegate Point ConvertGalaxyEntityPosToPixelPoint(Point pos);

	public enum GalaxyEntityChangeType {
		MinorProperty,
		Position,
		Name,
		Owner,
		Items,
		Type,
		Radius,
	}
	public delegate void GalaxyEntityChangedEventHandler(GalaxyEntity entity, GalaxyEntityChangeType changeType);

	public enum GalaxyPlayerChangeType {
		MinorProperty,
		Name,
	}
	public delegate void GalaxyPlayerChangedEventHandler(GalaxyPlayer player, GalaxyPlayerChangeType changeType);

	public enum GalaxyTemplateChangeType {
		MinorProperty,
		Dimensions,
		Players,
		Entities,
		SelectedEntity,
	}
	public delegate void GalaxyTemplateChangedEventHandler(GalaxyTemplate template, GalaxyTemplateChangeType changeType);

	public enum UpgradePathTypes {
		/// <summary>
		/// Invalid is -1, so Population is 0 and EnumSize is 6, the count of the paths before it.
		/// </summary>
		Invalid = -1,
		Population,
		CivilianModules,
		TacticalModules,
		Home,
		ArtifactLevel,
		Infrastructure,
		EnumSize,
	}
	#endregion
}
