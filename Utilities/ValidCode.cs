/*
 * The Login window's captcha: a random code of the given length, made when the object is created
 * (ReturnCode), and a PNG image of it with some noise, drawn with System.Drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// Makes a random captcha code once, in the constructor, and draws it into a PNG image whenever
    /// asked. Both steps use one static Random, locked so that calls on different threads take
    /// turns with it. The image width follows the code's length: 16 pixels per character plus 10,
    /// so 4 characters give a 74 by 26 picture.
    /// </summary>
    public class ValidCode
    {
        public enum CodeType
        {
            CodeNumber,
            AlphaMixed
        }

        private static readonly Random random = new Random();

        public string ReturnCode { get; private set; }

        public ValidCode(int length, CodeType type)
        {
            // CodeNumber uses digits only; any other type draws from the 62 digits and upper- and
            // lower-case letters.
            string chars = type == CodeType.CodeNumber ? "0123456789" : "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            char[] code = new char[length];
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    code[i] = chars[random.Next(chars.Length)];
                }
            }
            ReturnCode = new string(code);
        }

        public Stream CreateCheckCodeImage()
        {
            MemoryStream stream = new MemoryStream();
            using (Bitmap image = new Bitmap(ReturnCode.Length * 16 + 10, 26))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                g.Clear(Color.White);
                lock (random)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        g.DrawLine(Pens.Silver, random.Next(image.Width), random.Next(image.Height), random.Next(image.Width), random.Next(image.Height));
                    }
                    for (int i = 0; i < ReturnCode.Length; i++)
                    {
                        // Each character starts 16 pixels right of the previous one, 5 pixels in,
                        // with its top shifted down by 0 to 2 pixels.
                        g.DrawString(ReturnCode[i].ToString(), font, Brushes.DarkBlue, 5 + i * 16, 4 + random.Next(3));
                    }
                }
                g.DrawRectangle(Pens.Gray, 0, 0, image.Width - 1, image.Height - 1);
                image.Save(stream, ImageFormat.Png);
            }
            // Rewound so the caller reads the PNG from its first byte; the stream stays open for
            // the caller.
            stream.Position = 0;
            return stream;
        }
    }
}
