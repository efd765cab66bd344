/*
 * Draws the countdown bar and clock for the world timer and gives the low-time warning. Create
 * must run before Update: it adds the persistent TimerData to the world entity and sets the bar
 * and clock handles that Update uses. Each frame Update compares the timer's TimeLeft with two bar
 * ends stored in seconds. The green end follows the time, and the yellow end shows time just
 * gained, which the green grows into. A sudden loss spawns a TimerBarDropEntity piece. Seconds
 * become texels through oneSecondWidth plus a 17-texel left offset. Below ten seconds outside
 * bonus rounds it beeps each second and keeps the screen flash on.
 */
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Components.Entity.TimerBarDrop;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Components.Client.ScreenFlash;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Entity.Timer
{
    internal sealed class TimerEntity : EntityComponent
    {
        private const float FlashThreshold = 10; 
        private readonly ComponentCollection client;
        private readonly int countdownSoundId;
        private readonly DataItem<TimerEntityData> data;
        /// <summary>
        /// Texels per second of bar; e.g. a 633-texel texture gives (633 - 33) / 60 = 10, so a full
        /// bar is 60 seconds.
        /// </summary>
        private readonly float oneSecondWidth;
        private readonly ResourcePool resourcePool;
        private AnimationData clockAnimation;
        private GraphicsData greenBar;
        private GraphicsData yellowBar;

        internal TimerEntity(GameData gameData, ComponentCollection client, ResourcePool resourcePool)
            : base(gameData)
        {
            this.client = client;
            this.resourcePool = resourcePool;
            data = new DataItem<TimerEntityData>();
            
            // This gets the size of a green and yellow bar segment (1 second duration) and not incorporating the dark grey ends.
            oneSecondWidth = (this.resourcePool.Get<TextureData>("Textures/Timer/TimerGreen").Texture.Width - 33.0f) / 60.0f;

            // The sound is registered once here; the id is reused for every countdown beep.
            countdownSoundId = this.client.Get<SoundComponent>().Add("Audio/Effects/Countdown", 1);
        }

        internal void Create(float initialTimeLimit)
        {
            GameData.AddPersistent<TimerData>(GameData.WorldEntityId, new TimerData(initialTimeLimit));
            // Background, yellow and green bars share one position and have layer depths 0.59,
            // 0.585 and 0.58, so they overlap exactly.
            client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Timer/TimerBackground").Texture, new Vector2(resourcePool.ScreenBounds.Width * 0.44f, resourcePool.ScreenBounds.Height * 0.125f), 0.59f);
            yellowBar = client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Timer/TimerYellow").Texture, new Vector2(resourcePool.ScreenBounds.Width * 0.44f, resourcePool.ScreenBounds.Height * 0.125f), 0.585f);
            greenBar = client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Timer/TimerGreen").Texture, new Vector2(resourcePool.ScreenBounds.Width * 0.44f, resourcePool.ScreenBounds.Height * 0.125f), 0.58f);
            var clockGraphics = client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Timer/TimerClock").Texture, new Vector2(resourcePool.ScreenBounds.Width * 0.1f, resourcePool.ScreenBounds.Height * 0.1175f), 0.58f);
            clockAnimation = client.Get<AnimationComponent>().Add(clockGraphics);
            clockAnimation.Animation = ChompyAnimation.Animations["Animations/Timer/TimerClock"];
            data.Data = new TimerEntityData(initialTimeLimit);
        }

        protected override void OnDestroy(EntityId entityId)
        {
        }

        protected override void Update(float elapsedTime)
        {
            var timerData = GameData.Get<TimerData>(GameData.WorldEntityId);
            var timeLeft = timerData.Data.TimeLeft;

            clockAnimation.Active = timerData.Data.Running;

            // Add one so the last scond screen appearance is a full bar instead of half way through.
            var timeLeftCorrected = timeLeft + 1.0f;

            // The drawn bar is ahead of the timer by more than one second, as when time is
            // removed. A piece is dropped from the current time to the farther bar end. Example
            // with 10 texels per second, TimeLeft 20 and GreenBarEnd 25: start = 217 and length =
            // 250 + 17 - 217 = 50 texels.
            if ((data.Data.GreenBarEnd > timeLeftCorrected) || (data.Data.YellowBarEnd > timeLeftCorrected))
            {
                var start = (int)(oneSecondWidth * timeLeft) + 17;
                var length = (int)(oneSecondWidth * ((data.Data.GreenBarEnd > data.Data.YellowBarEnd) ? data.Data.GreenBarEnd : data.Data.YellowBarEnd)) + 17 - start;

                GameData.EntityFactory<TimerBarDropEntity>().Create(start, length);
                // Pulls the yellow end down to the new time; the snap below then moves green there
                // too.
                data.Data.YellowBarEnd = timerData.Data.TimeLeft;
            }

            // Time gained jumps the yellow end to the new total at once; green then grows at 15
            // seconds of bar per real second until it reaches it.
            if (timerData.Data.TimeLeft > data.Data.GreenBarEnd)
            {
                data.Data.YellowBarEnd = timerData.Data.TimeLeft;
            }

            if (data.Data.GreenBarEnd < data.Data.YellowBarEnd)
            {
                data.Data.GreenBarEnd += elapsedTime * 15.0f;
            }

            // Once green catches yellow, both snap to TimeLeft; during a normal countdown this is
            // the path that moves the bar every frame.
            if (data.Data.GreenBarEnd >= data.Data.YellowBarEnd)
            {
                data.Data.GreenBarEnd = data.Data.YellowBarEnd = timerData.Data.TimeLeft;
            }

            greenBar.SourceRectangle = new Rectangle(0, 0, (int)(oneSecondWidth * data.Data.GreenBarEnd) + 17, greenBar.Texture.Height);
            // The origin stays at the full texture's centre, so the cropped green bar keeps its
            // left edge in place.
            greenBar.Origin = new Vector2(greenBar.Texture.Width / 2.0f, greenBar.Texture.Height / 2.0f);
            var yellowStart = (int)(oneSecondWidth * data.Data.GreenBarEnd) + 17;
            yellowBar.SourceRectangle = new Rectangle(yellowStart, 0, (int)(oneSecondWidth * data.Data.YellowBarEnd) + 17 - yellowStart, yellowBar.Texture.Height);
            // The origin is moved back by the crop's X, so the yellow slice is drawn where it sits
            // in the full texture, right after the green.
            yellowBar.Origin = new Vector2((yellowBar.Texture.Width / 2.0f) - yellowBar.SourceRectangle.Value.X, yellowBar.Texture.Height / 2.0f);

            if ((timerData.Data.TimeLeft > 0.0f) && (timerData.Data.TimeLeft < FlashThreshold) && !GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.BonusRound)
            {
                // WarningTime adds up frame time and beeps each time it passes one second. It is
                // reset to zero outside the warning, so the first beep comes one second after the
                // warning starts.
                timerData.Data.WarningTime += elapsedTime;

                if (timerData.Data.WarningTime > 1.0f)
                {
                    timerData.Data.WarningTime -= 1.0f;
                    client.Get<SoundComponent>().Play(countdownSoundId);
                }

                client.Get<ScreenFlashComponent>().Activate();
            }
            else
            {
                timerData.Data.WarningTime = 0.0f;
                client.Get<ScreenFlashComponent>().Deactivate();
            }
        }
    }
}
