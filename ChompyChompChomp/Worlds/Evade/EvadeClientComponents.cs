/*
 * Creates the Evade world's client-side components, registers each with world.Client, and drives
 * them. Update steps them in a fixed order with the frame's elapsed time. Draw clears the screen
 * and renders graphics and the user interface in one sprite batch. The matrix DataItem is handed
 * to ScreenShakeComponent and used as that batch's transform, so any change to it moves everything
 * drawn.
 */
namespace LorlaZa.ChompyChompChomp.Worlds.Evade {
    using Components.Client.Animation;
    using Components.Client.AttractEffect;
    using Components.Client.FadeOut;
    using Components.Client.GamePadVibration;
    using Components.Client.Graphics;
    using Components.Client.IceBlock;
    using Components.Client.LevelDie;
    using Components.Client.QueenDespawn;
    using Components.Client.ScreenFlash;
    using Components.Client.ScreenShake;
    using Components.Client.SinglePlayAnimation;
    using Components.Client.TimeUp;
    using Components.Client.UserInterface;
    using Components.Client.WaveEnd;

    using Framework;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using SandwichComponents.Sound;

    using SandwichFramework.Resources;

    using Settings;

    using Components.Client.BonusLevelDestructionText;

    internal sealed class EvadeClientComponents {
        private readonly AnimationComponent animation;
        private readonly AttractEffectComponent attractEffect;
        private readonly BonusLevelDestructionTextComponent bonusLevelDestructionText;
        private readonly FadeOutComponent fadeOut;
        private readonly GamePadVibrationComponent gamePadVibration;
        private readonly GraphicsComponent graphics;
        private readonly IceBlockComponent iceBlock;
        private readonly LevelDieComponent levelDie;
        private readonly DataItem<Matrix> matrix;
        private readonly QueenDespawnComponent queenDespawn;
        private readonly ScreenFlashComponent screenFlash;
        private readonly ScreenShakeComponent screenShake;
        private readonly SinglePlayAnimationComponent singlePlayAnimation;
        private readonly SoundComponent sound;
        private readonly TimeUpComponent timeUp;
        private readonly UserInterfaceComponent userInterface;
        private readonly WaveEndComponent waveEnd;

        internal EvadeClientComponents(World world, ResourcePool resourcePool, ChompyChompChompSettings settings) {
            this.matrix = new DataItem<Matrix> {
                Data = Matrix.Identity
            };

            this.sound = world.Client.Add(new SoundComponent(settings.SoundVolume, resourcePool));
            // Sound is initialised right after it is registered, before the other components are
            // created.
            this.sound.Initialise();

            // Animation and graphics are registered before the components that take the world,
            // such as AttractEffectComponent, which fetch them through world.Client.Get. Their
            // capacity of 1024 is shared by all items added through them.
            this.animation = world.Client.Add(new AnimationComponent(1024));
            this.graphics = world.Client.Add(new GraphicsComponent(1024));
            this.userInterface = world.Client.Add(new UserInterfaceComponent());
            this.gamePadVibration = world.Client.Add(new GamePadVibrationComponent(16));
            this.screenShake = world.Client.Add(new ScreenShakeComponent(this.matrix));
            this.screenFlash = world.Client.Add(new ScreenFlashComponent(world, resourcePool));
            this.waveEnd = world.Client.Add(new WaveEndComponent(world, resourcePool));
            this.singlePlayAnimation = world.Client.Add(new SinglePlayAnimationComponent(world));
            this.timeUp = world.Client.Add(new TimeUpComponent(world, resourcePool));
            this.levelDie = world.Client.Add(new LevelDieComponent(world));
            this.attractEffect = world.Client.Add(new AttractEffectComponent(world, resourcePool));
            this.iceBlock = world.Client.Add(new IceBlockComponent(world, resourcePool));
            this.fadeOut = world.Client.Add(new FadeOutComponent(world, resourcePool));
            this.queenDespawn = world.Client.Add(new QueenDespawnComponent(world, resourcePool));
            this.bonusLevelDestructionText = world.Client.Add(new BonusLevelDestructionTextComponent(world, resourcePool));
        }

        internal void Draw(SpriteBatch spriteBatch) {
            spriteBatch.GraphicsDevice.Clear(Color.Black);
            // BackToFront sorts sprites by layer depth at End, so overlap comes from each item's
            // LayerDepth rather than from the order of the two Draw calls. The null arguments keep
            // the default sampler, depth-stencil, rasterizer and effect.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, this.matrix.Data);

            this.graphics.Draw(spriteBatch);
            // The user interface shares the batch, so it is also transformed by the matrix.
            this.userInterface.Draw(spriteBatch);

            spriteBatch.End();
        }

        internal void Update(float elapsedTime) {
            // Animation steps first, writing frame rectangles into graphics items before the
            // effect components adjust their graphics this frame.
            this.animation.Update(elapsedTime);
            this.gamePadVibration.Update(elapsedTime);
            this.screenShake.Update(elapsedTime);
            this.screenFlash.Update(elapsedTime);
            this.waveEnd.Update(elapsedTime);
            this.singlePlayAnimation.Update(elapsedTime);
            this.timeUp.Update(elapsedTime);
            this.levelDie.Update(elapsedTime);
            // AttractEffect, IceBlock and BonusLevelDestructionText take no elapsed time.
            // AttractEffect only mirrors server state on each call.
            this.attractEffect.Update();
            this.iceBlock.Update();
            this.fadeOut.Update(elapsedTime);
            this.queenDespawn.Update(elapsedTime);
            this.bonusLevelDestructionText.Update();
        }
    }
}
