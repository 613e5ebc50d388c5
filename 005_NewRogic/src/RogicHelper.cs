/*
 * Helpers of the editor: a null-safe count of chip lists, the selection, linking and deletion of
 * chips in a chip list, the update of the placements of a user function after its body changed,
 * and the download steps that Menu_Downloads registers and runs in the order of the handshake.
 */
namespace RogicHelper
{
    using Garvoro.ClientArea.BaseChip;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Management;

    /// <summary>
    /// Count of chip lists
    /// </summary>
    public static class ArrayListHelper
    {
        /// <summary>
        /// Number of entries of the list, 0 for a chip without that list (null)
        /// </summary>
        public static int CountEx(this ArrayList list)
        {
            if (list == null)
            {
                return 0;
            }
            return list.Count;
        }
    }

    /// <summary>
    /// Selection flags of container chips
    /// </summary>
    public static class BaseChipHelper
    {
        /// <summary>
        /// Sets SelectFlag on every chip inside the container chip, in FirstArray and SecondArray
        /// and in the containers nested there. The end chips are in the same lists, so they get
        /// the flag too.
        /// </summary>
        public static void SetSelectedFlag(BaseChip chip, bool flag)
        {
            ArrayList[] arrays = { chip.FirstArray, chip.SecondArray };

            foreach (ArrayList array in arrays)
            {
                for (int i = 0; i < ArrayListHelper.CountEx(array); i++)
                {
                    BaseChip subChip = (BaseChip)array[i];
                    subChip.SelectFlag = flag;
                    SetSelectedFlag(subChip, flag);
                }
            }
        }
    }

    /// <summary>
    /// Chip-list operations of the editor and the download steps of Menu_Downloads
    /// </summary>
    public class RogicAPI
    {
        public delegate void delegateFunction();
        public delegate void delegateGetSize(ArrayList chipList);
        public delegate bool delegateDataWrite();
        public delegate void delegateComplicateMoveDraw(BaseChip chip);

        private Dictionary<string, delegateFunction> mFunctions = new Dictionary<string, delegateFunction>();
        private delegateGetSize mGetSize;
        private ArrayList mGetSizeList;
        private delegateDataWrite mDataWrite;

        /// <summary>
        /// Registers a download step without arguments under its name
        /// </summary>
        public void SetFunction(string name, delegateFunction function)
        {
            mFunctions[name] = function;
        }

        /// <summary>
        /// Registers the step that builds the program from the chip list
        /// </summary>
        public void SetFunctionGetSize(delegateGetSize function, ArrayList chipList)
        {
            mGetSize = function;
            mGetSizeList = chipList;
        }

        /// <summary>
        /// Registers the step that sends the program
        /// </summary>
        public void SetFunctionDataWrite(delegateDataWrite function)
        {
            mDataWrite = function;
        }

        /// <summary>
        /// Runs download step number index, in the order of the handshake: 0 PortDetect,
        /// 1 Serial_Start, 2 the program build, 3 the program write, 4 Serial_END, 5 Serial_ACK,
        /// 6 Serial_ACK_AFTER. Returns what the write returns, and true for the other steps.
        /// </summary>
        public bool DoFunction(int index)
        {
            switch (index)
            {
                case 0:
                    mFunctions["PortDetect"]();
                    break;
                case 1:
                    mFunctions["Serial_Start"]();
                    break;
                case 2:
                    mGetSize(mGetSizeList);
                    break;
                case 3:
                    return mDataWrite();
                case 4:
                    mFunctions["Serial_END"]();
                    break;
                case 5:
                    mFunctions["Serial_ACK"]();
                    break;
                case 6:
                    mFunctions["Serial_ACK_AFTER"]();
                    break;
            }
            return true;
        }

        /// <summary>
        /// The serial ports of the machine; each object's Name ends with the port name in
        /// brackets, e.g. "USB Serial Port (COM3)"
        /// </summary>
        public static ManagementObjectSearcher GetDeviceList()
        {
            return new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'");
        }

        /// <summary>
        /// Links the chain after the target chip: target, chain[0] ... chain[last], and the chip
        /// that followed the target. The caller inserts the chain into the list.
        /// </summary>
        public static void makeChipConnection(BaseChip target, ArrayList chain)
        {
            BaseChip firstChip = (BaseChip)chain[0];
            BaseChip lastChip = (BaseChip)chain[chain.Count - 1];

            firstChip.PreChip = target;
            if (target.NextChip != null)
            {
                target.NextChip.PreChip = lastChip;
                lastChip.NextChip = target.NextChip;
            }
            target.NextChip = firstChip;
        }

        /// <summary>
        /// Input that came while the menu buttons were disabled is not kept in a queue of its
        /// own, so there is nothing to discard.
        /// </summary>
        public static void ClearWndMessages()
        {
        }

        /// <summary>
        /// Clears the selection flags of the copied chips, with the end chips and the contents
        /// of container chips, and empties the list
        /// </summary>
        public static void ClearSelection(ArrayList copyArray)
        {
            foreach (BaseChip chip in copyArray)
            {
                chip.SelectFlag = false;

                if ((chip.GetSubChipKind > 110 && chip.GetSubChipKind < 190) || chip.GetSubChipKind == 10)
                {
                    chip.EndChip.SelectFlag = false;
                    BaseChipHelper.SetSelectedFlag(chip, false);
                }
            }

            copyArray.Clear();
        }

        /// <summary>
        /// Searches the contents of a container chip whose own centre lies outside the drag
        /// rectangle, as the selection does for the top-level chips: chips whose centre lies
        /// inside are added to copyArray, and selected with their end chip and contents; the
        /// containers among the others are searched in turn. Returns whether a chip was added.
        /// </summary>
        public static bool FindSeletionRegionInParentChip(ArrayList copyArray, BaseChip parentChip, Rectangle dragRect)
        {
            bool found = false;
            ArrayList[] arrays = { parentChip.FirstArray, parentChip.SecondArray };

            if (!((parentChip.GetSubChipKind > 110 && parentChip.GetSubChipKind < 190) || parentChip.GetSubChipKind == 10))
            {
                return false;
            }

            foreach (ArrayList array in arrays)
            {
                for (int i = 0; i < ArrayListHelper.CountEx(array); i++)
                {
                    BaseChip subChip = (BaseChip)array[i];

                    if (dragRect.Contains(new Point(subChip.Location.X + subChip.GetRect.Width / 2, subChip.Location.Y + subChip.GetRect.Height / 2)))
                    {
                        copyArray.Add(subChip);

                        if (subChip.GetSubChipKind < 190)
                        {
                            subChip.SelectFlag = true;
                        }
                        if ((subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190) || subChip.GetSubChipKind == 10)
                        {
                            subChip.EndChip.SelectFlag = true;
                            BaseChipHelper.SetSelectedFlag(subChip, true);
                        }
                        found = true;
                    }
                    else if (FindSeletionRegionInParentChip(copyArray, subChip, dragRect))
                    {
                        found = true;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Removes the selected chips from the list and links the chip before each removed run
        /// to the chip after it. A container chip and its end chip stand next to each other in
        /// the list, so they go together. Returns whether a chip was removed.
        /// </summary>
        public static bool DeleteChip(ArrayList list)
        {
            bool isDeleted = false;
            int i = 0;

            while (i < list.Count)
            {
                if (((BaseChip)list[i]).SelectFlag == false)
                {
                    i++;
                    continue;
                }

                int last = i;
                while (last + 1 < list.Count && ((BaseChip)list[last + 1]).SelectFlag == true)
                {
                    last++;
                }

                BaseChip preChip = ((BaseChip)list[i]).PreChip;
                BaseChip nextChip = ((BaseChip)list[last]).NextChip;

                if (preChip != null)
                {
                    preChip.NextChip = nextChip;
                }
                if (nextChip != null)
                {
                    nextChip.PreChip = preChip;
                }

                list.RemoveRange(i, last - i + 1);
                isDeleted = true;
            }

            return isDeleted;
        }

        /// <summary>
        /// Stores the body of the function chip as the definition of the function of that name
        /// </summary>
        public static void UpdateUserFunction(ArrayList[] userFunctions, BaseChip funcChip)
        {
            // MainFrame keeps the definitions in userFunctions (mUserFunctionArray) and updates
            // them this way after a chip was dragged out of a function.
            NewRogic.MainFrame.FunctionSelectRenew(funcChip, funcChip);
        }

        /// <summary>
        /// Gives every other placement of the function chip in the list, also inside If and
        /// container chips, a copy of its body, linked as placement, body, end chip
        /// </summary>
        public static void UpdateUserFunctionOfLink(ArrayList list, BaseChip funcChip)
        {
            for (int i = 0; i < ArrayListHelper.CountEx(list); i++)
            {
                BaseChip chip = (BaseChip)list[i];

                if (chip.GetSubChipKind == 10 && chip != funcChip && chip.Name.ToString() == funcChip.Name.ToString())
                {
                    BaseChip cloneChip = (BaseChip)funcChip.Clone();
                    chip.FirstArray = cloneChip.FirstArray;

                    if (ArrayListHelper.CountEx(chip.FirstArray) > 0)
                    {
                        BaseChip firstChip = (BaseChip)chip.FirstArray[0];
                        BaseChip lastChip = (BaseChip)chip.FirstArray[chip.FirstArray.Count - 1];

                        chip.NextChip = firstChip;
                        firstChip.PreChip = chip;
                        lastChip.NextChip = chip.EndChip;
                        chip.EndChip.PreChip = lastChip;
                    }
                    else
                    {
                        chip.NextChip = chip.EndChip;
                        chip.EndChip.PreChip = chip;
                    }
                }
                else if ((chip.GetSubChipKind > 110 && chip.GetSubChipKind < 190) || chip.GetSubChipKind == 10)
                {
                    UpdateUserFunctionOfLink(chip.FirstArray, funcChip);

                    if (chip.GetSubChipKind == 140)
                    {
                        UpdateUserFunctionOfLink(chip.SecondArray, funcChip);
                    }
                }
            }
        }

        /// <summary>
        /// The copied chips keep the order in which the selection found them, which is their
        /// order in the chip lists; the copies come unlinked, so each is linked after the entry
        /// before it (a container's end chip stays linked inside its container).
        /// </summary>
        public static void SortChipArray(ref ArrayList chipArray)
        {
            for (int i = 1; i < chipArray.Count; i++)
            {
                BaseChip chip = (BaseChip)chipArray[i];
                if (chip.GetSubChipKind < 190)
                {
                    chip.PreChip = (BaseChip)chipArray[i - 1];
                    chip.PreChip.NextChip = chip;
                }
            }
        }

        /// <summary>
        /// The selection is not rendered ahead: with the buffer left null, the canvas draws the
        /// dragged chips with MainFrame.DrawSelectedChip at every repaint.
        /// </summary>
        public static void DrawSelectedChipToBuffer(ref Graphics g, delegateComplicateMoveDraw complicateMoveDraw, ref Bitmap buffer, int width, int height, ArrayList chipArray)
        {
        }
    }
}
