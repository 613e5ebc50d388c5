/*
 * A text menu title on the top bar. It owns a MenuRenderer that paints the label in the two menu
 * colours; the text is shifted by one pixel while the mouse button is held on it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garvoro.FixedAreaCtrls.Menu
{
	public class Menu : Control
	{
		public enum MenuState
		{
			NORAL,
			Pressed
		}

		private MenuRenderer	mRenderer;
		private MenuState		mState		= MenuState.NORAL;
		private String			mLabel		= String.Empty;
		private Color			mForeColor1	= Color.Black;
		private Color			mForeColor2	= Color.Gray;

		public Menu() : base() {
			// A transparent BackColor is refused unless the control declares it supports one.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			mRenderer = new MenuRenderer();
			mRenderer.Control = this;
		}

		public MenuState State {
			get {
				return mState;
			}
			set {
				if(mState != value) {
					mState = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Text shown on the menu; the control's Text is left alone.
		/// </summary>
		public String Label {
			get {
				return mLabel;
			}
			set {
				mLabel = (value == null) ? String.Empty : value;
				Invalidate();
			}
		}

		/// <summary>
		/// Colour of the front text.
		/// </summary>
		public Color MenuForeColor1 {
			get {
				return mForeColor1;
			}
			set {
				mForeColor1 = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Colour of the shadow text drawn one pixel off the front text.
		/// </summary>
		public Color MenuForeColor2 {
			get {
				return mForeColor2;
			}
			set {
				mForeColor2 = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			if(mRenderer.Update()) {
				mRenderer.Draw(e.Graphics);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			if(e.Button == MouseButtons.Left) {
				State = MenuState.Pressed;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			State = MenuState.NORAL;
			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e) {
			State = MenuState.NORAL;
			base.OnMouseLeave(e);
		}

		protected override void Dispose(bool disposing) {
			if(disposing && mRenderer != null) {
				mRenderer.Dispose();
				mRenderer = null;
			}
			base.Dispose(disposing);
		}
	}
}
