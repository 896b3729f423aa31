/*
 * Drives the real MainForm and its dialogs as a user would: finding controls by type and text,
 * pressing the canvas through Windows Forms' own mouse-down handler, and clicking menu items and
 * buttons, then checking the template and the property grids. The canvas draws at two pixels per
 * galaxy unit, so each press below is a galaxy point doubled: the star at (150,150) is pixel
 * (300,300). MainForm tests read the template through GalaxyCanvas.GetGalaxyTemplate, while the
 * dialog tests hand their own template to the dialog.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace GalaxyForge.Tests
{
    public class WindowTests
    {
        public WindowTests()
        {
            // Runs before every test, since xUnit makes a new instance for each.
            Defs.Load();
        }

        /// <summary>
        /// Depth-first search in control order: a control matching by type, and by Text when text
        /// is given, wins; otherwise its children are searched before the next sibling. Returns
        /// null when nothing matches.
        /// </summary>
        static T Find<T>(Control root, string text = null) where T : Control
        {
            foreach (Control control in root.Controls)
            {
                T found = (control is T && (text == null || control.Text == text)) ? (T)control : Find<T>(control, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // A mouse press on the canvas, as Windows Forms hands it on.
        static void Press(GalaxyCanvas canvas, MouseButtons button, int x, int y)
        {
            // OnMouseDown is protected, so reflection reaches it; this runs the canvas's mouse
            // handling without a real cursor, as a single click with no wheel delta.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(canvas, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        [Fact]
        public void WindowShowsTheGalaxyAndAClickSelectsWhatTheGridShows()
        {
            using (MainForm form = new MainForm())
            {
                GalaxyCanvas canvas = Find<GalaxyCanvas>(form);
                PropertyGrid grid = Find<PropertyGrid>(form);
                GalaxyTemplate template = GalaxyCanvas.GetGalaxyTemplate();
                GalaxyPlanet planet = template.Stars[0].Planets[0];
                // The canvas is sized from the galaxy: 600 by 600 pixels here, and 800 wide once
                // the width is set to 400 below.
                Assert.Equal(new Size(600, 600), canvas.Size);
                using (Bitmap bitmap = new Bitmap(canvas.Width, canvas.Height))
                {
                    canvas.DrawToBitmap(bitmap, new Rectangle(Point.Empty, canvas.Size));
                    // Pixel (300,300) is the star's centre at (150,150), and (100,300) is
                    // Planets[0] at (50,150).
                    Assert.Equal(Color.Gold.ToArgb(), bitmap.GetPixel(300, 300).ToArgb());
                    Assert.Equal(Color.CornflowerBlue.ToArgb(), bitmap.GetPixel(100, 300).ToArgb());
                }

                // A press a few pixels off the planet's centre still hits it, and the selection
                // reaches both template and grid; a press on empty space clears it and the grid
                // falls back to the template.
                Press(canvas, MouseButtons.Left, 104, 303);
                Assert.Same(planet, template.SelectedEntity);
                Assert.Same(planet, grid.SelectedObject);
                Press(canvas, MouseButtons.Left, 5, 5);
                Assert.Null(template.SelectedEntity);
                Assert.Same(template, grid.SelectedObject);

                template.GalaxyWidth = 400;
                Assert.Equal(new Size(800, 600), canvas.Size);

                // File > New: the grid's last paint shows the new home planet as it ends up.
                form.Show();
                string painted = null;
                // The handler keeps only what the most recent paint showed, so the assertion sees
                // the grid's final state after New, not an earlier paint.
                grid.Paint += delegate
                {
                    GalaxyPlanet shown = grid.SelectedObject as GalaxyPlanet;
                    painted = shown == null ? null : shown.DesignName + " " + shown.IsHomePlanet + " " + shown.Owner;
                };
                ((ToolStripMenuItem)form.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick();
                // Planet1 shows as a home planet owned by NewPlayer1, so the last paint came after
                // the home flag and owner were set.
                Assert.Equal("Planet1 True NewPlayer1", painted);
            }
        }

        [Fact]
        public void CreationClicksAddEachKindWhereClicked()
        {
            using (MainForm form = new MainForm())
            {
                GalaxyCanvas canvas = Find<GalaxyCanvas>(form);
                GalaxyTemplate template = GalaxyCanvas.GetGalaxyTemplate();
                GalaxyStar star = template.Stars[0];
                // In STAR mode the press at pixel (500,400) adds a star at galaxy (250,200) and
                // selects it.
                canvas.CreationType = CreationType.STAR;
                Press(canvas, MouseButtons.Left, 500, 400);
                Assert.Equal(new Point(250, 200), Assert.IsType<GalaxyStar>(template.SelectedEntity).Position);

                canvas.CreationType = CreationType.PLANET;
                // In PLANET mode the press at (10,10) adds nothing, as the count of three shows;
                // the press at (300,250), galaxy (150,125), adds a Terran planet to the first
                // star.
                Press(canvas, MouseButtons.Left, 10, 10);
                Press(canvas, MouseButtons.Left, 300, 250);
                GalaxyPlanet planet = star.Planets.Last();
                Assert.Equal(3, star.Planets.Count);
                Assert.Equal(new Point(150, 125), planet.Position);
                Assert.Equal("Terran", planet.Type);

                canvas.CreationType = CreationType.ENTITY;
                // In ENTITY mode the press is 4 pixels right of the new planet's centre at
                // (300,250), and the entity's X comes out as 50000.
                Press(canvas, MouseButtons.Left, 304, 250);
                Assert.Equal(50000f, Assert.Single(planet.Entities).X);

                canvas.CreationType = CreationType.ASTEROID;
                // In ASTEROID mode the press 7 pixels left of the planet gives X -87500, the same
                // 12500 per pixel as the entity; the press on the star at (300,300) adds no
                // asteroid and leaves the new one selected.
                Press(canvas, MouseButtons.Left, 293, 250);
                Press(canvas, MouseButtons.Left, 300, 300);
                Assert.Equal(-87500f, Assert.Single(planet.Asteroids).X);
                Assert.Same(planet.Asteroids[0], template.SelectedEntity);
            }
        }

        [Fact]
        public void RightClickConnectsAndRemoveTakesTheSelectedEntity()
        {
            using (MainForm form = new MainForm())
            {
                GalaxyCanvas canvas = Find<GalaxyCanvas>(form);
                GalaxyTemplate template = GalaxyCanvas.GetGalaxyTemplate();
                GalaxyStar star = template.Stars[0];
                GalaxyPlanet planet = star.Planets[0];
                // The left press selects Planets[0]; the right press on the star connects the
                // selection to it, so the planet is EndPointA, the star EndPointB, and the
                // connection is kept on the star.
                Press(canvas, MouseButtons.Left, 100, 300);
                Press(canvas, MouseButtons.Right, 300, 300);
                GalaxyConnection connection = Assert.Single(star.Connections);
                Assert.Equal(new GalaxyPosEntity[] { planet, star }, new[] { connection.EndPointA, connection.EndPointB });

                // The Remove item is found by its text, where & marks the access key; it removes
                // the selected planet, and the planet's connection goes with it.
                ToolStripMenuItem edit = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
                edit.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "&Remove").PerformClick();
                Assert.DoesNotContain(planet, template.Entities);
                Assert.Empty(star.Connections);
            }
        }

        [Fact]
        public void PlayersDialogAddsAUniquePlayerAndRemovesIt()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            // After this rename no player holds NewPlayer0, and Add gives that name to the new
            // player, appends it and shows it in the dialog's grid.
            template.GetPlayer("NewPlayer0").DesignName = "Red";
            using (PlayersDialog dialog = new PlayersDialog(template))
            {
                dialog.Show();
                Find<Button>(dialog, "Add").PerformClick();
                Assert.Equal(new[] { "Red", "NewPlayer1", "NewPlayer0" }, template.Players.Select(p => p.DesignName));
                Assert.Same(template.Players[2], Find<PropertyGrid>(dialog).SelectedObject);
                // Remove then takes out the added player, the one the grid was showing.
                Find<Button>(dialog, "Remove").PerformClick();
                Assert.Equal(new[] { "Red", "NewPlayer1" }, template.Players.Select(p => p.DesignName));
            }
        }

        [Fact]
        public void TemplatesDialogAddsRenamesAndRemoves()
        {
            GalaxyTemplate template = new GalaxyTemplate();
            GalaxyPlanet planet = template.Stars[0].Planets[0];
            using (TemplatesDialog dialog = new TemplatesDialog(template))
            {
                dialog.Show();
                // The dialog's TextBox supplies the name for Add and Rename, and Rename and Remove
                // act on the ListBox selection.
                TextBox name = Find<TextBox>(dialog);
                ListBox list = Find<ListBox>(dialog);
                name.Text = "Rich";
                Find<Button>(dialog, "Add").PerformClick();
                // The planet names the template only after Add, so the rename and removal below
                // must reach it through the template.
                planet.PlanetItemsTemplateName = "Rich";
                list.SelectedIndex = 0;
                name.Text = "Gold";
                Find<Button>(dialog, "Rename").PerformClick();
                Assert.Equal("Gold", Assert.Single(template.Templates).Name);
                Assert.Equal("Gold", planet.PlanetItemsTemplateName);
                // The entry is selected again before Remove, as Remove acts on the selected entry.
                list.SelectedIndex = 0;
                Find<Button>(dialog, "Remove").PerformClick();
                Assert.Empty(template.Templates);
                Assert.Equal("", planet.PlanetItemsTemplateName);
            }
        }
    }
}
