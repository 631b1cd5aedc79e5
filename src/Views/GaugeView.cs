/*
 * Draws a half-circle gauge as one arc per range, plus a needle from the centre of the arcs'
 * circle to the angle of the current value. setRanges replaces the ranges and redraws. setValue
 * picks a range for the value, works out the needle angle from that range's straight-line mapping
 * or from the nearer end, and redraws. OnDraw paints from ranges, currentRange and needleAngle.
 * CurrentTitle and CurrentColor report the range chosen by the last setValue. setRanges leaves
 * currentRange and needleAngle alone, so call setValue again after it.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using System;

namespace IxviVel.Views
{
    /// <summary>
    /// Half-circle gauge: coloured ranges drawn as arcs and a needle pointing at the value
    /// </summary>
    public class GaugeView : View
    {
        /// <summary>
        /// A part of the gauge, from StartValue to EndValue (which may run downwards), drawn from StartAngle over SweepAngle
        /// </summary>
        public class Range
        {
            public float StartAngle { get; set; }
            public float SweepAngle { get; set; }
            public float StartValue { get; set; }
            public float EndValue { get; set; }
            public Color Color { get; set; }
            public bool AntiAlias { get; set; }
            public Paint.Style Style { get; set; }
            public float StrokeWidth { get; set; }
            public string Title { get; set; }

            public bool Holds(float value)
            {
                return value >= Math.Min(StartValue, EndValue) && value <= Math.Max(StartValue, EndValue);
            }

            /// <summary>
            /// Angle of a value held by this range
            /// </summary>
            public float AngleOf(float value)
            {
                // Maps the value proportionally onto the range's sweep. For example, with
                // StartValue 0, EndValue 50, StartAngle 180 and SweepAngle 90, the value 25 gives
                // 180 + 90 * 25 / 50 = 225.
                return StartAngle + SweepAngle * (value - StartValue) / (EndValue - StartValue);
            }
        }

        private Range[] ranges = new Range[0];
        private Range currentRange;
        private float needleAngle;

        public GaugeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string CurrentTitle
        {
            get { return currentRange?.Title; }
        }

        public Color CurrentColor
        {
            get { return currentRange == null ? Color.Transparent : currentRange.Color; }
        }

        public void setRanges(params Range[] gaugeRanges)
        {
            ranges = gaugeRanges;
            Invalidate();
        }

        /// <summary>
        /// Move the needle to the value; a value beyond the ends stops at the nearest end
        /// </summary>
        public void setValue(float value)
        {
            currentRange = null;
            // Both ends of a range count as held, and the loop stops at the first match. A value
            // on a boundary shared by two ranges therefore goes to the one earlier in the array.
            foreach (Range range in ranges)
            {
                if (range.Holds(value))
                {
                    currentRange = range;
                    needleAngle = range.AngleOf(value);
                    break;
                }
            }

            if (currentRange == null && ranges.Length > 0)
            {
                Range first = ranges[0];
                Range last = ranges[ranges.Length - 1];
                // Compares the distance to the first range's StartValue with the distance to the
                // last range's EndValue. This relies on the array running from one end of the
                // scale to the other. For example, with ends 0 and 100 the value -5 is 5 from the
                // start and 105 from the end, so the needle rests at first.StartAngle. A tie goes
                // to the last range.
                bool beforeFirst = Math.Abs(value - first.StartValue) < Math.Abs(value - last.EndValue);
                currentRange = beforeFirst ? first : last;
                needleAngle = beforeFirst ? first.StartAngle : last.StartAngle + last.SweepAngle;
            }

            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // The half circle needs a width equal to its diameter and a height of half that. Size
            // is therefore the largest diameter that fits: a 400 by 150 canvas gives min(400, 300)
            // = 300.
            float size = Math.Min(canvas.Width, canvas.Height * 2f);
            float margin = 0;
            foreach (Range range in ranges)
            {
                // Insets the oval by half the widest stroke so the thickest arc stays inside the
                // square. The same margin sets the needle's thickness (margin / 3) and the hub's
                // radius (margin / 2). For example, a 30 px stroke gives a margin of 15, a 5 px
                // needle and a hub radius of 7.5.
                margin = Math.Max(margin, range.StrokeWidth / 2);
            }
            RectF oval = new RectF(margin, margin, size - margin, size - margin);

            foreach (Range range in ranges)
            {
                Paint paint = new Paint() { Color = range.Color, AntiAlias = range.AntiAlias, StrokeWidth = range.StrokeWidth };
                paint.SetStyle(range.Style);
                // Angles are in degrees, clockwise from three o'clock, so an upper half circle
                // starts at 180 and sweeps 180. Passing false for useCenter draws only the arc,
                // with no lines to the centre.
                canvas.DrawArc(oval, range.StartAngle, range.SweepAngle, false, paint);
            }

            // currentRange is null only while there are no ranges or before the first setValue, so
            // no needle is drawn then.
            if (currentRange != null)
            {
                float center = size / 2;
                double radians = needleAngle * Math.PI / 180;
                Paint needle = new Paint() { Color = Color.ParseColor("#404040"), AntiAlias = true, StrokeWidth = margin / 3 };
                needle.SetStyle(Paint.Style.Fill);
                // The tip lies at the arcs' own radius (center - margin), so it reaches the middle
                // of the arc stroke. Because y grows downwards, an angle of 270 gives cos 0 and
                // sin -1, which points straight up.
                canvas.DrawLine(center, center, center + (float)(Math.Cos(radians) * (center - margin)), center + (float)(Math.Sin(radians) * (center - margin)), needle);
                canvas.DrawCircle(center, center, margin / 2, needle);
            }
        }
    }
}
