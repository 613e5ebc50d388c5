/*
 * Draws a menu control with GDI+. Update sizes the rectangles from the control's width and height,
 * and Draw then paints the background and the label into them. Update must therefore run before
 * Draw, or the rectangles stay empty. Each drawing step disposes the brushes, pens and font it
 * creates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Garvoro.FixedAreaCtrls.Menu
{
	public class MenuRenderer : Garvoro.FixedAreaCtrls.Base.FixedAreaBase
	{					
		protected RectangleF			rectCtrl, rectBody, 	rectText;
		private   ImageAttributes		imageAtt = new ImageAttributes();
		
		public  MenuRenderer(): base() {
			rectCtrl = new RectangleF (0,0,0,0);
		}
		
		public override bool Update () {
			
			if(MenuStatic == null) {
				throw new System.NullReferenceException("Invalid 'Button' object");
			}
			rectCtrl.X 	  	= 0;
			rectCtrl.Y 	  	= 0;
			rectCtrl.Width 	= MenuStatic.Width;
			rectCtrl.Height = MenuStatic.Height;
			
			rectBody 		= rectCtrl;
		
			// Each inner rectangle is inset from the bottom-right edge: a 100x20 control gives a
			// 99x19 body and a 98x18 text area.
			rectBody.Width  -= 1; rectBody.Height -= 1;
			
			rectText = rectCtrl;
			rectText.Width -= 2; rectText.Height -= 2;
			
			return true;
		}
					
		public override void Draw(Graphics Gr) {
			if(Gr == null) {
				throw new System.ArgumentNullException("Gr", "Invalid Graphics object");
			}

			if(MenuStatic == null) {
				throw new System.NullReferenceException("Invalid 'Button' object");
			}
						
			DrawBackground(Gr, rectCtrl);
			DrawText(Gr, rectText);
		}
		
		public Menu MenuStatic {
			get {
				// The `as` cast yields null when the base control is not a Menu, which the null
				// checks here and in the drawing methods catch.
				return Control as Menu;
			}
		}
			
		public bool DrawBackground(Graphics Gr, RectangleF rc) {
			if(MenuStatic == null) {
				return false;
			}	
			Color 			color = MenuStatic.BackColor;
			SolidBrush  	brush = new SolidBrush(color);
			Pen				pen   = new Pen(color);
			// The outline covers the full control size in the same colour as the fill.
			Rectangle		rc1   = new Rectangle(0, 0, MenuStatic.Width, MenuStatic.Height);
			
			Gr.DrawRectangle(pen, rc1);
			Gr.FillRectangle(brush, rc);		  
			
			brush.Dispose();
			pen.Dispose();
			
			return true;
		}
		
		public bool DrawText(Graphics Gr, RectangleF rc) {
			if(MenuStatic == null) {
				return false;
			}
			  
			Font		font 	= new Font(MenuStatic.Font.FontFamily, MenuStatic.Font.Size, FontStyle.Bold);
			String 		text  	= MenuStatic.Label;

			Color		c1    	= MenuStatic.MenuForeColor1;
			Color		c2    	= MenuStatic.MenuForeColor2;

			// The measured height centres the text vertically: a text area 18 high with text 14
			// high puts the label 2 pixels below the top.
			SizeF		textSize = Gr.MeasureString(text, font);
			
			SolidBrush	brush1 	= new SolidBrush(c1);
			SolidBrush	brush2 	= new SolidBrush(c2);
			
			// The label is drawn twice, one pixel apart, and the second call paints over the
			// first. When pressed, MenuForeColor1 lands on top at the unshifted spot; otherwise it
			// lands on top shifted right and down by one pixel.
			if(MenuStatic.State == Menu.MenuState.Pressed) {
				Gr.DrawString(text, font, brush2, rc.Left+1, rc.Top + (rc.Height*0.5f - textSize.Height*0.5f) + 1);
				Gr.DrawString(text, font, brush1, rc.Left, rc.Top + (rc.Height*0.5f - textSize.Height*0.5f));
			}
			else {
				Gr.DrawString(text, font, brush2, rc.Left, rc.Top + (rc.Height*0.5f - textSize.Height*0.5f));
				Gr.DrawString(text, font, brush1, rc.Left+1, rc.Top + (rc.Height*0.5f - textSize.Height*0.5f) + 1);
			}			
			
			brush1.Dispose();
			brush2.Dispose();
			font.Dispose();
			
			return false;
		}
		
	}
}
