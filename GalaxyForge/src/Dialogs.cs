/*
 * Gives the user two small editing windows: one for the galaxy's players and one for its planet
 * items templates. Both keep a list box in step with the GalaxyTemplate passed in. After every
 * change they rebuild the list from the template rather than patching it. Their bottom button rows
 * come from ListDialogButtons, which turns alternating texts and click handlers into buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixlelia.Galaxy;

namespace GalaxyForge
{
    /// <summary>
    /// Lists the galaxy's players; Add and Remove them, and edit the selected one in the grid.
    /// </summary>
    public class PlayersDialog : Form
    {
        /// <summary>
        /// The template whose Players list is shown and changed.
        /// </summary>
        GalaxyTemplate galaxyTemplate;
        ListBox playerList;
        PropertyGrid playerGrid;

        public PlayersDialog(GalaxyTemplate _galaxyTemplate)
        {
            galaxyTemplate = _galaxyTemplate;
            playerList = new ListBox();
            playerList.Dock = DockStyle.Left;
            playerList.Width = 160;
            playerGrid = new PropertyGrid();
            playerGrid.Dock = DockStyle.Fill;
            // Selecting a player hands that same object to the grid, so grid edits change the
            // template's player directly.
            playerList.SelectedIndexChanged += delegate { playerGrid.SelectedObject = playerList.SelectedItem; };
            // A grid edit can change DesignName, which ToString shows, so the list is rebuilt to
            // show the new text with the same player still selected.
            playerGrid.PropertyValueChanged += delegate { RefreshList(playerList.SelectedItem); };

            // Docking is laid out from the last added control backwards, so the buttons take the
            // bottom and the list the left before the Fill grid takes what remains; adding these
            // in another order changes the layout.
            Controls.Add(playerGrid);
            Controls.Add(playerList);
            Controls.Add(ListDialogButtons.Create(
                "Add", (EventHandler)delegate { AddPlayer(); },
                "Remove", (EventHandler)delegate { RemovePlayer(); }));
            Text = "Players";
            ClientSize = new Size(520, 400);
            // Fills the list from the template with nothing selected.
            RefreshList(null);
        }

        void AddPlayer()
        {
            // Picks the first free name in the series: with NewPlayer0 and NewPlayer1 taken the
            // loop stops at 2, and with only NewPlayer1 taken it reuses NewPlayer0.
            int index = 0;
            while (galaxyTemplate.GetPlayer("NewPlayer" + index) != null)
            {
                index++;
            }
            // The new player gets the same text as its design name and its in-game name.
            galaxyTemplate.AddPlayer("NewPlayer" + index, "NewPlayer" + index);
            RefreshList(galaxyTemplate.GetPlayer("NewPlayer" + index));
        }

        void RemovePlayer()
        {
            // With nothing selected the button does nothing.
            if (playerList.SelectedItem != null)
            {
                galaxyTemplate.RemovePlayer((GalaxyPlayer)playerList.SelectedItem);
                RefreshList(null);
            }
        }

        void RefreshList(object selected)
        {
            // Clearing drops the selection, so the wanted item is selected again after the refill,
            // and the grid is set explicitly so it matches even when the selection did not change.
            playerList.Items.Clear();
            playerList.Items.AddRange(galaxyTemplate.Players.ToArray());
            playerList.SelectedItem = selected;
            playerGrid.SelectedObject = playerList.SelectedItem;
        }
    }

    /// <summary>
    /// Lists the planet items templates by name; Add, Rename and Remove them. Planets using a
    /// template follow its rename and removal.
    /// </summary>
    public class TemplatesDialog : Form
    {
        GalaxyTemplate galaxyTemplate;
        ListBox templateList;
        TextBox nameBox;

        /// <summary>
        /// Templates are handled only as names: the selected item's ToString is what Rename and
        /// Remove pass to the template.
        /// </summary>
        public TemplatesDialog(GalaxyTemplate _galaxyTemplate)
        {
            galaxyTemplate = _galaxyTemplate;
            templateList = new ListBox();
            templateList.Dock = DockStyle.Fill;
            nameBox = new TextBox();
            nameBox.Dock = DockStyle.Top;
            // Copies the selected name into the box so it can be edited for Rename; with no
            // selection the box keeps its text.
            templateList.SelectedIndexChanged += delegate
            {
                if (templateList.SelectedItem != null)
                {
                    nameBox.Text = templateList.SelectedItem.ToString();
                }
            };

            Controls.Add(templateList);
            Controls.Add(nameBox);
            Controls.Add(ListDialogButtons.Create(
                "Add", (EventHandler)delegate { galaxyTemplate.AddTemplate(nameBox.Text); RefreshList(); },
                "Rename", (EventHandler)delegate { ChangeSelected(name => galaxyTemplate.HandleTemplateNameChanged(name, nameBox.Text)); },
                "Remove", (EventHandler)delegate { ChangeSelected(galaxyTemplate.HandleTemplateRemoved); }));
            Text = "Planet Items Templates";
            ClientSize = new Size(320, 300);
            RefreshList();
        }

        /// <summary>
        /// Runs a name-based change on the selected template, then rebuilds the list; with nothing
        /// selected neither happens.
        /// </summary>
        void ChangeSelected(Action<string> change)
        {
            if (templateList.SelectedItem != null)
            {
                change(templateList.SelectedItem.ToString());
                RefreshList();
            }
        }

        void RefreshList()
        {
            templateList.Items.Clear();
            templateList.Items.AddRange(galaxyTemplate.Templates.ToArray());
        }
    }

    static class ListDialogButtons
    {
        /// <summary>
        /// A row of buttons for the bottom of a dialog, from text and click handler pairs.
        /// </summary>
        public static Control Create(params object[] textsAndHandlers)
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 34;
            for (int i = 0; i < textsAndHandlers.Length; i += 2)
            {
                Button button = new Button();
                button.Text = (string)textsAndHandlers[i];
                button.Click += (EventHandler)textsAndHandlers[i + 1];
                buttons.Controls.Add(button);
            }
            return buttons;
        }
    }
}
