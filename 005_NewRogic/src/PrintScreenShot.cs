/*
 * Prints the linked chips and the comments of the main frame through a print preview dialog.
 * ShowDlg flattens the chips into one list and counts pages of sixteen chips each. In that list
 * each block chip is followed by the chips nested in it and then by a clone of its end chip. The
 * preview then raises PrintPage once per page. The handler resumes from chip and comment indices
 * kept in fields, which BeginPrint resets to zero, and moves positions up by one paper height per
 * page already printed.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Garvoro.ClientArea;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.Comment;

namespace NewRogic
{
    class PrintScreenShot
    {
        PrintDocument mPrintDoc = new PrintDocument();
        PrintPreviewDialog mPrintDlg = new PrintPreviewDialog();

        /// <summary>
        /// Chips per page: the page count in ShowDlg and the page breaks while printing both fall
        /// at every sixteenth flattened chip.
        /// </summary>
        const int VerticalCnt = 16;
        /// <summary>
        /// Horizontal shift added to every chip and comment position, moving drawings 150 units
        /// left.
        /// </summary>
        const int MarginX = -150;
        /// <summary>
        /// Height of one page in chip coordinates; page n draws positions reduced by n times this
        /// value.
        /// </summary>
        const int PaperVerticalSize = 1080;

        MainFrame mParent;

        /// <summary>
        /// Flat, ordered list of cloned chips that printing walks through by index.
        /// </summary>
        System.Collections.ArrayList mUnPacketLinkedArray;
        System.Collections.ArrayList[] mDividePageArray;

        /// <summary>
        /// Index in the flat list of the first chip of the next page, set when a page ends at a
        /// multiple of VerticalCnt.
        /// </summary>
        int mPrintCount;
        int mPrintedPageCount;
        int mPageCount;
        /// <summary>
        /// Vertical offset that grows across pages from the kinds of the chips on each later page;
        /// only BeginPrint clears it.
        /// </summary>
        int mAdjustmentMargin;
        /// <summary>
        /// Index of the first comment to consider on the next page.
        /// </summary>
        int mCommentDrawIndex;


        public PrintScreenShot(MainFrame parent)
        {
            mParent = parent;           
            mPrintDoc.PrintPage +=new PrintPageEventHandler(mPrintDoc_PrintPage);
            // Resets the progress fields so each print or preview run starts again from the first
            // chip, comment and page.
            mPrintDoc.BeginPrint += delegate { mPrintCount = mPrintedPageCount = mAdjustmentMargin = mCommentDrawIndex = 0; };
            mPrintDoc.DocumentName = "Rogic";

            mPrintDlg.Document = mPrintDoc;
            mPrintDlg.ShowIcon = false;

            mPrintDlg.ClientSize = new Size(400, 650);
            mPrintDlg.PrintPreviewControl.Zoom = 0.6;

            mUnPacketLinkedArray = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Builds the flat list: the start chip first, then the linked chips from index 1 on. Chips
        /// with a kind below 190 are cloned and added. Kind 10 and kinds 111 to 189, 140 among
        /// them, also add their nested chips by recursion and then a clone of their end chip, so
        /// the order is block, body, end.
        /// </summary>
        void UnPacketLinkedArray()
        {
            BaseChip chip = new BaseChip();

            mUnPacketLinkedArray.Add(mParent.mStartChip);

            for (int i = 1; i < MainFrame.mLinkedChipArray.Count; i++)
            {
                chip = (BaseChip)MainFrame.mLinkedChipArray[i];
                if (chip.GetSubChipKind < 190)
                {
                    BaseChip cChip = (BaseChip)chip.Clone();
                    SetChipValues(chip, cChip);

                    mUnPacketLinkedArray.Add(cChip);
                }

                if (chip.GetSubChipKind == 140)
                {
                    BaseChip cEndChip = (BaseChip)chip.EndChip.Clone();
                    SetChipValues(chip.EndChip, cEndChip);

                    // Nested chips are added before the end chip so they print between the opening
                    // chip and its end.
                    UnPacketComplicateLinkedArray(chip);
                    mUnPacketLinkedArray.Add(cEndChip);
                }
                else if ((chip.GetSubChipKind > 110 && chip.GetSubChipKind < 190) || chip.GetSubChipKind == 10)
                {
                    BaseChip cEndChip2 = (BaseChip)chip.EndChip.Clone();
                    SetChipValues(chip.EndChip, cEndChip2);

                    UnPacketComplicateLinkedArray(chip);
                    mUnPacketLinkedArray.Add(cEndChip2);
                }
            }
        }

        /// <summary>
        /// Adds the chips of a block's FirstArray and, when present, its SecondArray by the same
        /// rules as the top level, recursing into blocks nested at any depth; FirstArray is read
        /// without a null check.
        /// </summary>
        private void UnPacketComplicateLinkedArray(BaseChip chip)
        {
            BaseChip profChip;
            for (int i = 0; i < chip.FirstArray.Count; i++)
            {
                profChip = (BaseChip)chip.FirstArray[i];
                if (profChip.GetSubChipKind < 190)
                {
                    BaseChip cChip = (BaseChip)profChip.Clone();
                    SetChipValues(profChip, cChip);

                    mUnPacketLinkedArray.Add(cChip);
                }

                if (profChip.GetSubChipKind == 140)
                {
                    BaseChip cEndChip = (BaseChip)profChip.EndChip.Clone();
                    SetChipValues(profChip.EndChip, cEndChip);

                    UnPacketComplicateLinkedArray(profChip);
                    mUnPacketLinkedArray.Add(cEndChip);
                }
                else if ((profChip.GetSubChipKind > 110 && profChip.GetSubChipKind < 190) || profChip.GetSubChipKind == 10)
                {
                    BaseChip cEndChip2 = (BaseChip)profChip.EndChip.Clone();
                    SetChipValues(profChip.EndChip, cEndChip2);

                    UnPacketComplicateLinkedArray(profChip);
                    mUnPacketLinkedArray.Add(cEndChip2);
                }
            }

            if (chip.SecondArray != null)
            {
                for (int i = 0; i < chip.SecondArray.Count; i++)
                {
                    profChip = (BaseChip)chip.SecondArray[i];
                    if (profChip.GetSubChipKind < 190)
                    {
                        BaseChip cChip = (BaseChip)profChip.Clone();
                        SetChipValues(profChip, cChip);

                        mUnPacketLinkedArray.Add(cChip);
                    }

                    if (profChip.GetSubChipKind == 140)
                    {
                        BaseChip cEndChip = (BaseChip)profChip.EndChip.Clone();
                        SetChipValues(profChip.EndChip, cEndChip);

                        UnPacketComplicateLinkedArray(profChip);
                        mUnPacketLinkedArray.Add(cEndChip);
                    }
                    else if ((profChip.GetSubChipKind > 110 && profChip.GetSubChipKind < 190) || profChip.GetSubChipKind == 10)
                    {
                        BaseChip cEndChip2 = (BaseChip)profChip.EndChip.Clone();
                        SetChipValues(profChip.EndChip, cEndChip2);

                        UnPacketComplicateLinkedArray(profChip);
                        mUnPacketLinkedArray.Add(cEndChip2);
                    }
                }
            }
        }

        private void DividePage()
        {
            int PageArrayIndex = 0;

            // Splits the flat list into mPageCount lists of up to VerticalCnt chips; 35 chips give
            // three lists holding 16, 16 and 3.
            mDividePageArray = new System.Collections.ArrayList[mPageCount];
            for (int j = 0; j < mDividePageArray.Length; j++)
            {
                mDividePageArray[j] = new System.Collections.ArrayList();
            }

            for (int i = 0; i < mUnPacketLinkedArray.Count; i++)
            {
                // Advances the page index at each nonzero multiple of 16, so index 16 starts the
                // second list.
                if ((i != 0) && (i % VerticalCnt == 0))
                {
                    PageArrayIndex++;
                }

                mDividePageArray[PageArrayIndex].Add(mUnPacketLinkedArray[i]);
            }
        }

        public void ShowDlg()
        {
            UnPacketLinkedArray();

            // Rounds up: 35 chips give 35 / 16 = 2, plus one for the remainder of 3, so three
            // pages.
            mPageCount = mUnPacketLinkedArray.Count / VerticalCnt;
            if (mUnPacketLinkedArray.Count % VerticalCnt > 0) mPageCount++;

            DividePage();

            mPrintDlg.ShowDialog(mParent);
        }

        private void CheckCommentPage()
        {

        }

        /// <summary>
        /// Copies image, position, rectangle, link, parent and info values onto the clone, so it
        /// draws where the original sits and its links refer to the same chips as the original's.
        /// </summary>
        private void SetChipValues(BaseChip originChip, BaseChip cloneChip)
        {
            cloneChip.ChipImg = originChip.ChipImg;
            cloneChip.Location = originChip.Location;
            cloneChip.GetRect = originChip.GetRect;
            cloneChip.PreChip = originChip.PreChip;
            cloneChip.NextChip = originChip.NextChip;
            cloneChip.EndChip = originChip.EndChip;
            cloneChip.NoEndChip = originChip.NoEndChip;
            cloneChip.NoNextChip = originChip.NoNextChip;

            cloneChip.ParentChip = originChip.ParentChip;
            cloneChip.OriginParentChip = originChip.OriginParentChip;
            cloneChip.ChipInfo = originChip.ChipInfo;
        }

        /// <summary>
        /// Prints one page per call: chips from mPrintCount up to the next multiple of 16, shifted
        /// left by 150 and up by 1080 per page already printed, then comments until one lies below
        /// this page.
        /// </summary>
        void mPrintDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            BaseChip chip;

            int adjustmentMarginY = 0;
            int adjustmentCommentMarginY = 0;
            bool IsFirstDraw = false;
            
            if (mPrintedPageCount > 0)
            {
                // Adds one row to the preview layout for each page after the first.
                mPrintDlg.PrintPreviewControl.Rows += 1;

                for (int i = mPrintCount; i < mUnPacketLinkedArray.Count; i++)
                {
                    chip = (BaseChip)mUnPacketLinkedArray[i];
                    // The margin accumulates over this page's chips: 36 for kind 210, 30 for other
                    // kinds above 180, 11 for kind 140.
                    if (chip.GetSubChipKind == 210) mAdjustmentMargin += 36;
                    else if (chip.GetSubChipKind > 180) mAdjustmentMargin += 30;
                    else if (chip.GetSubChipKind == 140) mAdjustmentMargin += 11;
                    
                    if ((i + 1) % VerticalCnt == 0) break;
                }
            }

            for (int i = mPrintCount; i < mUnPacketLinkedArray.Count; i++)
            {
                chip = (BaseChip)mUnPacketLinkedArray[i];

                Point drawPoint;
                if (mPrintedPageCount > 0) drawPoint = new Point(chip.Location.X + MarginX, chip.Location.Y - (PaperVerticalSize * mPrintedPageCount));
                else drawPoint = new Point(chip.Location.X + MarginX, chip.Location.Y);

                // Once a chip lands at or above the top edge, it and every later chip on the page
                // get the accumulated margin plus the steps already added. Example: on page 1 a
                // chip at Y 1050 becomes -30; a margin of 11 makes it -19; one step of 35 moves it
                // to 16 and sets adjustmentMarginY to 35. A following chip at Y 1100 then becomes
                // 20 + 11 + 35 = 66.
                if (drawPoint.Y <= 0 || IsFirstDraw)
                {
                    drawPoint.Y += mAdjustmentMargin + adjustmentMarginY;
                    while (drawPoint.Y <= 0)
                    {
                        drawPoint.Y += 35;
                        adjustmentMarginY += 35;
                    }

                    IsFirstDraw = true;
                }

                chip.PrintDraw(e.Graphics, drawPoint, chip);

                // Ends the page after each sixteenth chip and stores where the next page starts.
                if ((i + 1) % VerticalCnt == 0)
                {
                    mPrintCount =  i + 1;
                    break;
                }
            }

            // Comments are taken in array order. The loop stops at the first one whose
            // PrintLocation.Y is not above this page's bottom, 1080 times (pages printed + 1), and
            // keeps its index for the next page.
            for (int i = mCommentDrawIndex; i < MainFrame.mCommentArray.Count; i++)
            {
                Comment _comment = (Comment)MainFrame.mCommentArray[i];

                // Later pages subtract the height of the pages already printed and add the start
                // chip's Y.
                if (mPrintedPageCount > 0) adjustmentCommentMarginY = _comment.PrintLocation.Y - (PaperVerticalSize * mPrintedPageCount) + mParent.mStartChip.Location.Y;
                else adjustmentCommentMarginY = _comment.PrintLocation.Y;

                if (_comment.PrintLocation.Y < PaperVerticalSize * (mPrintedPageCount + 1))
                {
                    PointF printPoint = new PointF(_comment.PrintLocation.X + MarginX, adjustmentCommentMarginY);
                    e.Graphics.DrawString(_comment.CommentName + " : " + _comment.CommentText, new Font("Arial", 12), Brushes.Black, printPoint);
                }
                else
                {
                    mCommentDrawIndex = i;
                    break;
                }
            }

            mPrintedPageCount++;
            // Asks for another page while fewer than mPageCount pages are done; with three pages
            // the third call sets false.
            if (mPrintedPageCount > 0 && mPrintedPageCount < mPageCount) e.HasMorePages = true;
            else e.HasMorePages = false;
        }
    }
}
