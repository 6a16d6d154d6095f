/*
 * Shrinks an image to fit a target width or height while keeping its aspect ratio, and returns the
 * re-encoded bytes. Input that needs no shrinking, or a zero or negative limit, comes back as the
 * same array.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace Cydemex.TalroZa.Server.Common.Utilities
{
	public static class ImageUtilities
	{
		public static byte[] ReSizePhoto(byte[] bytes, float width, float height)
		{
			bool isChanged = false;

			Image img = null;
			// The image is copied so that it does not need the stream after this.
			using (MemoryStream ms = new MemoryStream(bytes, true))
			using (Image original = Image.FromStream(ms))
				img = new Bitmap(original);

			if (img != null && width > 0 && height > 0)
			{
				// Height-to-width ratio. When the image is too wide, width alone sets the scale
				// and the height is derived without checking the height limit again, so 2000x1000
				// with limits 500x100 gives 500x250. The height limit applies only when the image
				// is not too wide.
				float gaps = (float.Parse(img.Height.ToString()) / float.Parse(img.Width.ToString()));

				if (img.Width > width)
				{
					height = gaps * width;
					isChanged = true;
				}
				else if (img.Height > height)
				{
					width = height / gaps;
					isChanged = true;
				}
			}

			if (isChanged)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					// The float size is truncated to whole pixels. The white fill beneath the
					// drawing makes any transparent areas white.
					using (Bitmap myBitmap = new Bitmap((int)width,(int) height))
					{
						using (Graphics myGraphics = Graphics.FromImage(myBitmap))
						{
							myGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

							myGraphics.FillRectangle(Brushes.White, 0, 0, width, height);

							myGraphics.DrawImage(img, 0, 0, width, height);
						}


						ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();

						EncoderParameters param = new EncoderParameters(1);
						param.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);

						// Saves with the encoder at index 1 of the installed encoder list, at
						// quality 100.
						myBitmap.Save(ms, info[1], param);
					}						

					return ms.ToArray();
				}
			}
			else
			{
				return bytes;
			}
		}
	}
}
