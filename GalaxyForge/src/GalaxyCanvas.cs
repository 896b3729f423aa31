/*
 * Shows a galaxy template as a scaled picture and turns mouse clicks into edits on it. Every
 * position is scaled by the template's PixelsPerGalaxyUnit, and placed items are first divided by
 * MetersPerGalaxyUnit. Painting and hit-testing walk the template's entity list in opposite
 * directions, so the entity drawn on top is the one a click finds. A click selects an entity,
 * creates one, or connects two, depending on the mouse button and on CreationType. The canvas
 * resizes and repaints whenever the template reports a change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixlelia.Galaxy;

namespace GalaxyForge
{
    /// <summary>
    /// Draws a galaxy template and edits it with the mouse. A left click selects the entity under
    /// it, or creates one of CreationType there; a right click connects the selected entity to the
    /// one clicked.
    /// </summary>
    public class GalaxyCanvas : Control
    {
        // The template that the property grid's drop-downs list names from.
        static GalaxyTemplate shownTemplate;

        /// <summary>
        /// The template this canvas draws and edits; the constructor hooks its change events.
        /// </summary>
        GalaxyTemplate galaxyTemplate;
        /// <summary>
        /// NONE makes a left click select; any other value makes it create.
        /// </summary>
        CreationType creationType;

        /// <summary>
        /// Returns the template of the most recently built canvas, or null before any canvas
        /// exists.
        /// </summary>
        public static GalaxyTemplate GetGalaxyTemplate()
        {
            return shownTemplate;
        }

        public GalaxyCanvas(GalaxyTemplate _galaxyTemplate)
        {
            galaxyTemplate = _galaxyTemplate;
            // Each new canvas replaces the shared template, so the last one built wins.
            shownTemplate = _galaxyTemplate;
            creationType = CreationType.NONE;
            BackColor = Color.Black;
            DoubleBuffered = true;
            galaxyTemplate.onTemplateChanged += delegate { UpdateView(); };
            galaxyTemplate.onEntityChanged += delegate { UpdateView(); };
            UpdateView();
        }

        public CreationType CreationType
        {
            get { return creationType; }
            set { creationType = value; }
        }

        /// <summary>
        /// Sizes the canvas to the galaxy at its zoom and repaints it.
        /// </summary>
        public void UpdateView()
        {
            // The size is truncated to whole pixels: 500 units at 2.5 pixels per unit gives 1250
            // pixels.
            Size = new Size((int)(galaxyTemplate.GalaxyWidth * galaxyTemplate.PixelsPerGalaxyUnit), (int)(galaxyTemplate.GalaxyHeight * galaxyTemplate.PixelsPerGalaxyUnit));
            // Invalidate repaints even when the size did not change.
            Invalidate();
        }

        /// <summary>
        /// Truncates toward zero: (10, 7) at 2.5 pixels per unit gives (25, 17).
        /// </summary>
        Point ConvertToPixelPoint(Point pos)
        {
            float scale = galaxyTemplate.PixelsPerGalaxyUnit;
            return new Point((int)(pos.X * scale), (int)(pos.Y * scale));
        }

        // Placed entities and asteroids are positioned in meters.
        PointF ConvertMetersToPixelPointF(PointF pos)
        {
            // Meters are first divided down to galaxy units and then scaled to pixels, and the
            // result keeps its fractions.
            float scale = galaxyTemplate.PixelsPerGalaxyUnit / galaxyTemplate.MetersPerGalaxyUnit;
            return new PointF(pos.X * scale, pos.Y * scale);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // All areas are drawn in a first pass so that every entity lands on top of every area,
            // whatever the list order.
            foreach (GalaxyEntity entity in galaxyTemplate.Entities)
            {
                entity.PaintAreas(pe, ConvertToPixelPoint);
            }
            foreach (GalaxyEntity entity in galaxyTemplate.Entities)
            {
                entity.Paint(pe, ConvertToPixelPoint, ConvertMetersToPixelPointF);
            }
        }

        /// <summary>
        /// The topmost entity, the last painted, whose selectable rectangle holds the pixel point.
        /// </summary>
        GalaxyPosEntity GetEntityAt(Point pixelPoint)
        {
            // Walks the list backwards because later entities are painted over earlier ones.
            // Entities that are not GalaxyPosEntity are skipped.
            for (int i = galaxyTemplate.Entities.Count - 1; i >= 0; i--)
            {
                GalaxyPosEntity entity = galaxyTemplate.Entities[i] as GalaxyPosEntity;
                // Entities flagged checkFloats are tested against a rectangle built from the meter
                // converter; all others use the whole-pixel one.
                if (entity != null && (entity.checkFloats ?
                    entity.GetSelectablePixelRectangleF(ConvertMetersToPixelPointF).Contains(pixelPoint) :
                    entity.GetSelectablePixelRectangle(ConvertToPixelPoint).Contains(pixelPoint)))
                {
                    return entity;
                }
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            GalaxyPosEntity clicked = GetEntityAt(e.Location);
            // A right click connects whatever the creation mode. A left click on empty space in
            // NONE mode sets the selection to null. Other buttons do nothing.
            if (e.Button == MouseButtons.Right)
            {
                Connect(clicked);
            }
            else if (e.Button == MouseButtons.Left && creationType == CreationType.NONE)
            {
                galaxyTemplate.SelectedEntity = clicked;
            }
            else if (e.Button == MouseButtons.Left)
            {
                Create(e.Location, clicked);
            }
        }

        void Create(Point pixelPoint, GalaxyPosEntity clicked)
        {
            float scale = galaxyTemplate.PixelsPerGalaxyUnit;
            // Turns the click back into galaxy units by truncation: pixel (103, 50) at scale 4
            // gives (25, 12).
            Point pos = new Point((int)(pixelPoint.X / scale), (int)(pixelPoint.Y / scale));
            GalaxyEntity created = null;
            switch (creationType)
            {
                case CreationType.STAR:
                    // A new star takes the first entry of StarNames as its name.
                    created = galaxyTemplate.AddStar(GalaxyScenarioDef.StarNames[0], pos);
                    break;
                case CreationType.PLANET:
                    // A planet is made only inside a star's radius, and the first star in the list
                    // that contains the point gets it. Outside every star the click creates
                    // nothing.
                    GalaxyStar star = galaxyTemplate.Stars.Find(s => GalaxyPosEntity.GetDistance(s.Position, pos) <= s.Radius);
                    if (star != null)
                    {
                        created = galaxyTemplate.AddPlanet(galaxyTemplate.NextPlanet, pos, star);
                    }
                    break;
                case CreationType.ENTITY:
                case CreationType.ASTEROID:
                    // Placed where clicked: the offset from the body, in meters.
                    float x = 0, y = 0;
                    if (clicked != null)
                    {
                        // Example: at scale 4, a click at pixel (90, 40) on a body at (20, 10)
                        // gives (22.5 - 20, 10 - 10) units, so with 100 meters per unit it becomes
                        // (250, 0) meters.
                        x = (pixelPoint.X / scale - clicked.Position.X) * galaxyTemplate.MetersPerGalaxyUnit;
                        y = (pixelPoint.Y / scale - clicked.Position.Y) * galaxyTemplate.MetersPerGalaxyUnit;
                    }
                    // An asteroid needs a planet, and a placed entity needs a planet or a star. A
                    // click elsewhere, including on empty space where x and y stay 0, creates
                    // nothing.
                    if (clicked is GalaxyPlanet && creationType == CreationType.ASTEROID)
                    {
                        created = galaxyTemplate.AddAsteroid((GalaxyPlanet)clicked, x, y);
                    }
                    else if ((clicked is GalaxyPlanet || clicked is GalaxyStar) && creationType == CreationType.ENTITY)
                    {
                        created = galaxyTemplate.AddPlacedEntity(clicked, x, y);
                    }
                    break;
            }
            if (created != null)
            {
                // Whatever was just created becomes the selection, so the next right click
                // connects from it.
                galaxyTemplate.SelectedEntity = created;
            }
        }

        void Connect(GalaxyPosEntity clicked)
        {
            // Placed entities and asteroids belong to no star and take no connections.
            GalaxyPosEntity selected = galaxyTemplate.SelectedEntity as GalaxyPosEntity;
            if (clicked == null || selected == null || selected.Star == null)
            {
                return;
            }
            // Any answer other than Yes is shown to the user by its enum name, and the template is
            // left unchanged.
            GalaxyTemplate.CanAddConnection canAdd = galaxyTemplate.GetCanAddConnection(selected, clicked);
            if (canAdd == GalaxyTemplate.CanAddConnection.Yes)
            {
                galaxyTemplate.AddConnection(selected, clicked);
            }
            else
            {
                MessageBox.Show(this, "No connection was added: " + canAdd + ".", "Connect", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
