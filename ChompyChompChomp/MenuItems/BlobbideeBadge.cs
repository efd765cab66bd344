/*
 * Places a rotated badge texture with a text label over it near the top right of the screen. Each
 * Update rewrites the label with the settings' total Blobbidy count and shrinks it as the string
 * gets longer. The texture and text are added once in the constructor, and only the text id is
 * kept.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework.Resources;

#endregion

namespace LorlaZa.ChompyChompChomp.MenuItems
{
  internal sealed class BlobbideeBadge
  {
    private readonly ChompyChompChompSettings settings;
    private readonly TextComponent text;
    private readonly int textId;

    internal BlobbideeBadge(ChompyChompChompSettings settings, ResourcePool resourcePool, Graphics2DComponent graphics, TextComponent text)
    {
      this.settings = settings;
      this.text = text;
      Vector2 badgePosition = new Vector2(resourcePool.ScreenBounds.Width * 0.875f, resourcePool.ScreenBounds.Height * 0.2f);
      int badgeId = graphics.Add("Textures/BlobbideeBadge", badgePosition, 0.1f);
      // 0.2617994 radians is 15 degrees. The text gets the same rotation so it lines up with the
      // badge.
      graphics.SetRotation(badgeId, 0.2617994f);
      textId = this.text.Add("Fonts/MenuFontDark", new string(' ', 10), new Vector2(badgePosition.X, badgePosition.Y));
      this.text.SetRotation(textId, 0.2617994f);
    }

    internal void Update()
    {
      text.SetText(textId, settings.TotalBlobbidyCount);
      // Example: a 7-character string uses scale 0.6, exactly 8 characters uses 0.5, and 9 or more
      // uses 0.45.
      if(text[textId].TextString.Length < 8)
        text.SetScale(textId, new Vector2(0.6f));
      else if(text[textId].TextString.Length < 9)
        text.SetScale(textId, new Vector2(0.5f));
      else
        text.SetScale(textId, new Vector2(0.45f));
    }
  }
}
