/*
 * Reads an image file or WPF bitmap and returns the text that Windows OCR finds in it, using the
 * Simplified Chinese engine. FromFile decodes the first frame, applies its EXIF orientation
 * through Orient, and hands the result to Recognize. Recognize shrinks large images, flattens the
 * pixels onto white as grayscale, and waits for the WinRT recognizer by polling against a
 * deadline. Normalize then removes spaces that the engine inserts into Chinese text and into date
 * and time expressions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Windows.Foundation;
using Windows.Globalization;
using Windows.Graphics.Imaging;
using Windows.Media.Ocr;
using Windows.Storage.Streams;
using BitmapDecoder = System.Windows.Media.Imaging.BitmapDecoder;
using BitmapFrame = System.Windows.Media.Imaging.BitmapFrame;

internal static class LocalOcr
{
    public static string FromFile(string path)
    {
        try
        {
            using (var input = File.OpenRead(path))
            {
                // Only the first frame is read; pixel-format conversion is left to Recognize.
                var decoder = BitmapDecoder.Create(input, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                var frame = decoder.Frames[0];
                return Recognize(Orient(frame));
            }
        }
        catch (Exception ex) when (ex is IOException || ex is NotSupportedException || ex is FileFormatException)
        {
            // Read and decode errors become one user-facing message with the cause kept as the
            // inner exception; other exception types pass through unchanged.
            throw new InvalidOperationException("无法读取这张照片。请试试 JPG、PNG 或 BMP。", ex);
        }
    }

    public static string Recognize(BitmapSource source)
    {
        var engine = OcrEngine.TryCreateFromLanguage(new Language("zh-Hans-CN"));
        if (engine == null)
        {
            throw new InvalidOperationException("未找到 Windows 简体中文识字组件，请在 Windows 的语言选项中安装简体中文 OCR。");
        }

        double maxDimension = Math.Min(OcrEngine.MaxImageDimension, 4800.0);
        // Scaling only ever shrinks. A 6000×4000 photo gives 4800/6000 = 0.8 and sqrt(1.2e7/2.4e7)
        // ≈ 0.707, so the smaller value wins and yields about 4243×2828, roughly 1.2e7 pixels.
        double scale = Math.Min(1.0, Math.Min(maxDimension / Math.Max(source.PixelWidth, source.PixelHeight), Math.Sqrt(1.2e7 / ((double)source.PixelWidth * source.PixelHeight))));
        if (scale < 1.0)
        {
            source = new TransformedBitmap(source, new ScaleTransform(scale, scale));
        }

        var formatted = new FormatConvertedBitmap(source, PixelFormats.Pbgra32, null, 0.0);
        int width = formatted.PixelWidth;
        int height = formatted.PixelHeight;
        byte[] pixels = new byte[width * height * 4];
        formatted.CopyPixels(pixels, width * 4, 0);

        // Transparent PNG screenshots can have dark colour behind alpha.
        // Composite onto white and convert to grayscale before recognition.
        var gray = new byte[width * height];
        for (int i = 0; i < gray.Length; i++)
        {
            int o = i * 4;
            // Pbgra32 bytes are ordered B, G, R, A, so 19, 183 and 54 weight blue, green and red;
            // they sum to 256, and adding 128 rounds before the shift.
            int luma = (19 * pixels[o] + 183 * pixels[o + 1] + 54 * pixels[o + 2] + 128) >> 8;
            // The colour channels are already premultiplied by alpha, so adding 255 − alpha
            // composites onto white: a fully transparent pixel becomes 255 and opaque black stays
            // 0.
            gray[i] = (byte)Math.Min(255, 255 - pixels[o + 3] + luma);
        }

        using (var data = new DataWriter())
        {
            data.WriteBytes(gray);
            using (var bitmap = SoftwareBitmap.CreateCopyFromBuffer(data.DetachBuffer(), BitmapPixelFormat.Gray8, width, height))
            {
                IAsyncOperation<OcrResult> operation = engine.RecognizeAsync(bitmap);
                try
                {
                    DateTime deadline = DateTime.UtcNow.AddSeconds(60);
                    // The calling thread blocks here, checking every 20 ms for up to 60 seconds.
                    while (operation.Status == AsyncStatus.Started)
                    {
                        if (DateTime.UtcNow > deadline)
                        {
                            operation.Cancel();
                            throw new InvalidOperationException("识字超时，请试试裁剪后的照片或较小的截图。");
                        }
                        Thread.Sleep(20);
                    }

                    OcrResult result = operation.GetResults();
                    return Normalize(string.Join(Environment.NewLine, result.Lines.Select(line => line.Text)));
                }
                finally
                {
                    // The operation is closed only once it has left the Started state.
                    if (operation.Status != AsyncStatus.Started) operation.Close();
                }
            }
        }
    }

    private static BitmapSource Orient(BitmapFrame frame)
    {
        var metadata = frame.Metadata as BitmapMetadata;
        if (metadata == null) return frame;

        object raw;
        try
        {
            // Tag 274 is the EXIF Orientation; JPEG keeps it under the APP1 block, and TIFF-style
            // files keep it directly under the IFD.
            raw = metadata.GetQuery("/app1/ifd/{ushort=274}") ?? metadata.GetQuery("/ifd/{ushort=274}");
        }
        catch (NotSupportedException)
        {
            return frame;
        }

        // A missing or non-ushort value counts as 1, meaning no transform.
        int orientation = raw is ushort ? (ushort)raw : 1;
        Matrix matrix;
        switch (orientation)
        {
            case 2: matrix = new Matrix(-1, 0, 0, 1, 0, 0); break;
            case 3: matrix = new Matrix(-1, 0, 0, -1, 0, 0); break;
            case 4: matrix = new Matrix(1, 0, 0, -1, 0, 0); break;
            case 5: matrix = new Matrix(0, 1, 1, 0, 0, 0); break;
            // Case 6 maps (x, y) to (−y, x), which turns the image 90° clockwise in y-down
            // coordinates.
            case 6: matrix = new Matrix(0, 1, -1, 0, 0, 0); break;
            case 7: matrix = new Matrix(0, -1, -1, 0, 0, 0); break;
            case 8: matrix = new Matrix(0, -1, 1, 0, 0, 0); break;
            default: return frame;
        }

        return new TransformedBitmap(frame, new MatrixTransform(matrix));
    }

    /// <summary>
    /// The replacements run in sequence, so each one sees the previous output. For example, "1 2 月"
    /// has its digits joined to "12 月", and the space-before-unit rule then gives "12月".
    /// </summary>
    private static string Normalize(string text)
    {
        // OCR often estimates spaces between Chinese characters because of
        // there is no visible space, especially for poster titles.
        string value = Regex.Replace(text, @"(?<=\p{IsCJKUnifiedIdeographs})[ \t]+(?=\p{IsCJKUnifiedIdeographs})", "");
        // Drops spaces before Chinese closing punctuation and after opening brackets.
        value = Regex.Replace(value, @"[ \t]+(?=[，。！？；：、）】])|(?<=[（【])[ \t]+", "");

        // Windows OCR often estimates extra spaces while reading a dot-matrix
        // notification.  Keep ordinary English/code spacing untouched, but join
        // spaced digits and spaced separators in the date/time forms used by
        // appointment and examination notices.
        value = Regex.Replace(value, @"(?<!\d)\d(?:[\p{Zs}\t]+\d){1,3}(?=[\p{Zs}\t]*[年月日点时分秒:：])", match => Regex.Replace(match.Value, @"[\p{Zs}\t]+", ""));
        // After a digit, an ASCII or full-width colon followed by two spaced single digits becomes
        // ASCII: "10： 3 0" → "10:30".
        value = Regex.Replace(value, @"(?<=\d)[:：][\p{Zs}\t]*(\d)[\p{Zs}\t]+(\d)(?!\d)", ":$1$2");
        value = Regex.Replace(value, @"(?<=\d)[\p{Zs}\t]+(?=[年月日点时分])", "");
        // Joins consecutive date parts, so "5月 20日" becomes "5月20日".
        value = Regex.Replace(value, @"(?<=\d[年月日点时分])[\p{Zs}\t]+(?=\d{1,4}[月日点时分秒])", "");
        return value.Trim();
    }
}
