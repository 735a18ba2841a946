// Stand-in for UnityEngine.WWW (no network here): local files are read; the game's backend host is answered by the
// game-server stand-in (stubs/GameServer); any other host fails at once, as offline would. As in Unity, a request is
// never done in the frame it was made in: its answer is there from the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] data = new byte[0];
        private readonly int madeInFrame = Time.frameCount;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    data = File.ReadAllBytes(new Uri(url).LocalPath);
                }
                else if (GameServer.Server.Serves(new Uri(url)))
                {
                    string answerError;
                    string answer = GameServer.Server.Answer(new Uri(url), postData, out answerError);
                    data = Encoding.UTF8.GetBytes(answer ?? string.Empty);
                    error = answerError;
                }
                else
                {
                    error = "Cannot resolve destination host";
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; }

        public bool isDone
        {
            get { return Time.frameCount > madeInFrame; }
        }

        public string error { get; private set; }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(data);
                return texture;
            }
        }

        public AssetBundle assetBundle
        {
            get { return error == null ? AssetBundle.LoadFromMemory(data) : null; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public void Dispose()
        {
        }
    }
}
