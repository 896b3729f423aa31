/*
 * Supplies PropertyGrid drop-down editors that let a string property be picked from a list.
 * EntityTypeEditor shows a ListBox of names through the designer's editor service and returns the
 * entry the user clicks. Each subclass only overrides Items to choose where the names come from.
 * Some lists are fixed name tables on GalaxyScenarioDef, while the player and planet lists are
 * rebuilt from the current galaxy template every time the drop-down opens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using Ixlelia.Galaxy;

namespace GalaxyForge
{
    class EntityTypeEditor : UITypeEditor
    {
        /// <summary>
        /// ListBox shown inside the drop-down. A click closes the drop-down, which ends the
        /// blocking DropDownControl call in EditValue so that the selection can be read back.
        /// </summary>
        class SelectionControl : ListBox
        {
            IWindowsFormsEditorService service;

            public SelectionControl(IWindowsFormsEditorService service)
            {
                this.service = service;
                this.Click += new EventHandler(SelectionControl_Click);
                // Fixed height in pixels; longer lists scroll.
                Height = 300;
            }

            void SelectionControl_Click(object sender, EventArgs e)
            {
                service.CloseDropDown();
            } 
        }

        /// <summary>
        /// DropDown style makes the grid show an arrow button whose press calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The service is only present when hosted by a PropertyGrid or designer; without it
            // the value is returned unchanged.
            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));

            if (editorService != null)
            {
                SelectionControl ctrl = new SelectionControl(editorService);
                foreach (string item in Items)
                {
                    ctrl.Items.Add(item);
                }
                // Preselects the current value. If that value is not among the items, nothing is
                // selected, and closing without a click then returns null.
                ctrl.SelectedItem = value;
                // Blocks until CloseDropDown is called from the click handler or the user
                // dismisses the drop-down.
                editorService.DropDownControl(ctrl);
                value = ctrl.SelectedItem;
            }
            return value;
        }

        /// <summary>
        /// Names offered in the list, read fresh on each edit. The base returns an empty array, so
        /// its list is empty.
        /// </summary>
        virtual protected string[] Items
        {
            get
            {
                return new string[] { };
            }
        }
    }

    class PlanetTypeEditor : EntityTypeEditor
    {
        protected override string[] Items
        {
            get
            {
                return GalaxyScenarioDef.PlanetNames;
            }
        }
    }

    class StarTypeEditor : EntityTypeEditor
    {
        protected override string[] Items
        {
            get
            {
                return GalaxyScenarioDef.StarNames;
            }
        }
    }

    class PlayerRaceNameEditor : EntityTypeEditor
    {
        protected override string[] Items
        {
            get
            {
                return GalaxyScenarioDef.PlayerTypes;
            }
        }
    }

    class PlayerNameEditor : EntityTypeEditor
    {
        protected override string[] Items
        {
            get
            {
                // Lists each player's DesignName in template order, so the choices are the same
                // strings that owners are stored and compared as.
                List<GalaxyPlayer> players = GalaxyCanvas.GetGalaxyTemplate().Players;

                string[] list = new string[players.Count];
                for (int i = 0; i < players.Count; i++)
                {
                    list[i] = players[i].DesignName;
                }
                return list;
            }
        }
    }

    class PlanetNameEditor : EntityTypeEditor
    {
        protected override string[] Items
        {
            get
            {
                List<GalaxyStar> stars = GalaxyCanvas.GetGalaxyTemplate().Stars;

                // Flattens the planets of every star, star by star, into one list; stars without
                // planets add nothing. Example: star A with planets p1 and p2 and star B with p3
                // give p1, p2, p3.
                List<string> tempPlanetNames = new List<string>();

                for (int index = 0; index < stars.Count; index++)
                {
                    List<GalaxyPlanet> planets = stars[index].Planets;
                    for (int i = 0; i < planets.Count; i++)
                    {
                        tempPlanetNames.Add(planets[i].DesignName);
                    }
                }

                string[] list = new string[tempPlanetNames.Count];
                for (int i = 0; i < tempPlanetNames.Count; i++)
                {
                    list[i] = tempPlanetNames[i];
                }
                return list;
            }
        }
    }

    class EntityNameEditor : EntityTypeEditor
    {
        protected override string[] Items
        {
            get
            {
                return GalaxyScenarioDef.PlanetItemNames;
            }
        }
    }

    class AsteroidNameEditor : EntityTypeEditor
    {
        protected override string[] Items
        {
            get
            {
                return GalaxyScenarioDef.AsteroidNames;
            }
        }
    }

}
