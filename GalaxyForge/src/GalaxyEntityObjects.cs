/*
 * Models the objects edited in a galaxy template. GalaxyEntity keeps the owning GalaxyTemplate,
 * reports edits to it through OnChanged, and offers virtual hooks for being added or removed and
 * for player and template renames. GalaxyPosEntity adds names, a lockable position, a list of
 * attached placed entities, and drawing helpers that remember the last drawn size so hit
 * rectangles match what was painted. GalaxyPlacedAsteroid and GalaxyPlacedEntity hang off a parent
 * body, store offsets relative to it, and convert to and from scenario records. They join their
 * parent's lists only when HandleAddedToGalaxyTemplate runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using Ixlelia.Galaxy;
using System.Drawing.Design;

namespace GalaxyForge
{
    /// <summary>
    /// Base for everything held by a GalaxyTemplate. It keeps a back-reference to the template and
    /// forwards edits to it; its virtual members do nothing or return null unless overridden.
    /// </summary>
    public class GalaxyEntity
    {
        private GalaxyTemplate galaxyTemplate;


        public GalaxyEntity(GalaxyTemplate _galaxyTemplate)
        {
            galaxyTemplate = _galaxyTemplate;
			checkFloats = false;
        }

		/// <summary>
		/// Cleared here and set to true by the template-taking constructors of GalaxyPlacedAsteroid
		/// and GalaxyPlacedEntity; their parameterless constructors leave it false.
		/// </summary>
		public bool checkFloats;

        /// <summary>
        /// True when this exact object is the template's SelectedEntity, by reference comparison.
        /// </summary>
        [Browsable(false)]
        public bool IsSelected
        {
            get
            {
                return (GalaxyTemplate.SelectedEntity == this);
            }
        }

        [Browsable(false)]
        public GalaxyTemplate GalaxyTemplate
        {
            get
            {
                return galaxyTemplate;
            }
        }

        public virtual void HandleAddedToGalaxyTemplate()
        {
        }

        /// <summary>
        /// Drops the template reference so later OnChanged calls are ignored. The overrides call
        /// this last, after they have used their own links.
        /// </summary>
        public virtual void HandleRemovedFromGalaxyTemplate()
        {
            galaxyTemplate = null;
        }

        public virtual void HandlePlayerNameChanged(string oldName, string newName)
        {
        }
        public virtual void HandlePlayerRemoved(string name)
        {
        }

        [Browsable(false)]
        public virtual GalaxyStar Star
        {
            get
            {
                return null;
            }
        }


        public virtual void PaintAreas(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint)
        {
        }


        public virtual void Paint(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint,
            ConvertGalaxyEntityPosToPixelPointF convertToPixelPointF)
        {
        }

        public virtual void HandleTemplateNameChanged(string oldName, string newName)
        {
        }

        public virtual void HandleTemplateRemoved(string name)
        {
        }

        /// <summary>
        /// Forwards a change of the given kind to the template. It does nothing when the template
        /// is null, as with the parameterless constructors of the placed types or after removal.
        /// </summary>
        protected void OnChanged(GalaxyEntityChangeType changeType)
        {
            if (galaxyTemplate != null)
            {
                galaxyTemplate.HandleEntityChanged(this, changeType);
            }
        }
    }

    /// <summary>
    /// Entity with design and in-game names, an integer galaxy position that can be locked, a list
    /// of entities attached to it, and drawing helpers.
    /// </summary>
    public class GalaxyPosEntity : GalaxyEntity
    {
        string designName;
        string inGameName;
        Point pos;
        bool locked;

        /// <summary>
        /// Pixel size of the last drawn image or fallback circle, used as both width and height of
        /// the hit rectangle. It holds 16 until Render or RenderF first runs.
        /// </summary>
        protected int lastKnownSelectionSize;

        /// <summary>
        /// Placed entities attached to this body, maintained by AddPlacedEntity and
        /// RemovePlacedEntity.
        /// </summary>
        List<GalaxyPlacedEntity> placedItems;

        public static float GetDistance(GalaxyPosEntity a, GalaxyPosEntity b)
        {
            return GetDistance(a.Position, b.Position);
        }

        /// <summary>
        /// Straight-line distance: subtracts b from a and takes the square root of the summed
        /// squares. For example, (0,0) and (3,4) give 5.
        /// </summary>
        public static float GetDistance(Point a, Point b)
        {
            Point temp = Point.Subtract(a, new Size(b));

            float distance = (float)Math.Sqrt(Math.Pow(temp.X, 2) + Math.Pow(temp.Y, 2));

            return distance;
        }

        public GalaxyPosEntity(GalaxyTemplate _galaxyTemplate)
            : base(_galaxyTemplate)
        {
            designName = "";
            inGameName = "";
            pos = new Point();
            lastKnownSelectionSize = 16;
            locked = false;

            placedItems = new List<GalaxyPlacedEntity>();
        }

        /// <summary>
        /// PropertyGrid sorts categories alphabetically, so the number prefixes order them Name,
        /// Type, Position, then Properties or Ownership.
        /// </summary>
        [Category("3 - Position")]
        [Description("Controls the position of the entity in the galaxy")]
        virtual public Point Position
        {
            get
            {
                return pos;
            }
            set
            {
                // Assignments while locked are silently ignored, and an equal value raises no
                // Position change.
                if ((pos != value) && (!locked))
                {
                    pos = value;
                    OnChanged(GalaxyEntityChangeType.Position);
                }
            }
        }

        [Category("3 - Position")]
        [Description("Prevents the entity from being moved (Note: this will even prevent movement its star is moved)")]
        virtual public bool Locked
        {
            get
            {
                return locked;
            }
            // Changing the lock raises no change notification.
            set
            {
                locked = value;
            }
        }

        [Category("1 - Name")]
        [Description("Controls the name that is used in GalaxyForge")]
        public string DesignName
        {
            get
            {
                return designName;
            }
            // Reports a Name change on every assignment, even when the value is the same.
            set
            {
                designName = value;
                OnChanged(GalaxyEntityChangeType.Name);
            }
        }

        [Browsable(false)]
        [Category("1 - Name")]
        public bool InGameNameIsRandom
        {
            // An empty in-game name counts as random; a null name does not.
            get
            {
                return (inGameName == "");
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
                OnChanged(GalaxyEntityChangeType.Name);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it bypass
        /// AddPlacedEntity and RemovePlacedEntity.
        /// </summary>
        [Browsable(false)]
        public List<GalaxyPlacedEntity> Entities
        {
            get
            {
                return placedItems;
            }
        }

        /// <summary>
        /// Draws the entity centred on rect. It uses the image at fileName if that file exists,
        /// otherwise the one at defaultFileName, otherwise a filled circle of
        /// lastKnownSelectionSize in defaultBrush. It then stores the drawn width for hit-testing,
        /// adds a white ring when selected, and writes the caption above. Each call loads the
        /// bitmap from disk again.
        /// </summary>
        public void Render(PaintEventArgs pe, Rectangle rect, string fileName, string defaultFileName, string caption, Brush defaultBrush)
        {
            Rectangle result;
            pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (System.IO.File.Exists(fileName))
            {
                using (Bitmap image = new Bitmap(fileName))
                {
                    // Centres the image on rect's centre. For rect (100,100,16,16) and a 32×32
                    // image, X = 100 − 16 + 8 = 92, so the image spans 92 to 124 around the centre
                    // at 108.
                    result = new Rectangle(rect.X - image.Width / 2 + rect.Width / 2, rect.Y - image.Height / 2 + rect.Height / 2, image.Width, image.Height);
                    pe.Graphics.DrawImage(image, result);
                }
            }
            else if (System.IO.File.Exists(defaultFileName))
            {
                using (Bitmap image = new Bitmap(defaultFileName))
                {
                    result = new Rectangle(rect.X - image.Width / 2 + rect.Width / 2, rect.Y - image.Height / 2 + rect.Height / 2, image.Width, image.Height);
                    pe.Graphics.DrawImage(image, result);
                }
            }
            else
            {
                result = new Rectangle(
                    rect.X - lastKnownSelectionSize / 2 + rect.Width / 2,
                    rect.Y - lastKnownSelectionSize / 2 + rect.Height / 2,
                    lastKnownSelectionSize,
                    lastKnownSelectionSize);
                pe.Graphics.FillEllipse(defaultBrush, result);
            }

            // Only the width is kept, so a non-square image still gives a square hit rectangle of
            // its width.
            lastKnownSelectionSize = result.Width;

            if (IsSelected)
            {
                using (Pen selectionPen = new Pen(Color.White, 3.0f))
                {
                    pe.Graphics.DrawEllipse(selectionPen, result);
                }
            }

            // An empty caption draws no text. Otherwise the text starts at the drawn rectangle's
            // left edge, one font height plus 4 pixels above its top.
            if (caption != "")
            {
                using (Font printFont = new Font("Arial", 10))
                {
                    pe.Graphics.DrawString(caption, printFont, Brushes.White, result.Left, result.Top - printFont.Height - 4);
                }
            }
        }
        /// <summary>
        /// Floating-point version of Render, with the same file fallback, selection ring and
        /// caption. image.Width / 2 and lastKnownSelectionSize / 2 are integer divisions before
        /// they are mixed with the float rect, so odd sizes lose half a pixel.
        /// </summary>
        public void RenderF(PaintEventArgs pe, RectangleF rect, string fileName, string defaultFileName, string caption, Brush defaultBrush)
        {
            RectangleF result;
            pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (System.IO.File.Exists(fileName))
            {
                using (Bitmap image = new Bitmap(fileName))
                {
                    result = new RectangleF(rect.X - image.Width / 2 + rect.Width / 2, rect.Y - image.Height / 2 + rect.Height / 2, image.Width, image.Height);
                    pe.Graphics.DrawImage(image, result);
                }
            }
            else if (System.IO.File.Exists(defaultFileName))
            {
                using (Bitmap image = new Bitmap(defaultFileName))
                {
                    result = new RectangleF(rect.X - image.Width / 2 + rect.Width / 2, rect.Y - image.Height / 2 + rect.Height / 2, image.Width, image.Height);
                    pe.Graphics.DrawImage(image, result);
                }
            }
            else
            {
                result = new RectangleF(
                    rect.X - lastKnownSelectionSize / 2 + rect.Width / 2,
                    rect.Y - lastKnownSelectionSize / 2 + rect.Height / 2,
                    lastKnownSelectionSize,
                    lastKnownSelectionSize);
                pe.Graphics.FillEllipse(defaultBrush, result);
            }

            // Truncates the drawn width to an int for the next hit rectangle.
            lastKnownSelectionSize = (int)result.Width;

            if (IsSelected)
            {
                using (Pen selectionPen = new Pen(Color.White, 3.0f))
                {
                    pe.Graphics.DrawEllipse(selectionPen, result);
                }
            }

            if (caption != "")
            {
                using (Font printFont = new Font("Arial", 10))
                {
                    pe.Graphics.DrawString(caption, printFont, Brushes.White, result.Left, result.Top - printFont.Height - 4);
                }
            }
        }

        /// <summary>
        /// Hit area used for selection: a square of lastKnownSelectionSize centred on the pixel
        /// position of Position. For example, size 16 at pixel (50,40) gives (42,32,16,16). It
        /// reflects the most recent Render, so a new image size only counts after the next paint.
        /// </summary>
        public virtual Rectangle GetSelectablePixelRectangle(
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint)
        {
            Size pixelSize = new Size(lastKnownSelectionSize, lastKnownSelectionSize);

            Point pixelPoint = convertToPixelPoint(Position);

            Rectangle result = new Rectangle(pixelPoint - new Size(pixelSize.Width / 2, pixelSize.Height / 2), pixelSize);

            return result;
        }

        /// <summary>
        /// Float version of the same square, centred on Position converted by the float delegate.
        /// </summary>
        public virtual RectangleF GetSelectablePixelRectangleF(
            ConvertGalaxyEntityPosToPixelPointF convertToPixelPoint)
        {
            SizeF pixelSize = new SizeF(lastKnownSelectionSize, lastKnownSelectionSize);

            PointF pixelPoint = convertToPixelPoint(this.Position);

            RectangleF result = new RectangleF(pixelPoint - new SizeF(
                pixelSize.Width / 2, pixelSize.Height / 2),
                pixelSize);

            return result;
        }

        /// <summary>
        /// Returns DesignName, so any display that relies on ToString shows the design name.
        /// </summary>
        public override string ToString()
        {
            return designName;
        }

        public void AddPlacedEntity(GalaxyPlacedEntity entity)
        {
            placedItems.Add(entity);
        }

        public void RemovePlacedEntity(GalaxyPlacedEntity entity)
        {
            placedItems.Remove(entity);
        }
    }

    /// <summary>
    /// Asteroid attached to a planet. It stores an X/Y/Z offset from that planet and refinery and
    /// extraction settings, converts to and from GalaxyScenarioAsteroid, and enters the planet's
    /// asteroid list only through HandleAddedToGalaxyTemplate.
    /// </summary>
    public class GalaxyPlacedAsteroid : GalaxyPosEntity
    {


        int maxRefineryCount;
        float extractionRate;
        float refineryRate;
        string type;
        float posX;
        float posY;
        float posZ;
        public GalaxyPlanet planet;

        #region static

        /// <summary>
        /// Copies the type, offset and three resource settings into a new scenario record; names,
        /// lock and the inherited Position are not copied.
        /// </summary>
        static public GalaxyScenarioAsteroid ToScenario(GalaxyPlacedAsteroid asteroid)
        {
            GalaxyScenarioAsteroid scenarioAsteroid = new GalaxyScenarioAsteroid();

            scenarioAsteroid.Type = asteroid.Type;
            scenarioAsteroid.X = asteroid.X;
            scenarioAsteroid.Y = asteroid.Y;
            scenarioAsteroid.Z = asteroid.Z;
            scenarioAsteroid.MaxRefineryCount = asteroid.maxRefineryCount;
            scenarioAsteroid.RefineryRate = asteroid.refineryRate;
            scenarioAsteroid.ExtractionRate = asteroid.extractionRate;
            return scenarioAsteroid;
        }

        /// <summary>
        /// Builds an asteroid tied to planet from a scenario record. Setting Type raises a Type
        /// change against galaxyTemplate, while the resource fields are written directly. The
        /// planet does not list the asteroid until HandleAddedToGalaxyTemplate runs.
        /// </summary>
        static public GalaxyPlacedAsteroid FromScenario(GalaxyTemplate galaxyTemplate, GalaxyPlanet planet, GalaxyScenarioAsteroid scenarioAsteroid)
        {
            GalaxyPlacedAsteroid entity = new GalaxyPlacedAsteroid(galaxyTemplate, planet);

            entity.Type = scenarioAsteroid.Type;
            entity.X = scenarioAsteroid.X;
            entity.Y = scenarioAsteroid.Y;
            entity.Z = scenarioAsteroid.Z;
            entity.maxRefineryCount = scenarioAsteroid.MaxRefineryCount;
            entity.refineryRate = scenarioAsteroid.RefineryRate;
            entity.extractionRate = scenarioAsteroid.ExtractionRate;

            return entity;
        }
        #endregion
        public GalaxyPlacedAsteroid(GalaxyTemplate _galaxyTemplate, GalaxyPlanet _planet)
            : base(_galaxyTemplate)
        {
            maxRefineryCount = 0;
            extractionRate = 0.0f;
            refineryRate = 0.0f;
            // New asteroids start as the first asteroid name, which requires AsteroidNames to have
            // at least one entry.
            type = GalaxyScenarioDef.AsteroidNames[0];

            posX = 0;
            posY = 0;
            posZ = 0;
            planet = _planet;
            checkFloats = true;
        }

        public GalaxyPlacedAsteroid(GalaxyTemplate _galaxyTemplate)
            : base(_galaxyTemplate)
        {
            maxRefineryCount = 0;
            extractionRate = 0.0f;
            refineryRate = 0.0f;
            type = GalaxyScenarioDef.AsteroidNames[0];

            posX = 0;
            posY = 0;
            posZ = 0;
            planet = null;
            checkFloats = true;
        }

        /// <summary>
        /// Parameterless constructor with a null template. Fields keep their type defaults (null
        /// type, no planet), checkFloats stays false, and changes are not reported.
        /// </summary>
        public GalaxyPlacedAsteroid()
            : base(null)
        {
        }


        /// <summary>
        /// Offset added to the planet's scaled position when drawing. Setting it raises no change
        /// notification.
        /// </summary>
        [Category("3 - Position")]
        [Description("OVERRIDES the X position of the entity (relitve to the planet)")]
        public float X
        {
            get
            {
                return posX;
            }
            set
            {
                posX = value;
            }
        }
        [Category("3 - Position")]
        [Description("OVERRIDES the Y position of the entity (relitve to the planet)")]
        public float Y
        {
            get
            {
                return posY;
            }
            set
            {
                posY = value;
            }
        }
        /// <summary>
        /// Z is carried to and from scenario records but plays no part in drawing.
        /// </summary>
        [Category("3 - Position")]
        [Description("OVERRIDES the Z position of the entity (relitve to the planet)")]
        public float Z
        {
            get
            {
                return posZ;
            }
            set
            {
                posZ = value;
            }
        }



        [Category("2 - Type")]
        [Description("This controls the type of asteroid that shows up in game")]
        [Editor(typeof(AsteroidNameEditor), typeof(UITypeEditor))]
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

        [Category("4 - Properties")]
        [Description("This controls the max number of refinerys can support.")]
        public int MaxRefineryCount
        {
            get
            {
                return maxRefineryCount;
            }
            set
            {
                maxRefineryCount = value;
            }
        }

        [Category("4 - Properties")]
        [Description("This controls the rate at which the resource is gathered.")]
        public float ExtractionRate
        {
            get
            {
                return extractionRate;
            }
            set
            {
                extractionRate = value;
            }
        }

        [Category("4 - Properties")]
        [Description("This controls the extraction rate added per refinery.")]
        public float RefineryRate
        {
            get
            {
                return refineryRate;
            }
            set
            {
                refineryRate = value;
            }
        }

        /// <summary>
        /// Registers with the parent planet, so planet must be set first; the constructors without
        /// a planet leave it null.
        /// </summary>
        public override void HandleAddedToGalaxyTemplate()
        {
            planet.AddAsteroid(this);
        }

        /// <summary>
        /// Order matters: the planet is used before it is cleared, and the base call that clears
        /// the template comes last.
        /// </summary>
        public override void HandleRemovedFromGalaxyTemplate()
        {
            planet.RemoveAsteroid(this);
            planet = null;
            base.HandleRemovedFromGalaxyTemplate();
        }

        public override void Paint(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint,
            ConvertGalaxyEntityPosToPixelPointF convertToPixelPointF)
        {
            RectangleF rect = GetSelectablePixelRectangleF(convertToPixelPointF);
            // Asteroids pass empty file names, so neither file is found and a green circle is
            // drawn, captioned with the asteroid type.
            RenderF(pe, rect, "", "", this.Type, Brushes.Green);
        }

        public override RectangleF GetSelectablePixelRectangleF(ConvertGalaxyEntityPosToPixelPointF convertToPixelPoint)
        {
			SizeF pixelSize = new SizeF(lastKnownSelectionSize, lastKnownSelectionSize);
            // The pixel point is the planet's galaxy position scaled by MetersPerGalaxyUnit plus
            // this offset. For example, a planet at (10,20) with X = 5 gives x = 5 + 10 ×
            // MetersPerGalaxyUnit. The inherited Position is not used.
            PointF pixelPoint = convertToPixelPoint(new PointF((this.posX + planet.Position.X * GalaxyTemplate.MetersPerGalaxyUnit), (this.posY + planet.Position.Y * GalaxyTemplate.MetersPerGalaxyUnit)));
            RectangleF result = new RectangleF(pixelPoint - new SizeF(pixelSize.Width / 2, pixelSize.Height / 2), pixelSize);

            return result;
        }
    }

    /// <summary>
    /// Item attached to a planet or other positioned body, with an offset, a type and an owning
    /// player name. It converts to and from GalaxyScenarioEntity and follows player renames and
    /// removals.
    /// </summary>
    public class GalaxyPlacedEntity : GalaxyPosEntity
    {


        string type;
        string owner;
        float posX;
        float posY;
        float posZ;
        /// <summary>
        /// Parent body, typed as GalaxyPosEntity so any positioned entity can serve as the anchor;
        /// its Entities list holds this object while attached.
        /// </summary>
        public GalaxyPosEntity planet;

        #region static
        static public GalaxyScenarioEntity ToScenario(GalaxyPlacedEntity entity)
        {
            GalaxyScenarioEntity scenarioEntity = new GalaxyScenarioEntity();
            scenarioEntity.Type = entity.Type;
            scenarioEntity.X = entity.X;
            scenarioEntity.Y = entity.Y;
            scenarioEntity.Z = entity.Z;
            // A null owner is written as "NoOwner". An empty owner, the default for new entities
            // and after a player is removed, is written as the empty string.
            if (entity.owner != null)
            {
                scenarioEntity.Owner = entity.owner;
            }
            else
            {
                scenarioEntity.Owner = "NoOwner";
            }
            return scenarioEntity;
        }
        /// <summary>
        /// Type and Owner go through their setters. A Type change is raised against galaxyTemplate,
        /// and an Owner change is raised too when the owner differs from the empty default.
        /// Registration with planet waits for HandleAddedToGalaxyTemplate.
        /// </summary>
        static public GalaxyPlacedEntity FromScenario(GalaxyTemplate galaxyTemplate, GalaxyPosEntity planet, GalaxyScenarioEntity scenarioEntity)
        {
            GalaxyPlacedEntity entity = new GalaxyPlacedEntity(galaxyTemplate, planet);
            entity.Type = scenarioEntity.Type;
            entity.X = scenarioEntity.X;
            entity.Y = scenarioEntity.Y;
            entity.Z = scenarioEntity.Z;
            entity.Owner = scenarioEntity.Owner;
            return entity;
        }
        #endregion
        public GalaxyPlacedEntity(GalaxyTemplate _galaxyTemplate, GalaxyPosEntity _planet)
            : base(_galaxyTemplate)
        {
            this.type = "";
            this.owner = "";
            posX = 0;
            posY = 0;
            posZ = 0;
            planet = _planet;
            checkFloats = true;
        }

        public GalaxyPlacedEntity(GalaxyTemplate _galaxyTemplate)
            : base(_galaxyTemplate)
        {
            this.type = "";
            this.owner = "";
            posX = 0;
            posY = 0;
            posZ = 0;
            planet = null;
            checkFloats = true;
        }

        public GalaxyPlacedEntity()
            : base(null)
        {
        }


        [Category("3 - Position")]
        [Description("OVERRIDES the X position of the entity (relitve to the planet)")]
        public float X
        {
            get
            {
                return posX;
            }
            set
            {
                posX = value;
            }
        }
        [Category("3 - Position")]
        [Description("OVERRIDES the Y position of the entity (relitve to the planet)")]
        public float Y
        {
            get
            {
                return posY;
            }
            set
            {
                posY = value;
            }
        }
        [Category("3 - Position")]
        [Description("OVERRIDES the Z position of the entity (relitve to the planet)")]
        public float Z
        {
            get
            {
                return posZ;
            }
            set
            {
                posZ = value;
            }
        }

        [Category("2 - Type")]
        [Description("This controls the type of star that shows up in game")]
        [Editor(typeof(EntityNameEditor), typeof(UITypeEditor))]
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
                // Only a real change is stored and reported.
                if (owner != value)
                {
                    owner = value;
                    OnChanged(GalaxyEntityChangeType.Owner);
                }
            }
        }

        [Category("3 - Position")]
        [Description("The planet (or star) this object is relative to and attached to.")]
        [Editor(typeof(PlanetNameEditor), typeof(UITypeEditor))]
        public string OrbitBody
        {
            get
            {
                return planet.DesignName;
            }
            set
            {
                // Names the template cannot resolve are ignored. Otherwise the entity leaves the
                // old body's list before joining the new one, so it is never listed under two
                // bodies.
                if (GalaxyTemplate.GetPlanet(value) != null)
                {
                    planet.RemovePlacedEntity(this);
                    planet = GalaxyTemplate.GetPlanet(value);
                    planet.AddPlacedEntity(this);
                }
            }
        }

        public override void HandleAddedToGalaxyTemplate()
        {
            planet.AddPlacedEntity(this);
        }

        public override void HandleRemovedFromGalaxyTemplate()
        {
            planet.RemovePlacedEntity(this);
            planet = null;
            base.HandleRemovedFromGalaxyTemplate();
        }

        /// <summary>
        /// Renames the owner in place by writing the field, so no Owner change is raised. For
        /// example, an owner "P1" becomes "Red" when P1 is renamed to Red; other owners are
        /// untouched.
        /// </summary>
        public override void HandlePlayerNameChanged(string oldName, string newName)
        {
            if (owner == oldName)
            {
                owner = newName;
            }
        }

        /// <summary>
        /// An owner naming a removed player falls back to the empty string (no owner), again
        /// without a change notification.
        /// </summary>
        public override void HandlePlayerRemoved(string name)
        {
            if (owner == name)
            {
                owner = "";
            }
        }

        public override void Paint(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint,
            ConvertGalaxyEntityPosToPixelPointF convertToPixelPointF)
        {
            RectangleF rect = GetSelectablePixelRectangleF(convertToPixelPointF);
            // Same fallback drawing as asteroids: a green circle captioned with the entity type.
            RenderF(pe, rect, "", "", this.Type, Brushes.Green);
        }

        public override RectangleF GetSelectablePixelRectangleF(ConvertGalaxyEntityPosToPixelPointF convertToPixelPoint)
        {
			SizeF pixelSize = new SizeF(lastKnownSelectionSize, lastKnownSelectionSize);
            // Positioned like an asteroid: the parent body's position scaled by
            // MetersPerGalaxyUnit, plus the X/Y offset.
            PointF pixelPoint = convertToPixelPoint(new PointF((this.posX + planet.Position.X * GalaxyTemplate.MetersPerGalaxyUnit), (this.posY + planet.Position.Y * GalaxyTemplate.MetersPerGalaxyUnit)));
            RectangleF result = new RectangleF(pixelPoint - new SizeF(pixelSize.Width / 2, pixelSize.Height / 2), pixelSize);
            return result;
        }
    }
}
