namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
  using System;
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
  using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
  using LorlaZa.ChompyChompChomp.OldComponents.Movement;
  using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
  using LorlaZa.SandwichComponents.Graphics2D;
  using LorlaZa.SandwichComponents.Position2D;
  using LorlaZa.SandwichComponents.Sound;

  /// <summary>
  ///   A speed boost pick-up.
  /// </summary>
  internal sealed class SpeedBoost : PickUp
  {
    /// <summary>
    ///   The blurry chompies.
    /// </summary>
    private readonly List<Int32[]> blurryChompies;

    /// <summary>
    ///   The Chompy animation component.
    /// </summary>
    private readonly ChompyAnimationComponent chompyAnimation;

    /// <summary>
    ///   The floaty stuff component.
    /// </summary>
    private readonly FloatyStuffComponent floatyStuff;

    /// <summary>
    ///   The graphics component.
    /// </summary>
    private readonly Graphics2DComponent graphics;

    /// <summary>
    ///   The icon texture for this pick-up.
    /// </summary>
    private readonly String icon;

    /// <summary>
    ///   The movement component.
    /// </summary>
    private readonly MovementComponent movement;

    /// <summary>
    ///   The position component.
    /// </summary>
    private readonly Position2DComponent position;

    /// <summary>
    ///   The scoring component.
    /// </summary>
    private readonly ScoringComponent scoring;

    /// <summary>
    ///   The sound component.
    /// </summary>
    private readonly SoundComponent sound;

    /// <summary>
    ///   The sound to play when the speed boost is applied.
    /// </summary>
    private Int32 speedUpSound;

    /// <summary>
    ///   Initialises a new instance of the SpeedBoost class.
    /// </summary>
    /// <param name="position">
    ///   The position component.
    /// </param>
    /// <param name="graphics">
    ///   The graphics component.
    /// </param>
    /// <param name="sound">
    ///   The sound component.
    /// </param>
    /// <param name="movement">
    ///   The movement component.
    /// </param>
    /// <param name="scoring">
    ///   The scoring component.
    /// </param>
    /// <param name="floatyStuff">
    ///   The floaty stuff component.
    /// </param>
    /// <param name="chompyAnimation">
    ///   The Chompy animation component.
    /// </param>
    internal SpeedBoost(Position2DComponent position, Graphics2DComponent graphics, SoundComponent sound, MovementComponent movement, ScoringComponent scoring, FloatyStuffComponent floatyStuff, ChompyAnimationComponent chompyAnimation)
    {
      this.position = position;
      this.graphics = graphics;
      this.sound = sound;
      this.movement = movement;
      this.scoring = scoring;
      this.floatyStuff = floatyStuff;
      this.chompyAnimation = chompyAnimation;
      this.DisplayTexture = "Textures/PickUps/SpeedBoost";
      this.icon = "Textures/PickUps/Icons/SpeedBoostIcon";
      // Each player gets one array of trail graphics, in the order Add is called. Indexing by
      // playerId relies on players being added in id order from 0.
      this.blurryChompies = new List<Int32[]>();
    }

    /// <summary>
    ///   Gets the texture's graphics id.
    /// </summary>
    public String DisplayTexture { get; private set; }

    /// <summary>
    ///   Gets a value indicating whether or not this is a poison pick-up.
    /// </summary>
    public Boolean IsPoison
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    ///   Gets the pick-up flags.
    /// </summary>
    public PickUpFlags PickUpFlags
    {
      get
      {
        // ModifyAcceleration is not flagged. The trail is drawn through ModifyDirection and the
        // speed change is applied through ModifyMovement.
        return PickUpFlags.ModifyDirection | PickUpFlags.ModifyMovement;
      }
    }

    /// <summary>
    ///   Activate the pick up.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="totalPickUpsData">
    ///   The total pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    /// <param name="pickUpId">
    ///   The pick-up id.
    /// </param>
    /// <param name="currentPosition">
    ///   The current position.
    /// </param>
    /// <param name="randomNumber">
    ///   A random number.
    /// </param>
    /// <param name="activationData">
    ///   The activation data.
    /// </param>
    /// <param name="entityId">
    ///   The incoming chompy entity id.
    /// </param>
    public void Activate(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId, Vector2 currentPosition, Single randomNumber, UInt32 activationData, Int16 entityId)
    {
      // Each activation resets the time remaining to 1 rather than extending it.
      data[playerId].ActivePickupsTimeRemaining[pickUpId] = 1;
      // The trail stays visible until Deactivate hides it.
      for (Int32 i = 0; i < this.blurryChompies[playerId].Length; i++)
      {
        this.graphics.SetVisible(this.blurryChompies[playerId][i], true);
      }

      this.sound.Play(this.speedUpSound);
    }

    /// <summary>
    ///   Gets the activation data.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    /// <returns>
    ///   The activation data.
    /// </returns>
    public UInt32 ActivationData(PickUpsData[] data, Int32 playerId)
    {
      // This pick-up needs no activation data.
      return 0;
    }

    /// <summary>
    ///   Adds a new pick-up.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    public void Add(PickUpsData[] data, Int32 playerId)
    {
      // Each player gets three trail copies.
      Int32[] blurryChompies = new Int32[3];
      for (Int32 i = 0; i < blurryChompies.Length; i++)
      {
        // The texture is only a placeholder, because ModifyDirection copies the player's current
        // frame onto each copy.
        blurryChompies[i] = this.graphics.Add("Textures/Players/StandardIdle/0", Vector2.Zero, 0.4f);
        this.graphics.SetVisible(blurryChompies[i], false);
        // Alpha fades along the trail: 0.75, 0.5, then 0.25.
        this.graphics.SetAlpha(blurryChompies[i], 0.75f - i * 0.25f);
        this.graphics.SetOffset(blurryChompies[i], new Vector2(0, -39));
      }

      this.blurryChompies.Add(blurryChompies);
      // The sound is added again for every player, and this field keeps only the id from the
      // latest call.
      this.speedUpSound = this.sound.Add("Audio/Effects/SpeedUp");
    }

    /// <summary>
    ///   Deactivate the pick up.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    public void Deactivate(PickUpsData[] data, Int32 playerId)
    {
      // The graphics are only hidden, so the next Activate can show the same ones again.
      for (Int32 i = 0; i < this.blurryChompies[playerId].Length; i++)
      {
        this.graphics.SetVisible(this.blurryChompies[playerId][i], false);
      }
    }

    /// <summary>
    ///   Initialises the pickup.
    /// </summary>
    public void Initialise()
    {
      // This must run before players are added again, so that list positions keep matching player
      // ids.
      this.blurryChompies.Clear();
    }

    /// <summary>
    ///   Modifies the player's acceleration.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="totalPickUpsData">
    ///   The total pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    /// <param name="pickUpId">
    ///   The pick-up id.
    /// </param>
    public void ModifyAcceleration(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
    {
      ////This pick-up flag is not being used.
    }

    /// <summary>
    ///   Modifies the player's direction.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="totalPickUpsData">
    ///   The total pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    /// <param name="pickUpId">
    ///   The pick-up id.
    /// </param>
    public void ModifyDirection(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
    {
      ChompyAnimationData chompyAnimationData = this.chompyAnimation[data[playerId].ChompyAnimationId];
      // The trail copies this graphic's texture and source rectangle, so it shows the same frame
      // and orientation as the player.
      Int32 chompyGraphics = chompyAnimationData.ChompyGraphics[chompyAnimationData.AnimationType][chompyAnimationData.AnimationOrientation];
      Vector2 previousPosition = Vector2.Zero;
      Single layerDepth = 0;
      Color chompyColour = this.chompyAnimation[data[playerId].ChompyAnimationId].Colour;
      for (Int32 i = 0; i < this.blurryChompies[playerId].Length; i++)
      {
        Vector2 currentPosition;
        // The first copy is measured from the player's own position and layer depth. Later copies
        // are measured from the copy before them.
        if (i == 0)
        {
          previousPosition = this.position[data[playerId].PositionId].CurrentPosition;
          Graphics2DData chompyGraphic = this.graphics[chompyGraphics];
          layerDepth = chompyGraphic.LayerDepth;
        }

        // Copies sit 15, 30 and 45 times the acceleration behind the player. With zero
        // acceleration, all three sit on the player.
        currentPosition = this.position[data[playerId].PositionId].CurrentPosition - (i + 1) * 15 * this.movement[data[playerId].MovementId].Acceleration;
        // Each copy's depth moves 0.001 from the previous one: lower when it lies at a greater Y,
        // higher otherwise. With acceleration towards negative Y, depths run d−0.001, d−0.002,
        // d−0.003.
        if (currentPosition.Y > previousPosition.Y)
        {
          layerDepth -= 0.001f;
        }
        else
        {
          layerDepth += 0.001f;
        }

        // The next copy is compared with this copy, not with the player.
        previousPosition = currentPosition;
        this.graphics.SetColour(this.blurryChompies[playerId][i], chompyColour);
        this.graphics.SetLayerDepth(this.blurryChompies[playerId][i], layerDepth);
        this.graphics.SetTexture(this.blurryChompies[playerId][i], this.graphics[chompyGraphics].TextureData);
        this.graphics.SetSourceRectangle(this.blurryChompies[playerId][i], this.graphics[chompyGraphics].SourceRectangle);
        this.graphics.SetPosition(this.blurryChompies[playerId][i], currentPosition);
      }
    }

    /// <summary>
    ///   Modifies the player's movement.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="totalPickUpsData">
    ///   The total pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    /// <param name="pickUpId">
    ///   The pick-up id.
    /// </param>
    public void ModifyMovement(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
    {
      // The boost applies to the current value, so each call raises it by half again. For example,
      // 200 becomes 300, and a second call would give 450.
      this.movement.SetPixelsPerSecond(data[playerId].MovementId, this.movement[data[playerId].MovementId].PixelsPerSecond * 1.5f);
    }

    /// <summary>
    ///   Marks the pick up as picked up.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="totalPickUpsData">
    ///   The total pick-ups data.
    /// </param>
    /// <param name="playerId">
    ///   The player id.
    /// </param>
    /// <param name="pickUpId">
    ///   The pick-up id.
    /// </param>
    public void PickedUp(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
    {
      // Picking up only stores the pick-up id for the player. Showing the trail, playing the sound
      // and setting the timer happen in Activate.
      data[playerId].StoredPickUp = pickUpId;
      this.floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, this.icon);
      this.scoring.PickedUpPickUp(data[playerId].ScoringId, this.icon);
    }

    /// <summary>
    ///   Updates the pick up.
    /// </summary>
    /// <param name="data">
    ///   The pick-ups data.
    /// </param>
    /// <param name="totalPickUpsData">
    ///   The total pick-ups data.
    /// </param>
    /// <param name="pickUpId">
    ///   The pick-up id.
    /// </param>
    /// <param name="elapsedTime">
    ///   The elapsed time.
    /// </param>
    /// <param name="gameFinished">
    ///   Whether or not the game is finished.
    /// </param>
    public void Update(PickUpsData[] data, Int32 totalPickUpsData, Int32 pickUpId, Single elapsedTime, Boolean gameFinished)
    {
      ////Nothing to do
    }
  }
}
