// Stand-in for the SeldaVio CAM WPF capture control, which drives the camera device. It offers
// one stand-in device: the preview is a grey surface, and a capture saves it as a PNG file.
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SeldaVioCAM.Wpf.ControlLibrary
{
    public class SeldaVioCAMCapture : UserControl
    {
        public string[] DevicesVideo { get; } = { "SeldaVio CAM stand-in camera" };

        public int VideoDeviceIndex { get; set; }

        public void StartPreview()
        {
            Background = Brushes.Gray;
        }

        /// <summary>Saves what the preview shows and returns the file's path.</summary>
        public string CaptureFrame()
        {
            var bitmap = new RenderTargetBitmap(Math.Max(1, (int)ActualWidth), Math.Max(1, (int)ActualHeight), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            string path = Path.Combine(Path.GetTempPath(), $"SeldaVioCAM_{DateTime.Now:yyyyMMdd_HHmmss_fff}.png");
            using (FileStream file = File.Create(path))
            {
                encoder.Save(file);
            }
            return path;
        }
    }
}
