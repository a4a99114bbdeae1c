/*
 * Renders a WPF element at a given scale onto a white background and saves it as a JPEG file. The
 * element is painted through a VisualBrush inside a DrawingVisual under a scale transform. That
 * visual is then rasterized into a bitmap sized from the element's actual size times the scale.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 把界面保存为图片
    /// </summary>
    public class SaveImageHelper
    {
        /// <summary>
        /// 按比例渲染控件，保存为JPG图片
        /// </summary>
        /// <param name="element">控件</param>
        /// <param name="scale">放大比例</param>
        /// <param name="fileName">图片文件</param>
        public static void GetJpgImage(FrameworkElement element, double scale, string fileName)
        {
            // Sizes are truncated: an element 300.7 wide at scale 2 gives 601 pixels. An element
            // not yet laid out has ActualWidth 0.
            int width = (int)(element.ActualWidth * scale);
            int height = (int)(element.ActualHeight * scale);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                // The white fill is drawn first, before the transform, in pixel units. JPEG has no
                // transparency, so transparent areas would otherwise come out black.
                context.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
                context.PushTransform(new ScaleTransform(scale, scale));
                // The brush shows the element's own box, not the bounds of what it draws, so nothing is stretched.
                VisualBrush brush = new VisualBrush(element) { Viewbox = new Rect(0, 0, element.ActualWidth, element.ActualHeight), ViewboxUnits = BrushMappingMode.Absolute };
                context.DrawRectangle(brush, null, new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            }
            // At 96 DPI one device-independent unit is one pixel, so the scaled drawing fills
            // width × height exactly.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // FileMode.Create overwrites an existing file.
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }
    }
}
