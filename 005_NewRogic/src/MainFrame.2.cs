/*
 * Splices the chain of chips held in mSelectedChipArray into an existing chain, either in a list
 * passed in a Parameter or in the linked lists, after checks that can veto the drop.
 * InsertToUnLinked and InsertToOtherLinked pick the target chip and run BreakException and
 * FunctionCrashException, which report through the shared mExceptionFlag. They then rewire
 * PreChip/NextChip links and copy the selection into the target's FirstArray, SecondArray or the
 * surrounding list. When the target carries a BelongFunction or Name, SetFunctionName,
 * ComplicateRenew and the two FunctionCrashRenew overloads restamp BelongFunction labels down the
 * tree and refresh body copies against mUserFunctionArray. Drops that get past the checks clear
 * the selection, call RePosition, and may start a background thread running CreateCLanguage.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using BaseChip = Garvoro.ClientArea.BaseChip;
using ChipsDialogue;
using RogicHelper;
using System.Collections.Generic;

namespace NewRogic
{
	public partial class MainFrame : Form
	{
		/// <summary>
		/// Drops the selection onto the chip at unlinkParam.mIndex of unlinkParam.mArrList. The
		/// drop point mPt and the target's kind decide whether the selection goes into one of its
		/// branches, into its body, after its EndChip, or simply after it in the list. This method
		/// clears mSelectedChipArray only on the path that reaches its end and on the after-EndChip
		/// path.
		/// </summary>
		private void InsertToUnLinked(MainFrame.Parameter unlinkParam)
		{
			int num;
			int num2;
			// Nothing is selected, so there is nothing to insert.
			if (ArrayListHelper.CountEx(this.mSelectedChipArray) < 1)
			{
				return;
			}
			BaseChip.BaseChip baseChip = new BaseChip.BaseChip();
			baseChip = (BaseChip.BaseChip)unlinkParam.mArrList[unlinkParam.mIndex];
			// BreakException may show a message and sets mExceptionFlag when the selection may not
			// be dropped onto this chip.
			if (this.BreakException(baseChip))
			{
				return;
			}
			Rectangle rectangle = baseChip.GetRect;
			// The hit area is the chip's bounds grown 10 pixels downward, so a drop just below a
			// chip still counts. For example, a 60x30 chip at (100,50) gives a 60x40 area.
			Rectangle rectangle2 = new Rectangle(rectangle.Left, baseChip.GetRect.Top, baseChip.GetRect.Width, baseChip.GetRect.Height + 10);
			// Left half of the hit area; for a chip at x 100 with width 60 it covers x 100 to 129.
			Rectangle rectangle3 = new Rectangle(rectangle2.X, rectangle2.Y, baseChip.GetRect.Width / 2, rectangle2.Height);
			Rectangle rectangle4 = baseChip.GetRect;
			// Right half, starting at the midpoint; for the same chip it covers x 130 to 159.
			Rectangle rectangle5 = new Rectangle(rectangle4.Left + baseChip.GetRect.Width / 2, rectangle2.Y, baseChip.GetRect.Width / 2, rectangle2.Height);
			// For a kind 140 target the half that was hit picks the branch. The left half splices
			// into the NextChip path and FirstArray, the right half into the NoNextChip path and
			// SecondArray.
			if (baseChip.GetSubChipKind == 140)
			{
				num = 0;
				// A hidden target is handed to InsertInvisible and nothing else happens here.
				if (!baseChip.VisibleFlag)
				{
					this.InsertInvisible(baseChip, unlinkParam);
					return;
				}
				// A drop onto the first selected chip itself is ignored.
				if (rectangle3.Contains(unlinkParam.mPt) && baseChip != (BaseChip.BaseChip)this.mSelectedChipArray[0])
				{
					BaseChip.BaseChip baseChip2 = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
					// The old successor's back link is rewired before baseChip.NextChip is
					// overwritten, since afterwards it could no longer be reached.
					baseChip.NextChip.PreChip = baseChip2;
					baseChip2.NextChip = baseChip.NextChip;
					baseChip2 = (BaseChip.BaseChip)this.mSelectedChipArray[0];
					baseChip.NextChip = baseChip2;
					baseChip2.PreChip = baseChip;
					num = ArrayListHelper.CountEx(this.mSelectedChipArray);
					// The selection goes to the front of FirstArray in its own order; for example,
					// selection [A,B] into [X] yields [A,B,X].
					for (num2 = 0; num2 < num; num2++)
					{
						baseChip.FirstArray.Insert(num2, this.mSelectedChipArray[num2]);
					}
				}
				else if (rectangle5.Contains(unlinkParam.mPt) && baseChip != (BaseChip.BaseChip)this.mSelectedChipArray[0])
				{
					BaseChip.BaseChip baseChip2 = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
					// Same splice as the left half, but on the NoNextChip side and into
					// SecondArray.
					baseChip.NoNextChip.PreChip = baseChip2;
					baseChip2.NextChip = baseChip.NoNextChip;
					baseChip2 = (BaseChip.BaseChip)this.mSelectedChipArray[0];
					baseChip.NoNextChip = baseChip2;
					baseChip2.PreChip = baseChip;
					num = ArrayListHelper.CountEx(this.mSelectedChipArray);
					for (num2 = 0; num2 < num; num2++)
					{
						baseChip.SecondArray.Insert(num2, this.mSelectedChipArray[num2]);
					}
				}
			}
			else if ((baseChip.GetSubChipKind > 110 && baseChip.GetSubChipKind < 190) || baseChip.GetSubChipKind == 10)
			{
				// A kind 10 target, or a target with a nonempty BelongFunction, is first checked
				// by FunctionCrashException against the selection.
				if (baseChip.GetSubChipKind == 10 || baseChip.BelongFunction.ToString() != "")
				{
					this.FunctionCrashException(baseChip, this.mSelectedChipArray);
					// When the check trips, the selection is not nested inside the target but
					// appended after its EndChip in mArrList. The method then returns without
					// running the FunctionCrashRenew step.
					if (this.mExceptionFlag)
					{
						BaseChip.BaseChip baseChip3 = (BaseChip.BaseChip)this.mSelectedChipArray[0];
						BaseChip.BaseChip baseChip4 = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
						baseChip3.PreChip = baseChip.EndChip;
						// EndChip may be the last chip in its chain; in that case there is no
						// successor to relink.
						if (baseChip.EndChip.NextChip != null)
						{
							baseChip.EndChip.NextChip.PreChip = baseChip4;
							baseChip4.NextChip = baseChip.EndChip.NextChip;
						}
						baseChip.EndChip.NextChip = baseChip3;
						// IndexOf plus one places the selection right after EndChip; if EndChip is
						// absent from mArrList, IndexOf gives -1 and the insert lands at index 0.
						int num3 = unlinkParam.mArrList.IndexOf(baseChip.EndChip) + 1;
						unlinkParam.mArrList.InsertRange(num3, this.mSelectedChipArray);
						this.mSelectedChipArray.Clear();
						this.mSelectchipFlag = false;
						this.RePosition(MainFrame.mLinkedChipArray);
						this.RePosition(unlinkParam.mArrList);
						return;
					}
				}
				// Otherwise a drop inside the extended area nests the selection at the start of
				// the target's body, between the target and its NextChip. This path expects the
				// target to already have a NextChip.
				if (rectangle2.Contains(unlinkParam.mPt) && baseChip != (BaseChip.BaseChip)this.mSelectedChipArray[0])
				{
					if (!baseChip.VisibleFlag)
					{
						this.InsertInvisible(baseChip, unlinkParam);
						return;
					}
					BaseChip.BaseChip baseChip5 = (BaseChip.BaseChip)this.mSelectedChipArray[0];
					BaseChip.BaseChip baseChip6 = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
					baseChip5.PreChip = baseChip;
					baseChip6.NextChip = baseChip.NextChip;
					baseChip.NextChip.PreChip = baseChip6;
					baseChip.NextChip = baseChip5;
					// When the target has a label, that label is appended to whatever label each
					// selected chip already had. Nested chips of kinds 111–189 are then relabelled
					// recursively by SetFunctionName.
					if (baseChip.BelongFunction.Length > 0)
					{
						foreach (object obj in this.mSelectedChipArray)
						{
							BaseChip.BaseChip baseChip7 = (BaseChip.BaseChip)obj;
							baseChip7.BelongFunction.Append(baseChip.BelongFunction.ToString());
							if (110 < baseChip7.GetSubChipKind && baseChip7.GetSubChipKind < 190)
							{
								this.SetFunctionName(baseChip.BelongFunction.ToString(), baseChip7);
							}
						}
					}
					// The selection goes to the front of FirstArray in order, matching the new
					// link at the head of the body.
					baseChip.FirstArray.InsertRange(0, this.mSelectedChipArray);
				}
				// This step runs even when the drop missed the hit area, as long as the target is
				// named or labelled.
				if (baseChip.BelongFunction.ToString() != "" || baseChip.Name.ToString() != "")
				{
					// The first call refreshes the body of the kind 10 chip found by walking back
					// from baseChip. The other two update the kind 10 chips in the linked and
					// unlinked lists that share its name.
					this.FunctionCrashRenew(baseChip);
					this.FunctionCrashRenew(baseChip, MainFrame.mLinkedChipArray);
					this.FunctionCrashRenew(baseChip, MainFrame.mUnLinkedChipArray);
					// When the source editor is read-only, the generated code is rebuilt on a
					// background thread, so the thread does not keep the process alive. Its handle
					// is kept in the static CLanguage.mCreateProc.
					if (RogicEditor.mSrcEditor.ReadOnly)
					{
						CLanguage.mCreateProc = new Thread(new ThreadStart(this.mCLanguage.CreateCLanguage));
						CLanguage.mCreateProc.IsBackground = true;
						CLanguage.mCreateProc.Start();
					}
				}
			}
			else if (rectangle2.Contains(unlinkParam.mPt) && baseChip != (BaseChip.BaseChip)this.mSelectedChipArray[0])
			{
				// For any other kind, the selection is chained after the target by
				// RogicAPI.makeChipConnection and inserted into mArrList immediately after it.
				RogicAPI.makeChipConnection(baseChip, this.mSelectedChipArray);
				int num3 = unlinkParam.mArrList.IndexOf(baseChip) + 1;
				unlinkParam.mArrList.InsertRange(num3, this.mSelectedChipArray);
			}
			// Reached by every path that does not return early; after clearing, the linked list
			// and the given list are laid out again.
			this.mSelectedChipArray.Clear();
			this.RePosition(MainFrame.mLinkedChipArray);
			this.RePosition(unlinkParam.mArrList);
		}

		/// <summary>
		/// Works like InsertToUnLinked, with two differences in how the target and branch are
		/// chosen. The target is param.mBaseChip when mInsertFlag is set, otherwise the entry of
		/// param.mArrList at mIndex. For kind 140 targets, param.mBranchFlag rather than the drop
		/// half picks the branch. At the end both static lists are repositioned, and generated code
		/// is rebuilt when the editor is read-only.
		/// </summary>
		private void InsertToOtherLinked(MainFrame.Parameter param)
		{
			int num;
			if (ArrayListHelper.CountEx(this.mSelectedChipArray) < 1)
			{
				return;
			}
			BaseChip.BaseChip mBaseChip = new BaseChip.BaseChip();
			if (param.mInsertFlag)
			{
				mBaseChip = param.mBaseChip;
			}
			else
			{
				mBaseChip = (BaseChip.BaseChip)param.mArrList[param.mIndex];
			}
			if (this.BreakException(mBaseChip))
			{
				return;
			}
			Rectangle rectangle = mBaseChip.GetRect;
			Rectangle rectangle2 = new Rectangle(rectangle.Left, mBaseChip.GetRect.Top, mBaseChip.GetRect.Width, mBaseChip.GetRect.Height + 10);
			Rectangle rectangle3 = new Rectangle(rectangle2.X, rectangle2.Y, mBaseChip.GetRect.Width / 2, rectangle2.Height);
			Rectangle rectangle4 = mBaseChip.GetRect;
			new Rectangle(rectangle4.Left + mBaseChip.GetRect.Width / 2, rectangle2.Y, mBaseChip.GetRect.Width / 2, rectangle2.Height);
			// Only a drop inside the target's extended area changes any links; otherwise execution
			// falls through to the clearing and repositioning at the end.
			if (rectangle2.Contains(param.mPt) && mBaseChip != (BaseChip.BaseChip)this.mSelectedChipArray[0])
			{
				if (mBaseChip.GetSubChipKind == 140)
				{
					// Every veto in this method returns before the selection is cleared, so the
					// chips stay selected.
					if (mBaseChip.BelongFunction.ToString() != "")
					{
						this.FunctionCrashException(mBaseChip, this.mSelectedChipArray);
						if (this.mExceptionFlag)
						{
							return;
						}
					}
					if (!mBaseChip.VisibleFlag)
					{
						this.InsertInvisible(mBaseChip, param);
						return;
					}
					// When mBranchFlag is true, the selection is spliced after NextChip and
					// prepended to FirstArray. When it is false, it goes after NoNextChip and into
					// SecondArray.
					if (param.mBranchFlag)
					{
						BaseChip.BaseChip baseChip = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
						mBaseChip.NextChip.PreChip = baseChip;
						baseChip.NextChip = mBaseChip.NextChip;
						baseChip = (BaseChip.BaseChip)this.mSelectedChipArray[0];
						mBaseChip.NextChip = baseChip;
						baseChip.PreChip = mBaseChip;
						// The count is reread on each pass, but the selection does not change
						// inside the loop, so n chips land at indices 0 to n-1.
						for (num = 0; num < ArrayListHelper.CountEx(this.mSelectedChipArray); num++)
						{
							mBaseChip.FirstArray.Insert(num, this.mSelectedChipArray[num]);
						}
					}
					else
					{
						BaseChip.BaseChip baseChip = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
						mBaseChip.NoNextChip.PreChip = baseChip;
						baseChip.NextChip = mBaseChip.NoNextChip;
						baseChip = (BaseChip.BaseChip)this.mSelectedChipArray[0];
						mBaseChip.NoNextChip = baseChip;
						baseChip.PreChip = mBaseChip;
						for (num = 0; num < ArrayListHelper.CountEx(this.mSelectedChipArray); num++)
						{
							mBaseChip.SecondArray.Insert(num, this.mSelectedChipArray[num]);
						}
					}
					if (mBaseChip.BelongFunction.ToString() != "" || mBaseChip.Name.ToString() != "")
					{
						this.FunctionCrashRenew(mBaseChip);
						this.FunctionCrashRenew(mBaseChip, MainFrame.mLinkedChipArray);
						this.FunctionCrashRenew(mBaseChip, MainFrame.mUnLinkedChipArray);
					}
				}
				else if ((mBaseChip.GetSubChipKind > 110 && mBaseChip.GetSubChipKind < 190) || mBaseChip.GetSubChipKind == 10)
				{
					// A kind 10 target is always checked, and other targets only when named or
					// labelled.
					if (mBaseChip.GetSubChipKind == 10 || mBaseChip.BelongFunction.ToString() != "" || mBaseChip.Name.ToString() != "")
					{
						this.FunctionCrashException(mBaseChip, this.mSelectedChipArray);
						if (this.mExceptionFlag)
						{
							return;
						}
					}
					// A labelled target refuses a selection that holds a kind 10 chip at any
					// depth, as found by FindFunctionChipOfArray.
					if (mBaseChip.BelongFunction.Length > 0)
					{
						this.mExceptionFlag = this.FindFunctionChipOfArray(this.mSelectedChipArray);
						if (this.mExceptionFlag)
						{
							return;
						}
					}
					if (!mBaseChip.VisibleFlag)
					{
						this.InsertInvisible(mBaseChip, param);
						return;
					}
					// The last selected chip adopts the target's old successor; this path expects
					// the target to have a NextChip.
					BaseChip.BaseChip baseChip = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
					mBaseChip.NextChip.PreChip = baseChip;
					baseChip.NextChip = mBaseChip.NextChip;
					baseChip = (BaseChip.BaseChip)this.mSelectedChipArray[0];
					// At this point mBaseChip.NextChip.PreChip is the last selected chip. When
					// that chip is kind 140, the back link is moved to the first selected chip's
					// EndChip instead.
					if (mBaseChip.NextChip.PreChip.GetSubChipKind == 140)
					{
						mBaseChip.NextChip.PreChip = baseChip.EndChip;
					}
					mBaseChip.NextChip = baseChip;
					baseChip.PreChip = mBaseChip;
					// Each selected chip is prepended into FirstArray in order. Inside a labelled
					// target it is also relabelled by SetFunctionName, which replaces the label
					// rather than appending to it.
					for (num = 0; num < ArrayListHelper.CountEx(this.mSelectedChipArray); num++)
					{
						BaseChip.BaseChip baseChip2 = (BaseChip.BaseChip)this.mSelectedChipArray[num];
						mBaseChip.FirstArray.Insert(num, baseChip2);
						if (mBaseChip.BelongFunction.Length > 0)
						{
							this.SetFunctionName(mBaseChip.BelongFunction.ToString(), baseChip2);
						}
					}
					if (mBaseChip.BelongFunction.ToString() != "" || mBaseChip.Name.ToString() != "")
					{
						this.FunctionCrashRenew(mBaseChip);
						this.FunctionCrashRenew(mBaseChip, MainFrame.mLinkedChipArray);
						this.FunctionCrashRenew(mBaseChip, MainFrame.mUnLinkedChipArray);
					}
				}
				else
				{
					// For any other target kind, a named or labelled target refuses a selection
					// containing a kind 10 chip at any depth.
					if (mBaseChip.GetSubChipKind == 10 || mBaseChip.BelongFunction.ToString() != "" || mBaseChip.Name.ToString() != "")
					{
						this.mExceptionFlag = this.FindFunctionChipOfArray(this.mSelectedChipArray);
						if (this.mExceptionFlag)
						{
							return;
						}
					}
					BaseChip.BaseChip baseChip3 = (BaseChip.BaseChip)this.mSelectedChipArray[0];
					BaseChip.BaseChip baseChip4 = (BaseChip.BaseChip)this.mSelectedChipArray[this.mSelectedChipArray.Count - 1];
					baseChip3.PreChip = mBaseChip;
					baseChip4.NextChip = mBaseChip.NextChip;
					// The target may be last in its chain, in which case there is no successor to
					// relink.
					if (mBaseChip.NextChip != null)
					{
						mBaseChip.NextChip.PreChip = baseChip4;
					}
					mBaseChip.NextChip = baseChip3;
					if (mBaseChip.BelongFunction.Length > 0)
					{
						foreach (object obj in this.mSelectedChipArray)
						{
							BaseChip.BaseChip baseChip5 = (BaseChip.BaseChip)obj;
							// As in InsertToUnLinked, the target's label is appended to each
							// selected chip's existing BelongFunction.
							baseChip5.BelongFunction.Append(mBaseChip.BelongFunction.ToString());
							if (110 < baseChip5.GetSubChipKind && baseChip5.GetSubChipKind < 190)
							{
								this.SetFunctionName(mBaseChip.BelongFunction.ToString(), baseChip5);
							}
						}
					}
					// The selection follows the target directly in param.mArrList.
					param.mArrList.InsertRange(param.mIndex + 1, this.mSelectedChipArray);
					if (mBaseChip.BelongFunction.ToString() != "" || mBaseChip.Name.ToString() != "")
					{
						this.FunctionCrashRenew(mBaseChip);
						this.FunctionCrashRenew(mBaseChip, MainFrame.mLinkedChipArray);
						this.FunctionCrashRenew(mBaseChip, MainFrame.mUnLinkedChipArray);
					}
				}
			}
			// Only reached when no veto returned earlier.
			this.mSelectedChipArray.Clear();
			this.RePosition(MainFrame.mLinkedChipArray);
			this.RePosition(MainFrame.mUnLinkedChipArray);
			if (RogicEditor.mSrcEditor.ReadOnly)
			{
				CLanguage.mCreateProc = new Thread(new ThreadStart(this.mCLanguage.CreateCLanguage));
				CLanguage.mCreateProc.IsBackground = true;
				CLanguage.mCreateProc.Start();
			}
		}

		/// <summary>
		/// Empties BelongFunction on every chip in chip's FirstArray and SecondArray, recursing
		/// into nested chips of kinds 111–189. The labels of chip itself and of any EndChip are
		/// left as they are.
		/// </summary>
		private void DeleteFunctionName(BaseChip.BaseChip chip)
		{
			if (ArrayListHelper.CountEx(chip.FirstArray) > 0)
			{
				foreach (object obj in chip.FirstArray)
				{
					BaseChip.BaseChip baseChip = (BaseChip.BaseChip)obj;
					baseChip.BelongFunction.Remove(0, baseChip.BelongFunction.Length);
					if (110 < baseChip.GetSubChipKind && baseChip.GetSubChipKind < 190)
					{
						this.DeleteFunctionName(baseChip);
					}
				}
			}
			if (ArrayListHelper.CountEx(chip.SecondArray) > 0)
			{
				foreach (object obj2 in chip.SecondArray)
				{
					BaseChip.BaseChip baseChip2 = (BaseChip.BaseChip)obj2;
					baseChip2.BelongFunction.Remove(0, baseChip2.BelongFunction.Length);
					if (110 < baseChip2.GetSubChipKind && baseChip2.GetSubChipKind < 190)
					{
						this.DeleteFunctionName(baseChip2);
					}
				}
			}
		}

		/// <summary>
		/// Overwrites BelongFunction with functionName on chip, on its EndChip if any, and on every
		/// descendant reached through FirstArray and SecondArray. Each label is cleared with Remove
		/// before Append, so repeated calls do not pile up text. Nested chips of kinds 111–189 are
		/// expected to have a non-null EndChip.
		/// </summary>
		private void SetFunctionName(string functionName, BaseChip.BaseChip chip)
		{
			chip.BelongFunction.Remove(0, chip.BelongFunction.Length);
			chip.BelongFunction.Append(functionName);
			if (chip.EndChip != null)
			{
				chip.EndChip.BelongFunction.Remove(0, chip.EndChip.BelongFunction.Length);
				chip.EndChip.BelongFunction.Append(functionName);
			}
			if (ArrayListHelper.CountEx(chip.FirstArray) > 0)
			{
				foreach (object obj in chip.FirstArray)
				{
					BaseChip.BaseChip baseChip = (BaseChip.BaseChip)obj;
					baseChip.BelongFunction.Remove(0, baseChip.BelongFunction.Length);
					baseChip.BelongFunction.Append(functionName);
					if (110 < baseChip.GetSubChipKind && baseChip.GetSubChipKind < 190)
					{
						baseChip.EndChip.BelongFunction.Remove(0, baseChip.EndChip.BelongFunction.Length);
						baseChip.EndChip.BelongFunction.Append(functionName);
						this.SetFunctionName(functionName, baseChip);
					}
				}
			}
			if (ArrayListHelper.CountEx(chip.SecondArray) > 0)
			{
				foreach (object obj2 in chip.SecondArray)
				{
					BaseChip.BaseChip baseChip2 = (BaseChip.BaseChip)obj2;
					baseChip2.BelongFunction.Remove(0, baseChip2.BelongFunction.Length);
					baseChip2.BelongFunction.Append(functionName);
					if (baseChip2.GetSubChipKind > 110 && baseChip2.GetSubChipKind < 190)
					{
						baseChip2.EndChip.BelongFunction.Remove(0, baseChip2.EndChip.BelongFunction.Length);
						baseChip2.EndChip.BelongFunction.Append(functionName);
						this.SetFunctionName(functionName, baseChip2);
					}
				}
			}
		}

		/// <summary>
		/// Walks PreChip links back from crashChip to the nearest kind 10 chip, so crashChip must
		/// sit in a chain that leads to one. It relabels that chip's body with the chip's Name. It
		/// then gives the first matching mUserFunctionArray entry the FirstArray of a Clone of the
		/// kind 10 chip.
		/// </summary>
		private void FunctionCrashRenew(BaseChip.BaseChip crashChip)
		{
			BaseChip.BaseChip baseChip = new BaseChip.BaseChip();
			BaseChip.BaseChip baseChip2 = new BaseChip.BaseChip();
			new BaseChip.BaseChip();
			BaseChip.BaseChip baseChip3 = new BaseChip.BaseChip();
			int num = 0;
			// After this loop crashChip refers to the kind 10 chip, so later tests use its Name
			// and BelongFunction rather than those of the chip passed in.
			while (crashChip.GetSubChipKind != 10)
			{
				if (num == 0)
				{
					crashChip = crashChip.PreChip;
				}
				else
				{
					crashChip = crashChip.PreChip;
				}
				num++;
			}
			// With an empty body there is nothing to relabel or copy.
			if (ArrayListHelper.CountEx(crashChip.FirstArray) < 1)
			{
				return;
			}
			baseChip2 = (BaseChip.BaseChip)crashChip.FirstArray[0];
			// The body chain is followed by NextChip until a kind 260 chip. A kind 140 chip has
			// its branches relabelled by ComplicateRenew, and the walk then resumes after its
			// EndChip.
			while (baseChip2.GetSubChipKind != 260)
			{
				baseChip2.BelongFunction.Remove(0, baseChip2.BelongFunction.Length);
				baseChip2.BelongFunction.Append(crashChip.Name.ToString());
				if (baseChip2.GetSubChipKind == 140)
				{
					this.ComplicateRenew(baseChip2, crashChip.Name.ToString());
					baseChip2 = baseChip2.EndChip;
				}
				baseChip2 = baseChip2.NextChip;
			}
			// Fifteen slots are scanned. A slot matches only if it is non-empty and the Name of
			// element 0 equals the kind 10 chip's BelongFunction or Name; only the first match is
			// updated.
			for (int i = 0; i < 15; i++)
			{
				if (ArrayListHelper.CountEx(MainFrame.mUserFunctionArray[i]) > 0)
				{
					baseChip = (BaseChip.BaseChip)MainFrame.mUserFunctionArray[i][0];
					if (crashChip.BelongFunction.ToString() == baseChip.Name.ToString() || crashChip.Name.ToString() == baseChip.Name.ToString())
					{
						// The definition head takes the clone's FirstArray and is relinked to its
						// first and last entries, with its own EndChip closing the chain.
						baseChip3 = (BaseChip.BaseChip)crashChip.Clone();
						baseChip.FirstArray = baseChip3.FirstArray;
						baseChip.NextChip = (BaseChip.BaseChip)baseChip3.FirstArray[0];
						baseChip.EndChip.PreChip = (BaseChip.BaseChip)baseChip3.FirstArray[baseChip3.FirstArray.Count - 1];
						((BaseChip.BaseChip)baseChip3.FirstArray[baseChip3.FirstArray.Count - 1]).NextChip = baseChip.EndChip;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Replaces the body of each kind 10 chip in array, or nested in it, whose name matches
		/// crashChip, using a Clone of the matching mUserFunctionArray definition. The definition
		/// is the first of the 15 slots whose head Name equals crashChip's BelongFunction or Name.
		/// If no slot matches, baseChip4 stays the freshly created chip.
		/// </summary>
		private void FunctionCrashRenew(BaseChip.BaseChip crashChip, ArrayList array)
		{
			BaseChip.BaseChip baseChip = new BaseChip.BaseChip();
			BaseChip.BaseChip baseChip2 = new BaseChip.BaseChip();
			BaseChip.BaseChip baseChip3 = new BaseChip.BaseChip();
			BaseChip.BaseChip baseChip4 = new BaseChip.BaseChip();
			for (int i = 0; i < 15; i++)
			{
				if (ArrayListHelper.CountEx(MainFrame.mUserFunctionArray[i]) > 0)
				{
					baseChip4 = (BaseChip.BaseChip)MainFrame.mUserFunctionArray[i][0];
					if (crashChip.BelongFunction.ToString() == baseChip4.Name.ToString() || crashChip.Name.ToString() == baseChip4.Name.ToString())
					{
						baseChip4 = (BaseChip.BaseChip)MainFrame.mUserFunctionArray[i][0];
						break;
					}
				}
			}
			foreach (object obj in array)
			{
				BaseChip.BaseChip baseChip5 = (BaseChip.BaseChip)obj;
				baseChip = baseChip5;
				// Kind 140 chips are searched recursively through both branches.
				if (baseChip5.GetSubChipKind == 140)
				{
					this.FunctionCrashRenew(crashChip, baseChip5.FirstArray);
					this.FunctionCrashRenew(crashChip, baseChip5.SecondArray);
				}
				else if ((baseChip5.GetSubChipKind > 110 && baseChip5.GetSubChipKind < 190) || baseChip5.GetSubChipKind == 10)
				{
					// A chip whose label and name both differ from the definition's Name is only
					// searched inside its FirstArray.
					if (!(baseChip5.BelongFunction.ToString() == baseChip4.Name.ToString()) && !(baseChip5.Name.ToString() == baseChip4.Name.ToString()))
					{
						this.FunctionCrashRenew(crashChip, baseChip5.FirstArray);
						continue;
					}
					// For a matching chip, the chain starting at it is walked via NextChip; the
					// chip whose NextChip is null ends the walk without being tested.
					while (baseChip.NextChip != null)
					{
						// crashChip itself is skipped. Every other kind 10 chip whose Name equals
						// crashChip's Name or BelongFunction receives the definition's body.
						if (baseChip.GetSubChipKind == 10 && crashChip != baseChip && (baseChip.Name.ToString() == crashChip.Name.ToString() || baseChip.Name.ToString() == crashChip.BelongFunction.ToString()))
						{
							baseChip3 = (BaseChip.BaseChip)baseChip4.Clone();
							baseChip.FirstArray = baseChip3.FirstArray;
							// With an empty cloned body the links are left as they were. Otherwise
							// the chip links to the first entry, and the last entry links to the
							// chip's EndChip.
							if (ArrayListHelper.CountEx(baseChip.FirstArray) > 0)
							{
								baseChip2 = (BaseChip.BaseChip)baseChip.FirstArray[0];
								baseChip.NextChip = baseChip2;
								baseChip2.PreChip = baseChip;
								baseChip2 = (BaseChip.BaseChip)baseChip.FirstArray[baseChip.FirstArray.Count - 1];
								baseChip2.NextChip = baseChip.EndChip;
								baseChip.EndChip.PreChip = baseChip2;
							}
						}
						baseChip = baseChip.NextChip;
					}
				}
			}
		}

		/// <summary>
		/// Writes fname into the BelongFunction of chip, its EndChip and its NoEndChip, so all
		/// three must be non-null. It then walks both branches: kind 140 chips recurse here, chips
		/// of kinds 111–189 go to SetFunctionName, and all others are relabelled directly.
		/// </summary>
		private void ComplicateRenew(BaseChip.BaseChip chip, string fname)
		{
			chip.BelongFunction.Remove(0, chip.BelongFunction.Length);
			chip.BelongFunction.Append(fname);
			chip.EndChip.BelongFunction.Remove(0, chip.EndChip.BelongFunction.Length);
			chip.EndChip.BelongFunction.Append(fname);
			chip.NoEndChip.BelongFunction.Remove(0, chip.NoEndChip.BelongFunction.Length);
			chip.NoEndChip.BelongFunction.Append(fname);
			if (ArrayListHelper.CountEx(chip.FirstArray) > 0)
			{
				foreach (object obj in chip.FirstArray)
				{
					BaseChip.BaseChip baseChip = (BaseChip.BaseChip)obj;
					if (baseChip.GetSubChipKind == 140)
					{
						this.ComplicateRenew(baseChip, fname);
					}
					else if (110 < baseChip.GetSubChipKind && baseChip.GetSubChipKind < 190)
					{
						this.SetFunctionName(fname, baseChip);
					}
					else
					{
						baseChip.BelongFunction.Remove(0, baseChip.BelongFunction.Length);
						baseChip.BelongFunction.Append(fname);
					}
				}
			}
			if (ArrayListHelper.CountEx(chip.SecondArray) > 0)
			{
				foreach (object obj2 in chip.SecondArray)
				{
					BaseChip.BaseChip baseChip2 = (BaseChip.BaseChip)obj2;
					if (baseChip2.GetSubChipKind == 140)
					{
						this.ComplicateRenew(baseChip2, fname);
					}
					else if (baseChip2.GetSubChipKind > 110 && baseChip2.GetSubChipKind < 190)
					{
						this.SetFunctionName(fname, baseChip2);
					}
					else
					{
						baseChip2.BelongFunction.Remove(0, baseChip2.BelongFunction.Length);
						baseChip2.BelongFunction.Append(fname);
					}
				}
			}
		}

		/// <summary>
		/// Returns true as soon as a kind 10 chip is found, either in list itself or nested in the
		/// FirstArray of chips of kinds 111–189, plus the SecondArray of kind 140 chips. An empty
		/// list yields false.
		/// </summary>
		private bool FindFunctionChipOfArray(ArrayList list)
		{
			bool flag = false;
			foreach (object obj in list)
			{
				BaseChip.BaseChip baseChip = (BaseChip.BaseChip)obj;
				if (baseChip.GetSubChipKind == 10)
				{
					return true;
				}
				if (110 < baseChip.GetSubChipKind && baseChip.GetSubChipKind < 190)
				{
					flag = this.FindFunctionChipOfArray(baseChip.FirstArray);
					if (flag)
					{
						return flag;
					}
					if (baseChip.GetSubChipKind == 140)
					{
						flag = this.FindFunctionChipOfArray(baseChip.SecondArray);
						if (flag)
						{
							return flag;
						}
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// Sets mExceptionFlag when chips in searchArray clash with crashChip; this method only
		/// ever sets the flag and never clears it. An empty searchArray leaves the flag untouched.
		/// </summary>
		private void FunctionCrashException(BaseChip.BaseChip crashChip, ArrayList searchArray)
		{
			BaseChip.BaseChip baseChip = new BaseChip.BaseChip();
			if (ArrayListHelper.CountEx(searchArray) < 1)
			{
				return;
			}
			for (int i = 0; i < ArrayListHelper.CountEx(searchArray); i++)
			{
				baseChip = (BaseChip.BaseChip)searchArray[i];
				// For a kind 10 crashChip, each entry's NextChip chain is walked, including inside
				// kind 140 branches and block bodies, and any kind 10 chip found sets the flag.
				// For example, in a chain A→B→C where C.NextChip is null, A and B are tested but C
				// is not.
				if (crashChip.GetSubChipKind == 10)
				{
					while (baseChip.NextChip != null)
					{
						if (baseChip.GetSubChipKind == 140)
						{
							this.FunctionCrashComplicateException(crashChip, baseChip);
							if (this.mExceptionFlag)
							{
								return;
							}
						}
						else if (baseChip.GetSubChipKind > 110 && baseChip.GetSubChipKind < 190)
						{
							this.FunctionCrashException(crashChip, baseChip.FirstArray);
							if (this.mExceptionFlag)
							{
								return;
							}
						}
						if (baseChip.GetSubChipKind == 10)
						{
							this.mExceptionFlag = true;
							return;
						}
						baseChip = baseChip.NextChip;
					}
				}
				else
				{
					// For any other crashChip, only a labelled one is checked. A kind 10 entry
					// sets the flag, and block entries are searched through both arrays; the loop
					// continues afterwards, but the flag stays set.
					if (crashChip.BelongFunction.ToString() != "" && baseChip.GetSubChipKind == 10)
					{
						this.mExceptionFlag = true;
						return;
					}
					if (crashChip.BelongFunction.Length > 0 && 110 < baseChip.GetSubChipKind && baseChip.GetSubChipKind < 190)
					{
						this.FunctionCrashException(crashChip, baseChip.FirstArray);
						if (ArrayListHelper.CountEx(baseChip.SecondArray) > 0)
						{
							this.FunctionCrashException(crashChip, baseChip.SecondArray);
						}
					}
				}
			}
		}

		/// <summary>
		/// For a kind 10 crashChip, walks the chains starting at FirstArray[0] and SecondArray[0]
		/// of complicatechip and sets mExceptionFlag on meeting a kind 10 chip. For any other
		/// crashChip kind it does nothing.
		/// </summary>
		private void FunctionCrashComplicateException(BaseChip.BaseChip crashChip, BaseChip.BaseChip complicatechip)
		{
			BaseChip.BaseChip baseChip = new BaseChip.BaseChip();
			if (crashChip.GetSubChipKind == 10)
			{
				if (ArrayListHelper.CountEx(complicatechip.FirstArray) > 0)
				{
					baseChip = (BaseChip.BaseChip)complicatechip.FirstArray[0];
					while (baseChip.NextChip != null)
					{
						if (baseChip.GetSubChipKind == 140)
						{
							// Nested results are not checked at this point; a flag set inside
							// stays set for the caller to read.
							this.FunctionCrashComplicateException(crashChip, baseChip);
						}
						else if (baseChip.GetSubChipKind > 110 && baseChip.GetSubChipKind < 190)
						{
							this.FunctionCrashException(crashChip, baseChip.FirstArray);
						}
						if (baseChip.GetSubChipKind == 10)
						{
							this.mExceptionFlag = true;
							return;
						}
						baseChip = baseChip.NextChip;
					}
				}
				if (ArrayListHelper.CountEx(complicatechip.SecondArray) > 0)
				{
					baseChip = (BaseChip.BaseChip)complicatechip.SecondArray[0];
					while (baseChip.NextChip != null)
					{
						if (baseChip.GetSubChipKind == 140)
						{
							this.FunctionCrashComplicateException(crashChip, baseChip);
						}
						else if (baseChip.GetSubChipKind > 110 && baseChip.GetSubChipKind < 190)
						{
							this.FunctionCrashException(crashChip, baseChip.FirstArray);
						}
						if (baseChip.GetSubChipKind == 10)
						{
							this.mExceptionFlag = true;
							return;
						}
						baseChip = baseChip.NextChip;
					}
				}
			}
		}

		/// <summary>
		/// Follows the selection from its first chip by NextChip links. For each kind 110 chip it
		/// checks crashChip's kind 120 ancestors; if the placement is not accepted, it shows the
		/// STR_CHIP_CRASH_BREAK message, sets mExceptionFlag and clears mDragFlag. The walk ends at
		/// a selected kind 120 chip, at a kind 120 crashChip, or once a placement is accepted.
		/// </summary>
		private bool BreakException(BaseChip.BaseChip crashChip)
		{
			BaseChip.BaseChip baseChip = new BaseChip.BaseChip();
			baseChip = (BaseChip.BaseChip)this.mSelectedChipArray[0];
			int num = 0;
			while (baseChip != null)
			{
				// A kind 120 chip in the selection ends the walk before any later kind 110 chip is
				// examined.
				if (baseChip.GetSubChipKind == 120)
				{
					break;
				}
				if (baseChip.GetSubChipKind == 110)
				{
					bool flag = false;
					if (crashChip.GetSubChipKind == 120)
					{
						break;
					}
					// Counts kind 120 ancestors of crashChip via ParentChip, stopping at three.
					// num is declared outside the outer loop, so the count carries over between
					// kind 110 chips.
					BaseChip.BaseChip baseChip2 = crashChip;
					while (baseChip2 != null)
					{
						if (num >= 3)
						{
							break;
						}
						baseChip2 = baseChip2.ParentChip;
						if (baseChip2 == null)
						{
							break;
						}
						if (baseChip2.GetSubChipKind == 120)
						{
							num++;
						}
					}
					if (num < 2)
					{
						flag = false;
					}
					// For example, a kind 130 crashChip with one kind 120 ancestor gives num 1 and
					// stops here, accepting the drop. With no such ancestor num is 0, and the
					// message appears.
					if (crashChip.GetSubChipKind != 190 && num > 0)
					{
						break;
					}
					// A kind 190 crashChip needs at least two kind 120 ancestors; WhileFind then
					// finds them and returns true, so no message is shown. With only one ancestor
					// the flag stays false and the message appears.
					if (num > 1)
					{
						flag = this.WhileFind(crashChip);
					}
					if (!flag)
					{
						MessageBox.Show(MainFrame.mResource.GetString("STR_CHIP_CRASH_BREAK"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						this.mExceptionFlag = true;
						this.mDragFlag = false;
					}
				}
				// The walk continues after a message, so one call can show it once for each kind
				// 110 chip it meets.
				baseChip = baseChip.NextChip;
			}
			baseChip = null;
			// Returns the shared flag, which this method only sets, so a true left by an earlier
			// check is returned as well.
			return this.mExceptionFlag;
		}

		/// <summary>
		/// Returns true when crashChip or any of its ParentChip ancestors is kind 120, and false
		/// for a null crashChip.
		/// </summary>
		private bool WhileFind(BaseChip.BaseChip crashChip)
		{
			bool result = false;
			for (BaseChip.BaseChip baseChip = crashChip; baseChip != null; baseChip = baseChip.ParentChip)
			{
				if (baseChip.GetSubChipKind == 120)
				{
					result = true;
					break;
				}
			}
			return result;
		}
	}
}
