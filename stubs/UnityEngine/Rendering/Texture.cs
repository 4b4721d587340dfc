// Stand-in for Unity's Texture, Texture2D and RenderTexture: Texture2D keeps its pixels for real (PNG/JPG through StbImageSharp and StbImageWriteSharp); nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        private FilterMode myFilterMode = FilterMode.Bilinear;
        private TextureWrapMode myWrapMode = TextureWrapMode.Repeat;

        public virtual int width
        {
            get { return 0; }
            set { throw new Exception("not implemented: can't set the width of this texture"); }
        }

        public virtual int height
        {
            get { return 0; }
            set { throw new Exception("not implemented: can't set the height of this texture"); }
        }

        public FilterMode filterMode
        {
            get { return myFilterMode; }
            set { myFilterMode = value; }
        }

        public TextureWrapMode wrapMode
        {
            get { return myWrapMode; }
            set { myWrapMode = value; }
        }
    }

    public sealed class Texture2D : Texture
    {
        private int myWidth;
        private int myHeight;
        private Color[] myPixels;
        private TextureFormat myFormat;

        // Pixels are stored bottom row first, as Unity addresses them (y = 0 is the bottom).
        // A new texture is opaque white, so blank placeholders are solid to alpha hit tests.
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture2D: negative size");
            // mipChain is ignored and only one level of pixels is kept, whereas Unity allocates
            // mip levels when it is true.
            myFormat = textureFormat;
            Allocate(width, height, Color.white);
        }

        private void Allocate(int w, int h, Color fill)
        {
            myWidth = w;
            myHeight = h;
            myPixels = new Color[w * h];
            for (int i = 0; i < myPixels.Length; i++) myPixels[i] = fill;
        }

        public override int width
        {
            get { return myWidth; }
            set { throw new Exception("not implemented: Texture2D.width can't be set, use Resize"); }
        }

        public override int height
        {
            get { return myHeight; }
            set { throw new Exception("not implemented: Texture2D.height can't be set, use Resize"); }
        }

        private int Index(int x, int y)
        {
            if (myWidth == 0 || myHeight == 0) return -1;
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Math.Max(0, Math.Min(myWidth - 1, x));
                y = Math.Max(0, Math.Min(myHeight - 1, y));
            }
            else
            {
                x = ((x % myWidth) + myWidth) % myWidth;
                y = ((y % myHeight) + myHeight) % myHeight;
            }
            return y * myWidth + x;
        }

        public Color GetPixel(int x, int y)
        {
            int i = Index(x, y);
            return i < 0 ? new Color(0f, 0f, 0f, 0f) : myPixels[i];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= myWidth || y >= myHeight) return;
            myPixels[y * myWidth + x] = color;
        }

        public Color32[] GetPixels32()
        {
            Color32[] res = new Color32[myPixels.Length];
            for (int i = 0; i < res.Length; i++) res[i] = myPixels[i];
            return res;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < myPixels.Length)
                throw new ArgumentException("Texture2D.SetPixels32: array size is smaller than the texture");
            for (int i = 0; i < myPixels.Length; i++) myPixels[i] = colors[i];
        }

        public void Apply()
        {
        }

        // Reads the active render target. Nothing is rendered in the stand-in, so the region reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    SetPixel(destX + i, destY + j, Color.black);
        }

        // PNG or JPG bytes; the texture takes the image's size. False (texture unchanged) when the bytes aren't an image.
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        /// <summary>
        /// markNonReadable is ignored and the pixels stay readable afterwards, whereas Unity stops
        /// keeping a readable copy when it is true.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try
            {
                img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null) return false;
            Allocate(img.Width, img.Height, Color.white);
            byte[] src = img.Data;
            for (int y = 0; y < myHeight; y++)
            {
                int srcRow = (myHeight - 1 - y) * myWidth * 4;
                for (int x = 0; x < myWidth; x++)
                {
                    int s = srcRow + x * 4;
                    myPixels[y * myWidth + x] = new Color(src[s] / 255f, src[s + 1] / 255f, src[s + 2] / 255f, src[s + 3] / 255f);
                }
            }
            // Every image becomes RGBA32 here, a JPG too, whereas Unity loads JPG data as RGB24;
            // so HasAlpha is true and EncodeToPNG writes four channels after any load.
            myFormat = TextureFormat.RGBA32;
            return true;
        }

        private bool HasAlpha()
        {
            return myFormat != TextureFormat.RGB24;
        }

        private byte[] TopDownBytes(int comps)
        {
            byte[] res = new byte[myWidth * myHeight * comps];
            for (int y = 0; y < myHeight; y++)
            {
                int dstRow = (myHeight - 1 - y) * myWidth * comps;
                for (int x = 0; x < myWidth; x++)
                {
                    Color32 c = myPixels[y * myWidth + x];
                    int d = dstRow + x * comps;
                    res[d] = c.r;
                    res[d + 1] = c.g;
                    res[d + 2] = c.b;
                    if (comps == 4) res[d + 3] = c.a;
                }
            }
            return res;
        }

        public byte[] EncodeToPNG()
        {
            int comps = HasAlpha() ? 4 : 3;
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(comps), myWidth, myHeight,
                    comps == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }

        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            return PackTextures(textures, padding, maximumAtlasSize, false);
        }

        // A plain shelf packer: tallest first, rows left to right; the atlas becomes the smallest power of two
        // (up to maximumAtlasSize) they fit in, scaled down by halves when they don't. Returns UV rects (0..1).
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            if (textures == null) throw new ArgumentNullException("textures");
            int n = textures.Length;
            Rect[] result = new Rect[n];
            if (n == 0)
            {
                Allocate(0, 0, Color.white);
                return result;
            }
            int[] order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, (a, b) =>
            {
                int ha = textures[a] != null ? textures[a].height : 0;
                int hb = textures[b] != null ? textures[b].height : 0;
                return hb != ha ? hb.CompareTo(ha) : a.CompareTo(b);
            });

            int scaleDiv = 1;
            int[] px = new int[n], py = new int[n], pw = new int[n], ph = new int[n];
            int size = 0;
            while (true)
            {
                int maxDim = 1;
                for (int i = 0; i < n; i++)
                {
                    pw[i] = textures[i] != null ? Math.Max(1, textures[i].width / scaleDiv) : 0;
                    ph[i] = textures[i] != null ? Math.Max(1, textures[i].height / scaleDiv) : 0;
                    maxDim = Math.Max(maxDim, Math.Max(pw[i], ph[i]));
                }
                size = 1;
                while (size < maxDim) size *= 2;
                bool fitted = false;
                for (; size <= Math.Max(1, maximumAtlasSize); size *= 2)
                {
                    if (Shelf(order, pw, ph, padding, size, px, py)) { fitted = true; break; }
                }
                if (fitted) break;
                if (maxDim <= 1) throw new Exception("PackTextures: the textures don't fit in " + maximumAtlasSize);
                scaleDiv *= 2;
            }

            Allocate(size, size, new Color(0f, 0f, 0f, 0f));
            for (int i = 0; i < n; i++)
            {
                Texture2D t = textures[i];
                if (t == null) continue;
                for (int y = 0; y < ph[i]; y++)
                    for (int x = 0; x < pw[i]; x++)
                        myPixels[(py[i] + y) * size + px[i] + x] = t.GetPixel(x * scaleDiv, y * scaleDiv);
                result[i] = new Rect((float)px[i] / size, (float)py[i] / size, (float)pw[i] / size, (float)ph[i] / size);
            }
            return result;
        }

        private static bool Shelf(int[] order, int[] w, int[] h, int padding, int size, int[] x, int[] y)
        {
            int curX = 0, curY = 0, rowH = 0;
            foreach (int i in order)
            {
                if (w[i] > size || h[i] > size) return false;
                if (curX + w[i] > size)
                {
                    curX = 0;
                    curY += rowH + padding;
                    rowH = 0;
                }
                if (curY + h[i] > size) return false;
                x[i] = curX;
                y[i] = curY;
                curX += w[i] + padding;
                rowH = Math.Max(rowH, h[i]);
            }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> ourFreeTemporaries = new List<RenderTexture>();
        private static RenderTexture ourActive;

        private int myWidth;
        private int myHeight;

        public RenderTexture(int width, int height, int depth)
        {
            myWidth = width;
            myHeight = height;
            this.depth = depth;
        }

        public override int width
        {
            get { return myWidth; }
            set { myWidth = value; }
        }

        public override int height
        {
            get { return myHeight; }
            set { myHeight = value; }
        }

        public int depth { get; set; }

        public static RenderTexture active
        {
            get { return ourActive; }
            set { ourActive = value; }
        }

        public bool Create()
        {
            // Nothing is allocated and the result is always true, whereas Unity creates the GPU
            // resource here and can fail.
            return true;
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return GetTemporary(width, height, 0);
        }

        // A released temporary of the same size and depth is handed out again, as Unity pools them.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            for (int i = 0; i < ourFreeTemporaries.Count; i++)
            {
                RenderTexture rt = ourFreeTemporaries[i];
                if (rt.myWidth == width && rt.myHeight == height && rt.depth == depthBuffer)
                {
                    ourFreeTemporaries.RemoveAt(i);
                    return rt;
                }
            }
            RenderTexture res = new RenderTexture(width, height, depthBuffer);
            res.name = "TempBuffer " + width + "x" + height;
            res.Create();
            return res;
        }

        /// <summary>
        /// Released temporaries stay in the pool for as long as the process runs, whereas Unity
        /// destroys ones left unused for a few frames.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !ourFreeTemporaries.Contains(temp)) ourFreeTemporaries.Add(temp);
        }
    }
}
