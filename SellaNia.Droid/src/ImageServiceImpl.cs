using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.App;
using Android.Content.Res;
using Android.Widget;
using Xamarin.Forms;
using SellaNia;
using SellaNia.Utils;
using Color = Android.Graphics.Color;
using Rect = Android.Graphics.Rect;

namespace SellaNia.Droid
{
    /// <summary>
    /// Registered as a single instance, so _labelHorizontalPadding is shared state that
    /// AddLabelToImage resets on each call.
    /// </summary>
    public class ImageServiceImpl : ImageService
    {
        /// <summary>
        /// ScaledDensity includes the user's font scale as well as screen density.
        /// </summary>
        private readonly float _nativeScale = global::Android.Content.Res.Resources.System.DisplayMetrics.ScaledDensity;        
        private readonly int MAX_LABEL_WIDTH = 280; // max width we want our label to be (in native pixels)
        private readonly int MIN_LABEL_WIDTH = 30; // min width we want our label to be (in native pixels)
        private readonly int TEXT_TOP_PADDING = 10; // how far down the text will be drawn from the center of the square around the polygon (in native pixels)
        private readonly int LABEL_BOX_LEFT_MARGIN = 5; // how far left the box containing the polygon end will be pushed from the end of the label's background (in native pixels)
        private readonly int LABEL_FONT_SIZE = 34; // font size (in native pixels)
        private readonly string LABEL_FONT_NAME = "HelveticaNeue-Bold";
        private readonly string TRUNCATION_STRING = "...";
        private int _labelHorizontalPadding { get; set; }

        /// <summary>
        /// Returns null when the bytes cannot be decoded as a bitmap. With isNativeScale the target
        /// is also multiplied by density. For example, 100 px wide, widthScale 0.5, density 2 gives
        /// 100 px. Fractions are truncated by the int casts.
        /// </summary>
        public byte[] ScaleTheImage(byte[] imageData, double widthScale = 1, double heightScale = 1, bool isNativeScale = false)
        {
            Bitmap imageBitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            if (imageBitmap == null)
            {
                return null;
            }

            // width & height need to scale relative to the density of the screen because they are used natively
            var width = imageBitmap.Width * widthScale;
            var height = imageBitmap.Height * heightScale;
            
            return isNativeScale ? ResizeTheImage(imageBitmap, (int) (width * _nativeScale), (int) (height * _nativeScale)) : ResizeTheImage(imageBitmap, (int) width, (int) height);
        }

        /// <summary>
        /// imagePath is relative to the APK assets folder. Read failures are logged and rethrown.
        /// </summary>
        public byte[] ScaleTheImage(string imagePath, double widthScale = 1, double heightScale = 1, bool isNativeScale = false)
        {
            var imageData = GetImageData(imagePath);

            return ScaleTheImage(imageData, widthScale, heightScale, isNativeScale);
        }

        public byte[] ResizeTheImage(string imagePath, float width, float height)
        {
            var imageData = GetImageData(imagePath);
            
            return ResizeTheImage(imageData, width, height);
        }

        public byte[] ResizeTheImage(byte[] imageData, float width, float height)
        {
            Bitmap imageBitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);            
            
            return ResizeTheImage(imageBitmap, (int)width, (int)height);
        }

        // This function takes the bytes of an image and a string and appends a label box (with the string as text) to the left and returns a stream of the combined images as PNG bytes
        public Stream AddLabelToImage(byte[] imageData, string labelText)
        {
            // Returned even on failure, so callers get an empty stream when imageData is null or
            // empty or drawing throws. After a successful Compress the position is reset to the start
            // of the PNG data.
            Stream newImageStream = new MemoryStream();
            try
            {
                if (imageData != null && imageData.Length > 0)
                {
                    // Set the size and margin to be applied to the polygon image in native pixels
                    var imageSize = (int) Math.Ceiling(32 * _nativeScale); // squares go 32 dp wide/tall around drawn polygons
                    var roundRadius = imageSize/4*3; // the rounded corners on the end of the end box behind the polygon
                    var roundTopBottomMargin = (imageSize - roundRadius)/2; // vertical margin added to the end box to create the illusion of the rounded corner radius being smaller
                    // Must be set before CalculateWidth, which adds this padding twice.
                    _labelHorizontalPadding = roundRadius/2; // outer margins before and after the text in the box with the text on it
                    
                    // Calculate the label text size since it needs to be rendered as a Bitmap with known size before it is appended to the image
                    var labelTextWidth = (int) CalculateWidth(labelText);

                    // Set the size information for the new bitmap being drawn with canvas - text label box width + image size + label-to-image margin
                    var labelHeight = imageSize;
                    var labelWidth = labelTextWidth + imageSize + LABEL_BOX_LEFT_MARGIN;
                    var imageWidth = labelTextWidth;

                    // Simple check against the configured label max width. Truncate the text if it exceeds it
                    if (labelTextWidth > MAX_LABEL_WIDTH)
                    {
                        labelText = TruncateLabelText(labelText);
                    }

                    // The bitmap width is labelWidth + imageWidth. Layout from left: a transparent
                    // rect of imageWidth, the icon of imageSize, the margin, then the end box.
                    Bitmap newImage = Bitmap.CreateBitmap(labelWidth + imageWidth, labelHeight, Bitmap.Config.Argb8888);
                    Canvas canvas = new Canvas(newImage);
                    Paint paint = new Paint();

                    // set the background colour to be transparent and draw a rectangle for the beginning of the label box
                    paint.Color = new Color(255, 255, 255, 0); // set color
                    canvas.DrawRoundRect(0, roundTopBottomMargin, imageWidth, roundRadius + roundTopBottomMargin,
                        roundRadius / 2, roundRadius / 2, paint);

                    // draw the bitmap for the polygon icon on top of the rectangle we just drew (scale it if it is an unexpected size)
                    paint.Color = new Color(48, 48, 48, 255); // set the colour of the icon
                    Bitmap imageBitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
                    Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(imageBitmap, imageSize, imageSize, false);

                    canvas.DrawBitmap(resizedBitmap, imageWidth, 0, paint);

                    // Now draw the end box on top of the bottom rect
                    paint.Color = new Color(48, 48, 48, 191); // set the colour of the end box
                    canvas.DrawRoundRect((imageWidth + imageSize + LABEL_BOX_LEFT_MARGIN), roundTopBottomMargin, labelWidth + imageWidth,
                        roundRadius + roundTopBottomMargin, roundRadius / 2, roundRadius / 2, paint);

                    paint.Color = global::Android.Graphics.Color.White;
                    paint.TextSize = LABEL_FONT_SIZE;
                    paint.SetTypeface(global::Android.Graphics.Typeface.Create(LABEL_FONT_NAME, TypefaceStyle.Bold));
                    paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcOver)); // allows transparency
                    // The baseline sits TEXT_TOP_PADDING below the vertical centre, and x starts
                    // inside the end box after the padding.
                    canvas.DrawText(labelText, imageWidth + imageSize + _labelHorizontalPadding + LABEL_BOX_LEFT_MARGIN,
                        labelHeight / 2 + TEXT_TOP_PADDING, paint);

                    // Output the new image as bytes
                    newImage.Compress(Bitmap.CompressFormat.Png, 0, newImageStream);
                    newImageStream.Position = 0;
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed here, unlike the resize and read helpers,
                // which rethrow.
                var properties = new Dictionary<string, string>();
                properties.Add("Method", "AddLabelToImage");
                properties.Add("Info", "Something went wrong when trying add a label to an image");
                e.LogException(properties);
            }

            return newImageStream;
        }

        // This function takes a label's text and calculates it's optimum size. Includes configured margins/padding to the outside of the text.
        // Because this is for Java, everything's measured in physical/native pixels
        private double CalculateWidth(string text)
        {
            // Measured width is divided by density.
            var textWidth = GetTextWidth(text);
            var newWidth = textWidth;

            if (textWidth > MAX_LABEL_WIDTH)
            {                
                newWidth = MAX_LABEL_WIDTH;
            }
            else if (textWidth < MIN_LABEL_WIDTH)
            {     
                newWidth = MIN_LABEL_WIDTH;
            }

            // Padding is added after clamping, so the result can exceed MAX_LABEL_WIDTH.
            return newWidth + (_labelHorizontalPadding * 2);
        }

        // This function takes some text and returns it's width scaled by the display density
        private double GetTextWidth(string text)
        {
            // A throwaway TextView supplies a Paint with the label's size and typeface.
            Rect textBounds = new Rect();
            var textView = new TextView(Forms.Context);
            textView.TextSize = LABEL_FONT_SIZE;
            textView.SetTypeface(global::Android.Graphics.Typeface.Create(LABEL_FONT_NAME, TypefaceStyle.Bold), TypefaceStyle.Bold);
            textView.Paint.GetTextBounds(text, 0, text.Length, textBounds);

            int textWidth = textBounds.Width();
            return textWidth/_nativeScale;
        }

        /// <summary>
        /// Only called when the text is wider than MAX_LABEL_WIDTH, so text is non-empty here.
        /// </summary>
        private string TruncateLabelText(string text)
        {
            var truncationStringWidth = GetTextWidth(TRUNCATION_STRING);
            var availableWidthForText = MAX_LABEL_WIDTH - truncationStringWidth - (_labelHorizontalPadding/2);

            var stringLength = 0;
            double stringWidth = 0;
            var truncatedText = string.Empty;

            Rect textBounds = new Rect();
            var textView = new TextView(Forms.Context);
            textView.TextSize = LABEL_FONT_SIZE;
            textView.SetTypeface(global::Android.Graphics.Typeface.Create(LABEL_FONT_NAME, TypefaceStyle.Bold), TypefaceStyle.Bold);

            // Adds one character at a time until the measured width reaches the available width or
            // the text runs out.
            while ((availableWidthForText - stringWidth) > 0 && stringLength < text.Length)
            {
                truncatedText = truncatedText + text.Substring(stringLength++, 1);
                textView.Paint.GetTextBounds(truncatedText, 0, truncatedText.Length, textBounds);
                stringWidth = textBounds.Width()/_nativeScale;
            }

            // Steps back one character, dropping the one that crossed the limit.
            var endOfStatement = text.Substring(0, --stringLength);

            // If the overshoot was under 10 units, that last character is kept anyway.
            if (Math.Abs(availableWidthForText - stringWidth) < 10)
            {
                endOfStatement += text.Substring(stringLength, 1);
            }

            endOfStatement += TRUNCATION_STRING;
            
            textView.Paint.GetTextBounds(endOfStatement, 0, endOfStatement.Length, textBounds);
            float truncatedWidth = textBounds.Width()/_nativeScale;

            textView.Paint.GetTextBounds(text, 0, text.Length, textBounds);
            float originalWidth = textBounds.Width()/_nativeScale;

            // If adding "..." made the result no narrower than the original, the original text is
            // used instead.
            if (originalWidth <= truncatedWidth)
            {
                return text;
            }

            return endOfStatement;
        }

        private byte[] ResizeTheImage(Bitmap image, int width, int height)
        {
            try
            {
                // Filtering is off, so scaling uses nearest-neighbour sampling.
                Bitmap resizedImage = Bitmap.CreateScaledBitmap(image, width, height, false);

                using (MemoryStream scaledImageStream = new MemoryStream())
                {
                    resizedImage.Compress(Bitmap.CompressFormat.Png, 100, scaledImageStream);
                    return scaledImageStream.ToArray();
                }
            }
            catch (Exception e)
            {
                var properties = new Dictionary<string, string>();
                properties.Add("Method", "ResizeTheImage");

                e.LogException(properties);

                throw;
            }            
        }

        private byte[] GetImageData(string imagePath)
        {
            byte[] imageData = new byte[0];
            try
            {
                AssetManager assets = global::Android.App.Application.Context.Assets;

                var input = assets.Open(imagePath);
                imageData = ReadFully(input);
            }
            catch (Exception e)
            {
                var properties = new Dictionary<string, string>();
                properties.Add("Method", "GetImageData");

                e.LogException(properties);

                throw;
            }

            return imageData;
        }

        private byte[] ReadFully(Stream input)
        {
            try
            {
                // Copies in 16 KB chunks until Read returns 0.
                byte[] buffer = new byte[16384];
                using (MemoryStream ms = new MemoryStream())
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {
                var properties = new Dictionary<string, string>();
                properties.Add("Method", "ReadFully");

                e.LogException(properties);

                throw;
            }
            
        }
    }
}
