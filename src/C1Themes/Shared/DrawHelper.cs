/*
 * Draws an image into a rectangle according to a scaling mode and an alignment. RenderImage is the
 * entry point: it stretches the image, tiles it, nine-slices it through TileStretchImage, or sizes
 * it and places it with AlignRectangle. When the placed image spills outside the target, it is
 * clipped to the target.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace C1.Win.C1Themes.Shared
{
	internal static class DrawHelper
	{
		/// <summary>
		/// Shifts r by the slack between the two sizes, so r must start at the top-left of bounds.
		/// Example: bounds 100x50 and r 40x20 give w=60 and h=30, so CenterCenter shifts by
		/// (30,15). When r is larger the slack is negative and r moves up or left.
		/// </summary>
		static Rectangle AlignRectangle(Rectangle bounds, Rectangle r, ImageAlignment align)
		{
			int w = bounds.Width - r.Width;
			int h = bounds.Height - r.Height;

			switch (align)
			{
				case ImageAlignment.CenterCenter:
					r.Offset(w / 2, h / 2);
					break;
				case ImageAlignment.CenterTop:
					r.Offset(w / 2, 0);
					break;
				case ImageAlignment.CenterBottom:
					r.Offset(w / 2, h);
					break;
				case ImageAlignment.LeftCenter:
					r.Offset(0, h / 2);
					break;
				case ImageAlignment.LeftTop:
					break;
				case ImageAlignment.LeftBottom:
					r.Offset(0, h);
					break;
				case ImageAlignment.RightCenter:
					r.Offset(w, h / 2);
					break;
				case ImageAlignment.RightTop:
					r.Offset(w, 0);
					break;
				case ImageAlignment.RightBottom:
					r.Offset(w, h);
					break;
			}

			return r;
		}

		private static void TileStretchImage(Graphics g, Image img, Rectangle r, ImageScaling scale)
		{
			// Each pad is a third of the smaller of image and target in that direction, never
			// below 1. A 30x30 image in 120x60 gives 10x10: corners copy 1:1, edges stretch along
			// one axis, and the centre stretches both ways.
			Size pad = new Size(Math.Max(1, Math.Min(img.Width / 3, r.Width / 3)),
								Math.Max(1, Math.Min(img.Height / 3, r.Height / 3)));

			// Zeroing one pad drops the corners and that pair of edges. In the horizontal mode,
			// for example, only the left and right columns keep their pixel width.
			if (scale == ImageScaling.TileStretchHorizontal)
				pad.Height = 0;
			else if (scale == ImageScaling.TileStretchVertical)
				pad.Width = 0;

			Rectangle destRect;
			Rectangle srcRect;

			if (pad.Height > 0 && pad.Width > 0)
			{
				destRect = new Rectangle(r.Location, pad);
				srcRect = new Rectangle(Point.Empty, pad);
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

				destRect.X = r.Right - pad.Width;
				srcRect.X = img.Width - pad.Width;
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

				destRect = new Rectangle(new Point(r.X, r.Bottom - pad.Height), pad);
				srcRect = new Rectangle(new Point(0, img.Height - pad.Height), pad);
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

				destRect.X = r.Right - pad.Width;
				srcRect.X = img.Width - pad.Width;
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
			}

			if (pad.Height > 0)
			{
				destRect = new Rectangle(r.X + pad.Width, r.Y, r.Width - 2 * pad.Width, pad.Height);
				srcRect = new Rectangle(pad.Width, 0, img.Width - 2 * pad.Width, pad.Height);
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

				destRect.Y = r.Bottom - pad.Height;
				srcRect.Y = img.Height - pad.Height;
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
			}

			if (pad.Width > 0)
			{
				destRect = new Rectangle(r.X, r.Y + pad.Height, pad.Width, r.Height - 2 * pad.Height);
				srcRect = new Rectangle(0, pad.Height, pad.Width, img.Height - 2 * pad.Height);
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

				destRect.X = r.Right - pad.Width;
				srcRect.X = img.Width - pad.Width;
				g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
			}

			destRect = new Rectangle(r.X + pad.Width, r.Y + pad.Height, r.Width - 2 * pad.Width, r.Height - 2 * pad.Height);
			srcRect = new Rectangle(pad.Width, pad.Height, img.Width - 2 * pad.Width, img.Height - 2 * pad.Height);
			g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
		}

		internal static void RenderImage(Graphics g, Image img, Rectangle rc, ImageScaling scale, ImageAlignment align)
		{
			float scaleX = 1, scaleY = 1;

			// Scale uses one factor for both axes, the smaller ratio, then falls into Clip, which
			// otherwise keeps factor 1. A 200x100 image in a 100x100 rc gives 0.5 and a 100x50
			// image, which CenterCenter places 25 pixels down.
			switch (scale)
			{
				case ImageScaling.Hide:
					return;
				case ImageScaling.Stretch:
					g.DrawImage(img, rc);
					break;
				case ImageScaling.TileStretch:
				case ImageScaling.TileStretchHorizontal:
				case ImageScaling.TileStretchVertical:
					TileStretchImage(g, img, rc, scale);
					break;
				case ImageScaling.Tile:
					using (TextureBrush br = new TextureBrush(img, WrapMode.Tile))
					{
						// Starts the tiles at the top-left of rc instead of at the Graphics
						// origin.
						br.TranslateTransform(rc.X, rc.Y);
						g.FillRectangle(br, rc);
					}
					break;
				case ImageScaling.Scale:
					{
						Size sizeImage = img.Size;
						// An image with zero width or height keeps factor 1 instead of dividing by
						// zero.
						if (sizeImage.Width > 0 && sizeImage.Height > 0)
						{
							scaleX = scaleY = Math.Min((float)rc.Width / (float)sizeImage.Width, (float)rc.Height / (float)sizeImage.Height);
						}
						goto case ImageScaling.Clip;
					}
				case ImageScaling.Clip:
					{
						Rectangle rcImage = rc;
						rcImage.Width = (int)((float)img.Width * scaleX + 0.5f);
						rcImage.Height = (int)((float)img.Height * scaleY + 0.5f);

						rcImage = AlignRectangle(rc, rcImage, align);

						if (rc.Contains(rcImage))
							g.DrawImage(img, rcImage);
						else
						{
							Image bmp = null;
							// A metafile is first copied into a Bitmap, and the Bitmap is drawn in
							// its place.
							if (img is Metafile)
							{
								img = bmp = new Bitmap(img);
							}
							// The Region read from g.Clip is restored after the draw, which undoes
							// IntersectClip; the using then disposes it.
							using (Region r = g.Clip)
							{
								g.IntersectClip(rc);
								g.DrawImage(img, rcImage);
								g.Clip = r;
							}
							// The bitmap made from a metafile is this call's own.
							if (bmp != null) bmp.Dispose();
						}
					}
					break;
			}
		}
	}
}
