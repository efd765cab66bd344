/*
 * Drives one theme name in a horizontally scrolling ring of theme names that all share the same
 * menuItems array and levelMenus. When an item is selected, it rotates every entry's text position
 * by one slot (or by half the ring on a fresh entry) and hides all of them. It then lights the
 * selected entry and its two neighbours on each side with fading alpha and swaps in the selected
 * font. Both selecting and deselecting reset the linked level menus. SetItemId has to give each
 * item its own index in menuItems before Select runs, because the neighbour calculation relies on
 * it.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
    internal sealed class LevelThemeMenuItem : MenuData
    {
        private readonly string deselectedFont;
        private readonly LevelSelectMenuItem[] levelMenus;
        private readonly MenuComponent menuComponent;
        /// <summary>
        /// Every item holds the same array and reads the other items' textId directly when
        /// positioning and fading them.
        /// </summary>
        private readonly LevelThemeMenuItem[] menuItems;
        private readonly string selectedFont;
        private readonly TextComponent text;
        private readonly int textId;

        private int menuItemId;

        internal LevelThemeMenuItem(LevelThemeMenuItem[] menuItems, MenuComponent menuComponent,
            LevelSelectMenuItem[] levelMenus, TextComponent text, string selectedFont, string deselectedFont,
            string themeName, Vector2 position)
        {
            this.menuItems = menuItems;
            this.menuComponent = menuComponent;
            this.levelMenus = levelMenus;
            this.text = text;
            this.selectedFont = selectedFont;
            this.deselectedFont = deselectedFont;

            textId = this.text.Add(this.deselectedFont, themeName, position, new Vector2(0.5f));
        }

        public bool Active
        {
            get { return true; }
        }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// The next index is ignored, and every level menu is deselected whatever direction the
        /// cursor moves.
        /// </summary>
        public void Deselect(int next)
        {
            foreach (LevelSelectMenuItem menu in levelMenus)
            {
                menu.Deselect(0);
            }
        }

        /// <summary>
        /// A nonzero previous rotates the ring one slot in that direction. A zero previous rotates
        /// it by -1 Length/2 times; for example, with 5 items it shifts twice.
        /// </summary>
        public void Select(int previous)
        {
            if (previous != 0)
            {
                MovePosition(previous);
            }
            else
            {
                for (int i = 0, halfCount = menuItems.Length/2; i < halfCount; i++)
                {
                    MovePosition(-1);
                }
            }

            // Modulo wraps the neighbour indices around the ring. For example, with 6 items and
            // menuItemId 0, the results are next 1, prev 5, next2 2 and prev2 4. With four or
            // fewer items the indices overlap, and the later alpha writes below replace the
            // earlier ones.
            int nextMenuItemIndex = (menuItemId + 1)%menuItems.Length;
            int prevMenuItemIndex = (menuItemId + menuItems.Length - 1)%menuItems.Length;
            int next2MenuItemIndex = (nextMenuItemIndex + 1)%menuItems.Length;
            int prev2MenuItemIndex = (prevMenuItemIndex + menuItems.Length - 1)%menuItems.Length;
            text.SetAlpha(textId, 1.00f);
            text.SetAlpha(menuItems[nextMenuItemIndex].textId, 0.35f);
            text.SetAlpha(menuItems[prevMenuItemIndex].textId, 0.35f);
            text.SetAlpha(menuItems[next2MenuItemIndex].textId, 0.10f);
            text.SetAlpha(menuItems[prev2MenuItemIndex].textId, 0.10f);
            text.SetFont(textId, selectedFont);

            // Level menu 0 becomes the selected entry and every other level menu is deselected.
            menuComponent.SelectedItem = 0;
            for (int i = 1; i < levelMenus.Length; i++)
            {
                levelMenus[i].Deselect(0);
            }
        }

        /// <summary>
        /// This sets the index that Select uses to find this item's neighbours in menuItems.
        /// </summary>
        public void SetItemId(int itemId)
        {
            menuItemId = itemId;
        }

        public void Update(float elapsedTime)
        {
        }

        /// <summary>
        /// Each item's text takes over the position of its neighbour in the given direction, and
        /// the end item wraps to the slot at the far end. Every entry is hidden and set to the
        /// deselected font, and Select then re-lights the visible five.
        /// </summary>
        private void MovePosition(int previous)
        {
            if (previous < 0)
            {
                // The first item's position is captured before the loop, because the loop
                // overwrites it on its first pass. With three items at P0, P1 and P2, the result
                // is item0 at P1, item1 at P2 and item2 at P0.
                Vector2 newPosition = text[menuItems[0].textId].Position;
                for (int i = 0; i < menuItems.Length; i++)
                {
                    int next = i + 1;
                    text.SetPosition(menuItems[i].textId,
                        next == menuItems.Length ? newPosition : text[menuItems[next].textId].Position);
                    text.SetAlpha(menuItems[i].textId, 0.0f);
                    text.SetFont(menuItems[i].textId, deselectedFont);
                }
            }
            else if (previous > 0)
            {
                // This is the mirror of the branch above. The last item's position is saved first,
                // and each item moves to its predecessor's slot, so three items end up as item0 at
                // P2, item1 at P0 and item2 at P1.
                Vector2 newPosition = text[menuItems[menuItems.Length - 1].textId].Position;
                for (int i = menuItems.Length - 1; i >= 0; i--)
                {
                    int next = i - 1;
                    text.SetPosition(menuItems[i].textId,
                        next == -1 ? newPosition : text[menuItems[next].textId].Position);
                    text.SetAlpha(menuItems[i].textId, 0.0f);
                    text.SetFont(menuItems[i].textId, deselectedFont);
                }
            }
        }
    }
}
