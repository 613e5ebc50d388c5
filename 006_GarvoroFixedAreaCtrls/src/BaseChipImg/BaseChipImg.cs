/*
 * Builds a cached 83 by 41 tile picture for one block kind and paints it onto a caller's surface.
 * The constructor picks a background file from the kind code and copies it into a private bitmap.
 * The first Draw then writes the Name text into that same bitmap. Every Draw copies the bitmap to
 * the given point and records the tile's bounds, so Name must be set before the first Draw. Kind
 * 190 also gets a rename mark and a delete cross, painted directly on the caller's surface each
 * time.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using NewRogic;

namespace Garvoro.FixedAreaCtrls.BaseChipImg
{
    /// <summary>
    /// One instance per palette tile; it keeps its own bitmap and Graphics for its whole lifetime.
    /// </summary>
    public class BaseChipImg
    {
        /// <summary>
        /// Off-screen tile image: the background comes from the constructor and the name text is
        /// added once by Draw.
        /// </summary>
        private Bitmap mBgImg;

        /// <summary>
        /// Kept open over mBgImg so Draw can add the name text later without creating a new
        /// Graphics.
        /// </summary>
        private Graphics mGraphic;
        /// <summary>
        /// Kind code passed to the constructor; it picks the background file and, at 190, turns on
        /// the extra marks.
        /// </summary>
        private int mBaseChipkind;

        /// <summary>
        /// Tile size in pixels; the bitmap, the drawn bounds and the crop taken from each
        /// background file all use these values.
        /// </summary>
        public const int BASECHIP_WHIDTH = 83;
        public const int BASECHIP_HEIGHT = 41;

        /// <summary>
        /// Top-left corner from the most recent Draw call.
        /// </summary>
        private Point mLocation;

        private Size mSize;

        /// <summary>
        /// Screen bounds from the latest Draw; an empty rectangle until Draw has run once.
        /// </summary>
        private Rectangle mRect;
        public Rectangle GetRect
        {
            get { return mRect; }
        }
        /// <summary>
        /// Bounds of the delete cross, recomputed on each Draw. For a tile at (10,20) the right
        /// edge is 93, so the 8x8 box spans (79,24) to (87,32).
        /// </summary>
        private Rectangle mDeleteFunctionRect;

        /// <summary>
        /// Box for the M rename mark, 12x12, starting 2 pixels in from the tile's top-left; for a
        /// tile at (10,20) it starts at (12,22).
        /// </summary>
        private RectangleF mModifyFunctionNameRect;

        /// <summary>
        /// Set once the name has been drawn into mBgImg, so the text is painted only once; changing
        /// Name after the first Draw does not change the tile.
        /// </summary>
        private bool mFlag = false;

        /// <summary>
        /// Created on the first Draw to center the name both across and down the tile.
        /// </summary>
        private StringFormat mStrFormat;

        public Size GetSize
        {
            get { return mSize; }
        }


        public int BaseChipKind
        {
            get { return mBaseChipkind; }
        }

        private StringBuilder mName = new StringBuilder();

        /// <summary>
        /// The setter clears and refills the same builder instead of replacing it, so any reference
        /// already handed out keeps showing the current text. The getter returns the live builder,
        /// so edits made through it also change the text used at the first Draw.
        /// </summary>
        public StringBuilder Name
        {
            set
            {
                mName.Remove(0, mName.Length);
                mName.Insert(0, value);
            }
            get { return mName; }
        }
        /// <summary>
        /// Each background is drawn from the source area 0,0 to 83x41 of the loaded file into a
        /// destination of the same size. The file's top-left 83x41 pixels are therefore copied
        /// unscaled, and any larger area is cropped. A kind code with no matching case leaves the
        /// bitmap blank, because a new Bitmap starts transparent. Image.FromFile throws if the file
        /// cannot be found.
        /// </summary>
        public BaseChipImg(int chipkind)
        {
            mSize = new Size(BASECHIP_WHIDTH, BASECHIP_HEIGHT);

            mBgImg = new Bitmap(BASECHIP_WHIDTH, BASECHIP_HEIGHT);
            mGraphic = Graphics.FromImage(mBgImg);
            mBaseChipkind = chipkind;

            // The cases differ only by file name. Each path is MainFrame.mPath plus
            // MainFrame.mBaseImgPath plus a backslash plus the name, so a new kind needs a new
            // case with its own file.
            switch (chipkind)
            {
                case 10:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_NewFunction.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 20:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Direction.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 30:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Servo.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 40:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Voice.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 50:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_LDM.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 60:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_ON.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 70:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_OFF.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 80:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Var.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 90:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Calculate.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 100:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Delay.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 110:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_While.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 120:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_While_Break.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 130:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Loop.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 140:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_IfElse.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 150:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_RemoconKey.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 151:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Remocon_8Key.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                // Remote-key kinds use the codes 150 to 153, and sensor kinds use 160 to 164.
                case 152:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_BT_Remocon.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 153:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_BT_Remocon10.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 160:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_IRSensor.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 161:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_MagneticSensor.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 162:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_PIRSensor.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 163:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_TiltSensor.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 164:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_ColorSensor.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 170:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Contact.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                case 180:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Rand.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                // 190 is the kind that Draw later marks with the rename letter and the delete
                // cross.
                case 190:
                    {
                        mGraphic.DrawImage(Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/" + "Dlg_Sub_Function.png"), new Rectangle(0, 0, this.mSize.Width, this.mSize.Height), new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                        break;
                    }
                default: break;

            }
        }
        /// <summary>
        /// Call on every repaint. Each call moves the tile to pt and refreshes the bounds and mark
        /// rectangles; the first call also writes the name into the cached bitmap. Always returns
        /// true.
        /// </summary>
        public bool Draw(Graphics graphic, Point pt)
        {
            mLocation = new Point(pt.X, pt.Y);
            mRect = new Rectangle(mLocation, this.mSize);
            mDeleteFunctionRect = new Rectangle(new Point(mRect.Right - 14, mRect.Top + 4), new Size(8, 8));

            mModifyFunctionNameRect = new RectangleF(new PointF(mRect.Left + 2, mRect.Top + 2), new SizeF(12, 12));

            // Runs only on the first call, because mFlag is set at the end of this block.
            if (mName != null && mFlag == false)
            {
                mStrFormat = new StringFormat();
                mStrFormat.Alignment = StringAlignment.Center;
                mStrFormat.LineAlignment = StringAlignment.Center;

                // Shadow effect: black text at 15.5 px is drawn first, then white text at 15.0 px
                // on top with the same centering, so a thin black edge shows around the white
                // letters.
                mGraphic.DrawString(Name.ToString(), new Font(new FontFamily("Arial"), 15.5F, FontStyle.Bold, GraphicsUnit.Pixel), Brushes.Black, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), mStrFormat);
                mGraphic.DrawString(Name.ToString(), new Font(new FontFamily("Arial"), 15.0F, FontStyle.Bold, GraphicsUnit.Pixel), Brushes.White, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), mStrFormat);

                mFlag = true;
            }

            // The bitmap is drawn at its own size with its top-left at pt, which matches mRect.
            graphic.DrawImage(mBgImg, pt);

            // These marks go on the caller's surface, not on mBgImg, so they are repainted on
            // every call and sit on top of the name.
            if (mBaseChipkind == 190)
            {
                // The cross is two 2-pixel diagonal lines running corner to corner across
                // mDeleteFunctionRect.
                Pen myPen = new Pen(Brushes.Pink, 2);
                graphic.DrawString("M", new Font("Arial", 9F, FontStyle.Bold), Brushes.Yellow, mModifyFunctionNameRect);
                graphic.DrawLine(myPen, new Point(mDeleteFunctionRect.Left, mDeleteFunctionRect.Top), new Point(mDeleteFunctionRect.Right, mDeleteFunctionRect.Bottom));
                graphic.DrawLine(myPen, new Point(mDeleteFunctionRect.Right, mDeleteFunctionRect.Top), new Point(mDeleteFunctionRect.Left, mDeleteFunctionRect.Bottom));
                myPen.Dispose();
            }

            return true;
        }
    }
}
