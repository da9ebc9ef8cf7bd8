/*
 * Sidebar menu model filled by SideBarController: a title plus a tree of menu items, each able to
 * hold its own sub items.
 */
using System.Collections.Generic;

namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Models
{
    public class SideBarModel
    {
        public SideBarModel()
        {
            // Initialized here so callers can add items without creating the list first.
            this.MenuItems = new List<MenuItem>();
        }

        public string MainTitle
        {
            get;
            set;
        }

        public List<MenuItem> MenuItems
        {
            get;
            set;
        }

        public class MenuItem
        {
            public MenuItem()
            {
                // Leaf items get an empty list rather than null. Parent items replace it through
                // an object initializer.
                this.SubItems = new List<MenuItem>();
            }

            public string Title
            {
                get;
                set;
            }

            public string Url
            {
                get;
                set;
            }

            public string FontIconClass
            {
                get;
                set;
            }

            public int Order
            {
                get;
                set;
            }

            public List<MenuItem> SubItems
            {
                get;
                set;
            }
        }
    }
}
