/*
 * Shows one pick-up option in a menu as an animated pick-up icon beside a box sprite that can also
 * show a tick. Every sprite is added to the shared 2D graphics component when the item is built.
 * Select and Deselect swap which of the two box sprites is visible. Check and UnCheck show or hide
 * the tick and set Checked. Update holds the icon on its first frame unless the item is selected,
 * so the icon only animates while the item is highlighted.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
    internal class PickUpMenuItem : MenuData
    {
        private readonly SpriteSheetAnimationComponent animation;
        private readonly int                           check;
        private readonly Graphics2DComponent           graphics;
        private readonly int                           pickUp;
        private readonly int                           pickUpAnimation;
        private readonly int                           selectedBox;
        private readonly int                           unselectedBox;
        private bool                                   selected;

        internal PickUpMenuItem(Graphics2DComponent graphics, SpriteSheetAnimationComponent animation, Vector2 position, string name, string pickUpTexture)
        {
            this.graphics = graphics;
            this.animation = animation;

            // The boxes go 28 pixels right of the given position and the icon goes 28 left and 3
            // up; for example (100, 200) puts the boxes at (128, 200) and the icon at (72, 197).
            Vector2 offset = new Vector2(position.X + 28, position.Y);
            position.X -= 28;
            position.Y -= 3;

            this.Name = name;
            this.pickUp = this.graphics.Add(pickUpTexture, position, 0.7f);
            this.graphics.SetScale(this.pickUp, new Vector2(0.8f));
            // Icon frames are 64 by 64 pixels and advance every 1/30 of a second.
            this.pickUpAnimation = this.animation.Add(this.pickUp, 1.0f / 30.0f, 64, 64);
            this.unselectedBox = this.graphics.Add("Textures/PickUpSettings", offset, 0.7f);
            this.graphics.SetSourceRectangle(this.unselectedBox, new Rectangle(1 * 50, 480, 50, 50));
            // Both boxes sit at the same spot on the same sheet and differ only by source column
            // (x 50 unselected, x 0 selected), so visibility alone decides which one shows.
            this.selectedBox = this.graphics.Add("Textures/PickUpSettings", offset, 0.7f);
            this.graphics.SetSourceRectangle(this.selectedBox, new Rectangle(0 * 50, 480, 50, 50));
            this.graphics.SetVisible(this.selectedBox, false);
            // The tick shares the boxes' position, comes from its own cell of the same sheet, and
            // stays hidden until Check.
            this.check = this.graphics.Add("Textures/PickUpSettings", offset, 0);
            this.graphics.SetSourceRectangle(this.check, new Rectangle(95, 482, 50, 50));
            this.graphics.SetVisible(this.check, false);
        }

        public bool Active
        {
            get { return true; }
        }

        internal bool Checked { get; private set; }

        internal string Name { get; private set; }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        public void Deselect(int next)
        {
            this.selected = false;

            this.graphics.SetVisible(this.unselectedBox, true);
            this.graphics.SetVisible(this.selectedBox, false);
        }

        public void Select(int previous)
        {
            this.selected = true;

            this.graphics.SetVisible(this.unselectedBox, false);
            this.graphics.SetVisible(this.selectedBox, true);
        }

        public void SetItemId(int itemId)
        {
        }

        public void Update(float elapsedTime)
        {
            if(!this.selected)
            {
                this.animation.SetCurrentFrame(this.pickUpAnimation, 0);
            }
        }

        internal void Check()
        {
            this.Checked = true;

            this.graphics.SetVisible(this.check, true);
        }

        internal void UnCheck()
        {
            this.Checked = false;

            this.graphics.SetVisible(this.check, false);
        }
    }
}
