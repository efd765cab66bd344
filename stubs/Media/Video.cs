// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Media.Video and VideoPlayer, whose MonoGame DesktopGL versions throw
// NotImplementedException. These shadow MonoGame's (warning CS0436) so IntroScreen stays as written. A video here
// "plays" a blank black frame of its size for its duration, in real time; pausing stops the clock.
// Also the content reader for it, named in the XNB as "Microsoft.Xna.Framework.Content.VideoReader, ChompyChompChomp".
// Its payload, agreed with the content developer: Int32 durationMilliseconds, Int32 width, Int32 height.

namespace Microsoft.Xna.Framework.Media
{
    using System;
    using System.Diagnostics;
    using Microsoft.Xna.Framework.Graphics;

    internal sealed class Video
    {
        internal Video(IGraphicsDeviceService graphicsDeviceService, TimeSpan duration, int width, int height)
        {
            this.GraphicsDeviceService = graphicsDeviceService;
            this.Duration = duration;
            this.Width = width;
            this.Height = height;
        }

        internal TimeSpan Duration { get; }

        internal int Width { get; }

        internal int Height { get; }

        /// <summary>Where the blank frame's GraphicsDevice comes from; asked only when a frame is drawn.</summary>
        internal IGraphicsDeviceService GraphicsDeviceService { get; }
    }

    internal sealed class VideoPlayer : IDisposable
    {
        private readonly Stopwatch clock = new Stopwatch();
        private Texture2D blankFrame;
        private MediaState state = MediaState.Stopped;
        private Video video;

        internal bool IsDisposed { get; private set; }

        /// <summary>Playing turns to Stopped once the video's duration has gone by.</summary>
        internal MediaState State
        {
            get
            {
                if (this.state == MediaState.Playing && this.clock.Elapsed >= this.video.Duration)
                {
                    this.clock.Stop();
                    this.state = MediaState.Stopped;
                }

                return this.state;
            }
        }

        internal void Play(Video video)
        {
            this.video = video;
            this.clock.Restart();
            this.state = MediaState.Playing;
        }

        internal void Pause()
        {
            if (this.State == MediaState.Playing)
            {
                this.clock.Stop();
                this.state = MediaState.Paused;
            }
        }

        internal void Resume()
        {
            if (this.state == MediaState.Paused)
            {
                this.clock.Start();
                this.state = MediaState.Playing;
            }
        }

        /// <summary>The current frame: always black, the video's size. Null before a video is played or without a GraphicsDevice.</summary>
        internal Texture2D GetTexture()
        {
            GraphicsDevice graphicsDevice = this.video?.GraphicsDeviceService?.GraphicsDevice;
            if (graphicsDevice == null)
            {
                return null;
            }

            if (this.blankFrame == null || this.blankFrame.GraphicsDevice != graphicsDevice
                || this.blankFrame.Width != this.video.Width || this.blankFrame.Height != this.video.Height)
            {
                this.blankFrame?.Dispose();
                this.blankFrame = new Texture2D(graphicsDevice, this.video.Width, this.video.Height);
                var pixels = new Color[this.video.Width * this.video.Height];
                Array.Fill(pixels, Color.Black);
                this.blankFrame.SetData(pixels);
            }

            return this.blankFrame;
        }

        public void Dispose()
        {
            if (!this.IsDisposed)
            {
                this.blankFrame?.Dispose();
                this.blankFrame = null;
                this.clock.Stop();
                this.state = MediaState.Stopped;
                this.IsDisposed = true;
            }
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    using System;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Media;

    internal sealed class VideoReader : ContentTypeReader<Video>
    {
        /// <summary>MonoGame makes readers through a public parameterless constructor.</summary>
        public VideoReader()
        {
        }

        protected override Video Read(ContentReader input, Video existingInstance)
        {
            int durationMilliseconds = input.ReadInt32();
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            var graphicsDeviceService =
                (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            return new Video(graphicsDeviceService, TimeSpan.FromMilliseconds(durationMilliseconds), width, height);
        }
    }
}
