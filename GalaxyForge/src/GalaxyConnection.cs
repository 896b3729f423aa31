/*
 * Models a lane joining two positioned entities of the same star. The lane is stored under that
 * star and drawn as a line between the two positions. It is saved by the two end points' design
 * names and rebuilt by looking those names up in the star and its planets. Membership in the
 * star's Connections list follows the lane's being added to or removed from the template.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ixlelia.Galaxy;

namespace GalaxyForge
{
    /// <summary>
    /// A phase lane between two entities of one star.
    /// </summary>
    public class GalaxyConnection : GalaxyEntity
    {
        GalaxyPosEntity endPointA;
        GalaxyPosEntity endPointB;
        GalaxyStar star;

        #region static
        static public GalaxyScenarioConnection ToScenario(GalaxyConnection connection)
        {
            GalaxyScenarioConnection scenarioConnection = new GalaxyScenarioConnection();
            // Only the end points' design names are saved, so renaming an end point after saving
            // breaks the lookup on load.
            scenarioConnection.EndPointA = connection.endPointA.DesignName;
            scenarioConnection.EndPointB = connection.endPointB.DesignName;
            return scenarioConnection;
        }

        /// <summary>
        /// The end points are found again by design name among the star and its planets.
        /// </summary>
        static public GalaxyConnection FromScenario(GalaxyTemplate galaxyTemplate, GalaxyStar star, GalaxyScenarioConnection scenarioConnection)
        {
            // An end point whose name matches nothing comes back as null.
            return new GalaxyConnection(galaxyTemplate, GetEndPoint(star, scenarioConnection.EndPointA), GetEndPoint(star, scenarioConnection.EndPointB), star);
        }

        static GalaxyPosEntity GetEndPoint(GalaxyStar star, string designName)
        {
            // The star is checked before its planets, and among planets that share a design name
            // the first one wins.
            if (star.DesignName == designName)
            {
                return star;
            }
            return star.Planets.Find(planet => planet.DesignName == designName);
        }
        #endregion

        /// <summary>
        /// Does not register itself with the star; that happens only in
        /// HandleAddedToGalaxyTemplate.
        /// </summary>
        public GalaxyConnection(GalaxyTemplate _galaxyTemplate, GalaxyPosEntity _endPointA, GalaxyPosEntity _endPointB, GalaxyStar _star)
            : base(_galaxyTemplate)
        {
            endPointA = _endPointA;
            endPointB = _endPointB;
            star = _star;
        }

        public GalaxyPosEntity EndPointA
        {
            get
            {
                return endPointA;
            }
        }

        public GalaxyPosEntity EndPointB
        {
            get
            {
                return endPointB;
            }
        }

        public override GalaxyStar Star
        {
            get
            {
                return star;
            }
        }

        public override void HandleAddedToGalaxyTemplate()
        {
            // Adds to the star's list without a duplicate check, so adding the same connection
            // twice lists it twice.
            star.Connections.Add(this);
        }

        public override void HandleRemovedFromGalaxyTemplate()
        {
            star.Connections.Remove(this);
            base.HandleRemovedFromGalaxyTemplate();
        }

        public override void Paint(PaintEventArgs pe,
            ConvertGalaxyEntityPosToPixelPoint convertToPixelPoint,
            ConvertGalaxyEntityPosToPixelPointF convertToPixelPointF)
        {
            // Draws between the end points' current positions, so moving a star or planet moves
            // the line too; the meter converter is unused here.
            pe.Graphics.DrawLine(Pens.LightSkyBlue, convertToPixelPoint(endPointA.Position), convertToPixelPoint(endPointB.Position));
        }
    }
}
