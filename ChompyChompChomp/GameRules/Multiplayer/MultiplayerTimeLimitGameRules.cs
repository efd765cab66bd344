namespace LorlaZa.ChompyChompChomp.GameRules.Multiplayer
{
  using System;
  using Microsoft.Xna.Framework;
  using LorlaZa.ChompyChompChomp.OldComponents.Chompy;
  using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
  using LorlaZa.ChompyChompChomp.OldComponents.Scoring.Display;
  using LorlaZa.ChompyChompChomp.Settings;
  using LorlaZa.SandwichComponents.Graphics2D;
  using LorlaZa.SandwichComponents.Sound;
  using LorlaZa.SandwichComponents.Text;
  using LorlaZa.SandwichFramework.Resources;

  /// <summary>
  ///   Multiplayer game rules with a time limit.
  /// </summary>
  internal sealed class TimeLimitGameRules : GameRules
  {
    /// <summary>
    ///   The countdown sound.
    /// </summary>
    private readonly Int32 countdownSound;

    /// <summary>
    ///   The time across which the timer should flash.
    /// </summary>
    private readonly TimeSpan flashTime;

    /// <summary>
    ///   The frantic time.
    /// </summary>
    private readonly TimeSpan franticTime;

    /// <summary>
    ///   The Chompy component.
    /// </summary>
    private readonly MultiplayerChompy multiplayerChompy;

    /// <summary>
    ///   The one second time span.
    /// </summary>
    private readonly TimeSpan oneSecond = TimeSpan.FromSeconds(1);

    /// <summary>
    ///   The score display.
    /// </summary>
    private readonly MultiplayerScoreDisplay scoreDisplay;

    /// <summary>
    ///   The scoring component.
    /// </summary>
    private readonly ScoringComponent scoring;

    /// <summary>
    ///   The settings.
    /// </summary>
    private readonly ChompyChompChompSettings settings;

    /// <summary>
    ///   The sound component.
    /// </summary>
    private readonly SoundComponent sound;

    /// <summary>
    ///   The text component.
    /// </summary>
    private readonly TextComponent text;

    /// <summary>
    ///   The timer text id.
    /// </summary>
    private readonly Int32 timerTextId;

    /// <summary>
    ///   Indicates whether or not the timer should flash.
    /// </summary>
    private Boolean flash;

    /// <summary>
    ///   The amount of time that the flash has been allowed to progress for.
    /// </summary>
    private Single flashElapsedTime;

    /// <summary>
    ///   The previous seconds value.
    /// </summary>
    private Int32 previousSeconds;

    /// <summary>
    ///   The start time.
    /// </summary>
    private TimeSpan startTime;

    /// <summary>
    ///   Whether or not the game has started.
    /// </summary>
    private Boolean started;

    /// <summary>
    ///   The time remaining.
    /// </summary>
    private TimeSpan timeRemaining;

    /// <summary>
    ///   Initialises a new instance of the TimeLimitGameRules class.
    /// </summary>
    /// <param name="resourcePool">
    ///   The resource pool.
    /// </param>
    /// <param name="settings">
    ///   The settings.
    /// </param>
    /// <param name="graphics">
    ///   The graphics component.
    /// </param>
    /// <param name="text">
    ///   The text component.
    /// </param>
    /// <param name="scoring">
    ///   The scoring component.
    /// </param>
    /// <param name="multiplayerChompy">
    ///   The multiplayer Chompy component.
    /// </param>
    internal TimeLimitGameRules(ResourcePool resourcePool, ChompyChompChompSettings settings, Graphics2DComponent graphics, TextComponent text, ScoringComponent scoring, MultiplayerChompy multiplayerChompy)
    {
      this.settings = settings;
      this.text = text;
      this.scoreDisplay = new MultiplayerScoreDisplay(resourcePool, settings, graphics, this.text, 5);
      this.scoring = scoring;
      this.multiplayerChompy = multiplayerChompy;
      this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
      this.countdownSound = this.sound.Add("Audio/Effects/Countdown");
      this.started = false;
      this.timeRemaining = this.settings.GameConfiguration.TimeLimit;
      this.timerTextId = this.scoreDisplay.Initialise();
      // Before the game starts, the timer shows the full limit.
      TimeLimitGameRules.UpdateTimerText(this.text, this.timerTextId, this.timeRemaining.Minutes, this.timeRemaining.Seconds);
      // The extra second makes the truncated display read the full limit just after the start and
      // end the game as it reaches 0:00. A 3:00 limit starts at 3:01 remaining.
      this.timeRemaining += this.oneSecond;
      this.scoring.SetScoreDisplayAndDefaultScores(this.scoreDisplay, 10, 5);
      // Exactly four players are always created, with scores reset to 0.
      for (int i = 0; i < 4; i++)
      {
        this.settings.PlayerSettings[i].Score = 0;
        this.scoreDisplay.SetScore(i, 0);
        this.multiplayerChompy.Create(i, this.settings.PlayerSettings[i].InputDevice, this.settings.PlayerSettings[i].NetworkGamer, this.settings.GameConfiguration.Difficulty);
      }
      // This window matches the one-second offset in the remaining time. Countdown beeps sound as
      // the display changes from 0:10 down to 0:01, ten in all.
      this.flashTime = TimeSpan.FromSeconds(10) + this.oneSecond;
      // The frantic phase is the last sixth of the limit. A 6-minute limit turns frantic in the
      // final minute.
      this.franticTime = TimeSpan.FromSeconds(this.settings.GameConfiguration.TimeLimit.TotalSeconds / 6);
      this.Frantic = false;
    }

    /// <summary>
    ///   Gets a value indicating whether or not the game is frantic.
    /// </summary>
    public Boolean Frantic { get; private set; }

    /// <summary>
    ///   Whether or not the game should end.
    /// </summary>
    /// <param name="gameTime">
    ///   The game time.
    /// </param>
    /// <returns>
    ///   Whether or not the game should end.
    /// </returns>
    public Boolean GameShouldEnd(GameTime gameTime)
    {
      if (this.started)
      {
        // The previous whole-seconds value is saved before recomputing, so a change of displayed
        // second can be detected.
        this.previousSeconds = this.timeRemaining.Seconds;
        // Remaining time comes from absolute game time, not from summing frame times, so it cannot
        // drift.
        this.timeRemaining = this.startTime - gameTime.TotalGameTime;
        TimeLimitGameRules.UpdateTimerText(this.text, this.timerTextId, this.timeRemaining.Minutes, this.timeRemaining.Seconds);
        // This fires once per displayed second inside the flash window, restarting the pulse and
        // playing the beep.
        if (this.timeRemaining < this.flashTime && this.timeRemaining > this.oneSecond && this.timeRemaining.Seconds != this.previousSeconds)
        {
          this.flash = true;
          this.flashElapsedTime = 0;
          this.sound.Play(this.countdownSound);
        }
        // Frantic is set here and is never cleared by this class.
        if (this.timeRemaining < this.franticTime)
        {
          this.Frantic = true;
        }
        if (this.flash)
        {
          this.flashElapsedTime += (Single)gameTime.ElapsedGameTime.TotalSeconds;
          // The scale pulses as 0.75 + 0.75·sin(10t). It peaks at 1.5 near t = 0.157 s and returns
          // to 0.75 at t = π/10, about 0.314 s, which ends the flash.
          Single scale = 0.75f + (Single)Math.Sin(this.flashElapsedTime * 10) * 0.75f;
          if (scale > 0.75f)
          {
            this.text.SetScale(this.timerTextId, new Vector2(scale));
          }
          else
          {
            this.text.SetScale(this.timerTextId, new Vector2(0.75f));
            this.flash = false;
          }
        }
      }
      else
      {
        // The first call only starts the clock, using this call's game time, so time before it is
        // not counted.
        this.started = true;
        // The extra second matches the offset added in the constructor.
        this.startTime = this.settings.GameConfiguration.TimeLimit + gameTime.TotalGameTime + this.oneSecond;
        TimeLimitGameRules.UpdateTimerText(this.text, this.timerTextId, this.settings.GameConfiguration.TimeLimit.Minutes, this.settings.GameConfiguration.TimeLimit.Seconds);
      }
      // The game ends once remaining is at most one second, which is when the display reaches
      // 0:00. A zero limit ends the game on the first call.
      return this.timeRemaining <= this.oneSecond;
    }

    /// <summary>
    ///   Resumes the game.
    /// </summary>
    /// <param name="gameTime">
    ///   The game time.
    /// </param>
    public void Resume(GameTime gameTime)
    {
      // Start time is rebased from the last computed remaining time, so time spent paused is not
      // counted.
      this.startTime = gameTime.TotalGameTime + this.timeRemaining;
    }

    /// <summary>
    ///   Updates the timer text.
    /// </summary>
    /// <param name="text">
    ///   The text component.
    /// </param>
    /// <param name="timerTextId">
    ///   The id of the timer text to update.
    /// </param>
    /// <param name="minutes">
    ///   The minutes.
    /// </param>
    /// <param name="seconds">
    ///   The seconds.
    /// </param>
    private static void UpdateTimerText(TextComponent text, Int32 timerTextId, Int32 minutes, Int32 seconds)
    {
      text.SetText(timerTextId, ' ');
      text.Append(timerTextId, minutes);
      text.Append(timerTextId, ":");
      // Seconds are split into tens and units so single digits get a leading zero. For example, 3
      // minutes 5 seconds renders as " 3:05".
      text.Append(timerTextId, seconds / 10);
      text.Append(timerTextId, seconds % 10);
    }
  }
}
