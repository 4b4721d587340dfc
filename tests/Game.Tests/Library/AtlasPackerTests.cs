/*
 * Writes two small PNG images into a temp folder and points Resources loading and EnumGenerator's
 * output at that folder. It then packs both images with AtlasPacker and restores both static hooks
 * in finally. The atlas PNG and its JSON "uv" list are read back, and each image's size and every
 * pixel are checked at its uv place. The test also checks that the generated enum file lists the
 * first name.
 */
using System;
using System.IO;
using ni.serialization;
using ni.tex;
using ni.utils.generators;
using UnityEngine;
using Xunit;

namespace Game.Tests.Library
{
    public class AtlasPackerTests
    {
        /// <summary>
        /// Fills the pixel array row by row at y × width + x, the order SetPixels32 and GetPixels32
        /// use, starting from the bottom row.
        /// </summary>
        private static Texture2D image(int width, int height, Func<int, int, Color32> pixel)
        {
            Texture2D texture = new Texture2D(width, height);
            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixels[y * width + x] = pixel(x, y);
            texture.SetPixels32(pixels);
            return texture;
        }

        [Fact]
        public void PacksTwoPngFilesIntoOneAtlasPngWithEachImageAtItsUvPlace()
        {
            string dir = Path.Combine(TestEnvironment.SavesRoot, "atlas-" + Guid.NewGuid().ToString("N"));
            string folder = Path.GetFileName(dir);
            Directory.CreateDirectory(dir);
            // Both images are gradients, so every pixel differs. A copy that is moved, flipped or
            // swapped then fails the pixel comparison.
            Texture2D bat = image(8, 4, (x, y) => new Color32(255, (byte)(x * 30), (byte)(y * 60), 255));
            Texture2D fang = image(4, 4, (x, y) => new Color32((byte)(x * 60), (byte)(y * 60), 200, 255));
            File.WriteAllBytes(Path.Combine(dir, "bat.png"), bat.EncodeToPNG());
            File.WriteAllBytes(Path.Combine(dir, "fang.png"), fang.EncodeToPNG());

            // the packer loads its files as Resources/Common/<folder>/<name>: read them from the temp folder
            Func<string, Type, UnityEngine.Object> oldLoader = Resources.standInLoader;
            string oldEnumFolder = EnumGenerator.ourOutputFolder;
            // Answers only paths that end in folder/name and whose PNG exists; any other request
            // gets null.
            Resources.standInLoader = (path, type) =>
            {
                // Load paths carry no extension, so ".png" is added to the last path part.
                string file = Path.Combine(dir, Path.GetFileName(path) + ".png");
                if (!path.EndsWith(folder + "/" + Path.GetFileName(path)) || !File.Exists(file)) return null;
                Texture2D loaded = new Texture2D(1, 1);
                loaded.LoadImage(File.ReadAllBytes(file));
                return loaded;
            };
            EnumGenerator.ourOutputFolder = dir;
            try
            {
                AtlasPacker packer = new AtlasPacker();
                packer.addFile("Assets/Resources/Common/" + folder + "/bat.png");
                packer.addFile("Assets/Resources/Common/" + folder + "/fang.png");
                // createAtlas writes sandbox.png, sandbox.txt and SandboxAtlasEnum.cs into dir,
                // and the checks below read all three.
                packer.createAtlas(dir, "sandbox");
            }
            finally
            {
                Resources.standInLoader = oldLoader;
                EnumGenerator.ourOutputFolder = oldEnumFolder;
            }

            Texture2D atlas = new Texture2D(1, 1);
            // LoadImage returns false if the bytes do not decode, so this first checks that a
            // valid PNG was written.
            Assert.True(atlas.LoadImage(File.ReadAllBytes(Path.Combine(dir, "sandbox.png"))));
            Color32[] atlasPixels = atlas.GetPixels32();
            JsonSerializer.Array uvs = JsonSerializer.createFromText(File.ReadAllText(Path.Combine(dir, "sandbox.txt"))).getArray("uv");
            Assert.Equal(2, uvs.size());
            for (int i = 0; i < uvs.size(); i++)
            {
                JsonSerializer uv = uvs.getItem(i);
                Texture2D source = uv.getString("n") == "bat" ? bat : fang;
                Assert.Equal(new[] { "bat", "fang" }[i], uv.getString("n"));
                // Widths and heights are fractions of the atlas size. In a 16-pixel-wide atlas,
                // the 8-pixel bat would have w = 0.5.
                Assert.Equal(source.width, uv.getFloat("w") * atlas.width, 3);
                Assert.Equal(source.height, uv.getFloat("h") * atlas.height, 3);
                // Fractional x and y become pixel offsets. Because pixel arrays start at the
                // bottom row, y counts rows from the bottom.
                int left = (int)Math.Round(uv.getFloat("x") * atlas.width);
                int bottom = (int)Math.Round(uv.getFloat("y") * atlas.height);
                Color32[] sourcePixels = source.GetPixels32();
                for (int y = 0; y < source.height; y++)
                    for (int x = 0; x < source.width; x++)
                        Assert.Equal(sourcePixels[y * source.width + x], atlasPixels[(bottom + y) * atlas.width + left + x]);
            }
            Assert.Contains("bat,", File.ReadAllText(Path.Combine(dir, "SandboxAtlasEnum.cs")));
        }
    }
}
