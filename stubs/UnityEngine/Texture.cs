// Stand-in for Unity's textures: pixels kept in memory; nothing is drawn.
namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        // A blank placeholder, as the stand-in makes for art it does not have.
        internal Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height);
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }

        public bool Resize(int width, int height)
        {
            base.width = width;
            base.height = height;
            _pixels = new Color[width * height];
            return true;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return _pixels[y * width + x];
        }

        public void SetPixels(Color[] colors) { colors.CopyTo(_pixels, 0); }

        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

        public void Apply() { }

        // Replaces the texture with the PNG image in data.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] colors = Png.Decode(data, out w, out h);
            if (colors == null) return false;
            Resize(w, h);
            for (int i = 0; i < colors.Length; i++) _pixels[i] = colors[i];
            return true;
        }

        public byte[] EncodeToPNG()
        {
            Color32[] colors = new Color32[_pixels.Length];
            for (int i = 0; i < colors.Length; i++) colors[i] = _pixels[i];
            return Png.Encode(colors, width, height);
        }

        public void Apply(bool updateMipmaps) { }
    }

    // Facts about the machine the player runs on.
    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }
}
