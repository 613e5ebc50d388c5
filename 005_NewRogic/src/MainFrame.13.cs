using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;

using System.Drawing.Drawing2D;
using System.Threading;
using System.Globalization;
using System.Management;

using Garvoro.ClientArea.BaseChip;

using ISPDownload;

namespace NewRogic {
	public partial class MainFrame : System.Windows.Forms.Form {
        #region 필드
        public class VarInformation {
            public VarInformation(int aValue, string aName) {
                mValue = aValue;
                mName = aName;
            }

            public int mValue = 0;
            public string mName = string.Empty;
        }

        // Static Field
        public static ArrayList mLinkedChipArray = new ArrayList();
        public static ArrayList mUnLinkedChipArray = new ArrayList();
        public static ArrayList mVarArray = new ArrayList();
        public static ArrayList[] mUserFunctionArray = new ArrayList[15];
        public static int[] mFunctionCnt = { 1 };
        public static ArrayList mCommentArray = new ArrayList();
        public static int mCommentIndex = 0;
        public static string mPath = string.Empty;
        public static string mBaseImgPath = string.Empty;
        public static string mChipImgPath = string.Empty;
        public static string mStrLanguage = string.Empty;
        public static bool mKORFalg = false;
        public static string mOpenPath = string.Empty;
        public static bool mForcedPortOpen = false;
        public static bool mEditorFlag = false;
        public static string PRODUCT_NAME = null;
        public static string PRODUCT_VERSION = null;
        #endregion

        public static string KOR = 1042.ToString();
        public static string ENG = 1033.ToString();
        public static string RUS = 1049.ToString();
        public static string CN = 1028.ToString();

        #region Struct
        public struct Msg
        {
            public IntPtr hWnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public Point p;
        }
        #endregion

        #region SelectToOtherArray
        class Parameter
        {
            public bool mbFlag;
            public int mnFlag;
            public int mIndex;
            public int mDepth;
            public bool mBranchFlag;
            public bool mInsertFlag;
            public Point mPt;
            public BaseChip mBaseChip;
            public ArrayList mArrList = new ArrayList();
            public bool mBaseArray;

            public Parameter()
            {
                mbFlag = false;
                mnFlag = 0;
                mIndex = 0;
                mDepth = 0;
                mBranchFlag = true;
                mInsertFlag = false;
                mPt = new Point();
                mBaseChip = new BaseChip();
                mArrList = new ArrayList();
            }
        }

        private void SelectToOtherArray(Parameter Param)
        {
            BaseChip startCip = (BaseChip)Param.mArrList[Param.mIndex];
            BaseChip selectedChip = (BaseChip)Param.mArrList[Param.mIndex];
            BaseChip selectedPreChip = selectedChip.PreChip;

            if (selectedChip.GetRect.Contains(Param.mPt) && !object.ReferenceEquals(selectedChip, mStartChip))
            {
                if (selectedChip.GetSubChipKind > 110 && selectedChip.GetSubChipKind < 190 || selectedChip.GetSubChipKind == LINK_HEIGHT)
                {
                    if (Param.mBranchFlag)
                    {
                        Param.mBaseChip.EndChip.PreChip.NextChip = null;

                        selectedChip.PreChip.NextChip = Param.mBaseChip.EndChip;

                        Param.mBaseChip.EndChip.PreChip = selectedChip.PreChip;
                        selectedChip.PreChip = null;
                    }
                    else if (selectedChip.PreChip.GetSubChipKind == 140)
                    {
                        Param.mBaseChip.NoEndChip.PreChip.NextChip = null;
                        selectedChip.PreChip.NoNextChip = Param.mBaseChip.NoEndChip;
                        Param.mBaseChip.NoEndChip.PreChip = selectedChip.PreChip;
                        selectedChip.PreChip = null;
                    }
                    else
                    {
                        Param.mBaseChip.NoEndChip.PreChip.NextChip = null;
                        selectedChip.PreChip.NextChip = Param.mBaseChip.NoEndChip;
                        Param.mBaseChip.NoEndChip.PreChip = selectedChip.PreChip;
                        selectedChip.PreChip = null;
                    }

                    for (int i = Param.mIndex; i < Param.mArrList.Count; ++i)
                        mSelectedChipArray.Add((BaseChip)Param.mArrList[i]);

                    Param.mArrList.RemoveRange(Param.mIndex, mSelectedChipArray.Count);
                }
                else
                {
                    #region if문 Param.mBranchFlag == true일때
                    if (Param.mBranchFlag)
                    {
                        Param.mBaseChip.EndChip.PreChip.NextChip = null;

                        selectedChip.PreChip.NextChip = Param.mBaseChip.EndChip;

                        Param.mBaseChip.EndChip.PreChip = selectedChip.PreChip;

                        selectedChip.PreChip = null;

                        if (selectedChip.ParentChip != null)
                        {
                            #region SelectedChip
                            selectedChip.ParentChip = null;

                            while (selectedChip.NextChip != null)
                            {
                                selectedChip = selectedChip.NextChip;

                                if (selectedChip.ParentChip != null)
                                    selectedChip.ParentChip = null;
                            }
                            #endregion
                        }
                    }
                    else if (selectedChip.PreChip.GetSubChipKind == 140)
                    {
                        Param.mBaseChip.NoEndChip.PreChip.NextChip = null;

                        selectedChip.PreChip.NoNextChip = Param.mBaseChip.NoEndChip;

                        Param.mBaseChip.NoEndChip.PreChip = selectedChip.PreChip;

                        selectedChip.PreChip = null;
                    }
                    else
                    {
                        Param.mBaseChip.NoEndChip.PreChip.NextChip = null;
                        selectedChip.PreChip.NextChip = Param.mBaseChip.NoEndChip;
                        Param.mBaseChip.NoEndChip.PreChip = selectedChip.PreChip;
                        selectedChip.PreChip = null;
                    }
                    #endregion

                    for (int i = Param.mIndex; i < Param.mArrList.Count; ++i)
                        mSelectedChipArray.Add((BaseChip)Param.mArrList[i]);

                    Param.mArrList.RemoveRange(Param.mIndex, mSelectedChipArray.Count);
                }

                if (selectedChip.BelongFunction.ToString() != string.Empty)
                {
                    FunctionSelectRenew(selectedChip, selectedPreChip);
                    FunctionSelectRenew(selectedChip, mLinkedChipArray);
                    FunctionSelectRenew(selectedChip, mUnLinkedChipArray);
                }
            }

            if (selectedChip.GetSubChipKind != LINK_HEIGHT)
                BelongFunctionInit(mSelectedChipArray);

            RePosition(mLinkedChipArray);
            RePosition(mUnLinkedChipArray);

            if (RogicEditor.mSrcEditor.ReadOnly)
            {
                CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                CLanguage.mCreateProc.IsBackground = true;
                CLanguage.mCreateProc.Start();
            }
        }
        #endregion

        #region BelongFunctionInit
        private void BelongFunctionInit(ArrayList array)
        {
            if (array.Count > 0)
            {
                BaseChip selectedChip = (BaseChip)array[0];

                while (!object.ReferenceEquals(selectedChip, null))
                {
                    if (selectedChip.GetSubChipKind == 140)
                        BelongFunctionInit(selectedChip.SecondArray);

                    selectedChip.BelongFunction.Remove(0, selectedChip.BelongFunction.Length);

                    selectedChip = selectedChip.NextChip;
                }
            }
        }
        #endregion

        #region GetFunctionChip
        private BaseChip GetFunctionChip(string name)
        {
            BaseChip pChip = null;
            string pName = string.Empty;

            for (int i = 0; i < 15; ++i)
            {
                if (mUserFunctionArray[i].Count > 0)
                {
                    pChip = (BaseChip)mUserFunctionArray[i][0];
                    pName = pChip.Name.ToString();

                    if (pName.Equals(name))
                        break;
                }
            }

            return pChip;
        }
        #endregion

        #region FunctionSelectRenew
        internal static void FunctionSelectRenew(BaseChip selectChip, BaseChip selectedPreChip)
        {
            BaseChip sChip;
            BaseChip sedChip;
            int Cnt = 0;

            while (selectChip.GetSubChipKind != LINK_HEIGHT)
            {
                if (Cnt == 0)
                    selectChip = selectedPreChip;
                else
                    selectChip = selectChip.PreChip;

                ++Cnt;
            }

            for (int i = 0; i < 15; i++)
            {
                if (mUserFunctionArray[i].Count > 0)
                {
                    sChip = (BaseChip)mUserFunctionArray[i][0];

                    if (selectChip.BelongFunction.ToString() == sChip.Name.ToString()
                        || selectChip.Name.ToString() == sChip.Name.ToString())
                    {
                        sedChip = (BaseChip)selectChip.Clone();
                        sChip.FirstArray = sedChip.FirstArray;
                    }
                }
            }
        }
        #endregion

        #region FunctionSelectRenew
        private void FunctionSelectRenew(BaseChip SelectChip, ArrayList array)
        {
            BaseChip mChip = new BaseChip();
            BaseChip mEndChip = new BaseChip();
            BaseChip mCloneChip = new BaseChip();
            BaseChip mClassChip = new BaseChip();

            for (int i = 0; i < mFunctionCnt[0] - 1; i++) {
                mClassChip = (BaseChip)mUserFunctionArray[i][0];

                if (SelectChip.BelongFunction.ToString() == mClassChip.Name.ToString()
                    || SelectChip.Name.ToString() == mClassChip.Name.ToString()) {
                        mClassChip = (BaseChip)mUserFunctionArray[i][0];
                        break;
                }
            }

            foreach (BaseChip subChip in array)
            {
                mChip = subChip;

                if (subChip.GetSubChipKind == 140)
                {
                    if (subChip.FirstArray != null)
                        FunctionSelectRenew(SelectChip, subChip.FirstArray);

                    if (subChip.SecondArray != null)
                        FunctionSelectRenew(SelectChip, subChip.SecondArray);
                }
                else if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT)
                {
                    if ((subChip.BelongFunction.ToString() == mClassChip.Name.ToString())
                        || (subChip.Name.ToString() == mClassChip.Name.ToString()))
                    {
                        while (!object.ReferenceEquals(mChip.NextChip, null))
                        {
                            if (mChip.GetSubChipKind == LINK_HEIGHT && !object.ReferenceEquals(SelectChip, mChip) && mChip.Name.ToString() == SelectChip.BelongFunction.ToString())
                            {
                                mCloneChip = (BaseChip)mClassChip.Clone();
                                mChip.FirstArray = mCloneChip.FirstArray;

                                if (mChip.FirstArray.Count == 0)
                                {
                                    mEndChip = mChip.EndChip;

                                    mChip.NextChip = mEndChip;
                                    mEndChip.PreChip = mChip;
                                }
                                else
                                {
                                    mEndChip = (BaseChip)mChip.FirstArray[0];
                                    mEndChip.PreChip = mChip;
                                    mChip.NextChip = mEndChip;

                                    mEndChip = (BaseChip)mChip.FirstArray[mChip.FirstArray.Count - 1];
                                    mEndChip.NextChip = mChip.EndChip;
                                    mChip.EndChip.PreChip = mEndChip;
                                }
                            }

                            mChip = mChip.NextChip;
                        }
                    }
                    else
                        FunctionSelectRenew(SelectChip, subChip.FirstArray);
                }
            }
        }
        #endregion

        #region DlgCirculation
        private BaseChip DlgCirculation(BaseChip chip) {
            Rectangle hitRect;
            BaseChip resultChip;

            foreach (BaseChip subChip in chip.FirstArray) {
                Rectangle areaRect = subChip.GetRect;
                    hitRect = new Rectangle(areaRect.Right - 15, subChip.GetRect.Top + 3, 12, 12);

                if (hitRect.Contains(mMousePt)) {
                    if (subChip.GetSubChipKind == 0 || subChip.GetSubChipKind == LINK_HEIGHT || subChip.GetSubChipKind == 110 || subChip.GetSubChipKind >= 190) {
                    }
                    else {
                        if (subChip.EnableFlag == false) {
                            resultChip = null;
                            return resultChip;
                        }

                        this.Cursor = new Cursor(MainFrame.mPath + "/RogicRes/H_SELECT.CUR");
                            mChip = subChip;
                        mDlgFlag = true;
                        resultChip = subChip;
                        return resultChip;
                    }
                }
                else {
                    mDlgFlag = false;
                    this.Cursor = Cursors.Default;
                }

                if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT) {
                    if (subChip.EnableFlag == false) {
                        resultChip = null;
                        return resultChip;
                    }

                    mChip = DlgCirculation(subChip);

                    if (mDlgFlag) {
                        resultChip = mChip;
                        return resultChip;
                    }
                }
            }

            if (chip.GetSubChipKind == 140) {
                foreach (BaseChip subChip in chip.SecondArray) {
                    Rectangle areaRect = subChip.GetRect;
                    hitRect = new Rectangle(areaRect.Right - 15, subChip.GetRect.Top + 3, 12, 12);

                    if (hitRect.Contains(mMousePt)) {
                        if (subChip.GetSubChipKind == 0 || subChip.GetSubChipKind == LINK_HEIGHT || subChip.GetSubChipKind == 110 || subChip.GetSubChipKind >= 190) {
                        }
                        else {
                            if (subChip.EnableFlag == false) {
                                resultChip = null;
                                return resultChip;
                            }

                            this.Cursor = new Cursor(MainFrame.mPath + "/RogicRes/H_SELECT.CUR");
                            mChip = subChip;
                            mDlgFlag = true;
                            resultChip = subChip;
                            return resultChip;
                        }
                    }
                    else {
                        mDlgFlag = false;
                        this.Cursor = Cursors.Default;
                    }

                    if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT) {
                        if (subChip.EnableFlag == false) {
                            resultChip = null;
                            return resultChip;
                        }

                        mChip = DlgCirculation(subChip);

                        if (mDlgFlag) {
                            resultChip = mChip;
                            return resultChip;
                        }
                    }
                }
            }

            return mChip;
        }
        #endregion

        #region VisibleCirculation
        private BaseChip VisibleCirculation(BaseChip chip) {
            Rectangle hitRect;
            BaseChip resultChip;

            foreach (BaseChip subChip in chip.FirstArray) {
                Rectangle areaRect = subChip.GetRect;
                hitRect = new Rectangle(areaRect.Left + 2, subChip.GetRect.Top + 2, 12, 12);

                if (hitRect.Contains(this.mMousePt)) {
                    if ((subChip.GetSubChipKind <= 110 || subChip.GetSubChipKind >= 190) && subChip.GetSubChipKind != LINK_HEIGHT) {
                    }
                    else {
                        if (subChip.EnableFlag == false) {
                            resultChip = null;
                            return resultChip;
                        }

                        mChip = subChip;
                        this.mVisibleFlag = true;
                        resultChip = subChip;
                        return resultChip;
                    }
                }
                else
                    this.mVisibleFlag = false;

                if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT) {
                    if (subChip.EnableFlag == false) {
                        resultChip = null;
                        return resultChip;
                    }

                    mChip = VisibleCirculation(subChip);

                    if (this.mVisibleFlag) {
                        resultChip = mChip;
                        return resultChip;
                    }
                }
            }

            if (chip.GetSubChipKind == 140) {
                foreach (BaseChip subChip in chip.SecondArray) {
                    Rectangle areaRect = subChip.GetRect;
                    hitRect = new Rectangle(areaRect.Left + 2, subChip.GetRect.Top + 2, 12, 12);

                    if (hitRect.Contains(this.mMousePt)) {
                        if ((subChip.GetSubChipKind <= 110 || subChip.GetSubChipKind >= 190) && subChip.GetSubChipKind != LINK_HEIGHT) {
                        }
                        else {
                            if (subChip.EnableFlag == false) {
                                resultChip = null;
                                return resultChip;
                            }

                            mChip = subChip;
                            this.mVisibleFlag = true;
                            resultChip = subChip;
                            return resultChip;
                        }
                    }
                    else
                        this.mVisibleFlag = false;

                    if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT) {
                        if (subChip.EnableFlag == false) {
                            resultChip = null;
                            return resultChip;
                        }

                        mChip = VisibleCirculation(subChip);

                        if (this.mVisibleFlag) {
                            resultChip = mChip;
                            return resultChip;
                        }
                    }
                }
            }

            return mChip;
        }
        #endregion

        #region DragCirculation
        private void DragCirculation(BaseChip chip) {

            foreach (BaseChip subChip in chip.FirstArray) {
                if (subChip.ParentChip != null)
                    if (subChip.ParentChip.SelectFlag == true)
                        break;

                if (mDragRect.Contains(new Point(subChip.Location.X + subChip.GetRect.Width / 2, subChip.Location.Y + subChip.GetRect.Height / 2))) {
                    mCopyArray.Add(subChip);
                    if (subChip.GetSubChipKind < 190)
                        subChip.SelectFlag = true;
                    if (subChip.EndChip != null)
                        subChip.EndChip.SelectFlag = true;
                }

                if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT)
                    DragCirculation(subChip);
                else if (subChip.GetSubChipKind > 180) {
                    if (subChip.ParentChip.SelectFlag == true)
                        subChip.SelectFlag = true;
                }
            }

            if (chip.SecondArray != null) {
                foreach (BaseChip subChip in chip.SecondArray) {
                    if (subChip.ParentChip != null)
                        if (subChip.ParentChip.SelectFlag == true)
                            break;

                    if (mDragRect.Contains(new Point(subChip.Location.X + subChip.GetRect.Width / 2, subChip.Location.Y + subChip.GetRect.Height / 2))) {
                        mCopyArray.Add(subChip);

                        if (subChip.GetSubChipKind < 190)
                            subChip.SelectFlag = true;

                        if (subChip.EndChip != null)
                            subChip.EndChip.SelectFlag = true;
                    }

                    if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT)
                        DragCirculation(subChip);

                    if (subChip.GetSubChipKind > 180) {
                        if (subChip.ParentChip.SelectFlag == true)
                            subChip.SelectFlag = true;
                    }
                }
            }
        }
        #endregion

        #region Circulation
        private void Circulation(BaseChip chip) {
            foreach (BaseChip subChip in chip.FirstArray) {
                if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT)
                    Circulation(subChip);

                Rectangle areaRect = subChip.GetRect;

                if (areaRect.Contains(mMousePt) && subChip.GetSubChipKind < 190) {
                    mChip = subChip;
                    mCurcualteChipInfoFalg = true;
                    SetChipInformation();
                    return;
                }
            }

            if (chip.SecondArray != null) {
                foreach (BaseChip subChip in chip.SecondArray) {
                    if (subChip.GetSubChipKind > 110 && subChip.GetSubChipKind < 190 || subChip.GetSubChipKind == LINK_HEIGHT)
                        Circulation(subChip);

                    if (subChip.GetRect.Contains(mMousePt) && subChip.GetSubChipKind < 190) {
                        mChip = subChip;
                        mCurcualteChipInfoFalg = true;
                        SetChipInformation();
                        return;
                    }
                }
            }
        }
        #endregion
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ENG {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ENG() {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("NewRogic.ENG", typeof(ENG).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string STR_BLACK {
            get {
                return ResourceManager.GetString("STR_BLACK", resourceCulture);
            }
        }
        internal static string STR_BLUE {
            get {
                return ResourceManager.GetString("STR_BLUE", resourceCulture);
            }
        }
        internal static string STR_CALCULATE_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_CALCULATE_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_CHIP_CRASH_BREAK {
            get {
                return ResourceManager.GetString("STR_CHIP_CRASH_BREAK", resourceCulture);
            }
        }
        internal static string STR_CONTROL_EXIT {
            get {
                return ResourceManager.GetString("STR_CONTROL_EXIT", resourceCulture);
            }
        }
        internal static string STR_CONTROL_SAVE {
            get {
                return ResourceManager.GetString("STR_CONTROL_SAVE", resourceCulture);
            }
        }
        internal static string STR_DATA_DOWNLOADING {
            get {
                return ResourceManager.GetString("STR_DATA_DOWNLOADING", resourceCulture);
            }
        }
        internal static string STR_DATA_OVERFLOW {
            get {
                return ResourceManager.GetString("STR_DATA_OVERFLOW", resourceCulture);
            }
        }
        internal static string STR_DELAY_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_DELAY_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_DELETE_CHIP {
            get {
                return ResourceManager.GetString("STR_DELETE_CHIP", resourceCulture);
            }
        }
        internal static string STR_DOWNLOAD_COMPLETE {
            get {
                return ResourceManager.GetString("STR_DOWNLOAD_COMPLETE", resourceCulture);
            }
        }
        internal static string STR_ENTER_FUNCTION_NAME {
            get {
                return ResourceManager.GetString("STR_ENTER_FUNCTION_NAME", resourceCulture);
            }
        }
        internal static string STR_ENTER_VAR {
            get {
                return ResourceManager.GetString("STR_ENTER_VAR", resourceCulture);
            }
        }
        internal static string STR_EXIT {
            get {
                return ResourceManager.GetString("STR_EXIT", resourceCulture);
            }
        }
        internal static string STR_FILE_USING {
            get {
                return ResourceManager.GetString("STR_FILE_USING", resourceCulture);
            }
        }
        internal static string STR_FUNCTION_COUNT_ERROR {
            get {
                return ResourceManager.GetString("STR_FUNCTION_COUNT_ERROR", resourceCulture);
            }
        }
        internal static string STR_FUNCTION_NAME_EXIST {
            get {
                return ResourceManager.GetString("STR_FUNCTION_NAME_EXIST", resourceCulture);
            }
        }
        internal static string STR_GREEN {
            get {
                return ResourceManager.GetString("STR_GREEN", resourceCulture);
            }
        }
        internal static string STR_IFELSE_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_IFELSE_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_INFORMATION {
            get {
                return ResourceManager.GetString("STR_INFORMATION", resourceCulture);
            }
        }
        internal static string STR_LOCATION {
            get {
                return ResourceManager.GetString("STR_LOCATION", resourceCulture);
            }
        }
        internal static string STR_LOOP_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_LOOP_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_MAIN_CANCEL {
            get {
                return ResourceManager.GetString("STR_MAIN_CANCEL", resourceCulture);
            }
        }
        internal static string STR_MAIN_DELETE_CHIP {
            get {
                return ResourceManager.GetString("STR_MAIN_DELETE_CHIP", resourceCulture);
            }
        }
        internal static string STR_NEW_VAR_COMBO {
            get {
                return ResourceManager.GetString("STR_NEW_VAR_COMBO", resourceCulture);
            }
        }
        internal static string STR_NEW_VAR_DLG {
            get {
                return ResourceManager.GetString("STR_NEW_VAR_DLG", resourceCulture);
            }
        }
        internal static string STR_PORT {
            get {
                return ResourceManager.GetString("STR_PORT", resourceCulture);
            }
        }
        internal static string STR_PORT_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("STR_PORT_NOT_CONNECTED", resourceCulture);
            }
        }
        internal static string STR_PORT1 {
            get {
                return ResourceManager.GetString("STR_PORT1", resourceCulture);
            }
        }
        internal static string STR_PORT2 {
            get {
                return ResourceManager.GetString("STR_PORT2", resourceCulture);
            }
        }
        internal static string STR_PORT3 {
            get {
                return ResourceManager.GetString("STR_PORT3", resourceCulture);
            }
        }
        internal static string STR_PORT4 {
            get {
                return ResourceManager.GetString("STR_PORT4", resourceCulture);
            }
        }
        internal static string STR_PORT5 {
            get {
                return ResourceManager.GetString("STR_PORT5", resourceCulture);
            }
        }
        internal static string STR_PORT6 {
            get {
                return ResourceManager.GetString("STR_PORT6", resourceCulture);
            }
        }
        internal static string STR_PORT7 {
            get {
                return ResourceManager.GetString("STR_PORT7", resourceCulture);
            }
        }
        internal static string STR_PORT8 {
            get {
                return ResourceManager.GetString("STR_PORT8", resourceCulture);
            }
        }
        internal static string STR_PROGRAM_NOT_EXIST {
            get {
                return ResourceManager.GetString("STR_PROGRAM_NOT_EXIST", resourceCulture);
            }
        }
        internal static string STR_RANDOM_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_RANDOM_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_RECENT {
            get {
                return ResourceManager.GetString("STR_RECENT", resourceCulture);
            }
        }
        internal static string STR_RED {
            get {
                return ResourceManager.GetString("STR_RED", resourceCulture);
            }
        }
        internal static string STR_SAVE {
            get {
                return ResourceManager.GetString("STR_SAVE", resourceCulture);
            }
        }
        internal static string STR_SERVO_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_SERVO_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_VAR_MAXIMUM {
            get {
                return ResourceManager.GetString("STR_VAR_MAXIMUM", resourceCulture);
            }
        }
        internal static string STR_VAR_NAME_EXIST {
            get {
                return ResourceManager.GetString("STR_VAR_NAME_EXIST", resourceCulture);
            }
        }
        internal static string STR_VAR_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_VAR_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_VAR_WRONG_FORMAT {
            get {
                return ResourceManager.GetString("STR_VAR_WRONG_FORMAT", resourceCulture);
            }
        }
        internal static string STR_VERSION_ERROR {
            get {
                return ResourceManager.GetString("STR_VERSION_ERROR", resourceCulture);
            }
        }
        internal static string STR_WHILE_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_WHILE_OUT_RANGE", resourceCulture);
            }
        }
        internal static string STR_WHITE {
            get {
                return ResourceManager.GetString("STR_WHITE", resourceCulture);
            }
        }
        internal static string STR_WRONG_OUTPORT {
            get {
                return ResourceManager.GetString("STR_WRONG_OUTPORT", resourceCulture);
            }
        }
        internal static string STR_YELLOW {
            get {
                return ResourceManager.GetString("STR_YELLOW", resourceCulture);
            }
        }
    }
}
