/*
 * Draws a live status panel for a four-output device: an IO block at the top right shows the
 * interlock or armed state and four digital lines, and a plate of four arms is laid out either as
 * a cross or as a row. Each arm gets a numbered coloured end, a mode image, voltage and current
 * readings, and a current-direction arrow. NewStatus stores the device and repaints. Paint
 * recomputes the arm layout only after Resize or the Linear setter has cleared Position, and it
 * runs IOBlock first because the linear layout reads BlockLeft. Mouse clicks are matched to the
 * nearest IO indicator or arm end and reported through ClickedNear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuadSequencer.Forms {
	public partial class CrossPlate : UserControl {
	
		const int CrossLineWidth = 7;
		/// <summary>
		/// Arrow triangles are ArrowSize deep and about twice ArrowSize wide. The cross layout
		/// subtracts it for the Bottom and Right arrows so that their far side lands halfW from the
		/// crossing point.
		/// </summary>
		const int ArrowSize = 15;
		const int TextSpace = 8;
		/// <summary>
		/// Both layouts apply this as a pixel inset from each control edge, while VertPosPercent is
		/// applied as a percentage of the usable width.
		/// </summary>
		const int EdgeMargin = 20;			// percentage
		const int VertPosPercent = 20;		// percentage

		const int ImageTextSpace = 4;

		/// <summary>
		/// An arrow appears only when the absolute current reaches this share of the arm's range
		/// limit. For example, 1% of the 250 µA range gives a 2.5 µA threshold.
		/// </summary>
		const double kMinCurrentPercentForArrow = 1.0;			// percentage

		private static readonly Color ralviVoBlue = Color.FromArgb(0, 123, 182);
		private static readonly SolidBrush ralviVoBrush = new SolidBrush(ralviVoBlue);
		private static readonly SolidBrush CurrentArrowBrush = new SolidBrush(Color.FromArgb(0, 90, 140));
		private static readonly SolidBrush textBrush = new SolidBrush(Color.Black);
		private static readonly SolidBrush NumberTextBrush = textBrush;
		private static readonly SolidBrush WhiteNumberTextBrush = new SolidBrush(Color.White);
		private static readonly SolidBrush BackgroundBrush = new SolidBrush(SystemColors.Control);

		public enum NearWhat {
			Output,
			DigitalIO,
		}
		/// <summary>
		/// ClickedNear receives whether the click was nearer a digital IO indicator or an output
		/// arm, plus its index 0 to 3. While it is null, clicks are ignored.
		/// </summary>
		public delegate void ClickedNearDel(NearWhat what, int number);
		public ClickedNearDel ClickedNear;
		
		// indexed by Pos.Arm enum
		Pos[] Position;
		/// <summary>
		/// This is the y of the horizontal bar in the linear layout. CalcLinearPositions sets it to
		/// the top margin.
		/// </summary>
		public int LinearTopY;

		HW.I430 Device;
		bool _Linear;
		public bool Linear {
			get { return _Linear; }
			// Clearing Position forces the next Paint to rebuild the layout for the new mode.
			set { _Linear = value; Position = null; this.Invalidate(); }
		}

		// centres of the digital IO indicators
		Point[] IOPos = new Point[4];
		/// <summary>
		/// Left x of the IO block. IOBlock writes it on every paint, and CalcLinearPositions uses
		/// it as the right limit of the plate.
		/// </summary>
		int BlockLeft;

		/// <summary>
		/// Only the device reference is stored. The layout is kept, and Paint reads state, settings
		/// and readings from it later.
		/// </summary>
		public void NewStatus(HW.I430 device) {
			this.Device = device;
			this.Invalidate();
		}

		private enum ArrowDir {
			Left,
			Right,
			Up,
			Down,
		}

		/// <summary>
		/// Cached screen coordinates for one arm, filled by CalcLinearPositions or
		/// CalcCrossPositions and indexed by Arm.
		/// </summary>
		private class Pos {
			// End of 7 pixel wide bar attached to edge
			public Point ArmEnd;

			// Top corner of output images
			public Point Image;

			// Top corner of arrows
			public Point Arrow;

			// Top left of readings
			public Point Readings;
			
			public ArmDirection Direction;

			public enum Arm {
				Bottom, Left, Top, Right
			}

			public enum ArmDirection {
				Down,       // do not reorder
				Left,
				Up,
				Right,
			}
		}
		
		public CrossPlate() {
			InitializeComponent();
			
			// With double buffering, the full background fill and the redraw are composed
			// offscreen before being shown.
			DoubleBuffered = true;
		}

		private void CrossPlate_Paint(Object sender, PaintEventArgs e) {
			try {
				Graphics g = e.Graphics;
				// The background is cleared before the null check, so the control is blank until
				// the first NewStatus.
				g.FillRectangle(BackgroundBrush, 0, 0, Width, Height);

				if (Device == null) {
					return;
				}
			
				Font font = new Font(FontFamily.GenericSansSerif, 10);

				// IOBlock must run before the layout code because it sets BlockLeft and IOPos.
				IOBlock(g, font, textBrush);
				
				if (Position == null) {
					if (Linear) {
						CalcLinearPositions(g, font);
					} else {
						CalcCrossPositions(g, font);
					}
				}
			
				Pen p = new Pen(ralviVoBrush, CrossLineWidth);
				if (Linear) {
					// The bar runs from arm 0 to arm 3, extended by half the pen width plus one,
					// so the outer verticals meet it at the corners. Each vertical then drops from
					// this bar to the bottom arm end.
					g.DrawLine(p, Position[(int)Pos.Arm.Bottom].ArmEnd.X - CrossLineWidth/2, LinearTopY, Position[(int)Pos.Arm.Right].ArmEnd.X + CrossLineWidth/2 + 1, LinearTopY);
					for (int i = 0; i < 4; i++) {
						g.DrawLine(p, Position[i].ArmEnd.X, LinearTopY, Position[i].ArmEnd.X, Position[(int)Pos.Arm.Bottom].ArmEnd.Y);
					}
				} else {
					g.DrawLine(p, Position[(int)Pos.Arm.Left].ArmEnd, Position[(int)Pos.Arm.Right].ArmEnd);
					g.DrawLine(p, Position[(int)Pos.Arm.Top].ArmEnd, Position[(int)Pos.Arm.Bottom].ArmEnd);
				}
			
				// Colours and labels 1 to 4 are fixed to Bottom, Left, Top and Right in that
				// order. The black square uses white text so the number stays readable.
				ColouredSquare(g, Color.Cyan, Position[(int)Pos.Arm.Bottom].ArmEnd, "1", font, NumberTextBrush);
				ColouredSquare(g, Color.Red, Position[(int)Pos.Arm.Left].ArmEnd, "2", font, NumberTextBrush);
				ColouredSquare(g, Color.Yellow, Position[(int)Pos.Arm.Top].ArmEnd, "3", font, NumberTextBrush);
				ColouredSquare(g, Color.Black, Position[(int)Pos.Arm.Right].ArmEnd, "4", font, WhiteNumberTextBrush);

				g.DrawImage(QHVS.ImageFor(Device.State.Output[(int)Pos.Arm.Bottom], true), Position[(int)Pos.Arm.Bottom].Image);
				g.DrawImage(QHVS.ImageFor(Device.State.Output[(int)Pos.Arm.Left], true), Position[(int)Pos.Arm.Left].Image);
				g.DrawImage(QHVS.ImageFor(Device.State.Output[(int)Pos.Arm.Top], true), Position[(int)Pos.Arm.Top].Image);
				g.DrawImage(QHVS.ImageFor(Device.State.Output[(int)Pos.Arm.Right], true), Position[(int)Pos.Arm.Right].Image);

				// Voltage and current readings
				for (int arm = 0; arm < 4; arm++) {

					List<String> textList = new List<string>();
					List<Color> colorList = new List<Color>();

					// Add voltage if applicable
					if (Device.State.Output[arm] == QHVS.Mode.ApplyV || Device.State.Output[arm] == QHVS.Mode.MeasureV) {
						textList.Add(Device.Readings[arm] == null ? "--- V" : Device.Readings[arm].Voltage.ToString() + " V");

						// Colour depending on error
						bool good = false;
						// Only ApplyV can turn red, because MeasureV has no setpoint to compare
						// against.
						if (Device.State.Output[arm] != QHVS.Mode.ApplyV) {
							good = true;
						} else if (Device != null && Device.Readings[arm] != null) {
							// unexpected if answer turns out to be infinity
							int diff = Device.Readings[arm].Voltage - Device.State.Voltage[arm];
							// The ratio is the error as a percent of the setpoint. With a setpoint
							// of 1000 and a reading of 1050, diff is 50 and the ratio 5%, so the
							// line is black. With 500 and 560, the ratio is 12%, so it is red.
							double ratio = (diff == 0 ? 0 : (100.0 * diff / Device.State.Voltage[arm]));
							good = Math.Abs(diff) < 100 && Math.Abs(ratio) < 10;
						}
						colorList.Add(good ? Color.Black : Color.Red);
					}
					
					// Add current if applicable
					if (Device.State.Output[arm] == QHVS.Mode.ApplyV || Device.State.Output[arm] == QHVS.Mode.Ground) {
						double current = Device.Readings[arm].Current;
						int rangeIndex = Device.HWSettings.CurrentRangeIndex[arm];
						double currentLimit = HardwareSettings.RangeLimit[rangeIndex];
						string currentFormat = HardwareSettings.RangeFormat[rangeIndex];
						if (Math.Abs(current) > currentLimit) {
							textList.Add("Over µA");
						} else {
							textList.Add(Device.Readings[arm] == null ? "--- µA" : current.ToString(currentFormat) + " µA");
						}
						// The reading turns red above 98% of the range, for example above 245 µA
						// on the 250 µA range.
						bool good = Math.Abs(current) <= 0.98 * currentLimit;
						colorList.Add(good ? Color.Black : Color.Red);
					}
					
					// Voltage and current lines stack downward from Readings, one font height
					// apart.
					int height = font.Height;
					for (int i = 0; i < textList.Count; i++) {
						Point pos = Position[arm].Readings;
						pos.Offset(0, i * height);
						g.DrawString(textList[i], font, new SolidBrush(colorList[i]), pos);
					}
				}
				
				// Arrows
				for (int arm = 0; arm < 4; arm++) {
					
					int rangeIndex = Device.HWSettings.CurrentRangeIndex[arm];
					double currentLimit = HardwareSettings.RangeLimit[rangeIndex];
					double minCurrentForArrow = currentLimit * kMinCurrentPercentForArrow / 100.0;
					
					if (Device.State.Output[arm] == QHVS.Mode.ApplyV || Device.State.Output[arm] == QHVS.Mode.Ground) {
						if (Math.Abs(Device.Readings[arm].Current) >= minCurrentForArrow) {
							ArrowDir posArrow, negArrow;
							// Positive current draws posArrow for the arm's direction, and
							// negative current draws the opposite arrow.
							switch (Position[arm].Direction) {
								case Pos.ArmDirection.Down:
									negArrow = ArrowDir.Up;
									posArrow = ArrowDir.Down;
									break;
								case Pos.ArmDirection.Up:
									negArrow = ArrowDir.Down;
									posArrow = ArrowDir.Up;
									break;
								case Pos.ArmDirection.Left:
									negArrow = ArrowDir.Left;
									posArrow = ArrowDir.Right;
									break;
								case Pos.ArmDirection.Right:
									negArrow = ArrowDir.Right;
									posArrow = ArrowDir.Left;
									break;
								default:
									// should never happen
									continue;
							}
							DrawArrow(g, Position[arm].Arrow, (Device.Readings[arm] != null && Device.Readings[arm].Current < 0) ? negArrow : posArrow);
						}
					}
				}
			} catch {
				System.Diagnostics.Debugger.Break();
			}
		}
		
		// Linear - simple horizontal plate, nice and simple.
		private void CalcLinearPositions(Graphics graphics, Font font) {
			Position = new Pos[] { new Pos(), new Pos(), new Pos(), new Pos() };

			int left = EdgeMargin;
			int right = BlockLeft - EdgeMargin;

			int top = EdgeMargin;
			int bottom = this.Height - EdgeMargin;
			int centreY = (top + bottom) / 2;

			int imageHeight = QHVS.ImageFor(QHVS.Mode.ApplyV, true).Height;
			int imageWidth = QHVS.ImageFor(QHVS.Mode.ApplyV, true).Width;

			LinearTopY = top;

			int space = (right - left) / 3;
			// Arrows sit halfway between the top bar and the vertical centre.
			int arrowY = (top + centreY) / 2;

			for (int i = 0;  i < Position.Length; i++) {
				// ensure positions of outputs are consistent with those of images above
				int x = left + i * space;

				Position[i].Direction = Pos.ArmDirection.Down;
				Position[i].ArmEnd = new Point(x, bottom);
				Position[i].Arrow = new Point(x, arrowY);
				// The image sits to the right of its arm, TextSpace+2 pixels away, with its bottom
				// on the bottom margin.
				Position[i].Image = new Point(x + TextSpace + 2, bottom - imageHeight);
				Position[i].Readings = new Point(Position[i].Image.X + imageWidth + TextSpace, Position[i].Image.Y);
			}
		}

		private void CalcCrossPositions(Graphics g, Font font) {

			Position = new Pos[] { new Pos(), new Pos(), new Pos(), new Pos() };

			// find font height for labels
			int edgeSize = font.Height + 2;

			int imageHeight = QHVS.ImageFor(QHVS.Mode.ApplyV, true).Height;
			int imageWidth = QHVS.ImageFor(QHVS.Mode.ApplyV, true).Width;

			// measure amount of space required for text
			int left = EdgeMargin;
			int right = this.Width - EdgeMargin;
			int top = EdgeMargin;
			int bottom = this.Height - EdgeMargin;
			// For a 253 by 149 control, right is 233 and verticalPos is 20 + 213*20/100 = 62
			// before the minimum below is applied.
			int verticalPos = left + (right - left) * VertPosPercent / 100;
		
			// Window must be same height as width (approx)
			int centreY = (top + bottom) / 2;
			// For a height of 149, bottom is 129 and centreY is 74, so halfW = 54*2/3 = 36.
			int halfW = (centreY - top) * 2 / 3;		// Adjust from centre of window to make symbols off-center
			// The width of "MeasureV" is used to right-align the Right arm's readings just left of
			// its image.
			SizeF textSize = g.MeasureString("MeasureV", font);

			// This reserves room left of the vertical bar for the Left arm's square, image and a
			// widest-case reading, so the vertical bar never overlaps them.
			int neededSpace = (int)g.MeasureString("2500.0 µA", font).Width + CrossLineWidth + edgeSize + TextSpace + TextSpace + imageWidth; 			
			if (verticalPos < neededSpace)
				verticalPos = neededSpace;
			
			// set up all the positions
			Position[0].Direction = Pos.ArmDirection.Down;
			Position[1].Direction = Pos.ArmDirection.Left;
			Position[2].Direction = Pos.ArmDirection.Up;
			Position[3].Direction = Pos.ArmDirection.Right;

			Position[0].ArmEnd = new Point(verticalPos, bottom);
			Position[1].ArmEnd = new Point(left, centreY);
			Position[2].ArmEnd = new Point(verticalPos, top);
			Position[3].ArmEnd = new Point(right, centreY);

			Position[0].Image = new Point(verticalPos + TextSpace + 2, bottom - imageHeight);
			// The Left and Right images sit just below the horizontal bar. The Right image is
			// flush with the right margin.
			Position[1].Image = new Point(left, centreY + TextSpace + ImageTextSpace);
			Position[2].Image = new Point(verticalPos + TextSpace + 2, top);
			Position[3].Image = new Point(right - imageWidth, centreY + TextSpace + ImageTextSpace);

			// Arrows sit halfW from the crossing point, which lies at verticalPos and not at the
			// control's centre.
			Position[0].Arrow = new Point(verticalPos, centreY + halfW - ArrowSize);
			Position[1].Arrow = new Point(verticalPos - halfW, centreY);
			Position[2].Arrow = new Point(verticalPos, centreY - halfW);
			Position[3].Arrow = new Point(verticalPos + halfW - ArrowSize, centreY);

			Position[0].Readings = new Point(Position[0].Image.X + imageWidth + ImageTextSpace, Position[0].Image.Y);
			Position[1].Readings = new Point(Position[1].Image.X + imageWidth + ImageTextSpace, Position[1].Image.Y);
			Position[2].Readings = new Point(Position[2].Image.X + imageWidth + ImageTextSpace, Position[2].Image.Y);
			// Unlike the other arms, the Right arm's readings go to the left of its image.
			Position[3].Readings = new Point(Position[3].Image.X - ImageTextSpace - (int)textSize.Width, Position[3].Image.Y);

		}

		// IO square, indicators for interlock and output states.
		private void IOBlock(Graphics g, Font font, SolidBrush textBrush) {
			int imageHeight = QHVS.ImageFor(QHVS.Mode.ApplyV, false).Height;
			int imageWidth = QHVS.ImageFor(QHVS.Mode.ApplyV, false).Width;

			SizeF labelSize = g.MeasureString("Interlock Closed", font);
			int block1Width = (int) labelSize.Width + 8 + imageWidth;
			
			SizeF labelSize2 = g.MeasureString("Outputs", font);
			int block2Width = imageWidth + 4;
			int block3Width = (int) labelSize2.Width + 8 + 4 * block2Width;
		
			int width = Math.Max(block3Width, block1Width);

			int left = this.Width - 16 - width;
			BlockLeft = left;
			int topBorder = 8;
			int labelTop = topBorder + imageHeight + 8;
			int bottom = labelTop + imageHeight;

			Rectangle r = new Rectangle(left, topBorder, width, bottom - topBorder);
			r.Inflate(2, 2);
			g.FillRectangle(new SolidBrush(Color.Wheat), r);

			// interlock status
			String interlockMsg = "?";
			Image interlockImage;
			// The interlock row shows "Interlock Open" first if the interlock is open. Otherwise
			// it shows "Interlock Closed" when not armed, and "Device Armed" when armed.
			if (!Device.Interlock) {
				interlockMsg = "Interlock Open"; 
				interlockImage = Properties.Resources.InterlockOpen;
			} else if (!Device.Armed) {
				interlockMsg = "Interlock Closed"; 
				interlockImage = Properties.Resources.Tick;
			} else {
				interlockMsg = "Device Armed"; 
				interlockImage = Properties.Resources.Lightning;
			}
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			g.DrawImage(interlockImage, left + (int)labelSize.Width + 16, topBorder);
			g.DrawString(interlockMsg, font, textBrush, left, topBorder);

			// output status
			g.DrawString("Outputs", font, textBrush, left, labelTop);
			for (int i = 0; i < 4; i++) {
				int x = left + (int)labelSize2.Width + 8 + i * block2Width;
				g.DrawImage(QHVS.ImageFor(Device.HWSettings.DigitalTTL, Device.State.Digital[i]), x, labelTop);
				
				// The click target uses half of block2Width on both axes to approximate the image
				// centre.
				IOPos[i] = new Point(x + block2Width/2, labelTop + block2Width/2);
			}
		}

		// Coloured square with text centred in middle, as the child end of the lines
		private void ColouredSquare(Graphics g, Color color, Point pos, String text, Font font, SolidBrush brush) {
			// The square is font height plus 2 pixels on a side, centred on pos, with the text
			// centred on the same point.
			int sq = font.Height + 2;
			int x = pos.X - sq / 2;
			int y = pos.Y - sq / 2;
			g.FillRectangle(new SolidBrush(color), x, y, sq, sq);
			
			g.DrawString(text, font, brush, pos.X, pos.Y,
				 new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
		}

		/// <summary>
		/// Each case fills a triangle ArrowSize deep anchored at pos. Any other value of dir
		/// throws.
		/// </summary>
		private static void DrawArrow(Graphics g, Point pos, ArrowDir dir) {
			int x = pos.X;
			int y = pos.Y;

			switch (dir) {
				case ArrowDir.Left:
					g.FillPolygon(CurrentArrowBrush, new Point[] {
						new Point(x + ArrowSize, y - ArrowSize - 1),
						new Point(x + ArrowSize, y + ArrowSize),
						new Point(x, y)
					});
					break;
				case ArrowDir.Right:
					g.FillPolygon(CurrentArrowBrush, new Point[] {
						new Point(x, y + ArrowSize),
						new Point(x + ArrowSize, y),
						new Point(x, y - ArrowSize - 1)
					});
					break;
				case ArrowDir.Up:
					g.FillPolygon(CurrentArrowBrush, new Point[] {
						new Point(x - ArrowSize, y),
						new Point(x + ArrowSize, y),
						new Point(x, y + ArrowSize)
					});
					break;
				case ArrowDir.Down:
					g.FillPolygon(CurrentArrowBrush, new Point[] {
						new Point(x - ArrowSize, y + ArrowSize),
						new Point(x + ArrowSize, y + ArrowSize),
						new Point(x, y)
					});
					break;
				default:
					throw new ArgumentOutOfRangeException("dir");
			}	
		}

		private void CrossPlate_Resize(Object sender, EventArgs e) {
			// Clearing the cached layout makes the next Paint recompute it for the new size.
			Position = null;
			this.Invalidate();
		}
		
		// Point does not have .Distance or .Subtract
		private int Dist(int x1, int y1, Point p) {
			int dx = x1 - p.X;
			int dy = y1 - p.Y;
			return dx * dx + dy * dy;
		}
		
		private void CrossPlate_MouseClick(Object sender, MouseEventArgs e) {
			if (ClickedNear == null || Position == null)
				return;
			
			// find nearest of IO and Position[]
			int number = 0;
			int minDist = int.MaxValue;
			bool io = true;

			for (int i = 0; i < IOPos.Length; i++) {
				int d = Dist(e.X, e.Y, IOPos[i]);
				// IO 0 is taken unconditionally as the first candidate. Arms replace it only when
				// strictly closer, so ties go to the IO indicators.
				if (i == 0 || d < minDist) {
					number = i;
					minDist = d;
					io = true;
				}
			}

			for (int i = 0; i < Position.Length; i++) {
				int d = Dist(e.X, e.Y, Position[i].ArmEnd);
				if (d < minDist) {
					number = i;
					minDist = d;
					io = false;
				}
			}

			ClickedNear(io ? NearWhat.DigitalIO : NearWhat.Output, number);
		}
	}

}
