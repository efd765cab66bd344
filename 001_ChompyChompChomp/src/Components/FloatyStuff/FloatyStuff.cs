/*
 * Shows short-lived popups above entities: icons, signed numbers and text that rise and fade out
 * over one second. Each Add call grows three shared pools by 12 slots and pre-creates hidden
 * graphics and text items for them. The spawn methods take the next slot in a round-robin cursor,
 * so once a pool wraps, the oldest popup is reused. Update then ages every visible slot, moves it
 * upward and fades it, and hides it after one second. Initialise must run before Add, and at least
 * one Add must run before any spawn, because the pools start empty.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.Components.FloatyStuff
{
    internal struct FloatyStuffData
    {
        internal readonly int PositionId;

        internal FloatyStuffData (int positionId)
        {
            PositionId = positionId;
        }
    }

    internal sealed class FloatyStuffComponent : Component<FloatyStuffData>
    {
        private const float PositionOffset = -85.0f;
        private const float Speed = 40.0f;
        private const float TotalIconDisplayTime = 1.0f;
        private readonly Graphics2DComponent graphics;
        private readonly Position2DComponent position;
        private readonly TextComponent text;
        /// <summary>
        /// The pools are shared by every entity rather than kept per entity; each slot records
        /// which position it follows in its PositionId.
        /// </summary>
        private FloatyItem[] floatyGraphics;
        /// <summary>
        /// Points at the next slot to reuse; it advances modulo the pool length after each spawn.
        /// </summary>
        private int floatyGraphicsIndex;
        private FloatyItem[] floatyNumbers;
        private int floatyNumbersIndex;
        private FloatyItem[] floatyText;
        private int floatyTextIndex;

        internal FloatyStuffComponent (Position2DComponent position, Graphics2DComponent graphics, TextComponent text)
        {
            this.position = position;
            this.graphics = graphics;
            this.text = text;
        }

        public override void Initialise ()
        {
            base.Initialise();

            floatyGraphics = new FloatyItem[0];
            floatyNumbers = new FloatyItem[0];
            floatyText = new FloatyItem[0];

            floatyGraphicsIndex = 0;
            floatyNumbersIndex = 0;
            floatyTextIndex = 0;
        }

        /// <summary>
        /// Grows each pool by copying it into a new array that is 12 entries longer. For example, a
        /// second Add takes the pools from 12 to 24 slots and fills indexes 12 to 23. It returns
        /// the id of the new data entry, which the spawn methods use to find the entity's position.
        /// </summary>
        internal int Add (int positionId)
        {
            int oldLength = floatyGraphics.Length;

            FloatyItem[] tempStore = floatyGraphics;
            // All three pools use oldLength from the graphics pool, which relies on the three
            // pools always growing together.
            floatyGraphics = new FloatyItem[oldLength + 12];
            tempStore.CopyTo(floatyGraphics, 0);

            tempStore = floatyNumbers;
            floatyNumbers = new FloatyItem[oldLength + 12];
            tempStore.CopyTo(floatyNumbers, 0);

            tempStore = floatyText;
            floatyText = new FloatyItem[oldLength + 12];
            tempStore.CopyTo(floatyText, 0);

            for (int index = 0; index < 12; ++index)
            {
                // The placeholder texture is replaced on spawn; the slot starts hidden so nothing
                // is drawn until a spawn makes it visible.
                int graphicsId = graphics.Add("Textures/PickUps/Icons/SpeedBoostIcon", positionId);
                graphics.SetVisible(graphicsId, false);
                floatyGraphics[oldLength + index] = new FloatyItem(graphicsId);

                int textId = text.Add("Fonts/Gameplay", new String(' ', 3), Vector2.Zero);
                text.SetVisible(textId, false);
                floatyNumbers[oldLength + index] = new FloatyItem(textId);

                textId = text.Add("Fonts/Gameplay", new String(' ', 15), Vector2.Zero);
                text.SetVisible(textId, false);
                floatyText[oldLength + index] = new FloatyItem(textId);
            }

            return AddComponentData(new FloatyStuffData(positionId));
        }

        internal void SpawnFloatyGraphics (int id, String texture)
        {
            // The slot's position is rebound to the spawning entity here, because it was created
            // against whichever entity's Add made it.
            int slot = floatyGraphics[floatyGraphicsIndex].Id;

            floatyGraphics[floatyGraphicsIndex].DisplayTime = 0.0f;
            floatyGraphics[floatyGraphicsIndex].Visible = true;
            floatyGraphics[floatyGraphicsIndex].PositionId = Data[id].PositionId;

            graphics.SetPosition(slot, Data[id].PositionId);
            graphics.SetTexture(slot, texture);
            graphics.SetAlpha(slot, 1.0f);
            graphics.SetOffset(slot, new Vector2(0.0f, PositionOffset));
            graphics.SetVisible(slot, true);
            // A null source rectangle clears any rectangle left over from the slot's previous use.
            graphics.SetSourceRectangle(slot, null);

            floatyGraphicsIndex = (floatyGraphicsIndex + 1) % floatyGraphics.Length;
        }

        /// <summary>
        /// Builds the label as a prefix plus the absolute value: "x" when multiplier is true,
        /// otherwise "-" for negatives and "+" for zero or positives. So -5 gives "-5", 3 with
        /// multiplier gives "x3", and 0 gives "+0". An int.MinValue input makes Math.Abs throw
        /// OverflowException.
        /// </summary>
        internal void SpawnFloatyNumber (int id, int floatyNumber, bool multiplier, Vector2 scale)
        {
            int slot = floatyNumbers[floatyNumbersIndex].Id;
            floatyNumbers[floatyNumbersIndex].DisplayTime = 0.0f;
            floatyNumbers[floatyNumbersIndex].Visible = true;
            floatyNumbers[floatyNumbersIndex].PositionId = Data[id].PositionId;

            // Text is placed in world coordinates instead of by offset, so the entity's position
            // is read now and read again on every Update.
            Vector2 currentPosition = position[Data[id].PositionId].CurrentPosition;
            currentPosition.Y += PositionOffset;

            text.SetText(slot, multiplier ? "x" : (floatyNumber < 0 ? "-" : "+"));
            text.Append(slot, Math.Abs(floatyNumber));
            text.SetScale(slot, scale);
            text.SetAlpha(slot, 1.0f);
            text.SetPosition(slot, currentPosition);
            text.SetVisible(slot, true);

            floatyNumbersIndex = (floatyNumbersIndex + 1) % floatyNumbers.Length;
        }

        internal void SpawnFloatyText (int id, String newText)
        {
            int slot = floatyText[floatyTextIndex].Id;
            floatyText[floatyTextIndex].DisplayTime = 0.0f;
            floatyText[floatyTextIndex].Visible = true;
            floatyText[floatyTextIndex].PositionId = Data[id].PositionId;

            Vector2 currentPosition = position[Data[id].PositionId].CurrentPosition;
            // Text sits 25.5 units higher than numbers and icons, which use PositionOffset.
            currentPosition.Y += -110.49999f;

            text.SetText(slot, newText);
            text.SetAlpha(slot, 1.0f);
            text.SetPosition(slot, currentPosition);
            text.SetVisible(slot, true);

            floatyTextIndex = (floatyTextIndex + 1) % floatyText.Length;
        }

        /// <summary>
        /// For each visible slot, alpha is 2 * (1 - t) with t in seconds: t = 0 gives 2, t = 0.5
        /// gives 1, and t = 1 gives 0. So the value stays at 1 or above for the first half second.
        /// The slot also rises by Speed per second; for an icon at t = 0.5 the offset is -85 - 20 =
        /// -105.
        /// </summary>
        internal void Update (float elapsedTime)
        {
            for (int floatyIndex = 0; floatyIndex < floatyGraphics.Length; ++floatyIndex)
            {
                if (floatyGraphics[floatyIndex].Visible == true)
                {
                    floatyGraphics[floatyIndex].DisplayTime += elapsedTime;

                    // A slot that passes one second is hidden here, but it still gets one last
                    // alpha and position update in the lines below.
                    if (floatyGraphics[floatyIndex].DisplayTime > TotalIconDisplayTime)
                    {
                        floatyGraphics[floatyIndex].Visible = false;
                        graphics.SetVisible(floatyGraphics[floatyIndex].Id, false);
                    }

                    graphics.SetAlpha(floatyGraphics[floatyIndex].Id, 2.0f * (1.0f - (floatyGraphics[floatyIndex].DisplayTime / TotalIconDisplayTime)));
                    graphics.SetOffset(floatyGraphics[floatyIndex].Id, new Vector2(0.0f, PositionOffset - Speed * floatyGraphics[floatyIndex].DisplayTime));
                }
            }

            for (int floatyIndex = 0; floatyIndex < floatyNumbers.Length; ++floatyIndex)
            {
                if (floatyNumbers[floatyIndex].Visible == true)
                {
                    floatyNumbers[floatyIndex].DisplayTime += elapsedTime;

                    if (floatyNumbers[floatyIndex].DisplayTime > TotalIconDisplayTime)
                    {
                        floatyNumbers[floatyIndex].Visible = false;
                        text.SetVisible(floatyNumbers[floatyIndex].Id, false);
                    }

                    text.SetAlpha(floatyNumbers[floatyIndex].Id, 2.0f * (1.0f - (floatyNumbers[floatyIndex].DisplayTime / TotalIconDisplayTime)));

                    // Numbers follow their entity because the base position is re-read from the
                    // position component every frame.
                    Vector2 currentPosition = position[floatyNumbers[floatyIndex].PositionId].CurrentPosition;
                    currentPosition.Y += PositionOffset - Speed * floatyNumbers[floatyIndex].DisplayTime;

                    text.SetPosition(floatyNumbers[floatyIndex].Id, currentPosition);
                }
            }

            for (int floatyIndex = 0; floatyIndex < floatyText.Length; ++floatyIndex)
            {
                if (floatyText[floatyIndex].Visible == true)
                {
                    floatyText[floatyIndex].DisplayTime += elapsedTime;

                    if (floatyText[floatyIndex].DisplayTime > TotalIconDisplayTime)
                    {
                        floatyText[floatyIndex].Visible = false;
                        text.SetVisible(floatyText[floatyIndex].Id, false);
                    }

                    text.SetAlpha(floatyText[floatyIndex].Id, 2.0f * (1.0f - (floatyText[floatyIndex].DisplayTime / TotalIconDisplayTime)));

                    Vector2 currentPosition = position[floatyText[floatyIndex].PositionId].CurrentPosition;
                    currentPosition.Y += -110.49999f - Speed * floatyText[floatyIndex].DisplayTime;

                    text.SetPosition(floatyText[floatyIndex].Id, currentPosition);
                }
            }
        }
    }
}
