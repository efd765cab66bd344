/*
 * Keeps one selected entry in a fixed array of menu items and moves it on new up/down or
 * right/left presses, skipping items whose Active is false. The constructor gives each item its
 * index, deselects every item but the first and then selects item 0. Each move deselects the old
 * item and selects the new one with a direction argument, and it can play a sound.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework;

namespace LorlaZa.SandwichComponents.Menu
{
  public sealed class MenuComponent
  {
    #region Fields

    private readonly MenuData[] menuItems;
    /// <summary>
    /// True moves with up/down, false with left/right.
    /// </summary>
    private readonly bool selectionModeUpDown;
    private readonly SoundComponent sound;

    private int selectedItem;

    #endregion

    #region Constructors

    public MenuComponent(params MenuData[] menuItems)
      : this(null, true, menuItems)
    {
    }

    public MenuComponent(bool selectionModeUpDown, params MenuData[] menuItems)
      : this(null, selectionModeUpDown, menuItems)
    {
    }

    public MenuComponent(SoundComponent sound, params MenuData[] menuItems)
      : this (sound, true, menuItems)
    {
    }

    public MenuComponent(SoundComponent sound, bool selectionModeUpDown, params MenuData[] menuItems)
    {
      this.sound = sound;
      this.selectionModeUpDown = selectionModeUpDown;
      this.menuItems = menuItems;

      // Initialise the menu items.
      for (var i = 0; i < this.menuItems.Length; i++)
      {
        var menuItem = this.menuItems[i];

        menuItem.SetItemId(i);

        if (selectedItem != i)
        {
          menuItem.Deselect(0);
        }
      }

      // selectedItem is still 0 here, so the first item starts selected; an empty array throws at
      // this index.
      this.menuItems[selectedItem].Select(0);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Setting passes 0 as the direction, as the constructor does, unlike the -1 and 1 passed by
    /// HandleInput.
    /// </summary>
    public int SelectedItem { get { return selectedItem; } 
                              set { int old = selectedItem;
                                    menuItems[old].Deselect(0);
                                    selectedItem = value;
                                    menuItems[selectedItem].Select(0); } }

    #endregion

    #region Methods

    public void Activate(int index)
    {
      menuItems[index].Activate();
    }

    public void Deactivate(int index)
    {
      menuItems[index].Deactivate();
    }

    public void HandleInput(Input input, PlayerIndex controllingPlayer)
    {
      HandleInput(input, controllingPlayer, -1);
    }

    public void HandleInput(Input input, PlayerIndex controllingPlayer, int soundId)
    {
      if ((selectionModeUpDown && input.IsNewDownPressed(controllingPlayer)) ||
          (!selectionModeUpDown && input.IsNewRightPressed(controllingPlayer)))
      {
        var oldItem = selectedItem;

        do
        {
          // Wraps forward: with 4 items, index 3 goes to 0; stepping repeats until it lands on an
          // active item.
          selectedItem = (selectedItem + 1) % menuItems.Length;
        }
        while (!menuItems[selectedItem].Active);

        // Moving forward passes -1 to the old item and 1 to the new one; moving back passes the
        // opposite signs.
        menuItems[oldItem].Deselect(-1);
        menuItems[selectedItem].Select(1);

        // No sound plays without a SoundComponent or with a negative soundId, which the
        // two-argument overload passes.
        if (sound != null && soundId >= 0)
        {
          sound.Play(soundId);
        }
      }
      else if ((selectionModeUpDown && input.IsNewUpPressed(controllingPlayer)) ||
               (!selectionModeUpDown && input.IsNewLeftPressed(controllingPlayer)))
      {
        var oldItem = selectedItem;

        do
        {
          // Adding Length before the modulo keeps the result non-negative: with 4 items, 0 becomes
          // (0 + 4 - 1) % 4 = 3.
          selectedItem = (selectedItem + menuItems.Length - 1) % menuItems.Length;
        }
        while (!menuItems[selectedItem].Active);

        menuItems[oldItem].Deselect(1);
        menuItems[selectedItem].Select(-1);

        if (sound != null && soundId >= 0)
        {
          sound.Play(soundId);
        }
      }
    }

    public void Update(float elapsedTime)
    {
      foreach (var menuItem in menuItems)
      {
        menuItem.Update(elapsedTime);
      }
    }

    #endregion
  }
}
