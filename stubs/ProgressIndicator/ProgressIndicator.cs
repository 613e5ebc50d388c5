/*
 * Stand-in for the third-party ProgressIndicator spinner control that BTPairingTool's MainForm uses and
 * that no package registry serves: a Control that, while started, draws NumberOfCircles dots around a
 * ring and turns the NumberOfVisibleCircles lit ones one step each AnimationSpeed milliseconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ProgressIndicator
{
    /// <summary>
    /// Animates a ring of dots on a timer: each Tick advances mStep modulo NumberOfCircles and
    /// repaints, and OnPaint draws the lit dots only while the timer runs, each one step behind the
    /// previous and fainter.
    /// </summary>
    public class ProgressIndicator : Control
    {
        private readonly Timer mTimer = new Timer();
        private int mStep;

        public ProgressIndicator()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            CircleColor = Color.DarkGray;
            CircleSize = 1F;
            NumberOfCircles = 8;
            NumberOfVisibleCircles = 8;
            AnimationSpeed = 100;
            mTimer.Tick += (s, e) => { mStep = (mStep + 1) % Math.Max(1, NumberOfCircles); Invalidate(); };
        }

        public int AnimationSpeed { get { return mTimer.Interval; } set { mTimer.Interval = Math.Max(1, value); } }
        public Color CircleColor { get; set; }
        public float CircleSize { get; set; }
        public int NumberOfCircles { get; set; }
        public int NumberOfVisibleCircles { get; set; }
        public float Percentage { get; set; }

        public void Start() { mTimer.Start(); }
        public void Stop() { mTimer.Stop(); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!mTimer.Enabled || NumberOfCircles < 1) return;
            float radius = Math.Min(Width, Height) / 2F;
            float dot = radius / 3F * CircleSize;
            float ring = radius - dot / 2F - 1F;
            for (int i = 0; i < NumberOfVisibleCircles && i < NumberOfCircles; i++)
            {
                double angle = 2 * Math.PI * (mStep - i) / NumberOfCircles;
                int alpha = 255 - i * 200 / Math.Max(1, NumberOfVisibleCircles);
                using (Brush brush = new SolidBrush(Color.FromArgb(alpha, CircleColor)))
                    e.Graphics.FillEllipse(brush, radius + ring * (float)Math.Cos(angle) - dot / 2F, radius + ring * (float)Math.Sin(angle) - dot / 2F, dot, dot);
            }
        }
    }
}
