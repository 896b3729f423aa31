/*
 * Models a planet that belongs to one star. It keeps the planet's owner by player design name and
 * its items template by template name, and it holds lists of placed entities and asteroids.
 * Changes made through its properties are reported to the template with a change type. Player and
 * template renames or removals reach it through the template's Handle calls, which rewrite the
 * stored names directly. It joins and leaves the star's Planets list as it enters and leaves the
 * template. It is saved to and loaded from the scenario form field by field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Ixlelia.Galaxy;
using System.Drawing.Design;

namespace GalaxyForge
{
    /// <summary>
    /// A planet of a star, with an owner, a planet items template and the entities and asteroids
    /// placed at it.
    /// </summary>
    public class GalaxyPlanet : GalaxyPosEntity
    {
        string type;
        string owner;
        bool isHomePlanet;
        string planetItemsTemplateName;
        GalaxyStar star;
        List<GalaxyPlacedAsteroid> asteroids;

        #region static
        static public GalaxyScenarioPlanet ToScenario(GalaxyPlanet planet)
        {
            GalaxyScenarioPlanet scenarioPlanet = new GalaxyScenarioPlanet();
            scenarioPlanet.DesignName = planet.DesignName;
            scenarioPlanet.InGameName = planet.InGameName;
            // Fields are read directly, so saving raises no change events.
            scenarioPlanet.Type = planet.type;
            scenarioPlanet.Position = planet.Position;
            scenarioPlanet.Owner = planet.owner;
            scenarioPlanet.IsHomePlanet = planet.isHomePlanet;
            scenarioPlanet.PlanetItemsTemplateName = planet.planetItemsTemplateName;
            foreach (GalaxyPlacedEntity entity in planet.Entities)
            {
                scenarioPlanet.Entities.Add(GalaxyPlacedEntity.ToScenario(entity));
            }
            foreach (GalaxyPlacedAsteroid asteroid in planet.asteroids)
            {
                scenarioPlanet.Asteroids.Add(GalaxyPlacedAsteroid.ToScenario(asteroid));
            }
            return scenarioPlanet;
        }

        /// <summary>
        /// The planet alone: the template adds its placed entities and asteroids once the planet is
        /// in it, the way it adds new ones.
        /// </summary>
        static public GalaxyPlanet FromScenario(GalaxyTemplate galaxyTemplate, GalaxyStar star, GalaxyScenarioPlanet scenarioPlanet)
        {
            GalaxyPlanet planet = new GalaxyPlanet(galaxyTemplate, star);
            planet.DesignName = scenarioPlanet.DesignName;
            planet.InGameName = scenarioPlanet.InGameName;
            planet.type = scenarioPlanet.Type;
            // The scenario position has fractions and is rounded to whole galaxy units, so (12.6,
            // 3.2) loads as (13, 3).
            planet.Position = Point.Round(scenarioPlanet.Position);
            // Owner, type and template are set on the fields to skip the change notifications and
            // the home planet clearing that the setters do.
            planet.owner = scenarioPlanet.Owner;
            planet.isHomePlanet = scenarioPlanet.IsHomePlanet;
            planet.planetItemsTemplateName = scenarioPlanet.PlanetItemsTemplateName;
            return planet;
        }
        #endregion

        /// <summary>
        /// Empty strings mean no type, no owner and no template; the asteroid list starts empty.
        /// </summary>
        public GalaxyPlanet(GalaxyTemplate _galaxyTemplate, GalaxyStar _star)
            : base(_galaxyTemplate)
        {
            type = "";
            owner = "";
            isHomePlanet = false;
            planetItemsTemplateName = "";
            star = _star;
            asteroids = new List<GalaxyPlacedAsteroid>();
        }

        [Category("2 - Type")]
        [Description("This controls the type of planet that shows up in game")]
        [Editor(typeof(PlanetTypeEditor), typeof(UITypeEditor))]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                // Notifies even when the value is unchanged.
                OnChanged(GalaxyEntityChangeType.Type);
            }
        }

        [Category("4 - Ownership")]
        [Description("Controls which player owns this at the start.  If you want it to be a home planet don't forget to set the home planet to true.")]
        [Editor(typeof(PlayerNameEditor), typeof(UITypeEditor))]
        public string Owner
        {
            get
            {
                return owner;
            }
            set
            {
                // Only a real change is reported.
                if (owner != value)
                {
                    owner = value;
                    OnChanged(GalaxyEntityChangeType.Owner);
                }
            }
        }

        [Category("4 - Ownership")]
        [Description("Is this the owner's home planet? A player has one home planet, so this clears the owner's other one.")]
        public bool IsHomePlanet
        {
            get
            {
                return isHomePlanet;
            }
            set
            {
                // The owner's current home planet is cleared before this one is marked, so this
                // planet ends up marked even when it was that home planet. Setting false touches
                // no other planet.
                if (value)
                {
                    // Uses the owner as it is now, so the owner should be set before this flag.
                    GalaxyTemplate.RemovePlayerHomePlanet(owner);
                }
                isHomePlanet = value;
                OnChanged(GalaxyEntityChangeType.MinorProperty);
            }
        }

        [Category("5 - Items")]
        [Description("The name of the planet items template that this planet uses. Use the Templates dialog to edit templates.")]
        public string PlanetItemsTemplateName
        {
            get
            {
                return planetItemsTemplateName;
            }
            set
            {
                planetItemsTemplateName = value;
                OnChanged(GalaxyEntityChangeType.Items);
            }
        }

        /// <summary>
        /// Hidden from the property grid; the list is edited through AddAsteroid and
        /// RemoveAsteroid.
        /// </summary>
        [Browsable(false)]
        public List<GalaxyPlacedAsteroid> Asteroids
        {
            get
            {
                return asteroids;
            }
        }

        [Browsable(false)]
        public override GalaxyStar Star
        {
            get
            {
                return star;
            }
        }

        public void AddAsteroid(GalaxyPlacedAsteroid asteroid)
        {
            // No duplicate check; removing an asteroid that is not listed does nothing.
            asteroids.Add(asteroid);
        }

        public void RemoveAsteroid(GalaxyPlacedAsteroid asteroid)
        {
            asteroids.Remove(asteroid);
        }

        public override void HandleAddedToGalaxyTemplate()
        {
            // Keeps the star's Planets list in step with the template; Position changes on the
            // star move only the planets listed there.
            star.Planets.Add(this);
        }

        public override void HandleRemovedFromGalaxyTemplate()
        {
            star.Planets.Remove(this);
            base.HandleRemovedFromGalaxyTemplate();
        }

        public override void HandlePlayerNameChanged(string oldName, string newName)
        {
            // Renames and removals set the field directly and raise no change event.
            if (owner == oldName)
            {
                owner = newName;
            }
        }

        public override void HandlePlayerRemoved(string name)
        {
            if (owner == name)
            {
                owner = "";
            }
        }

        public override void HandleTemplateNameChanged(string oldName, string newName)
        {
            if (planetItemsTemplateName == oldName)
            {
                planetItemsTemplateName = newName;
            }
        }

        public override void HandleTemplateRemoved(string name)
        {
            if (planetItemsTemplateName == name)
            {
                planetItemsTemplateName = "";
            }
        }

        public override void Paint(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint,
            ConvertGalaxyEntityPosToPixelPointF convertToPixelPointF)
        {
            // Drawn in the selectable rectangle, so the box a click hits matches what is shown.
            Render(pe, GetSelectablePixelRectangle(convertToPixelPoint), "", "", DesignName, Brushes.CornflowerBlue);
        }
    }
}
