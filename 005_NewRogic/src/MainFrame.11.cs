/*
 * Lays out nested IF/ELSE and other block chips on the canvas, re-links parent pointers, flattens
 * nested blocks into one ordered list, and deletes or renames user-function chips anywhere in the
 * chip tree. Block chips hold their bodies in FirstArray (and, for IF_ELSE, the ELSE arm in
 * SecondArray), and every method here walks that tree recursively. IfElseSetParent and SetParent
 * fix ParentChip links, IfElseRePosition then moves chips using EnableFlag and VisibleFlag, and
 * RePosition handles the bodies of other blocks. The unpack methods append to the shared
 * mUnPackFunctionArray, and deletion also clears mSelectedChipArray.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using Garvoro.ClientArea.BaseChip;
using ISPDownload;

namespace NewRogic
{
	public partial class MainFrame:System.Windows.Forms.Form
	{
		/// <summary>
		/// IF THEN ELSE 的重定位，入参是最外层的根芯片返回值是拖入芯片后的IF THEN ELSE芯片的总高度
		/// </summary>
		public int IfElseRePosition(Garvoro.ClientArea.BaseChip.BaseChip ifchip)
		{
			
			// Starts at 1, and each nested IF_ELSE adds its own returned value. It is overwritten
			// with subdeepth once the ELSE arm's first chip is placed.
			int deepth = 1;//IF THEN ELSE里面的子芯片数
			// Nesting depth of the THEN arm plus one. It sets how far right the ELSE column is
			// pushed.
			int subdeepth = this.GetDepthOfIfElse(ifchip.FirstArray) + 1;


			//遍历IF的集合
			if(ifchip.FirstArray != null )//不为空
			{
				
				foreach(BaseChip chip in ifchip.FirstArray)
				{
                    //如果父芯片处在slice芯片中滚回此芯片原来的父芯片
                    if(chip.GetSubChipKind > Defines.CLIENT_SLICE_EXP)
                    {
                        // Chips with a kind above CLIENT_SLICE_EXP go back to their
                        // OriginParentChip instead of taking the IF chip as parent.
                        chip.ParentChip = chip.OriginParentChip;
                    }
                    else
                    {
					    chip.ParentChip = ifchip;
                    }
					//enable为上次排序已经算好的，调用RePosition排序的时候设置
					if(chip.GetSubChipKind < Defines.CLIENT_THEN && chip.EnableFlag == true)//IF ELSE的结尾符和FUNCTION的结尾符除外
					{
						
						// Stacks an enabled chip under its predecessor at the same x. A
						// predecessor ending at y=120 puts this chip at 120 + LINK_HEIGHT.
						// Disabled chips are not moved here, which is why the branches below set
						// EnableFlag before they reposition.
						chip.SetPosition(new Point(chip.PreChip.Location.X,chip.PreChip.GetRect.Bottom + LINK_HEIGHT));  

					}
					if(chip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{						
						//IF的子芯片可以是IF THEN ELSE
						deepth = deepth + IfElseRePosition(chip);
						if(chip.VisibleFlag == true)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								// Enabling the children lets the second recursive pass below
								// actually move them.
								baby.EnableFlag = true;
							}
							foreach(BaseChip baby in chip.SecondArray)//保证ELSE的子芯片可以排序
							{
								baby.EnableFlag = true;
							}

							// Second pass once both arms are enabled. Its result is not added, so
							// deepth is not counted twice.
							IfElseRePosition(chip);//处理完ELSE子芯片可见之后再排序一次
					
							// Each closing chip sits one LINK_HEIGHT below the last chip of its
							// arm.
							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.EndChip.PreChip.Location.Y + chip.EndChip.PreChip.GetRect.Height + LINK_HEIGHT));
							chip.NoEndChip.SetPosition(new Point(chip.Location.X,chip.NoEndChip.PreChip.Location.Y + chip.NoEndChip.PreChip.GetRect.Height + LINK_HEIGHT));
							
							// The closing chip takes the lower of the two positions, so it ends
							// under the longer arm. With EndChip at y=200 and NoEndChip at y=260,
							// both end at 260.
							if(chip.NoEndChip.Location.Y > chip.EndChip.Location.Y)
							{
								chip.EndChip.SetPosition(chip.NoEndChip.Location);
							}						
						}
						else if(chip.VisibleFlag == false || chip.ParentChip.VisibleFlag ==false)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								// A collapsed block parks its children at the origin and marks
								// them disabled and hidden, so later positioning skips them.
								baby.SetPosition(new Point(0,0));
								baby.EnableFlag = false;
								baby.VisibleFlag = false;
							}
							foreach(BaseChip baby in chip.SecondArray)
							{
								baby.SetPosition(new Point(0,0));
								baby.EnableFlag = false;
								baby.VisibleFlag = false;
							}

							// Recursing after hiding leaves only the bare IF chip to lay out.
							deepth = deepth + IfElseRePosition(chip);//把子节点移出来也只可能只剩一个单身IF_ELSE

							// With the body hidden, the closing chip goes directly under the block
							// chip itself.
							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}
					else if((chip.GetSubChipKind > Defines.CLIENT_KONST) &&  (chip.GetSubChipKind < Defines.CLIENT_THEN) || (chip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
					{
						if(chip.VisibleFlag == true)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								baby.EnableFlag = true;
							}
							// Bodies of non-IF blocks are laid out by RePosition and do not add to
							// deepth.
							this.RePosition(chip.FirstArray);

							// The closing chip follows the last body chip.
							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.EndChip.PreChip.GetRect.Bottom + LINK_HEIGHT));						
						}
						else if(chip.VisibleFlag == false || chip.ParentChip.VisibleFlag ==false)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								baby.SetPosition(new Point(0,0));
								baby.EnableFlag = false;
								baby.VisibleFlag = false;						
							}
							this.RePosition(chip.FirstArray);

							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}
				}
			}

			//遍历else集合恢复到IF ELSE的原样 
			if(ifchip.SecondArray !=null)
			{
				// Only the first ELSE element may get the sideways offset. The flag is cleared
				// after every element, so if the first one is disabled or is an end marker, no
				// element is offset.
				bool IsArrayFirst = true;

				foreach(BaseChip chip in ifchip.SecondArray)
				{
                    //如果父芯片处在slice芯片中滚回此芯片原来的父芯片
                    if (chip.GetSubChipKind > Defines.CLIENT_SLICE_EXP)
                    {
                        chip.ParentChip = chip.OriginParentChip;
                    }
                    else
                    {
                        chip.ParentChip = ifchip;
                    }
					if(chip.GetSubChipKind < Defines.CLIENT_THEN && chip.EnableFlag == true)
					{
						if(IsArrayFirst == true)
						{
							deepth = subdeepth;
							// The ELSE column is shifted right by 92 per level. With a THEN depth
							// of 1, subdeepth is 2, so x = PreChip.X + 184. Assigning deepth here
							// discards whatever the THEN arm added.
							chip.SetPosition(new Point(chip.PreChip.Location.X + 92 * deepth,chip.PreChip.GetRect.Bottom + LINK_HEIGHT));  
						}
						else
							chip.SetPosition(new Point(chip.PreChip.Location.X,chip.PreChip.GetRect.Bottom + LINK_HEIGHT));  
					}
					if(chip.GetSubChipKind == Defines.CLIENT_IF_ELSE)//ELSE的子集合中IF ELSE嵌套
					{
						
						if(chip.VisibleFlag == true)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								baby.EnableFlag = true;
							}
							foreach(BaseChip baby in chip.SecondArray)
							{
								baby.EnableFlag = true;
							}
					
							// Unlike the THEN arm, the children are enabled first and the block is
							// laid out in a single recursive call whose count is added.
							deepth = deepth + IfElseRePosition(chip);
					
							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.EndChip.PreChip.Location.Y + chip.EndChip.PreChip.GetRect.Height + LINK_HEIGHT));
							chip.NoEndChip.SetPosition(new Point(chip.Location.X,chip.NoEndChip.PreChip.Location.Y + chip.NoEndChip.PreChip.GetRect.Height + LINK_HEIGHT));

							if(chip.NoEndChip.Location.Y > chip.EndChip.Location.Y)
							{
								chip.EndChip.SetPosition(chip.NoEndChip.Location);
							}							
						}
						else if(chip.VisibleFlag == false || chip.ParentChip.VisibleFlag ==false)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								baby.SetPosition(new Point(0,0));
								baby.EnableFlag = false;
								baby.VisibleFlag = false;
							}
							foreach(BaseChip baby in chip.SecondArray)
							{
								baby.SetPosition(new Point(0,0));
								baby.EnableFlag = false;
								baby.VisibleFlag = false;
							}

							deepth = deepth + IfElseRePosition(chip);

							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}
					else if((chip.GetSubChipKind > Defines.CLIENT_KONST) &&  (chip.GetSubChipKind < Defines.CLIENT_THEN) || (chip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
					{
						if(chip.VisibleFlag == true)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								baby.EnableFlag = true;
							}
							this.RePosition(chip.FirstArray);

							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.EndChip.PreChip.GetRect.Bottom + LINK_HEIGHT));						
						}
						else if(chip.VisibleFlag == false || chip.ParentChip.VisibleFlag ==false)
						{
							foreach(BaseChip baby in chip.FirstArray)
							{
								baby.SetPosition(new Point(0,0));
								baby.EnableFlag = false;
								baby.VisibleFlag = false;						
							}

							this.RePosition(chip.FirstArray);
							chip.EndChip.SetPosition(new Point(chip.Location.X,chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}

					IsArrayFirst = false;

				}
			}

			// Returns the accumulated depth count that the caller uses.
			return deepth;


		}

		/// <summary>
		/// Re-links ParentChip for one chip list and recurses into every nested block body. It
		/// returns immediately when given null.
		/// </summary>
		private void SetParent(System.Collections.ArrayList list)
		{
			bool IsFirstSetParent = true;
		
			if(list == null)
			{
				return;
			}
			
			foreach(Garvoro.ClientArea.BaseChip.BaseChip chip in list)
			{
				if(chip.PreChip == null)
				{
					// This is a reference comparison. The top-level linked and unlinked lists keep
					// their chips' parents, but their nested bodies are still walked.
					if(mLinkedChipArray !=(ArrayList) list
						&& mUnLinkedChipArray != (ArrayList)list)
					{ 
						if(IsFirstSetParent == true)
						{
							// The first chip of a body takes its predecessor as parent. Each later
							// chip copies its predecessor's parent, so a whole body shares one
							// parent chip, and slice-type chips use OriginParentChip.
							chip.ParentChip = chip.PreChip;
							IsFirstSetParent = false;
						}
                        else if (chip.GetSubChipKind > Defines.CLIENT_SLICE_EXP)
                        {
                            chip.ParentChip = chip.OriginParentChip;
                        }
						else
                        {
							chip.ParentChip = chip.PreChip.ParentChip;
                        }
					}
					if(chip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
						// IF blocks need both arms handled, so they go to IfElseSetParent, while
						// other blocks recurse on FirstArray.
						IfElseSetParent(chip);
					}
					else if((chip.GetSubChipKind > Defines.CLIENT_KONST) &&  (chip.GetSubChipKind < Defines.CLIENT_THEN) || (chip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
					{
						this.SetParent(chip.FirstArray);
					}
					
				}
				else
				{
					if(mLinkedChipArray !=(ArrayList) list
						&& mUnLinkedChipArray != (ArrayList)list)
					{ 
                        if (IsFirstSetParent == true)
                        {
                            chip.ParentChip = chip.PreChip;
                            IsFirstSetParent = false;
                        }
                        else if (chip.GetSubChipKind > Defines.CLIENT_SLICE_EXP)
                        {
                            chip.ParentChip = chip.OriginParentChip;
                        }
                        else
                        {
                            chip.ParentChip = chip.PreChip.ParentChip;
                        }
					}
					if(chip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
						IfElseSetParent(chip);
					}
					else if((chip.GetSubChipKind > Defines.CLIENT_KONST) &&  (chip.GetSubChipKind < Defines.CLIENT_THEN) || (chip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
					{
						this.SetParent(chip.FirstArray);
					}
					
				}
			}


		}

		/// <summary>
		/// 由于此重定位函数依赖所检测芯片的父芯片是否可见，所以先设置一次父芯片
		/// </summary>
		private void IfElseSetParent(Garvoro.ClientArea.BaseChip.BaseChip ifchip)
		{
			int deepth = 1;
			// Children of both arms point straight at the IF chip, except slice-type chips, which
			// return to OriginParentChip. Nested blocks are then handled recursively.
			if(ifchip.FirstArray != null)
			{
				foreach(BaseChip chip in ifchip.FirstArray)
				{
                    if (chip.GetSubChipKind > Defines.CLIENT_SLICE_EXP)
                    {
                        chip.ParentChip = chip.OriginParentChip;
                    }
                    else
                    {
                        chip.ParentChip = ifchip;
                    }
					
					if(chip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
                        IfElseSetParent(chip);
						deepth ++;
					}
					else if((chip.GetSubChipKind > Defines.CLIENT_KONST) &&  (chip.GetSubChipKind < Defines.CLIENT_THEN) || (chip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
					{
						this.SetParent(chip.FirstArray);
					}
				}
			}
			if(ifchip.SecondArray != null)
			{
				foreach(BaseChip chip in ifchip.SecondArray)
				{
                    if (chip.GetSubChipKind > Defines.CLIENT_SLICE_EXP)
                    {
                        chip.ParentChip = chip.OriginParentChip;
                    }
                    else
                    {
                        chip.ParentChip = ifchip;
                    }
					if(chip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
                    {
                        IfElseSetParent(chip);
                    }
					else if((chip.GetSubChipKind > Defines.CLIENT_KONST) &&  (chip.GetSubChipKind < Defines.CLIENT_THEN) || (chip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
					{
						this.SetParent(chip.FirstArray);
					}
				}
			}


		}

		/// <summary>
		/// Flattens a list into mUnPackFunctionArray, starting at index 1, so the list's first
		/// element is never added.
		/// </summary>
		private void UnPackFunctionArray(System.Collections.ArrayList list)
		{
			BaseChip chip = new BaseChip();

			for(int i=1;i<list.Count;i++)
			{
				chip =(BaseChip)list[i];
				// Only kinds below CLIENT_THEN are appended directly. End markers stored in the
				// list are skipped here, and each block's EndChip is appended after its body
				// instead.
				if(chip.GetSubChipKind < Defines.CLIENT_THEN)
				{
					this.mUnPackFunctionArray.Add(chip);
				}

				if(chip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
				{
					UnPackComplicateFunctionArray(chip); //用于packultimatefunction时解包
					// This keeps the order open, body, close. An IF holding A with B in the ELSE
					// arm gives IF, A, B, EndChip, and NoEndChip is not added.
					this.mUnPackFunctionArray.Add(chip.EndChip);
				}
				else if((chip.GetSubChipKind > Defines.CLIENT_KONST) &&  (chip.GetSubChipKind < Defines.CLIENT_THEN) || (chip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
				{
					UnPackComplicateFunctionArray(chip); //用于packultimatefunction时解包
					this.mUnPackFunctionArray.Add(chip.EndChip);
				}
			}
		}

		/// <summary>
		/// Recursive flattening of one block. FirstArray is indexed without a null check, while
		/// SecondArray is walked only when present.
		/// </summary>
		private void UnPackComplicateFunctionArray(BaseChip chip)
		{
			BaseChip tempchip;
			for(int i=0;i<chip.FirstArray.Count;i++)
			{
				tempchip = (BaseChip)chip.FirstArray[i];
				if(tempchip.GetSubChipKind < Defines.CLIENT_THEN)
				{
					this.mUnPackFunctionArray.Add(tempchip);
				}
				if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
				{
					this.UnPackComplicateFunctionArray(tempchip); //用于packultimatefunction时解包
					this.mUnPackFunctionArray.Add(tempchip.EndChip);
				}
				else if((tempchip.GetSubChipKind > Defines.CLIENT_KONST) &&  (tempchip.GetSubChipKind < Defines.CLIENT_THEN) || (tempchip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
				{
					this.UnPackComplicateFunctionArray(tempchip); //用于packultimatefunction时解包
					this.mUnPackFunctionArray.Add(tempchip.EndChip);
				}
			}
			if(chip.SecondArray != null)
			{
				for(int i=0;i<chip.SecondArray.Count;i++)
				{
					tempchip = (BaseChip)chip.SecondArray[i];
					if(tempchip.GetSubChipKind < Defines.CLIENT_THEN)
					{
						this.mUnPackFunctionArray.Add(tempchip);
					}
					if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
						this.UnPackComplicateFunctionArray(tempchip); //用于packultimatefunction时解包
						this.mUnPackFunctionArray.Add(tempchip.EndChip);
					}
					else if((tempchip.GetSubChipKind > Defines.CLIENT_KONST) &&  (tempchip.GetSubChipKind < Defines.CLIENT_THEN) || (tempchip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION))
					{
						this.UnPackComplicateFunctionArray(tempchip); //用于packultimatefunction时解包
						this.mUnPackFunctionArray.Add(tempchip.EndChip);
					}
				}
			}
		}


		//删除芯片功能时对删除的功能进行判断处理
		private void DeleteUserFunction(System.Collections.ArrayList arrList,string name)
		{
			// The count is re-read on every pass because RemoveRange below shrinks the list.
			for(int i=0;i<RogicHelper.ArrayListHelper.CountEx(arrList);i++)
			{
				BaseChip tempchip = (BaseChip)arrList[i];
				if(tempchip.Name.ToString() == name)
				{
					if(tempchip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION)
					{
						// Unlinks the whole function block by joining its predecessor to whatever
						// follows its end chip. With no follower, the predecessor's chain simply
						// ends.
						if(tempchip.PreChip != null && tempchip.EndChip.NextChip != null)
						{
							tempchip.EndChip.NextChip.PreChip = tempchip.PreChip;
							tempchip.PreChip.NextChip = tempchip.EndChip.NextChip;
							
						}
						else if(tempchip.PreChip != null && tempchip.EndChip.NextChip == null)
						{
							tempchip.PreChip.NextChip = null;
						
						}
						
						// The body and the current selection are cleared before the block's
						// entries leave the list.
						tempchip.FirstArray.Clear();
						
						this.mSelectedChipArray.Clear();
						
						// Removes the start chip and the entry after it, its end marker. For [X,
						// F, Fend, Y] with F at i=1, this gives [X, Y], and i-- makes the next
						// pass examine Y at index 1.
						arrList.RemoveRange(i,2);//功能起止点芯片移除
						i--;
					}
					else if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
						// An IF chip whose name matches is not deleted itself; only its arms are
						// searched.
						this.DeleteUserFunction(tempchip.FirstArray,name);
						this.DeleteUserFunction(tempchip.SecondArray,name);
					}
				}
				else if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
				{
					this.DeleteUserFunction(tempchip.FirstArray,name);

					// After deletions the THEN chain is rebuilt. An empty arm links the IF chip
					// straight to EndChip, and otherwise the IF chip points at the first child and
					// the last child points at EndChip.
					if(RogicHelper.ArrayListHelper.CountEx(tempchip.FirstArray) <1)
					{
						tempchip.EndChip.PreChip = tempchip;
						tempchip.NextChip = tempchip.EndChip;
					}
					else if(RogicHelper.ArrayListHelper.CountEx(tempchip.FirstArray) >0)
					{
						tempchip.NextChip = (BaseChip)tempchip.FirstArray[0];
						((BaseChip)tempchip.FirstArray[tempchip.FirstArray.Count - 1]).NextChip =  
							tempchip.EndChip;
					}

					this.DeleteUserFunction(tempchip.SecondArray,name);

					// The same relinking is done for the ELSE arm through NoNextChip and
					// NoEndChip, with the last child joined by its NextChip.
					if(RogicHelper.ArrayListHelper.CountEx(tempchip.SecondArray) <1)
					{
						tempchip.NoEndChip.PreChip = tempchip;
						tempchip.NoNextChip = tempchip.NoEndChip;
					}
					else if(RogicHelper.ArrayListHelper.CountEx(tempchip.SecondArray) >0)
					{
						tempchip.NoNextChip = (BaseChip)tempchip.SecondArray[0];
						((BaseChip)tempchip.SecondArray[tempchip.SecondArray.Count-1]).NextChip =  
							tempchip.NoEndChip;
					}
				}
				else if(tempchip.GetSubChipKind >= Defines.CLIENT_KONST &&
					tempchip.GetSubChipKind <= Defines.CLIENT_SLICE_EXP)
				{
					if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
						this.DeleteUserFunction(tempchip.FirstArray,name);
						this.DeleteUserFunction(tempchip.SecondArray,name);
					}
					else
					{
						// Other block kinds from CLIENT_KONST to CLIENT_SLICE_EXP are searched
						// through their FirstArray body.
						this.DeleteUserFunction(tempchip.FirstArray,name);
					}
				}
			}
		}

		/// <summary>
		/// Walks the chip tree and renames matching user-function chips. Names are compared with
		/// exact, case-sensitive string equality.
		/// </summary>
		private void RenameUserFunction(System.Collections.ArrayList arrList,string preName,string modifyName)
		{
			BaseChip tempchip;
			
			for(int i=0;i<RogicHelper.ArrayListHelper.CountEx(arrList);i++)
			{
				tempchip = (BaseChip)arrList[i];
				if(tempchip.Name.ToString() == preName)
				{
					if(tempchip.GetSubChipKind == Defines.CLIENT_USER_FUNCTION)
					{
						// The name builder is emptied and refilled in place rather than replaced.
						tempchip.Name.Remove(0,tempchip.Name.Length);
						tempchip.Name.Append(modifyName);

					}
					else if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
						this.RenameUserFunction(tempchip.FirstArray,preName,modifyName);
						this.RenameUserFunction(tempchip.SecondArray,preName,modifyName);
					}
				}
				else if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
				{


					// IF chips are searched in both arms whether or not their own name matches.
					this.RenameUserFunction(tempchip.FirstArray,preName,modifyName);
					this.RenameUserFunction(tempchip.SecondArray,preName,modifyName);
				}
				else if(tempchip.GetSubChipKind >= Defines.CLIENT_KONST &&
					tempchip.GetSubChipKind <= Defines.CLIENT_SLICE_EXP)
				{
					if(tempchip.GetSubChipKind == Defines.CLIENT_IF_ELSE)
					{
						tempchip.Name.Remove(0,tempchip.Name.Length);
						tempchip.Name.Append(modifyName);

						this.RenameUserFunction(tempchip.FirstArray,preName,modifyName);
						this.RenameUserFunction(tempchip.SecondArray,preName,modifyName);
						
					}
					else
					{
						// Other block kinds only have their FirstArray body searched.
						this.RenameUserFunction(tempchip.FirstArray,preName,modifyName);
					}
				}
			}
		}
	}
}
