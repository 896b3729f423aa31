/*
 * Models a star and the system it heads. It owns the Planets and Connections lists, which planets
 * and connections fill themselves as they join the template. Moving the star drags its planets
 * along unless the star is locked. Radius sets the system circle that PaintAreas draws and that
 * the canvas uses to decide where planets may be created. Saving writes the star and its placed
 * entities, and the caller writes the planets and connections.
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
    /// A star and its system: the planets and connections that lie within its radius.
    /// </summary>
    public class GalaxyStar : GalaxyPosEntity
    {
        string type;
        float radius;
        List<GalaxyPlanet> planets;
        List<GalaxyConnection> connections;

        #region static

        /// <summary>
        /// Planets and connections are added by the caller; the placed entities come along here.
        /// </summary>
        static public GalaxyScenarioStar ToScenario(GalaxyStar star)
        {
            GalaxyScenarioStar scenarioStar = new GalaxyScenarioStar();
            scenarioStar.DesignName = star.DesignName;
            scenarioStar.InGameName = star.InGameName;
            scenarioStar.Type = star.type;
            // Saved with the star, so the scenario gets its placed entities but not its planets or
            // connections.
            scenarioStar.Position = star.Position;
            scenarioStar.Radius = star.radius;
            foreach (GalaxyPlacedEntity entity in star.Entities)
            {
                scenarioStar.Entities.Add(GalaxyPlacedEntity.ToScenario(entity));
            }
            return scenarioStar;
        }

        static public GalaxyStar FromScenario(GalaxyTemplate galaxyTemplate, GalaxyScenarioStar scenarioStar)
        {
            GalaxyStar star = new GalaxyStar(galaxyTemplate);
            star.DesignName = scenarioStar.DesignName;
            star.InGameName = scenarioStar.InGameName;
            star.type = scenarioStar.Type;
            // The saved position is rounded to whole galaxy units.
            star.Position = Point.Round(scenarioStar.Position);
            star.radius = scenarioStar.Radius;
            return star;
        }
        #endregion

        /// <summary>
        /// A new star has radius 0, so no click lands inside it for planet creation until Radius is
        /// set.
        /// </summary>
        public GalaxyStar(GalaxyTemplate _galaxyTemplate)
            : base(_galaxyTemplate)
        {
            type = "";
            radius = 0;
            planets = new List<GalaxyPlanet>();
            connections = new List<GalaxyConnection>();
        }

        [Category("2 - Type")]
        [Description("This controls the type of star that shows up in game")]
        [Editor(typeof(StarTypeEditor), typeof(UITypeEditor))]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                OnChanged(GalaxyEntityChangeType.Type);
            }
        }

        [Category("3 - Position")]
        [Description("Controls the position of the entity in the galaxy. Its planets move with it, except the locked ones.")]
        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // The planets move first, so a fixup that moves the star again from inside the
                // change event moves them once more by its own amount only.
                if (!Locked)
                {
                    // Example: a star at (100, 50) moved to (110, 45) gives an offset of (10, -5),
                    // so a planet at (120, 60) is set to (130, 55). Connections follow on their
                    // own because they draw from the end points' positions.
                    Size offset = new Size(value.X - base.Position.X, value.Y - base.Position.Y);
                    foreach (GalaxyPlanet planet in planets)
                    {
                        planet.Position += offset;
                    }
                }
                // A locked star still takes the new position; only its planets stay put.
                base.Position = value;
            }
        }

        [Category("3 - Position")]
        [Description("The radius of the star's system, in galaxy units. New planets are placed inside it.")]
        public float Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
                // Notifies even when the value is unchanged.
                OnChanged(GalaxyEntityChangeType.Radius);
            }
        }

        [Browsable(false)]
        public List<GalaxyPlanet> Planets
        {
            get
            {
                return planets;
            }
        }

        [Browsable(false)]
        public List<GalaxyConnection> Connections
        {
            get
            {
                return connections;
            }
        }

        [Browsable(false)]
        public override GalaxyStar Star
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The star or the planet of this star nearest to entity, other than entity itself.
        /// </summary>
        public GalaxyPosEntity GetClosestPosEntity(GalaxyPosEntity entity)
        {
            // The star is the first candidate unless it is the entity itself. If the entity is the
            // star and there are no planets, the result is null.
            GalaxyPosEntity closest = (entity != this) ? this : null;
            foreach (GalaxyPlanet planet in planets)
            {
                // The comparison is strict, so on equal distances the star or the earlier planet
                // is kept.
                if (planet != entity && (closest == null || GetDistance(planet, entity) < GetDistance(closest, entity)))
                {
                    closest = planet;
                }
            }
            return closest;
        }

        /// <summary>
        /// End point order does not matter, so A–B and B–A count as the same lane.
        /// </summary>
        public bool HasEquivalentConnection(GalaxyPosEntity endPointA, GalaxyPosEntity endPointB)
        {
            foreach (GalaxyConnection connection in connections)
            {
                if ((connection.EndPointA == endPointA && connection.EndPointB == endPointB) ||
                    (connection.EndPointA == endPointB && connection.EndPointB == endPointA))
                {
                    return true;
                }
            }
            return false;
        }

        public override void PaintAreas(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint)
        {
            Point center = convertToPixelPoint(Position);
            // The radius is cut to whole galaxy units before scaling: radius 30.7 at 2 pixels per
            // unit gives 60 pixels.
            int pixelRadius = convertToPixelPoint(new Point(Position.X + (int)radius, Position.Y)).X - center.X;
            // The circle's bounding box is twice the pixel radius wide and high, centred on the
            // star.
            pe.Graphics.DrawEllipse(Pens.DimGray, center.X - pixelRadius, center.Y - pixelRadius, pixelRadius * 2, pixelRadius * 2);
        }

        public override void Paint(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint,
            ConvertGalaxyEntityPosToPixelPointF convertToPixelPointF)
        {
            Render(pe, GetSelectablePixelRectangle(convertToPixelPoint), "", "", DesignName, Brushes.Gold);
        }
    }
}
