// Stand-in for XNA's Video, VideoPlayer and video content reader, which MonoGame 3.8.1 DesktopGL has not got.
// Nothing is decoded: a video is its length and size, the player a clock and a blank frame.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Media
{
    public class Video
    {
        public TimeSpan Duration;
        public int Width;
        public int Height;
        public GraphicsDevice graphicsDevice;
    }

    public class VideoPlayer
    {
        public bool IsLooped;
        Video video;
        MediaState state = MediaState.Stopped;
        Stopwatch clock = new Stopwatch();
        Texture2D frame;

        // Playing until the video's length has passed in real time; a looped video starts over.
        public MediaState State
        {
            get
            {
                if ((state == MediaState.Playing) && (clock.Elapsed >= video.Duration))
                {
                    if (IsLooped) clock.Restart();
                    else state = MediaState.Stopped;
                }
                return state;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            state = MediaState.Playing;
            clock.Restart();
        }

        public void Stop()
        {
            state = MediaState.Stopped;
        }

        public Texture2D GetTexture()
        {
            if ((frame == null) || (frame.Width != video.Width) || (frame.Height != video.Height))
            {
                frame = new Texture2D(video.graphicsDevice, video.Width, video.Height);
                frame.SetData(new Color[video.Width * video.Height]);
            }
            return frame;
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    // Reads a placeholder video .xnb: length in milliseconds, width, height (Int32 each).
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            Video video = new Video();
            video.Duration = TimeSpan.FromMilliseconds(input.ReadInt32());
            video.Width = input.ReadInt32();
            video.Height = input.ReadInt32();
            video.graphicsDevice = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            return video;
        }
    }
}
