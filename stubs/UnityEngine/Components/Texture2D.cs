// Stand-in for UnityEngine's Texture2D (no GPU here): a size and a pixel array; loaded image bytes give their size.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private static Texture2D _whiteTexture;

        private Color32[] _pixels;
        private byte[] _imageData;
        private uint _appliedCount;

        public Texture2D()
            : this(0, 0)
        {
        }

        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
            _pixels = new Color32[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
            : this(width, height)
        {
        }

        /// <summary>
        /// A 4x4 all-white texture, made once.
        /// </summary>
        public static Texture2D whiteTexture
        {
            get
            {
                if (_whiteTexture == null)
                {
                    _whiteTexture = new Texture2D(4, 4);
                    _whiteTexture.name = "UnityWhite";
                    Color32 white = Color.white;
                    for (int i = 0; i < _whiteTexture._pixels.Length; i++)
                    {
                        _whiteTexture._pixels[i] = white;
                    }
                    _whiteTexture.Apply();
                }
                return _whiteTexture;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= _width || y >= _height)
            {
                return;
            }
            _pixels[y * _width + x] = color;
        }

        /// <summary>
        /// Rows from the bottom up, each left to right; the array must cover the whole texture.
        /// </summary>
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < _pixels.Length)
            {
                throw new System.ArgumentException("Array size must be at least width*height");
            }
            System.Array.Copy(colors, _pixels, _pixels.Length);
        }

        /// <summary>
        /// Unity uploads the pixels to the GPU here; with no GPU this only counts the upload.
        /// </summary>
        public void Apply()
        {
            _appliedCount++;
        }

        /// <summary>
        /// Takes PNG or JPEG bytes: the texture takes the image's size and keeps the bytes. No decoder
        /// runs here, so the pixels are left blank. Other data is refused, as in Unity, and changes nothing.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            int width;
            int height;
            if (!TryReadImageSize(data, out width, out height))
            {
                return false;
            }
            _width = width;
            _height = height;
            _pixels = new Color32[width * height];
            _imageData = data;
            return true;
        }

        private static bool TryReadImageSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null)
            {
                return false;
            }
            // PNG: 8-byte signature, then the IHDR chunk whose data starts with big-endian width and height.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = ReadBigEndian(data, 16, 4);
                height = ReadBigEndian(data, 20, 4);
                return width > 0 && height > 0;
            }
            // JPEG: walk the marker segments to a start-of-frame one (C0..CF, but not C4, C8 or CC).
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int at = 2;
                while (at + 9 < data.Length && data[at] == 0xFF)
                {
                    byte marker = data[at + 1];
                    int segmentLength = ReadBigEndian(data, at + 2, 2);
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = ReadBigEndian(data, at + 5, 2);
                        width = ReadBigEndian(data, at + 7, 2);
                        return width > 0 && height > 0;
                    }
                    at += 2 + segmentLength;
                }
            }
            return false;
        }

        private static int ReadBigEndian(byte[] data, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[at + i];
            }
            return value;
        }
    }
}
