/*
 * Shows floating icons, signed numbers and text above positions and fades them out. It keeps three
 * ring-buffer pools of pre-created graphics and text items, each grown by twelve slots on every
 * Add, which also registers a data entry for a position id. The Spawn methods reuse the next slot
 * in their pool, make it visible at its starting offset and advance the ring index. Update ages
 * every visible item, moves it up and fades it, then hides it after one second. Initialise empties
 * the pools, so Add must run before any Spawn.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff
{
    sealed class FloatyStuffComponent : Component<FloatyStuffData>
    {
        #region Constants

        const int DefaultFloatyGraphicsPoolSize = 12;
        const int DefaultFloatyNumberPoolSize = 12;
        const float PositionOffset = -85.0f;
        const float Speed = 40.0f; // pixels per second
        /// <summary>
        /// Lifetime in seconds shared by all three pools.
        /// </summary>
        const float TotalIconDisplayTime = 1.0f;

        #endregion

        #region Fields and Properties

        readonly Graphics2DComponent graphics;
        readonly Position2DComponent position;
        readonly TextComponent text;
        FloatyItem[] floatyGraphics;
        int floatyGraphicsIndex;
        FloatyItem[] floatyNumbers;
        int floatyNumbersIndex;
        FloatyItem[] floatyText;
        int floatyTextIndex;

        #endregion

        #region Constructor

        internal FloatyStuffComponent(Position2DComponent position, Graphics2DComponent graphics, TextComponent text)
        {
            this.position = position;
            this.graphics = graphics;
            this.text = text;
        }

        #endregion

        #region Internal Methods

        internal override void Initialise()
        {
            base.Initialise();
            // The pools start empty; the Spawn methods index and wrap using these lengths, so they
            // need at least one Add first.
            floatyGraphics = new FloatyItem[0];
            floatyNumbers = new FloatyItem[0];
            floatyText = new FloatyItem[0];
            floatyGraphicsIndex = 0;
            floatyNumbersIndex = 0;
            floatyTextIndex = 0;
        }

        /// <summary>
        /// Example: the first Add grows each pool from 0 to 12 and fills slots 0-11; a second Add
        /// copies those and fills 12-23.
        /// </summary>
        internal int Add(int positionId)
        {
            var oldFloatyGraphicsSize = floatyGraphics.Length;
            var newFloatyGraphics = new FloatyItem[oldFloatyGraphicsSize + DefaultFloatyGraphicsPoolSize];
            floatyGraphics.CopyTo(newFloatyGraphics, 0);
            floatyGraphics = newFloatyGraphics;

            var newFloatyNumbers = new FloatyItem[floatyNumbers.Length + DefaultFloatyNumberPoolSize];
            floatyNumbers.CopyTo(newFloatyNumbers, 0);
            floatyNumbers = newFloatyNumbers;

            var newFloatyText = new FloatyItem[floatyText.Length + DefaultFloatyNumberPoolSize];
            floatyText.CopyTo(newFloatyText, 0);
            floatyText = newFloatyText;

            // The numbers and text pools are indexed with the graphics pool's old size, which
            // lines up because all three pools grow by twelve on each call.
            for (var i = 0; i < DefaultFloatyGraphicsPoolSize; ++i)
            {
                // Every icon starts with a fixed texture and is hidden; SpawnFloatyGraphics sets
                // the texture it actually shows.
                var graphicId = graphics.Add("Textures/PickUps/Icons/SpeedBoostIcon", positionId, 0f);
                graphics.SetVisible(graphicId, false);
                floatyGraphics[oldFloatyGraphicsSize + i] = new FloatyItem(graphicId);

                var numberId = text.Add("Fonts/Gameplay", new string(' ', 3), Vector2.Zero);
                text.SetVisible(numberId, false);
                floatyNumbers[oldFloatyGraphicsSize + i] = new FloatyItem(numberId);
                
                var floatyTextId = text.Add("Fonts/Gameplay", new string(' ', 15), Vector2.Zero);
                text.SetVisible(floatyTextId, false);
                floatyText[oldFloatyGraphicsSize + i] = new FloatyItem(floatyTextId);
            }

            // The Spawn methods take the returned id to look up the position id.
            return AddComponentData(new FloatyStuffData(positionId));
        }

        internal void SpawnFloatyGraphics(int id, string texture)
        {
            // Takes whatever item sits at the ring index, even one still on screen, so at most the
            // pool length of icons are shown at once.
            var graphicId = floatyGraphics[floatyGraphicsIndex].Id;
            floatyGraphics[floatyGraphicsIndex].DisplayTime = 0.0f;
            floatyGraphics[floatyGraphicsIndex].Visible = true;
            floatyGraphics[floatyGraphicsIndex].PositionId = Data[id].PositionId;
            graphics.SetPosition(graphicId, Data[id].PositionId);
            graphics.SetTexture(graphicId, texture);
            graphics.SetAlpha(graphicId, 1.0f);
            graphics.SetOffset(graphicId, new Vector2(0, PositionOffset));
            graphics.SetVisible(graphicId, true);
            graphics.SetSourceRectangle(graphicId, null);
            // Wraps to 0 after the last slot.
            floatyGraphicsIndex = (floatyGraphicsIndex + 1) % floatyGraphics.Length;
        }

        internal void SpawnFloatyNumber(int id, int floatyNumber, bool multiplier, Vector2 scale)
        {
            var textId = floatyNumbers[floatyNumbersIndex].Id;
            floatyNumbers[floatyNumbersIndex].DisplayTime = 0.0f;
            floatyNumbers[floatyNumbersIndex].Visible = true;
            floatyNumbers[floatyNumbersIndex].PositionId = Data[id].PositionId;

            // This is only the starting point; Update recomputes the position from the position id
            // every frame, so the number follows its owner.
            var pos = position[Data[id].PositionId].CurrentPosition;
            pos.Y += PositionOffset;

            // With multiplier the sign is dropped, so -3 shows as "x3"; otherwise it shows "-3",
            // and 0 shows "+0".
            text.SetText(textId, multiplier ? "x" : (floatyNumber < 0 ? "-" : "+"));
            text.Append(textId, System.Math.Abs(floatyNumber));
            text.SetScale(textId, scale);
            text.SetAlpha(textId, 1.0f);
            text.SetPosition(textId, pos);
            text.SetVisible(textId, true);
            floatyNumbersIndex = (floatyNumbersIndex + 1) % floatyNumbers.Length;
        }

        internal void SpawnFloatyText(int id, string newText)
        {
            var textId = floatyText[floatyTextIndex].Id;
            floatyText[floatyTextIndex].DisplayTime = 0.0f;
            floatyText[floatyTextIndex].Visible = true;
            floatyText[floatyTextIndex].PositionId = Data[id].PositionId;

            var pos = position[Data[id].PositionId].CurrentPosition;
            // Text starts higher than icons and numbers, which both use PositionOffset.
            pos.Y += -110.49999f; // default text idle position

            text.SetText(textId, newText);
            text.SetAlpha(textId, 1.0f);
            text.SetPosition(textId, pos);
            text.SetVisible(textId, true);
            floatyTextIndex = (floatyTextIndex + 1) % floatyText.Length;
        }

        // NOTE: elapsedTime is seconds
        internal void Update(float elapsedTime)
        {
            // Icons move through SetOffset relative to their bound position, while the two text
            // pools are placed by absolute position.
            for (var i = 0; i < floatyGraphics.Length; ++i)
                if (floatyGraphics[i].Visible)
                {
                    floatyGraphics[i].DisplayTime += elapsedTime;

                    // Items are hidden on the first frame past one second; the alpha and offset
                    // below are still written on that frame.
                    if (floatyGraphics[i].DisplayTime > TotalIconDisplayTime)
                    {
                        floatyGraphics[i].Visible = false;
                        graphics.SetVisible(floatyGraphics[i].Id, false);
                    }

                    // Alpha falls linearly from 2 at spawn through 1 at 0.5 s to 0 at 1 s; for
                    // example, 0.75 s gives 0.5.
                    graphics.SetAlpha(floatyGraphics[i].Id, 2 * (1.0f - floatyGraphics[i].DisplayTime / TotalIconDisplayTime));
                    // Rises 40 per second from -85, for example to -105 at 0.5 s.
                    graphics.SetOffset(floatyGraphics[i].Id,
                                       new Vector2(0, PositionOffset - Speed * floatyGraphics[i].DisplayTime));
                }

            for (var i = 0; i < floatyNumbers.Length; ++i)
                if (floatyNumbers[i].Visible)
                {
                    floatyNumbers[i].DisplayTime += elapsedTime;

                    if (floatyNumbers[i].DisplayTime > TotalIconDisplayTime)
                    {
                        floatyNumbers[i].Visible = false;
                        text.SetVisible(floatyNumbers[i].Id, false);
                    }

                    text.SetAlpha(floatyNumbers[i].Id, 2 * (1.0f - floatyNumbers[i].DisplayTime / TotalIconDisplayTime));
                    var pos = position[floatyNumbers[i].PositionId].CurrentPosition;
                    pos.Y += (PositionOffset - Speed * floatyNumbers[i].DisplayTime);
                    text.SetPosition(floatyNumbers[i].Id, pos);
                }

            for (var i = 0; i < floatyText.Length; ++i)
                if (floatyText[i].Visible)
                {
                    floatyText[i].DisplayTime += elapsedTime;

                    if (floatyText[i].DisplayTime > TotalIconDisplayTime)
                    {
                        floatyText[i].Visible = false;
                        text.SetVisible(floatyText[i].Id, false);
                    }

                    text.SetAlpha(floatyText[i].Id, 2 * (1.0f - floatyText[i].DisplayTime / TotalIconDisplayTime));
                    var pos = position[floatyText[i].PositionId].CurrentPosition;
                    // Text rises at the same speed from its higher start, reaching about -130.5 at
                    // 0.5 s.
                    pos.Y += (-110.49999f - Speed * floatyText[i].DisplayTime);
                    text.SetPosition(floatyText[i].Id, pos);
                }
        }

        #endregion
    }
}
