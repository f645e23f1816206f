// Stand-in for the NativeUI menu library, written from the script's calls: each visible menu reads
// the frame's controls from the host stand-in and draws its title, subtitle and items through UIText.
using System.Collections.Generic;
using System.Drawing;
using GTA;

namespace NativeUI
{
    public delegate void ItemSelectEvent(UIMenu sender, UIMenuItem selectedItem, int index);

    public class MenuPool
    {
        private readonly List<UIMenu> menus = new List<UIMenu>();

        public void Add(UIMenu menu)
        {
            menus.Add(menu);
        }

        public void ProcessMenus()
        {
            foreach (UIMenu menu in menus)
            {
                if (menu.Visible)
                {
                    menu.Process();
                }
            }
        }
    }

    public class UIMenu
    {
        private readonly string title;
        private readonly string subtitle;
        private readonly List<UIMenuItem> items = new List<UIMenuItem>();
        private int highlighted;

        public UIMenu(string title, string subtitle)
        {
            this.title = title;
            this.subtitle = subtitle;
        }

        public event ItemSelectEvent OnItemSelect;

        public bool Visible { get; set; }

        public void AddItem(UIMenuItem item)
        {
            items.Add(item);
        }

        internal void Process()
        {
            if (Game.IsControlJustPressed(2, Control.FrontendCancel))
            {
                Visible = false;
                return;
            }
            if (Game.IsControlJustPressed(2, Control.FrontendUp))
            {
                highlighted = (highlighted + items.Count - 1) % items.Count;
            }
            if (Game.IsControlJustPressed(2, Control.FrontendDown))
            {
                highlighted = (highlighted + 1) % items.Count;
            }
            UIMenuListItem list = items[highlighted] as UIMenuListItem;
            if (list != null && Game.IsControlJustPressed(2, Control.FrontendLeft))
            {
                list.Index = (list.Index + list.Items.Count - 1) % list.Items.Count;
            }
            if (list != null && Game.IsControlJustPressed(2, Control.FrontendRight))
            {
                list.Index = (list.Index + 1) % list.Items.Count;
            }
            if (Game.IsControlJustPressed(2, Control.FrontendAccept))
            {
                OnItemSelect?.Invoke(this, items[highlighted], highlighted);
            }
            // Only the title, subtitle and item captions are drawn, each as a line of text; the
            // real NativeUI also draws a banner, a background and item rectangles.
            new UIText(title, new Point(0, 0), 1f).Draw();
            new UIText(subtitle, new Point(0, 40), 0.5f).Draw();
            for (int i = 0; i < items.Count; i++)
            {
                new UIText((i == highlighted ? "> " : "  ") + items[i].Text + " " + items[i].Value, new Point(0, 80 + 30 * i), 0.4f).Draw();
            }
        }
    }

    public class UIMenuItem
    {
        public UIMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; }
        public string RightLabel { get; private set; }

        internal virtual string Value => RightLabel;

        public void SetRightLabel(string text)
        {
            RightLabel = text;
        }
    }

    public class UIMenuListItem : UIMenuItem
    {
        internal readonly List<object> Items;

        public UIMenuListItem(string text, List<dynamic> items, int index) : base(text)
        {
            Items = items;
            Index = index;
        }

        public int Index { get; set; }

        internal override string Value => "< " + Items[Index] + " >";
    }
}
