/*
 * Shows short-lived text or signed numbers that drift upward above an entity. A fixed ring of 128
 * Text widgets is registered with the user interface once. Each Create takes the next widget,
 * fills it and pairs it with the entity in a pooled data entry. It then pushes older entries for
 * the same entity further up so that they are spaced apart. Update moves every entry up for one
 * second relative to the entity's PositionData, then hides and frees entries that have expired or
 * whose entity has no position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Entity.FloatyText
{
    sealed class FloatyTextEntity : EntityComponent
    {
        #region Fields and Properties

        const int PoolSize = 128;
        const float FloatInMilleseconds = 1000;
        const float PositionOffset = -85.0f; // relative to owner's position

        readonly ClientData<FloatyTextData> data;
        readonly Queue<FloatyTextData> destroyQueue;
        readonly ResourcePool resourcePool;
        readonly SortedSet<FloatyTextData> shuntingList;
        readonly Text[] textWidgets;
        readonly World world;
        int nextTextWidget;
        Vector2 position;

        /// <summary>
        /// Orders by Offset from largest to smallest, so the entry nearest the entity (least
        /// negative) comes first; two entries with equal Offset compare as 0, and the SortedSet
        /// then keeps only one of them.
        /// </summary>
        class Comparer : IComparer<FloatyTextData>
        {
            public int Compare(FloatyTextData x, FloatyTextData y)
            {
                return x.Offset > y.Offset ? -1 : (x.Offset < y.Offset ? 1 : 0);
            }
        }
        
        #endregion

        #region Constructor

        internal FloatyTextEntity(World world, ResourcePool resourcePool)
            : base(world.GameData)
        {
            this.world = world;
            this.resourcePool = resourcePool;

            data = new ClientData<FloatyTextData>(PoolSize);
            destroyQueue = new Queue<FloatyTextData>(PoolSize);

            shuntingList = new SortedSet<FloatyTextData>(new Comparer());
            
            textWidgets = new Text[PoolSize];
            // Widgets are created and registered only here; Create reuses them in round-robin
            // order by switching Visible.
            for (int i = 0; i < textWidgets.Length; ++i)
            {
                textWidgets[i] = new Text(this.resourcePool.Get<SpriteFontData>("Fonts/Gameplay").SpriteFont, new String(' ', 32), Vector2.Zero) { Visible = false };
                this.world.Client.Get<UserInterfaceComponent>().Add(textWidgets[i]);
            }
        }

        #endregion

        #region Internal Methods

        internal void Create(EntityId entityId, string text, float scale)
        {
            var textWidget = textWidgets[nextTextWidget];
            // Wraps around, so after index 127 the next widget is 0.
            nextTextWidget = (nextTextWidget + 1) % textWidgets.Length;
            // Maps scale linearly: 0 gives 0.5, 1 gives 1 and 2 gives 1.5.
            textWidget.Scale = new Vector2(scale * 0.5f + 0.5f);
            textWidget.SetText(text);
            textWidget.Visible = true;
            var floatyText = data.Add();
            floatyText.Initialise(entityId, textWidget, PositionOffset);

            // New text always starts at PositionOffset, so anything already showing for this
            // entity has to move above it.
            ShuntUpExistingTextForEntity(entityId, floatyText);
        }

        internal void Create(EntityId entityId, int number, float scale)
        {
            var textWidget = textWidgets[nextTextWidget];
            nextTextWidget = (nextTextWidget + 1) % textWidgets.Length;
            textWidget.Scale = new Vector2(scale * 0.5f + 0.5f);
            // The sign is written separately and Math.Abs appends the magnitude, so -5 shows as
            // "-5" and 0 as "+0"; Math.Abs throws OverflowException for int.MinValue.
            textWidget.SetText(number < 0 ? "-" : "+");
            textWidget.Append(Math.Abs(number));
            textWidget.Visible = true;
            var floatyText = data.Add();
            floatyText.Initialise(entityId, textWidget, PositionOffset);

            ShuntUpExistingTextForEntity(entityId, floatyText);
        }

        internal void Create(EntityId entityId, int number, string text)
        {
            var textWidget = textWidgets[nextTextWidget];
            nextTextWidget = (nextTextWidget + 1) % textWidgets.Length;
            textWidget.Scale = Vector2.One;
            textWidget.SetText(number < 0 ? "-" : "+");
            textWidget.Append(Math.Abs(number));
            textWidget.Append(text);
            textWidget.Visible = true;
            var floatyText = data.Add();
            floatyText.Initialise(entityId, textWidget, PositionOffset);

            ShuntUpExistingTextForEntity(entityId, floatyText);
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Nothing to do here, because Update drops entries once their entity's PositionData lookup
        /// returns null.
        /// </summary>
        protected override void OnDestroy (EntityId entityId)
        {
        }

        protected override void Update (float elapsedTime)
        {
            DataItem<PositionData> dataItem;

            foreach (var item in data)
            {
                item.ElapsedTime += elapsedTime;

                dataItem = world.GameData.Get<PositionData>(item.EntityId);
                if (dataItem != null)
                {
                    // FloatyInMilleseconds is converted to seconds, which gives a one-second life
                    // when elapsedTime is in seconds.
                    if (item.ElapsedTime < (FloatInMilleseconds * 0.001f))
                    {
                        // Rises 60 units per second, so an entry starting at -85 reaches about
                        // -145 after a full second, plus any shunting.
                        item.Offset = item.Offset - ((60 * elapsedTime));
                        position.X = dataItem.Data.Position.X;
                        position.Y = dataItem.Data.Position.Y + item.Offset;
                        item.Text.Position = position;
                    }
                    else
                        destroyQueue.Enqueue(item);
                }
                else
                    destroyQueue.Enqueue(item);
            }

            // Entries are freed after the loop because Remove reorders the pool that the
            // enumerator is walking.
            while (destroyQueue.Count > 0)
            {
                var floatyText = destroyQueue.Dequeue();
                floatyText.Text.Visible = false;
                data.Remove(floatyText);
            }
        }

        /// <summary>
        /// Entries are visited nearest first. Each one is lifted until it sits at least 40% of its
        /// own height plus 40% of the height of the entry below it above that entry. Example: new
        /// text at -85 with height 20 moves an older entry at -85, height 20, to -85 - 8 - 8 =
        /// -101; a third entry at -95, height 20, then moves to -117.
        /// </summary>
        void ShuntUpExistingTextForEntity(EntityId entityId, FloatyTextData newItem)
        {
            shuntingList.Clear();

            foreach (var item in data)
            {
                if (item != newItem && item.EntityId == entityId)
                    shuntingList.Add(item);
            }

            var previousHeight = newItem.Text.Measurements.Y;
            var previousOffset = newItem.Offset;
            float posY;
            foreach (var item in shuntingList)
            {
                posY = previousOffset - previousHeight * 0.4f - item.Text.Measurements.Y * 0.4f;
                // Only ever moves an entry up (more negative); an entry that is already high
                // enough keeps its offset and becomes the reference for the next one.
                if (item.Offset > posY)
                    item.Offset = posY;
                previousOffset = item.Offset;
                previousHeight = item.Text.Measurements.Y;
            }
        }
        
        #endregion
    }
}
