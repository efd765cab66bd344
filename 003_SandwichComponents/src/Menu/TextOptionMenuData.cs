/*
 * Presents a labelled choice among fixed strings, flanked by a left and a right arrow, as four
 * entries in a shared TextComponent. The constructor creates the entries and keeps their ids.
 * Activate and Deactivate toggle their visibility, and Select and Deselect swap fonts. HandleInput
 * moves CurrentOption and re-centres the arrows. An arrow is hidden by setting its text to a
 * space, so at either end of the list the arrow pointing outward is blanked.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;

namespace LorlaZa.SandwichComponents.Menu
{
    public sealed class TextOptionMenuData : MenuData
    {
        /// <summary>
        /// Index into options of the value shown; HandleInput keeps it between 0 and options.Length
        /// - 1.
        /// </summary>
        public int CurrentOption;

        private readonly string deselectedFont;
        private readonly int leftArrowId;
        private readonly int optionId;
        private readonly string[] options;
        private readonly int rightArrowId;
        private readonly string selectedFont;
        private readonly TextComponent text;
        private readonly int textId;
        private bool active = false;

        public TextOptionMenuData(TextComponent text, string deselectedFont, string selectedFont, string label,
            Vector2 labelPosition, Vector2 optionPosition, Vector2 scale, string[] options, int defaultOptionIndex)
        {
            this.text = text;
            this.deselectedFont = deselectedFont;
            this.selectedFont = selectedFont;

            // Each Add returns an id that later calls use to change that entry in the shared
            // component.
            textId = text.Add(deselectedFont, label, labelPosition, scale);
            int maxLength = 0;
            foreach (string option in options)
            {
                if (option.Length > maxLength)
                {
                    maxLength = option.Length;
                }
            }
            this.options = options;
            // The entry starts as blanks as long as the longest option and is then set to the
            // default option, so the arrows below are placed from the measured width of the
            // default option text.
            optionId = this.text.Add(deselectedFont, new string(' ', maxLength), optionPosition, scale);
            CurrentOption = defaultOptionIndex;
            // defaultOptionIndex must index into options, otherwise this lookup throws.
            this.text.SetText(optionId, this.options[CurrentOption]);
            active = true;

            // Arrows sit 20 units beyond half the option's measured width on each side of its
            // position; for a width of 100 at X 400, the left arrow goes at 330 and the right at
            // 470.
            leftArrowId = this.text.Add(deselectedFont, "<",
                new Vector2(this.text[optionId].Position.X - this.text[optionId].Measurements.X / 2f - 20,
                    this.text[optionId].Position.Y), scale);
            rightArrowId = this.text.Add(deselectedFont, ">",
                new Vector2(this.text[optionId].Position.X + this.text[optionId].Measurements.X / 2f + 20,
                    this.text[optionId].Position.Y), scale);
        }

        public bool Active => active;

        public void Activate()
        {
            active = true;
            text.SetVisible(textId, true);
            text.SetVisible(optionId, true);
            text.SetVisible(leftArrowId, true);
            text.SetVisible(rightArrowId, true);
            // Arrows blanked by Deactivate come back only where a move is possible, so the first
            // option gets no left arrow and the last gets no right one.
            if (CurrentOption < options.Length - 1)
            {
                text.SetText(rightArrowId, ">");
            }
            if (CurrentOption > 0)
            {
                text.SetText(leftArrowId, "<");
            }
        }

        public void Deactivate()
        {
            active = false;
            text.SetVisible(textId, false);
            text.SetVisible(optionId, false);
            text.SetVisible(leftArrowId, false);
            // The arrow text is also blanked, so Activate decides afresh which arrows to restore.
            text.SetText(leftArrowId, " ");
            text.SetVisible(rightArrowId, false);
            text.SetText(rightArrowId, " ");
        }

        public void Deselect(int next)
        {
            text.SetFont(textId, deselectedFont);
            text.SetFont(optionId, deselectedFont);
            // At an end of the list the outward arrow is blanked instead of restyled; between the
            // ends it stays visible in the deselected font.
            if (CurrentOption == 0)
            {
                text.SetText(leftArrowId, " ");
            }
            else if (CurrentOption > 0)
            {
                text.SetFont(leftArrowId, deselectedFont);
            }
            if (CurrentOption == options.Length - 1)
            {
                text.SetText(rightArrowId, " ");
            }
            else if (CurrentOption < options.Length - 1)
            {
                text.SetFont(rightArrowId, deselectedFont);
            }
        }

        /// <summary>
        /// Not part of MenuData, so the owning menu must call it directly for the selected entry.
        /// </summary>
        public void HandleInput(Input input, PlayerIndex controllingPlayer)
        {
            if (input.IsNewRightPressed(controllingPlayer))
            {
                // Guarded at the last option, so the modulo never wraps; with three options,
                // pressing right at index 1 gives 2, shows the left arrow and then blanks the
                // right one.
                if (CurrentOption < options.Length - 1)
                {
                    CurrentOption = (CurrentOption + 1) % options.Length;
                    text.SetText(leftArrowId, "<");
                }
                if (CurrentOption == options.Length - 1)
                {
                    text.SetText(rightArrowId, " ");
                }
            }
            else if (input.IsNewLeftPressed(controllingPlayer))
            {
                if (CurrentOption > 0)
                {
                    CurrentOption = (CurrentOption + options.Length - 1) % options.Length;
                    text.SetText(rightArrowId, ">");
                }
                if (CurrentOption == 0)
                {
                    text.SetText(leftArrowId, " ");
                }
            }
            // Runs on every call, whether or not a key was pressed: the option text is rewritten
            // and both arrows re-centred, because options differ in width.
            text.SetText(optionId, options[CurrentOption]);
            text.SetPosition(leftArrowId, new Vector2(text[optionId].Position.X - text[optionId].Measurements.X / 2f - 20, text[optionId].Position.Y));
            text.SetPosition(rightArrowId, new Vector2(text[optionId].Position.X + text[optionId].Measurements.X / 2f + 20, text[optionId].Position.Y));
        }

        public void Select(int previous)
        {
            // Selecting restyles all four entries, then shows each arrow only if a move in that
            // direction exists.
            text.SetFont(textId, selectedFont);
            text.SetFont(optionId, selectedFont);
            text.SetFont(rightArrowId, selectedFont);
            text.SetFont(leftArrowId, selectedFont);
            if (CurrentOption < options.Length - 1)
            {
                text.SetText(rightArrowId, ">");
            }
            else if (CurrentOption == options.Length - 1)
            {
                text.SetText(rightArrowId, " ");
            }
            if (CurrentOption > 0)
            {
                text.SetText(leftArrowId, "<");
            }
            else if (CurrentOption == 0)
            {
                text.SetText(leftArrowId, " ");
            }
        }

        public void SetItemId(int itemId)
        {
            // ignore item id
        }

        public void Update(float elapsedTime)
        {
            // no logic specific to this menu data, state is only changed by user input events
        }
    }
}
