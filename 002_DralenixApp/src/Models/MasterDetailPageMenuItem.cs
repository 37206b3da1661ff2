/*
 * Describes one menu entry: its display text, icon, target page type, link and flags for logout,
 * login need and menu group. Both constructors leave MenuScreen true, and the Type overload also
 * sets TargetType.
 */
using System;

namespace Dralenix.App.Models
{
    public class MasterDetailPageMenuItem
    {
        public MasterDetailPageMenuItem()
        {
            this.MenuScreen = true;
        }

        public MasterDetailPageMenuItem(Type defaultType) : this()
        {
            this.TargetType = defaultType;
            this.MenuScreen = true;
        }

        public int Id { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Icon { get; set; }

        public Type TargetType { get; set; }

        public bool Logout { get; set; }

        public string Link { get; set; }

        public bool MenuScreen { get; set; }

        public GroupName Group { get; set; }

        public bool RequiresLogin { get; set; }
    }
}
