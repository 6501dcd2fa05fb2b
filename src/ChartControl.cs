using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace BradeBex
{
    /// <summary>
    /// Draws a data model's series with GDI+: lines, smoothed splines, spline areas filled down to
    /// 0, and ranges filled between their two y values. The tooltip shows the series' text for
    /// the point under the mouse.
    /// </summary>
    public class ChartControl : Control
    {
        /// <summary>
        /// Colours for series without their own SeriesColor, picked by series position and
        /// repeating every five series.
        /// </summary>
        private static readonly Color[] s_palette = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.DarkOrange, Color.MediumPurple };
        private const int TICK_COUNT = 5;

        private IDataModel _model;
        /// <summary>
        /// Never null: SetData replaces a null series array with an empty one.
        /// </summary>
        private ISeriesDataModel[] _series = new ISeriesDataModel[0];
        private ToolTip _toolTip = new ToolTip();
        private string _toolTipText = string.Empty;
        private double _yMin;
        private double _yMax;

        public ChartControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.White;
        }

        public ISeriesDataModel[] Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Shows the series of a model; null series leave the chart empty.
        /// </summary>
        public void SetData(IDataModel model, ISeriesDataModel[] series)
        {
            _model = model;
            _series = series ?? new ISeriesDataModel[0];
            // The y range starts at 0 and only widens, so 0 always lies inside it and the zero
            // line at the bottom of OnPaint stays within the plot area.
            _yMin = 0;
            _yMax = 0;
            foreach (ISeriesDataModel s in _series)
            {
                for (int i = 0; i < s.XCount; i++)
                {
                    if (!s.IsEmpty(i))
                    {
                        // The lowest y is read from index 0 and the highest from the last y index,
                        // which is index 1 for an AreaRange.
                        _yMin = Math.Min(_yMin, s.GetY(i, 0));
                        _yMax = Math.Max(_yMax, s.GetY(i, YCount(s) - 1));
                    }
                }
            }
            // A flat range would make ToPoint divide by zero. For example, if every value is 0,
            // the range becomes 0 to 1.
            if (_yMax - _yMin < 1e-9)
            {
                _yMax = _yMin + 1;
            }
            Invalidate();
        }

        private Rectangle PlotArea
        {
            // Margins are 60 left, 30 top, 20 right and 50 below, leaving room for the tick labels
            // and axis labels. Math.Max keeps the size at least 1 when the control is very small.
            get { return new Rectangle(60, 30, Math.Max(1, Width - 80), Math.Max(1, Height - 80)); }
        }

        private static int YCount(ISeriesDataModel series)
        {
            // An AreaRange point carries two y values, low at index 0 and high at index 1. Every
            // other type carries one.
            return (series.SeriesType == SeriesType.AreaRange) ? 2 : 1;
        }

        private Color GetColor(int index)
        {
            Color color = _series[index].SeriesColor;
            return color.IsEmpty ? s_palette[index % s_palette.Length] : color;
        }

        private PointF ToPoint(double x, double y)
        {
            Rectangle area = PlotArea;
            // Screen y grows downward, so py is measured up from area.Bottom. _yMin maps to the
            // bottom edge and _yMax to the top edge.
            float px = area.Left + (float)((x - _model.XAxisMin) / (_model.XAxisMax - _model.XAxisMin) * area.Width);
            float py = area.Bottom - (float)((y - _yMin) / (_yMax - _yMin) * area.Height);
            return new PointF(px, py);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_model == null)
            {
                return;
            }
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle area = PlotArea;

            // The bound is inclusive, so six grid lines split each axis into five equal steps. For
            // example, x from 0 to 100 gives 0, 20, 40, 60, 80 and 100.
            for (int i = 0; i <= TICK_COUNT; i++)
            {
                double x = _model.XAxisMin + i * (_model.XAxisMax - _model.XAxisMin) / TICK_COUNT;
                double y = _yMin + i * (_yMax - _yMin) / TICK_COUNT;
                // Only one coordinate of each point is used: X for the vertical grid line and Y
                // for the horizontal one.
                PointF xTick = ToPoint(x, _yMin);
                PointF yTick = ToPoint(_model.XAxisMin, y);
                g.DrawLine(Pens.Gainsboro, xTick.X, area.Top, xTick.X, area.Bottom);
                g.DrawLine(Pens.Gainsboro, area.Left, yTick.Y, area.Right, yTick.Y);
                g.DrawString(x.ToString("0.##"), Font, Brushes.Black, xTick.X - 10, area.Bottom + 4);
                g.DrawString(y.ToString("0.##"), Font, Brushes.Black, 4, yTick.Y - 7);
            }
            PointF zero = ToPoint(_model.XAxisMin, 0);
            g.DrawLine(Pens.Gray, area.Left, zero.Y, area.Right, zero.Y);
            g.DrawRectangle(Pens.Gray, area);
            g.DrawString(_model.XAxisLabel, Font, Brushes.Black, area.Left + area.Width / 2 - 50, area.Bottom + 24);
            g.DrawString(_model.YAxisLabel, Font, Brushes.Black, 4, 8);

            // Series are drawn in array order, so later series paint over earlier ones.
            for (int s = 0; s < _series.Length; s++)
            {
                DrawSeries(g, _series[s], GetColor(s));
            }

            float legendY = area.Top + 4;
            // Series that share a name share one legend entry, which shows the colour of the first
            // series with that name.
            foreach (string name in _series.Select(s => s.Name).Distinct())
            {
                int index = Array.FindIndex(_series, s => s.Name == name);
                using (Brush brush = new SolidBrush(GetColor(index)))
                {
                    g.FillRectangle(brush, area.Right - 150, legendY + 3, 10, 10);
                }
                g.DrawString(name, Font, Brushes.Black, area.Right - 136, legendY);
                legendY += 16;
            }
        }

        private void DrawSeries(Graphics g, ISeriesDataModel series, Color color)
        {
            // upper holds the drawn values. lower holds the matching baseline, which is 0 or, for
            // a range, the low value.
            List<PointF> upper = new List<PointF>();
            List<PointF> lower = new List<PointF>();
            for (int i = 0; i < series.XCount; i++)
            {
                if (!series.IsEmpty(i))
                {
                    bool range = (series.SeriesType == SeriesType.AreaRange);
                    upper.Add(ToPoint(series.GetX(i), series.GetY(i, range ? 1 : 0)));
                    lower.Add(ToPoint(series.GetX(i), range ? series.GetY(i, 0) : 0));
                }
            }
            // DrawLines and DrawCurve need at least two points. With fewer, nothing is drawn, not
            // even the data point markers.
            if (upper.Count < 2)
            {
                return;
            }

            using (Pen pen = new Pen(color, 2))
            using (Brush fill = new SolidBrush(Color.FromArgb(90, color)))
            {
                switch (series.SeriesType)
                {
                    case SeriesType.Line:
                        g.DrawLines(pen, upper.ToArray());
                        break;
                    case SeriesType.Spline:
                        g.DrawCurve(pen, upper.ToArray());
                        break;
                    case SeriesType.SplineArea:
                        using (GraphicsPath path = new GraphicsPath())
                        {
                            path.AddCurve(upper.ToArray());
                            // These two lines close the area down to the zero baseline: down at
                            // the last x, then back along the baseline to the first x. CloseFigure
                            // then joins it to the start of the curve.
                            path.AddLine(upper[upper.Count - 1], lower[lower.Count - 1]);
                            path.AddLine(lower[lower.Count - 1], lower[0]);
                            path.CloseFigure();
                            g.FillPath(fill, path);
                        }
                        g.DrawCurve(pen, upper.ToArray());
                        break;
                    case SeriesType.AreaRange:
                        // Reversing lower makes the outline run along the high values left to
                        // right and return along the low values, so the polygon does not cross
                        // itself.
                        lower.Reverse();
                        g.FillPolygon(fill, upper.Concat(lower).ToArray());
                        break;
                }
                if (series.ShowDataPoints)
                {
                    // Markers go on the upper points only, so the low values of a range get none.
                    foreach (PointF point in upper)
                    {
                        g.FillEllipse(Brushes.Black, point.X - 2, point.Y - 2, 4, 4);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the tooltip of the series point nearest to the mouse.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_model == null)
            {
                return;
            }
            string text = string.Empty;
            // Only points within 20 pixels of the mouse count. If none is that close, the text
            // stays empty and the tooltip is hidden.
            double best = 20;
            foreach (ISeriesDataModel series in _series)
            {
                for (int i = 0; i < series.XCount; i++)
                {
                    // This check stops the loop at once for empty points, so they are never
                    // hit-tested.
                    for (int y = 0; (y < YCount(series)) && !series.IsEmpty(i); y++)
                    {
                        PointF point = ToPoint(series.GetX(i), series.GetY(i, y));
                        double distance = Math.Sqrt(Math.Pow(point.X - e.X, 2) + Math.Pow(point.Y - e.Y, 2));
                        // The comparison is strict, so when two points are equally close the first
                        // one found wins.
                        if (distance < best)
                        {
                            best = distance;
                            text = series.GetToolTip(i, y);
                        }
                    }
                }
            }
            // The tooltip is shown again only when its text changes, so moving the mouse around
            // the same point does not re-show or move it.
            if (text != _toolTipText)
            {
                _toolTipText = text;
                if (text.Length > 0)
                {
                    // The 12-pixel offset keeps the tooltip from sitting under the cursor.
                    _toolTip.Show(text, this, e.X + 12, e.Y + 12);
                }
                else
                {
                    _toolTip.Hide(this);
                }
            }
        }
    }
}
