// Stand-in for Unity's VideoPlayer (UnityEngine.Video): prepares when its file exists, reports an error otherwise; decodes no frames.
using System;
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public string url;
        public VideoRenderMode renderMode;
        public RenderTexture targetTexture;
        public bool playOnAwake = true;
        public double time;

        string mPreparedUrl;
        bool mPreparing;
        bool mPlayPending;
        int mPrepareFrame;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;

        public bool isPrepared => mPreparedUrl != null && mPreparedUrl == url;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which reports the prepared video's duration in
        /// seconds.
        /// </summary>
        public double length => 0;

        public void Prepare()
        {
            if (!isPrepared && !mPreparing)
            {
                mPreparing = true;
                mPrepareFrame = Time.frameCount;
            }
        }

        public void Play()
        {
            if (isPrepared)
            {
                isPlaying = true;
                isPaused = false;
                started?.Invoke(this);
            }
            else
            {
                mPlayPending = true;
                Prepare();
            }
        }

        public void Pause()
        {
            isPlaying = false;
            isPaused = true;
        }

        public void Stop()
        {
            isPlaying = isPaused = mPreparing = mPlayPending = false;
            mPreparedUrl = null;
            time = 0;
        }

        void OnEnable()
        {
            if (playOnAwake && !string.IsNullOrEmpty(url))
            {
                Play();
            }
        }

        // Preparation ends in the frame after Prepare or Play.
        void Update()
        {
            // Preparation here always finishes one frame after it starts, whatever the source. In
            // Unity it takes as long as opening the video needs.
            if (mPreparing && Time.frameCount > mPrepareFrame)
            {
                mPreparing = false;
                bool play = mPlayPending;
                mPlayPending = false;
                if (Exists())
                {
                    mPreparedUrl = url;
                    prepareCompleted?.Invoke(this);
                    if (play && !isPlaying)
                    {
                        Play();
                    }
                }
                else
                {
                    errorReceived?.Invoke(this, "Can't play movie [" + url + "]");
                }
            }
            else if (isPlaying)
            {
                time += Time.deltaTime;
            }
        }

        // An http(s) url counts as existing.
        bool Exists()
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return File.Exists(UnityWebRequest.FilePath(url));
        }
    }
}
