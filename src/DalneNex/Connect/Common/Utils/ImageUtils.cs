/*
 * Downloads images and scales them onto new canvases while keeping their aspect ratio. The width
 * and height variants derive the missing dimension from the source proportions, then pass both
 * dimensions to ScaleToFit, which does all drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;

namespace DalneNex.Connect.Common.Utils;

public static class ImageUtils
{
    /// <summary>
    /// Any exception from downloading or decoding becomes false with a null image. A null or empty
    /// url still returns true, because GetImage then returns null without throwing.
    /// </summary>
    public static bool TryGetImage(string url, out Bitmap image)
    {
        try
        {
            image = GetImage(url);
            return true;
        }
        catch (Exception)
        {
            image = null;
            return false;
        }
    }

    public static Bitmap GetImage(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            using WebClient webClient = new WebClient();
            byte[] data = webClient.DownloadData(url);
            // The stream is not disposed here because a Bitmap built from a stream needs that
            // stream to stay open for the bitmap's lifetime.
            MemoryStream stream = new MemoryStream(data);
            return new Bitmap(stream)
            {
                Tag = "Online"
            };
        }
        return null;
    }

    public static Bitmap ScaleToFitWidth(Bitmap image, int width)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image", "Value cannot be null!");
        }
        if (width <= 0)
        {
            throw new ArgumentException("Value must be greater than zero!", "width");
        }
        // The +1 offsets float truncation. A 400x300 image at width 200 gives 150+1 = 151;
        // ScaleToFit then picks scale min(0.5, 0.503) = 0.5 and draws 200x150 at y = 0 inside a
        // 200x151 canvas.
        int height = (int)((float)image.Height * (float)width / (float)image.Width) + 1;
        return ScaleToFit(image, width, height);
    }

    public static Bitmap ScaleToFitHeight(Bitmap image, int height)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image", "Value cannot be null!");
        }
        if (height <= 0)
        {
            throw new ArgumentException("Value must be greater than zero!", "height");
        }
        int width = (int)((float)image.Width * (float)height / (float)image.Height) + 1;
        return ScaleToFit(image, width, height);
    }

    public static Bitmap ScaleToFit(Bitmap image, int width, int height)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image", "Value cannot be null!");
        }
        if (width <= 0)
        {
            throw new ArgumentException("Value must be greater than zero!", "width");
        }
        if (height <= 0)
        {
            throw new ArgumentException("Value must be greater than zero!", "height");
        }
        // The smaller ratio makes the whole image fit inside the target box. When that ratio is
        // exactly 1, the input instance itself is returned rather than a copy, so result and input
        // are then the same object.
        float num = Math.Min((float)width / (float)image.Width, (float)height / (float)image.Height);
        if (num == 1f)
        {
            return image;
        }
        Bitmap bitmap = new Bitmap(width, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.InterpolationMode = InterpolationMode.High;
        graphics.CompositingQuality = CompositingQuality.HighQuality;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        int width2 = (int)((float)image.Width * num);
        int height2 = (int)((float)image.Height * num);
        // Centers the scaled image and leaves the remaining band undrawn. For example, a 400x200
        // image placed into 200x200 scales by 0.5 to 200x100 and is drawn at (0, 50).
        graphics.DrawImage(image, new Rectangle((width - width2) / 2, (height - height2) / 2, width2, height2));
        return bitmap;
    }
}
