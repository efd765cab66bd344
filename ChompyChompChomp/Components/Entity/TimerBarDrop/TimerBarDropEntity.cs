/*
 * Spawns short-lived falling slices of the yellow timer bar and animates them away. Create cuts a
 * horizontal slice out of the timer texture, adds it to the graphics component and records it.
 * Update moves every slice down and fades it over half a second, then removes both its graphic and
 * its record. Removals are collected in a queue and done after the loop, so the collection is not
 * changed while it is being enumerated.
 */
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Framework;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Entity.TimerBarDrop
{
    internal sealed class TimerBarDropEntity : EntityComponent
    {
        private readonly ComponentCollection client;
        private readonly ClientData<TimerBarDropData> data;
        private readonly ResourcePool resourcePool;
        private readonly Queue<TimerBarDropData> queue;

        internal TimerBarDropEntity(GameData gameData, ComponentCollection client, ResourcePool resourcePool)
            : base(gameData)
        {
            this.client = client;
            this.resourcePool = resourcePool;
            data = new ClientData<TimerBarDropData>(128);
            queue = new Queue<TimerBarDropData>(128);
        }

        internal void Create(int start, int end)
        {
            GraphicsData graphicsData = client.Get<GraphicsComponent>()
                .Add(resourcePool.Get<TextureData>("Textures/Timer/TimerYellow").Texture,
                            new Vector2(resourcePool.ScreenBounds.Width * 0.44f, resourcePool.ScreenBounds.Height * 0.125f), 0.585f);
            // Rectangle takes a width rather than a right edge, so the slice covers texture
            // columns from start to start + end.
            graphicsData.SourceRectangle = new Rectangle(start, 0, end, graphicsData.Texture.Height);
            // Moving the origin left by start keeps the slice where it sat in the whole bar: with
            // a 200-pixel texture and start 120, origin X is -20, so the slice's left edge lands
            // 20 pixels right of the bar's centre.
            graphicsData.Origin = new Vector2(graphicsData.Texture.Width / 2f - graphicsData.SourceRectangle.Value.X, graphicsData.Texture.Height / 2f);
            TimerBarDropData drop = data.Add();
            drop.Initialise(graphicsData);
        }

        protected override void OnDestroy(EntityId entityId)
        {
        }

        protected override void Update(float elapsedTime)
        {
            foreach (TimerBarDropData datum in data)
            {
                datum.ElapsedTime += elapsedTime;
                if (datum.ElapsedTime > 0.5f)
                {
                    queue.Enqueue(datum);
                }

                datum.Graphics.Position = new Vector2(datum.Graphics.Position.X, datum.Graphics.Position.Y + 100f * elapsedTime);
                // Alpha falls linearly from 1 at creation to 0 at 0.5 seconds; at 0.125 seconds it
                // is 1 - 0.125 / 0.5 = 0.75.
                datum.Graphics.Alpha = 1 - datum.ElapsedTime / 0.5f;
            }

            while (queue.Count > 0)
            {
                TimerBarDropData temp = queue.Dequeue();
                client.Get<GraphicsComponent>().Remove(temp.Graphics);
                data.Remove(temp);
            }
        }
    }
}
