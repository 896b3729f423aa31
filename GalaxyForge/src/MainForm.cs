/*
 * Builds the editor window around one GalaxyTemplate that the canvas and the property grid share.
 * The canvas sits in an auto-scrolling panel on the left of a split container, and the grid sits
 * on the right. Grid edits redraw the canvas, while the template's change events refresh the grid,
 * swap its object and retitle the window. The constructor subscribes to those events and then
 * calls HandleTemplateChanged once by hand, so the grid and the title are set before any change
 * happens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalaxyForge
{
    /// <summary>
    /// The editor's window: the galaxy on a scrollable canvas, and a property grid showing the
    /// selected entity, or the galaxy itself when nothing is selected.
    /// </summary>
    public class MainForm : Form
    {
        // Menu labels for each CreationType, in its order.
        static readonly string[] creationLabels = { "&Select", "Add S&tar", "Add &Planet", "Add &Entity", "Add &Asteroid" };

        GalaxyTemplate galaxyTemplate;
        GalaxyCanvas canvas;
        PropertyGrid propertyGrid;

        public MainForm()
        {
            galaxyTemplate = new GalaxyTemplate();
            canvas = new GalaxyCanvas(galaxyTemplate);
            propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Fill;
            // Grid edits set properties on the selected object itself, so the canvas only has to
            // be told to redraw.
            propertyGrid.PropertyValueChanged += delegate { canvas.UpdateView(); };

            Panel scroller = new Panel();
            scroller.Dock = DockStyle.Fill;
            scroller.AutoScroll = true;
            scroller.Controls.Add(canvas);
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(scroller);
            split.Panel2.Controls.Add(propertyGrid);

            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("&New", null, delegate { galaxyTemplate.Reset(true); });
            fileMenu.DropDownItems.Add("&Open...", null, delegate { Open(); });
            // An untitled galaxy has an empty LastUsedFileName, so Save falls back to the dialog.
            fileMenu.DropDownItems.Add("&Save", null, delegate { Save(galaxyTemplate.LastUsedFileName); });
            fileMenu.DropDownItems.Add("Save &As...", null, delegate { Save(""); });
            ToolStripMenuItem editMenu = new ToolStripMenuItem("&Edit");
            foreach (CreationType creationType in Enum.GetValues(typeof(CreationType)))
            {
                // The label is looked up by the enum's integer value, so CreationType values must
                // run from 0 upward in label order. A value of 5 or more would throw
                // IndexOutOfRangeException here.
                ToolStripMenuItem item = new ToolStripMenuItem(creationLabels[(int)creationType]);
                item.Tag = creationType;
                item.Checked = creationType == canvas.CreationType;
                // item is declared inside the loop, so each handler captures its own item and uses
                // the creation type stored in that item's Tag.
                item.Click += delegate { SetCreationType(editMenu, (CreationType)item.Tag); };
                editMenu.DropDownItems.Add(item);
            }
            editMenu.DropDownItems.Add(new ToolStripSeparator());
            // Items added this way carry no Tag, which is how SetCreationType tells them apart
            // from the creation items.
            editMenu.DropDownItems.Add("&Remove", null, delegate { RemoveSelectedEntity(); });
            editMenu.DropDownItems.Add("P&layers...", null, delegate { new PlayersDialog(galaxyTemplate).ShowDialog(this); });
            editMenu.DropDownItems.Add("Te&mplates...", null, delegate { new TemplatesDialog(galaxyTemplate).ShowDialog(this); });
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(fileMenu);
            menu.Items.Add(editMenu);

            // The menu is added after the split so that, in WinForms docking order, it claims the
            // top strip first and the Fill-docked split gets only the area below.
            Controls.Add(split);
            Controls.Add(menu);
            MainMenuStrip = menu;
            ClientSize = new Size(1000, 700);
            // This is set after ClientSize, so it is measured against the 1000-pixel width: 700
            // for the canvas side, and the rest for the splitter and the grid.
            split.SplitterDistance = 700;

            galaxyTemplate.onTemplateChanged += HandleTemplateChanged;
            galaxyTemplate.onEntityChanged += delegate { propertyGrid.Refresh(); };
            HandleTemplateChanged(galaxyTemplate, GalaxyTemplateChangeType.SelectedEntity);
        }

        void HandleTemplateChanged(GalaxyTemplate template, GalaxyTemplateChangeType changeType)
        {
            if (changeType == GalaxyTemplateChangeType.SelectedEntity)
            {
                // The cast to object lets ?? join an entity and the template. With no selection,
                // the grid shows the galaxy's own settings.
                propertyGrid.SelectedObject = (object)template.SelectedEntity ?? template;
            }
            else
            {
                propertyGrid.Refresh();
            }
            Text = "GalaxyForge - " + (template.LastUsedFileName != "" ? template.LastUsedFileName : "untitled");
        }

        void SetCreationType(ToolStripMenuItem editMenu, CreationType creationType)
        {
            canvas.CreationType = creationType;
            foreach (ToolStripItem item in editMenu.DropDownItems)
            {
                // Only items with a Tag are creation items, and ticking just the matching one
                // keeps a single mode checked.
                if (item is ToolStripMenuItem && item.Tag != null)
                {
                    ((ToolStripMenuItem)item).Checked = (CreationType)item.Tag == creationType;
                }
            }
        }

        void RemoveSelectedEntity()
        {
            if (galaxyTemplate.SelectedEntity != null)
            {
                galaxyTemplate.RemoveEntity(galaxyTemplate.SelectedEntity);
            }
        }

        void Open()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        galaxyTemplate.Load(dialog.FileName);
                        // This is called by hand so the title shows the opened file's name; the
                        // grid is refreshed but keeps its current object.
                        HandleTemplateChanged(galaxyTemplate, GalaxyTemplateChangeType.MinorProperty);
                    }
                    catch (Exception e)
                    {
                        // A failed load only shows the exception's message, and the window stays
                        // open.
                        MessageBox.Show(this, e.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        // An empty file name asks for one, as Save As does.
        void Save(string fileName)
        {
            if (fileName == "")
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    fileName = dialog.FileName;
                }
            }
            galaxyTemplate.Save(fileName);
            HandleTemplateChanged(galaxyTemplate, GalaxyTemplateChangeType.MinorProperty);
        }
    }
}
