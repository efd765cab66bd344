/*
 * A menu entry that shows a label beside a horizontal option picker, built from four text items in
 * a shared TextComponent: the label, the current option, and a left and a right arrow. The
 * constructor registers all four, then sets CurrentOption, which writes the option text, blanks
 * the arrow at either end of the list and places both arrows beside the option. HandleInput moves
 * one step left or right without wrapping. Activate and Deactivate show or hide all four items,
 * and Select and Deselect swap their font.
 */
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework.Input;
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichComponents.Menu
{
    /// <summary>
    /// Keeps the TextComponent ids of its four items so that every later change goes through text
    /// by id.
    /// </summary>
    internal sealed class TextOptionMenuData : MenuData
    {
        private readonly string deselectedFont;
        private readonly int leftArrowId;
        private readonly int optionId;
        private readonly string[] options;
        private readonly int rightArrowId;
        private readonly string selectedFont;
        private readonly TextComponent text;
        private readonly int textId;
        private bool active;

        private int currentOption;

        internal TextOptionMenuData(TextComponent text, string deselectedFont, string selectedFont, string label, Vector2 labelPosition,
            Vector2 optionPosition, Vector2 scale, string[] options, int defaultOptionIndex)
        {
            this.text = text;
            this.deselectedFont = deselectedFont;
            this.selectedFont = selectedFont;
            textId = text.Add(deselectedFont, label, labelPosition, scale);

            // Finds the length of the longest option, so the option item starts as that many
            // spaces; for options "Low" and "Medium" that is six spaces.
            int max = 0;

            foreach (string option in options)
            {
                if (option.Length > max)
                {
                    max = option.Length;
                }
            }

            this.options = options;
            optionId = this.text.Add(deselectedFont, new string(' ', max), optionPosition, scale);
            active = true;

            // The arrows start at the origin with no scale; the CurrentOption setter just below
            // gives them their real text and position.
            leftArrowId = this.text.Add(deselectedFont, "<", Vector2.Zero);
            rightArrowId = this.text.Add(deselectedFont, ">", Vector2.Zero);
            // This must run after both arrow ids exist because the setter uses them, and
            // defaultOptionIndex must be a valid index into options.
            CurrentOption = defaultOptionIndex;
        }

        public bool Active
        {
            get { return active; }
        }

        internal int CurrentOption
        {
            get { return currentOption; }
            set
            {
                currentOption = value;
                text.SetText(optionId, options[currentOption]);
                // At index 0 the left arrow becomes a space, and at the last index the right arrow
                // does, so only a direction that has another option shows an arrow.
                text.SetText(leftArrowId, currentOption > 0 ? "<" : " ");
                text.SetText(rightArrowId, currentOption < options.Length - 1 ? ">" : " ");
                // Places each arrow 20 units outside half the option's measured width from its X;
                // for an option at x = 400 that is 100 wide, the arrows land at 330 and 470.
                text.SetPosition(leftArrowId,
                    new Vector2(text[optionId].Position.X - text[optionId].Measurements.X/2.0f - 20.0f,
                        text[optionId].Position.Y));
                text.SetPosition(rightArrowId,
                    new Vector2(text[optionId].Position.X + text[optionId].Measurements.X/2.0f + 20.0f,
                        text[optionId].Position.Y));
            }
        }

        public void Activate()
        {
            active = true;
            text.SetVisible(textId, true);
            text.SetVisible(optionId, true);
            text.SetVisible(leftArrowId, true);
            text.SetVisible(rightArrowId, true);
        }

        public void Deactivate()
        {
            active = false;
            text.SetVisible(textId, false);
            text.SetVisible(optionId, false);
            text.SetVisible(leftArrowId, false);
            text.SetVisible(rightArrowId, false);
        }

        public void Deselect(int next)
        {
            text.SetFont(textId, deselectedFont);
            text.SetFont(optionId, deselectedFont);
            text.SetFont(leftArrowId, deselectedFont);
            text.SetFont(rightArrowId, deselectedFont);
        }

        public void Select(int previous)
        {
            text.SetFont(textId, selectedFont);
            text.SetFont(optionId, selectedFont);
            text.SetFont(rightArrowId, selectedFont);
            text.SetFont(leftArrowId, selectedFont);
        }

        public void SetItemId(int itemId)
        {
        }

        public void Update(float elapsedTime)
        {
        }

        internal void HandleInput(InputDevice controllingPlayer)
        {
            // Right is tested first, so if both directions are reported in one frame only the step
            // right happens.
            if (controllingPlayer.Right)
            {
                if (CurrentOption < options.Length - 1)
                {
                    // The guard keeps the index below the last one, so the modulo never wraps here
                    // and this is a plain step of one.
                    CurrentOption = (CurrentOption + 1)%options.Length;
                }
            }
            else if (controllingPlayer.Left)
            {
                if (CurrentOption > 0)
                {
                    // Adding options.Length before subtracting keeps the value non-negative; with
                    // the guard it is a plain step back of one.
                    CurrentOption = (CurrentOption + options.Length - 1)%options.Length;
                }
            }
        }
    }
}
