/*
 * Draws a bitmap cropped to a circle, with an optional ring around it. The constructor builds two
 * anti-aliased paints: one fills with the bitmap through a clamped shader, the other strokes the
 * ring. OnBoundsChange sets the inset rectangle that Draw uses, so drawing depends on bounds
 * having been set first.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Dralenix.App.Evnovan.AndroidApp
{
	/// <summary>
	/// Draws a bitmap cropped to a circle, inside a ring of the given width and colour.
	/// </summary>
	public class CircularDrawableWithBorder : Drawable
	{
		readonly Bitmap bitmap;
		readonly Paint paint;
		readonly Paint borderPaint;
		readonly int margin;
		readonly int borderWidth;
		RectF rect = new RectF();

		public CircularDrawableWithBorder(Bitmap bitmap, int margin, int borderWidth, Color borderColor)
		{
			this.bitmap = bitmap;
			this.margin = margin;
			this.borderWidth = borderWidth;

			paint = new Paint(PaintFlags.AntiAlias);
			paint.SetShader(new BitmapShader(bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp));

			borderPaint = new Paint(PaintFlags.AntiAlias);
			borderPaint.SetStyle(Paint.Style.Stroke);
			borderPaint.StrokeWidth = borderWidth;
			borderPaint.Color = borderColor;
		}

		protected override void OnBoundsChange(Rect bounds)
		{
			base.OnBoundsChange(bounds);
			// The rectangle is inset by margin on every side; with 100×80 bounds and margin 5 it
			// spans 5 to 95 across and 5 to 75 down.
			rect.Set(margin, margin, bounds.Width() - margin, bounds.Height() - margin);
		}

		public override void Draw(Canvas canvas)
		{
			// The radius is half the shorter side, so a non-square area gets a centred circle; a
			// 90×70 rectangle gives radius 35.
			var radius = System.Math.Min(rect.Width(), rect.Height()) / 2;
			canvas.DrawCircle(rect.CenterX(), rect.CenterY(), radius, paint);
			if (borderWidth > 0)
			{
				// A stroke is centred on its path, so pulling the radius in by half the border
				// keeps the whole ring inside the circle; width 4 on radius 35 draws at 33.
				canvas.DrawCircle(rect.CenterX(), rect.CenterY(), radius - borderWidth / 2f, borderPaint);
			}
		}

		public override int Opacity
		{
			// Translucent is reported because the corners outside the circle stay transparent.
			get { return (int)Format.Translucent; }
		}

		public override void SetAlpha(int alpha)
		{
			// Alpha and the colour filter affect only the bitmap paint, not the ring.
			paint.Alpha = alpha;
		}

		public override void SetColorFilter(ColorFilter cf)
		{
			paint.SetColorFilter(cf);
		}
	}
}
