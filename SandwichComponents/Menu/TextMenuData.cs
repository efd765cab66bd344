/*
 * Makes a plain text menu entry that switches between two fonts as it gains and loses selection.
 * The label is created once in the deselected font at depth 0.1. The entry always reports itself
 * as active. The activate, item id and update hooks do nothing.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.SandwichComponents.Menu
{
    internal sealed class TextMenuData : MenuData
    {
        private readonly string deselectedFont;
        private readonly string selectedFont;
        private readonly TextComponent text;
        private readonly int textId;

        internal TextMenuData(TextComponent text, string deselectedFont, string selectedFont, string label,
                              Vector2 position, Vector2 scale)
        {
            this.text = text;
            this.selectedFont = selectedFont;
            this.deselectedFont = deselectedFont;

            textId = text.Add(this.deselectedFont, label, position, scale);
            this.text.SetLayerDepth(textId, 0.1f);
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
        /// The neighbouring index passed in is ignored; only the font changes.
        /// </summary>
        public void Deselect(int next)
        {
            text.SetFont(textId, deselectedFont);
        }

        public void Select(int previous)
        {
            text.SetFont(textId, selectedFont);
        }

        public void SetItemId(int itemId)
        {
        }

        public void Update(float elapsedTime)
        {
        }
    }
}
