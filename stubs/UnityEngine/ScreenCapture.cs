// Stand-in for UnityEngine.ScreenCapture: nothing is drawn, so the screenshot is a blank PNG of the screen's size.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            // A relative name always goes under Application.persistentDataPath, and the file is
            // written at once, while Unity uses that folder only on mobile platforms and captures
            // at the end of the frame.
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            int w = Screen.width, h = Screen.height;
            var header = new MemoryStream();
            using (var bw = new BinaryWriter(header))
            {
                WriteBigEndian(bw, w);
                WriteBigEndian(bw, h);
                bw.Write(new byte[] { 8, 2, 0, 0, 0 });
            }
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            using (var png = new BinaryWriter(File.Create(path)))
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
                WriteChunk(png, "IHDR", header.ToArray());
                WriteChunk(png, "IDAT", pixels.ToArray());
                WriteChunk(png, "IEND", new byte[0]);
            }
            Debug.Log("Screenshot saved to " + path);
        }

        private static void WriteChunk(BinaryWriter w, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteBigEndian(w, data.Length);
            w.Write(typeBytes);
            w.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { typeBytes, data })
            {
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteBigEndian(w, (int)~crc);
        }

        private static void WriteBigEndian(BinaryWriter w, int v)
        {
            w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }
    }
}
