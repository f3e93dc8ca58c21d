/*
 * Keeps a rolling history of the four outputs' voltage and current readings and plots it in two
 * stacked panels, with voltages above and currents below. Each NewStatus call copies the device's
 * readings into a timestamped Sample, drops the oldest once more than MaxSamples are held, and
 * invalidates. Chart_Paint splits the client area and calls DrawTraces once per quantity with a
 * selector, so both panels share one scaling and drawing path. Window placement is read from
 * Program.Settings in the constructor and written back only when SaveLocAndSize is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// Draws the unit's voltage and current readings over time, one trace for each output in the
    /// output's colour on the plate.
    /// </summary>
    public class Chart : Form
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Chart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "Chart";
            this.Text = "Charts";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Chart_Paint);
            this.Resize += new System.EventHandler(this.Chart_Resize);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// At two updates a second this keeps the last ten minutes.
        /// </summary>
        const int MaxSamples = 1200;
        /// <summary>
        /// Left gap in pixels kept free for the scale labels, which DrawTraces writes at x = 2.
        /// </summary>
        const int PlotMargin = 60;

        /// <summary>
        /// Indexed by output number 0 to 3 in DrawTraces, so it must keep four entries.
        /// </summary>
        static readonly Color[] OutputColours = { Color.Cyan, Color.Red, Color.Yellow, Color.Black };

        private class Sample
        {
            public DateTime Time;
            public double[] Voltage = new double[4];
            public double[] Current = new double[4];
        }

        private readonly List<Sample> History = new List<Sample>();

        public Chart()
        {
            InitializeComponent();
            DoubleBuffered = true;
            Icon = Properties.Resources.app;

            // Restored the way Form1 restores its own place.
            if (Program.Settings.ChartLocationAndSizeValid)
            {
                // A maximized window gets only its state back. Otherwise the saved rectangle is
                // used only when OnScreen.IsOnScreen accepts it; failing that, the form keeps its
                // default start position.
                if (Program.Settings.ChartWindowState == FormWindowState.Maximized)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                else if (OnScreen.IsOnScreen(new Rectangle(Program.Settings.ChartWindowLocation, Program.Settings.ChartWindowSize)))
                {
                    // Without a Manual start position, the form would ignore Location when first
                    // shown.
                    this.StartPosition = FormStartPosition.Manual;
                    this.Location = Program.Settings.ChartWindowLocation;
                    this.Size = Program.Settings.ChartWindowSize;
                }
            }
        }

        /// <summary>
        /// Records the unit's readings at this moment and repaints.
        /// </summary>
        public void NewStatus(HW.I430 device)
        {
            var sample = new Sample { Time = DateTime.Now };
            for (int i = 0; i < 4; i++)
            {
                sample.Voltage[i] = device.Readings[i].Voltage;
                sample.Current[i] = device.Readings[i].Current;
            }
            History.Add(sample);
            // The list grows by one each call and loses its first element once past MaxSamples, so
            // at most 1200 samples are held.
            if (History.Count > MaxSamples)
            {
                History.RemoveAt(0);
            }
            Invalidate();
        }

        public void SaveLocAndSize()
        {
            Program.Settings.ChartWindowLocation = Location;
            Program.Settings.ChartWindowSize = Size;
            Program.Settings.ChartWindowState = WindowState;
            Program.Settings.ChartLocationAndSizeValid = true;
        }

        private void Chart_Resize(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void Chart_Paint(object sender, PaintEventArgs e)
        {
            // Voltages in the upper half, currents in the lower half.
            int half = ClientSize.Height / 2;
            // Each panel is half the height less 30 pixels. Example: a 600 by 400 client gives
            // half = 200, top = (60, 10, 530, 170) and bottom = (60, 210, 530, 170).
            var top = new Rectangle(PlotMargin, 10, ClientSize.Width - PlotMargin - 10, half - 30);
            var bottom = new Rectangle(PlotMargin, half + 10, ClientSize.Width - PlotMargin - 10, half - 30);
            // Both panels have the same size, so checking top alone decides whether to draw
            // anything at all.
            if (top.Width < 10 || top.Height < 10)
            {
                return;
            }
            DrawTraces(e.Graphics, top, "V", s => s.Voltage);
            DrawTraces(e.Graphics, bottom, "µA", s => s.Current);
        }

        private void DrawTraces(Graphics g, Rectangle area, string unit, Func<Sample, double[]> values)
        {
            g.FillRectangle(Brushes.Gray, area);
            g.DrawRectangle(Pens.Black, area);

            // The scale always includes 0, spans at least 1 unit and leaves a tenth of room above
            // and below, so traces at the extremes stay clear of the frame.
            double max = History.Select(s => values(s).Max()).DefaultIfEmpty(0).Max();
            // Each sample contributes the largest and smallest of its four values.
            // DefaultIfEmpty(0) keeps Max and Min from throwing on an empty history.
            double min = History.Select(s => values(s).Min()).DefaultIfEmpty(0).Min();
            max = Math.Max(max, 0);
            min = Math.Min(min, 0);
            // Example: voltages all between 0 and 0.4 give max 0.4 and min 0. The span is below 1,
            // so max becomes 1, and room 0.1 then gives a scale from -0.1 to 1.1.
            if (max - min < 1)
            {
                max = min + 1;
            }
            double room = (max - min) / 10;
            max += room;
            min -= room;

            g.DrawString(max.ToString("G4") + " " + unit, Font, Brushes.Black, 2, area.Top);
            g.DrawString(min.ToString("G4") + " " + unit, Font, Brushes.Black, 2, area.Bottom - Font.Height);
            // Maps a value to a y pixel, with min on area.Bottom and max on area.Top. With min
            // -0.1, max 1.1 and a height of 170, zero sits about 14 pixels above the bottom.
            float zeroY = (float)(area.Bottom - (0 - min) / (max - min) * area.Height);
            g.DrawLine(Pens.DarkGray, area.Left, zeroY, area.Right, zeroY);
            g.DrawString("0 " + unit, Font, Brushes.Black, 2, zeroY - Font.Height / 2);
            if (History.Count == 0)
            {
                return;
            }

            // Time runs across, from the oldest sample kept to now.
            DateTime start = History[0].Time;
            // The span is at least one second, so the x scale never divides by zero when every
            // sample has the same time.
            double span = Math.Max((History[History.Count - 1].Time - start).TotalSeconds, 1.0);
            g.DrawString("-" + span.ToString("F0") + " s", Font, Brushes.Black, area.Left, area.Bottom + 2);
            g.DrawString("now", Font, Brushes.Black, area.Right - 30, area.Bottom + 2);

            // DrawLines needs at least two points, so a single sample shows only the labels.
            if (History.Count < 2)
            {
                return;
            }
            for (int output = 0; output < 4; output++)
            {
                // x runs from area.Left for the oldest sample to area.Right for the newest, and y
                // uses the same mapping as zeroY. Outputs are drawn from 0 to 3, so later traces
                // paint over earlier ones.
                var points = History.Select(s => new PointF(
                    (float)(area.Left + (s.Time - start).TotalSeconds / span * area.Width),
                    (float)(area.Bottom - (values(s)[output] - min) / (max - min) * area.Height))).ToArray();
                using (var pen = new Pen(OutputColours[output], 2))
                {
                    g.DrawLines(pen, points);
                }
            }
        }
    }
}
