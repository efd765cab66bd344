/*
 * Shows the combined score of all PointsData items as on-screen text, and briefly enlarges the
 * text whenever that total changes. Create must run before Update, because Update writes to the
 * text widget that Create adds to the user interface. Each Update sums the scores again from
 * scratch and compares the sum with the cached total. On a change it restarts a half-sine pulse on
 * the text scale.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;
using Text = LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets.Text;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Entity.Score
{
  internal sealed class ScoreEntity : EntityComponent
  {
    private const float TextScale = 0.6f;
    private readonly ResourcePool resourcePool;
    private readonly World world;
    private int currentPoints;
    private bool expandPoints;
    private float expandPointsElapsedTime;
    private Text pointsText;

    internal ScoreEntity(World world, ResourcePool resourcePool)
        : base(world.GameData)
    {
      this.world = world;
      this.resourcePool = resourcePool;
    }

    internal void Create()
    {
      // The text is placed at fixed fractions of the screen bounds: 82% across and 13.5% down.
      pointsText = world.Client.Get<UserInterfaceComponent>().Add(new Text(resourcePool.Get<SpriteFontData>("Fonts/White").SpriteFont,
                                                                           new string(' ', 5),
                                                                           new Vector2(resourcePool.ScreenBounds.Width * 0.82f, resourcePool.ScreenBounds.Height * 0.135f), false));
      pointsText.Scale = new Vector2(TextScale);
      pointsText.SetText(0);
      expandPoints = false;
    }

    protected override void OnDestroy(EntityId entityId)
    {
    }

    protected override void Update(float elapsedTime)
    {
      if(expandPoints)
      {
        expandPointsElapsedTime += elapsedTime;
        // Example: sin(t*10)/2 stays positive until t reaches about 0.314 s and peaks at 0.5 near
        // t = 0.157, so the scale rises to 0.6 + 0.6*0.5 = 0.9. The pulse ends on the first update
        // where the sine is no longer positive.
        float amount = (float)Math.Sin(expandPointsElapsedTime * 10.0f) / 2;
        if(amount > 0)
          pointsText.Scale = new Vector2(TextScale + TextScale * amount);
        else
        {
          pointsText.Scale = new Vector2(TextScale);
          expandPoints = false;
        }
      }

      // The sum covers every points item, so the display shows one total across all of them. An
      // empty set gives 0.
      int points = 0;
      foreach(DataItem<PointsData> dataItem in world.GameData.GetAllData<PointsData>())
        points += dataItem.Data.Score;

      // currentPoints starts at 0, which matches the 0 that Create shows, so a total of zero never
      // starts a pulse.
      if(currentPoints != points)
      {
        currentPoints = points;
        expandPoints = true;
        expandPointsElapsedTime = 0;
        pointsText.SetText(points);
      }
    }
  }
}
