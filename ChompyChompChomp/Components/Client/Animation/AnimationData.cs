/*
 * Holds one sprite's animation state: the current frame, elapsed time, active and play-once flags,
 * and the GraphicsData whose SourceRectangle it sets from the current frame. Assigning Animation
 * keeps the frame index but clamps it to the new animation's range.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.Animation;

using Data.Animation;
using Graphics;
using Microsoft.Xna.Framework;

internal sealed class AnimationData
{
    internal bool Active;
    internal int CurrentFrame;
    internal float ElapsedTime;
    internal GraphicsData GraphicsData;
    internal bool PlayingOnce;

    private AnimationResource animation;

    internal AnimationResource Animation
    {
        get => this.animation;

        set
        {
            this.Active = true;

            this.animation = value;

            // Example: at frame 7, switching to a 4-frame animation clamps CurrentFrame to 3, so
            // Frames[CurrentFrame] stays in range.
            if (this.CurrentFrame > value.NumberOfFrames - 1)
            {
                this.CurrentFrame = value.NumberOfFrames - 1;
            }

            this.GraphicsData.SourceRectangle = this.Animation.Frames[this.CurrentFrame];
        }
    }

    internal void Initialise(GraphicsData graphicsData, AnimationResource animationResource)
    {
        this.Active = true;
        this.CurrentFrame = 0;
        this.ElapsedTime = 0;
        this.animation = animationResource;
        this.GraphicsData = graphicsData;
        this.PlayingOnce = false;

        // With a null animation, the sprite's source rectangle is left as it was.
        if (this.Animation != null)
        {
            this.GraphicsData.SourceRectangle = this.Animation.Frames[this.CurrentFrame];
        }
    }

    internal void PlayOnce()
    {
        // Restarts from frame 0. PlayingOnce is what callers check to see whether the one-shot
        // play is still running.
        this.CurrentFrame = 0;
        this.Active = true;
        this.PlayingOnce = true;
    }
}
