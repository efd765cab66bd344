/*
 * Shows a floating countdown number above each registered entity, drawing on a fixed ring of 128
 * text widgets that are all created hidden and added to the user interface up front. Add gives an
 * entity the next widget in ring order, and Remove hides that widget and drops the entity's
 * record. Update, run once per tick, reads each entity's remaining time and position from the
 * world's game data, then sets the widget's number, position and visibility.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets;
using LorlaZa.ChompyChompChomp.Components.Server.BonusLevelEndDestruction;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Client.BonusLevelDestructionText
{
    internal sealed class BonusLevelDestructionTextComponent
    {
        private readonly ServerData<BonusLevelDestructionTextData> data;
        private readonly ResourcePool resourcePool;
        private readonly World world;
        /// <summary>
        /// Widgets are reused in ring order, so after 128 Adds the first widget is handed out again
        /// whether or not its entity was removed.
        /// </summary>
        private readonly Text[] textWidgets;
        private int nextTextWidget;

        internal BonusLevelDestructionTextComponent(World world, ResourcePool resourcePool)
        {
            this.world = world;
            this.resourcePool = resourcePool;
            this.data = new ServerData<BonusLevelDestructionTextData>(128);
            this.textWidgets = new Text[128];
            for (var z = 0; z < this.textWidgets.Length; z++)
            {
                // Starts as one space and hidden; Update sets the real number and shows it.
                this.textWidgets[z] = new Text(this.resourcePool.Get<SpriteFontData>("Fonts/Gameplay").SpriteFont, new string(' ', 1), Vector2.Zero)
                {
                    Visible = false
                };

                this.world.Client.Get<UserInterfaceComponent>().Add<Text>(this.textWidgets[z]);
            }
        }

        internal void Add(EntityId entityId)
        {
            var textWidget = this.textWidgets[this.nextTextWidget];
            // Wraps at the array length, e.g. 127 becomes (127 + 1) % 128 = 0.
            this.nextTextWidget = (this.nextTextWidget + 1) % this.textWidgets.Length;
            this.data.Add(entityId, new BonusLevelDestructionTextData(entityId, textWidget));
        }

        internal void Remove(EntityId entityId)
        {
            // The widget stays in the user interface, so it must be hidden here or it would keep
            // drawing its last number.
            this.data.Get(entityId).Data.Text.Visible = false;
            this.data.Remove(entityId);
        }

        internal void Update()
        {
            foreach (var bonusLevelDestructionData in this.data)
            {
                var timeToDestruction = this.world.GameData.Get<BonusLevelEndDestructionData>(bonusLevelDestructionData.Data.EntityId).Data.TimeToDestruction;
                // Once the time reaches zero or below, the widget is left as it is, still showing
                // its last number.
                if (timeToDestruction > 0)
                {
                    // Truncating and adding one shows the whole second being counted down, e.g.
                    // 2.3 shows 3 and 0.4 shows 1.
                    bonusLevelDestructionData.Data.Text.SetText((int)timeToDestruction + 1);
                    var position = this.world.GameData.Get<PositionData>(bonusLevelDestructionData.Data.EntityId).Data.Position;
                    // Vector2 is a struct, so this moves only the local copy 80 units up, not the
                    // entity's stored position.
                    position.Y -= 80.0f;
                    bonusLevelDestructionData.Data.Text.Position = position;
                    bonusLevelDestructionData.Data.Text.Visible = true;
                }
            }
        }
    }
}
