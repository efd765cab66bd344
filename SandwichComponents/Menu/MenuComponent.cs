/*
 * Keeps a fixed list of menu items with one selected, moving the selection with up/down or
 * left/right input and skipping inactive items. The constructor numbers each item by its array
 * position, deselects every item except the first and then selects the first. The SelectedItem
 * setter and the input handler always deselect the old item before selecting the new one, passing
 * -1, 0 or 1 depending on the move. Update forwards elapsed time to every item.
 */
#region Using Directives

using System;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework.Input;

#endregion

namespace LorlaZa.SandwichComponents.Menu
{
    #region Using Directives

    

    #endregion

    internal sealed class MenuComponent
    {
        #region Fields

        private readonly MenuData[] menuItems;

        private readonly Boolean selectionModeUpDown;

        private readonly SoundComponent sound;

        private Int32 selectedItem;

        #endregion

        #region Constructors

        /// <summary>
        /// These chained constructors default to no sound and to up/down navigation.
        /// </summary>
        internal MenuComponent(params MenuData[] menuItems) : this(null, true, menuItems)
        {
        }

        internal MenuComponent(Boolean selectionModeUpDown, params MenuData[] menuItems)
            : this(null, selectionModeUpDown, menuItems)
        {
        }

        internal MenuComponent(SoundComponent sound, params MenuData[] menuItems) : this(sound, true, menuItems)
        {
        }

        internal MenuComponent(SoundComponent sound, Boolean selectionModeUpDown, params MenuData[] menuItems)
        {
            this.sound = sound;
            this.selectionModeUpDown = selectionModeUpDown;
            this.menuItems = menuItems;

            // selectedItem is still 0 here, so every item except index 0 is deselected and index 0
            // is then selected. An empty array makes the final Select call throw
            // IndexOutOfRangeException.
            for (Int32 index = 0; index < this.menuItems.Length; index++)
            {
                MenuData item = this.menuItems[index];
                item.SetItemId(index);
                if (this.selectedItem != index)
                {
                    item.Deselect(0);
                }
            }

            this.menuItems[this.selectedItem].Select(0);
        }

        #endregion

        #region Properties

        internal Int32 SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // Deselects the old item and selects the new one, even when they are the same; the
                // new value is not checked for being active, and an index outside the array
                // throws.
                Int32 tempSelectedItem = this.selectedItem;
                this.menuItems[tempSelectedItem].Deselect(0);
                this.selectedItem = value;
                this.menuItems[this.selectedItem].Select(0);
            }
        }

        #endregion

        #region Methods

        internal void Activate(Int32 index)
        {
            this.menuItems[index].Activate();
        }

        internal void Deactivate(Int32 index)
        {
            this.menuItems[index].Deactivate();
        }

        internal void HandleInput(InputDevice controllingPlayer)
        {
            this.HandleInput(controllingPlayer, -1);
        }

        internal void HandleInput(InputDevice controllingPlayer, Int32 soundId)
        {
            // && binds tighter than ||, so this reads as (up/down mode and Down) or (left/right
            // mode and Right).
            if (this.selectionModeUpDown && controllingPlayer.Down || !this.selectionModeUpDown && controllingPlayer.Right)
            {
                Int32 previousSelectedItem = this.selectedItem;
                // Steps forward with wrap-around until it finds an active item: with 3 items and
                // item 2 selected, the next index is (2+1)%3 = 0. If only the current item is
                // active, the loop wraps back to it.
                do
                {
                    this.selectedItem = (this.selectedItem + 1)%this.menuItems.Length;
                } while (!this.menuItems[this.selectedItem].Active);

                // Passes opposite signs to the old and new item; the upward branch below reverses
                // them.
                this.menuItems[previousSelectedItem].Deselect(-1);
                this.menuItems[this.selectedItem].Select(1);

                // A sound plays only when the component was given a sound and the caller passed a
                // non-negative id; the one-argument overload passes -1 and stays silent.
                if (this.sound != null && soundId >= 0)
                {
                    this.sound.Play(soundId);
                }
            }
            else if (this.selectionModeUpDown && controllingPlayer.Up || !this.selectionModeUpDown && controllingPlayer.Left)
            {
                Int32 previousSelectedItem = this.selectedItem;
                do
                {
                    // Adding Length before the modulo keeps the index non-negative: from 0 with 3
                    // items, (0+3-1)%3 = 2.
                    this.selectedItem = (this.selectedItem + this.menuItems.Length - 1)%this.menuItems.Length;
                } while (!this.menuItems[this.selectedItem].Active);

                this.menuItems[previousSelectedItem].Deselect(1);
                this.menuItems[this.selectedItem].Select(-1);
                if (this.sound != null && soundId >= 0)
                {
                    this.sound.Play(soundId);
                }
            }
        }

        internal void Update(Single elapsedTime)
        {
            foreach (MenuData item in this.menuItems)
            {
                item.Update(elapsedTime);
            }
        }

        #endregion
    }
}
