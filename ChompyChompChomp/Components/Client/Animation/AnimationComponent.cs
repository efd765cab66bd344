/*
 * Advances sprite-sheet animations over time and writes each item's current frame rectangle into
 * its linked GraphicsData. Items come from a ClientData pool sized by numberOfItems. Add ties an
 * item to graphics and an animation resource, Remove returns it, and Update steps every pooled
 * item.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.Animation {
    using Data.Animation;

    using Framework;

    using Graphics;

    internal sealed class AnimationComponent {
        private readonly ClientData<AnimationData> data;

        internal AnimationComponent(int numberOfItems) {
            this.data = new ClientData<AnimationData>(numberOfItems);
        }

        internal AnimationData Add(GraphicsData graphicsData) {
            AnimationData item = this.data.Add();
            item.Initialise(graphicsData, null);
            return item;
        }

        internal AnimationData Add(GraphicsData graphicsData, AnimationResource animation) {
            AnimationData item = this.data.Add();
            item.Initialise(graphicsData, animation);
            return item;
        }

        internal void Remove(AnimationData item) {
            this.data.Remove(item);
        }

        internal void Update(float elapsedTime) {
            foreach (AnimationData item in this.data) {
                if (item.Active) {
                    item.ElapsedTime += elapsedTime;

                    // FrameRate is the time per frame, so one large step can pass several frames:
                    // with FrameRate 0.1 and ElapsedTime 0.25, two frames advance and 0.05 carries
                    // over.
                    while (item.ElapsedTime > item.Animation.FrameRate) {
                        if (item.Active) {
                            item.ElapsedTime -= item.Animation.FrameRate;

                            if (item.PlayingOnce) {
                                item.CurrentFrame++;

                                // A play-once animation stops on its last frame, index
                                // NumberOfFrames - 1. Zeroing ElapsedTime also ends the while
                                // loop.
                                if (item.CurrentFrame == item.Animation.NumberOfFrames - 1) {
                                    item.ElapsedTime = 0;
                                    item.PlayingOnce = false;
                                    item.Active = false;
                                }
                            } else {
                                // Looping wraps round, so frame 3 of 4 becomes (3 + 1) % 4 = 0.
                                item.CurrentFrame = (item.CurrentFrame + 1)%item.Animation.NumberOfFrames;
                            }
                        }
                    }
                }
                // This runs for inactive items too, so a stopped animation keeps showing the frame
                // it stopped on.
                item.GraphicsData.SourceRectangle = item.Animation.Frames[item.CurrentFrame];
            }
        }
    }
}
