/*
 * Provides a borderless base dialog with two image buttons, OK above Cancel, plus Enter/Escape
 * handling and routines that push an edited user-function definition into every placement of that
 * function. The constructor loads the button images and wires the mouse and key handlers. Clicks
 * and keys set DialogResult and close the form. FunctionDlgRenew walks back from an edited chip to
 * its enclosing USER_FUNCTION chip and stores a clone of it as the definition in
 * MainFrame.mUserFunctionArray. It then scans MainFrame.mLinkedChipArray and mUnLinkedChipArray,
 * passing nested logic bodies to FunctionDlgRecursive, and relinks each matching placement so its
 * chain runs block, body, EndChip.
 */
#region using

using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using NewRogic;
using Garvoro.ClientArea;
using Garvoro.ClientArea.BaseChip;

#endregion

namespace ChipsDialogue
{
    /// <summary>
    /// チップ作成用ベースダイアログ
    /// </summary>
    public class BaseForm : Form , ICloneable
    {
        #region プライベート変数

        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Dispose
        /// <summary>
        /// コンポーネントサービスなどによって使用されているリソースをクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when called through Dispose(); on the finalizer
            // path (disposing false) they are skipped and control goes straight to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows フォーム デザイナ 生成コード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseForm));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "BaseForm";
            this.ResumeLayout(false);
        }
        #endregion

        #region 宣言

        /// <summary>
        /// ドラッグ
        /// </summary>
        protected bool mDragFlag;

        /// <summary>
        /// 再描画フラグ
        /// </summary>
        protected bool mRenewFlag;

        /// <summary>
        /// ウインドウサイズ文字列管理変数
        /// </summary>
        protected Dictionary<string, int> dic_Variable = new Dictionary<string, int>();

        /// <summary>
        /// OKボタン
        /// </summary>
        protected PictureBox pic_OK = new PictureBox();

        /// <summary>
        /// Cancelボタン
        /// </summary>
        protected PictureBox pic_Cancel = new PictureBox();

        /// <summary>
        /// ダイアログが属するチップ
        /// </summary>
        protected BaseChip mDlgParentChip = new BaseChip();

        /// <summary>
        /// コピー用チップ
        /// </summary>
        static public BaseChip CopyChip = new BaseChip();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseForm()
        {
            // Applies the designer settings first, including KeyPreview = true, so form_keydown
            // receives Enter and Escape even while a child control has focus.
            InitializeComponent();
            // Hides the dialog from the taskbar so it appears only as a child window of the main
            // frame.
            this.ShowInTaskbar = false;

            // The two buttons are stacked in the top-left corner at 102 by 39 pixels each: OK
            // covers y 0 to 38, and Cancel starts directly below it at y 39.
            pic_OK.SetBounds(0, 0, 102, 39);
            pic_Cancel.SetBounds(0, 39, 102, 39);

            // In the designer the images come from a folder under the current directory. At run
            // time they come from MainFrame.mPath plus MainFrame.mChipImgPath, the same folder the
            // mouse handlers later reload from.
            if (this.DesignMode)
            {
                pic_OK.Image = Image.FromFile(System.Environment.CurrentDirectory + @"/NewRogic/bin/Debug/ChipImg/OK_Button_Up.png");
                pic_Cancel.Image = Image.FromFile(System.Environment.CurrentDirectory + @"/NewRogic/bin/Debug/ChipImg/Cancel_Button_Up.png");
            }
            else
            {
                pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/OK_Button_Up.png");
                pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cancel_Button_Up.png");
            }

            // Each button swaps between its _Up and _Down image on press and release, while Click
            // carries the actual OK or Cancel action.
            pic_OK.MouseDown += new MouseEventHandler(this.pic_OK_MouseDown);
            pic_OK.MouseUp += new MouseEventHandler(this.pic_OK_MouseUp);
            pic_OK.Click += new EventHandler(this.pic_OK_Click);

            pic_Cancel.MouseDown += new MouseEventHandler(this.pic_Cancel_MouseDown);
            pic_Cancel.MouseUp += new MouseEventHandler(this.pic_Cancel_MouseUp);
            pic_Cancel.Click += new EventHandler(this.pic_Cancel_Click);

            // Registered on the form itself. Because KeyPreview is set, this handler sees keys
            // before the focused control does, and subclasses can override form_keydown to handle
            // more keys.
            this.KeyDown += new KeyEventHandler(this.form_keydown);

            //Dialogサイズ変更時にコントロールの表示が乱れないように、
            //ContorolsへボタンのAddを行う
            this.Controls.Add(pic_OK);
            this.Controls.Add(pic_Cancel);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// ダイアログの親が属するクラス
        /// </summary>
        /// <remarks>
        /// フォーム終了時に親チップをActiveにする為の処理が別途必要
        /// </remarks>
        public BaseChip DlgParentChip
        {
            // mDlgParentChip starts as a new BaseChip, so reading this property before any
            // assignment returns that placeholder chip rather than null.
            get { return mDlgParentChip; }
            set { mDlgParentChip = value; }
        }
        #endregion

        #region キー操作イベント

        /// <summary>
        /// キー操作
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param>
        /// </summary>
        protected virtual void form_keydown(object sender, KeyEventArgs e)
        {
            // Enter 確定
            if (e.KeyData == Keys.Return)
            {
                // KeyData includes modifier keys, so only a bare Enter matches; Shift+Enter or
                // Ctrl+Enter fall through. DialogResult is set before Close so a ShowDialog caller
                // reads OK.
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            // Esc キャンセル
            if (e.KeyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
        }
        #endregion

        #region ロードイベント

        /// <summary>
        /// ロードイベント
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param> 
        /// </summary>
        private void BaseForm_Load(object sender, EventArgs e)
        {
        }
        #endregion

        #region マウスクリックイベント

        /// <summary>
        /// OKクリックイベント
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param> 
        /// </summary>
        protected virtual void pic_OK_Click(object sender, EventArgs e)
        {
            // Gives the same outcome as pressing Enter: the result is OK and the form closes.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// OK_DOWNイベント
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param> 
        /// </summary>
        protected virtual void pic_OK_MouseDown(object sender, MouseEventArgs e)
        {
            // Each press loads a fresh Image from disk. The file must exist under MainFrame.mPath
            // + MainFrame.mChipImgPath, otherwise Image.FromFile throws FileNotFoundException.
            pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/OK_Button_Down.png");
        }

        /// <summary>
        /// OK_UPイベント
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param> 
        /// </summary>
        protected virtual void pic_OK_MouseUp(object sender, MouseEventArgs e)
        {
            // Restores the raised image when the mouse button is released, as the counterpart of
            // pic_OK_MouseDown.
            pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/OK_Button_Up.png");
        }

        /// <summary>
        /// キャンセルクリックイベント
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param> 
        /// </summary>
        protected virtual void pic_Cancel_Click(object sender, EventArgs e)
        {
            // Mirrors pic_OK_Click but returns a Cancel result, so a ShowDialog caller can tell
            // the two apart.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// キャンセル_DOWNイベント
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param>
        /// </summary>
        protected virtual void pic_Cancel_MouseDown(object sender, MouseEventArgs e)
        {
            // Shows the pressed Cancel image; pic_Cancel_MouseUp restores the raised one.
            pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cancel_Button_Down.png");
        }

        /// <summary>
        /// キャンセル_UPイベント
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント情報</param>
        /// </summary>
        protected virtual void pic_Cancel_MouseUp(object sender, MouseEventArgs e)
        {
            pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cancel_Button_Up.png");
        }

        #endregion

        #region 複製処理
        /// <summary>
        /// 複製処理
        /// </summary>
        public virtual object Clone()
        {
            // Returns a new BaseForm built by the constructor. No field of this instance, such as
            // DlgParentChip, is carried over, so a subclass that needs its own type or state must
            // override this method.
            BaseForm Form = new BaseForm();
            return Form;
        }
        #endregion

        /// <summary>
        /// Walks one chip list and rewires every USER_FUNCTION chip whose Name matches paramFunc
        /// with a body taken from a new Clone of paramFunc. It descends into the child lists of
        /// logic chips, so recursion depth follows how deeply logic blocks are nested.
        /// </summary>
        private void FunctionDlgRecursive(ArrayList paramArrayList, BaseChip paramFunc, BaseChip paramChip)
        {
            BaseChip thisChip, tempChip;
            thisChip = null;
            tempChip = null;

            //配列数取得
            int arrcnt = paramArrayList.Count;

            //配列で順次比較する
            for (int i = 0; i < arrcnt;i++ )
            {
                //当該ノード
                BaseChip work = (BaseChip)paramArrayList[i];
                // A LOGIC_SWITCH owns two branches, FirstArray and SecondArray, and both are
                // searched for placements.
                if (work.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LOGIC_SWITCH)
                {
                    FunctionDlgRecursive(work.FirstArray,paramFunc,paramChip);
                    FunctionDlgRecursive(work.SecondArray, paramFunc, paramChip);
                }
                else if (work.GetSubChipKind >= BaseChip.cChipKind.LOGIC_AND
                    && work.GetSubChipKind <= BaseChip.cChipKind.LOGIC_Time)
                {
                    if (work.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LOGIC_SWITCH)
                    {
                        FunctionDlgRecursive(work.FirstArray, paramFunc, paramChip);
                        FunctionDlgRecursive(work.SecondArray, paramFunc, paramChip);
                    }
                    else
                    {
                        // Other logic kinds from LOGIC_AND to LOGIC_Time inclusive are searched
                        // through FirstArray only.
                        FunctionDlgRecursive(work.FirstArray, paramFunc, paramChip);
                    }

                }
                //ユーザーフォルダ
                else if (work.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION)
                {
                    // Matching is by Name text only, so every placement of a function with this
                    // name is replaced, however deep it sits.
                    if (work.Name.ToString() == paramFunc.Name.ToString())
                    {
                        // Each placement takes its body from its own new Clone of paramFunc rather
                        // than from paramFunc itself.
                        thisChip = (BaseChip)paramFunc.Clone();
                        work.FirstArray = thisChip.FirstArray;
                        // The following lines relink the chain as work, body[0] ... body[n-1],
                        // EndChip. For a 3-chip body: work.NextChip = body[0], body[0].PreChip =
                        // work, body[2].NextChip = EndChip and EndChip.PreChip = body[2]. The body
                        // must hold at least one chip, because an empty list makes the [0] and
                        // [Count - 1] lookups throw ArgumentOutOfRangeException.
                        work.NextChip = (BaseChip)work.FirstArray[0];
                        work.EndChip.PreChip = (BaseChip)work.FirstArray[work.FirstArray.Count - 1];
                        tempChip = (BaseChip)work.FirstArray[0];
                        tempChip.PreChip = work;
                        work.NextChip = tempChip;
                        tempChip = (BaseChip)work.FirstArray[work.FirstArray.Count - 1];
                        tempChip.NextChip = work.EndChip;
                    }
                }
            }
        }
        /// <summary>
        /// Called after a chip inside a user function has been edited, with thisChip being that
        /// chip. It does nothing unless thisChip, or its parent right after a drag and drop,
        /// belongs to a function.
        /// </summary>
        public virtual void FunctionDlgRenew(BaseChip thisChip)
        {
            int i = 0;
            int count = 0;

            BaseChip tempChip = new BaseChip();
            BaseChip cloneChip = new BaseChip(); 
            BaseChip thatChip = new BaseChip();
            BaseChip userFuncChip = new BaseChip();
            BaseChip thisChip_Origin = new BaseChip();
            bool thisFlag = false;

            //D&D直後のチップはBelongFunctionが一時退避されているので
            //ParentChipのBelongFunctionを参照し、直後のチップであることが判別出来きました。
            if (thisChip.ParentChip != null)
            {
                // When the parent belongs to a function, thisFlag lets the update run even though
                // thisChip's own BelongFunction is empty.
                if (thisChip.ParentChip.BelongFunction.ToString() != "")
                {
                    thisFlag = true;
                }
                else
                {
                    thisFlag = false;
                }
            }

            //ユーザー名を取得
            if (thisChip.BelongFunction.ToString() != "" || thisFlag == true)
            {
                // Scans the 15 slots of MainFrame.mUserFunctionArray. In each non-empty slot, the
                // definition chip at index 0 is compared by name with thisChip.BelongFunction, and
                // the loop stops at the first match.
                for (int a = 0; a < 15; a++)
                {
                    // Empty slots are skipped, since reading index 0 from them would throw.
                    if (MainFrame.mUserFunctionArray[a].Count > 0)
                    {
                        userFuncChip = (BaseChip)MainFrame.mUserFunctionArray[a][0];
                        if (thisChip.BelongFunction.ToString() == userFuncChip.Name.ToString())
                        {
                            // Walks PreChip links back from thisChip until it reaches the
                            // enclosing USER_FUNCTION chip. The counter i only separates the first
                            // step, which starts from thisChip, from later steps, which continue
                            // from the chip last reached. Example: for body A, B, C with thisChip
                            // = C, the walk goes C.PreChip = B, B.PreChip = A, then A.PreChip =
                            // the function chip, and stops after three steps. A USER_FUNCTION chip
                            // is expected somewhere behind thisChip.
                            while (thisChip_Origin.GetSubChipKind != Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION)
                            {
                                if (i == 0)
                                {
                                    thisChip_Origin = thisChip.PreChip;
                                }
                                else
                                {
                                    thisChip_Origin = thisChip_Origin.PreChip;
                                }
                                i++;
                            }

                            // The edited placement becomes the new stored definition: a Clone of
                            // it replaces slot index 0. userFuncChip is then read again so every
                            // copy made below comes from the updated definition.
                            cloneChip = (BaseChip)thisChip_Origin.Clone();
                            MainFrame.mUserFunctionArray[a][0] = cloneChip;
                            userFuncChip = (BaseChip)MainFrame.mUserFunctionArray[a][0];
                            break;
                        }
                    }
                }

                //ロジックに使われているチップの場合、再帰呼び出し
                count = MainFrame.mLinkedChipArray.Count;
                // The scan of MainFrame.mLinkedChipArray starts at index 1, so index 0 is not
                // examined. Each entry is either a function placement itself or a chip whose
                // FirstArray and SecondArray are searched one level down, with deeper nesting
                // passed to FunctionDlgRecursive.
                for (int a = 1; a < count; a++)
                {
                    thatChip = (BaseChip)MainFrame.mLinkedChipArray[a];
                    //リンクチップ(直配置)
                    if (thatChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION
                        && thatChip.Name.ToString() == thisChip_Origin.Name.ToString())
                    {

                        // Uses the same relinking as FunctionDlgRecursive: the placement takes the
                        // body of a new Clone of the stored definition, and its chain is rebuilt
                        // as block, body, EndChip.
                        cloneChip = (BaseChip)userFuncChip.Clone();
                        thatChip.FirstArray = cloneChip.FirstArray;
                        thatChip.NextChip = (BaseChip)thatChip.FirstArray[0];
                        thatChip.EndChip.PreChip = (BaseChip)thatChip.FirstArray[thatChip.FirstArray.Count - 1];
                        tempChip = (BaseChip)thatChip.FirstArray[0];
                        tempChip.PreChip = thatChip;
                        thatChip.NextChip = tempChip;
                        tempChip = (BaseChip)thatChip.FirstArray[thatChip.FirstArray.Count - 1];
                        tempChip.NextChip = thatChip.EndChip;
                    }
                    else
                    {
                        //リンクチップ配下のチップ内にロジック画面があるか確認して
                        //ユーザーフォルダで選択した名称と一致するなら入れ替え
                        if (thatChip.FirstArray != null)
                        {
                            // Top-level entries are matched against thisChip_Origin.Name, while
                            // chips one level down are matched against userFuncChip.Name.
                            int c = thatChip.FirstArray.Count;
                            for (int d = 0; d < c; d++)
                            {
                                BaseChip dChip = (BaseChip)thatChip.FirstArray[d];
                                if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION
                                    && dChip.Name.ToString() == userFuncChip.Name.ToString())
                                {

                                    cloneChip = (BaseChip)userFuncChip.Clone();
                                    dChip.FirstArray = cloneChip.FirstArray;
                                    dChip.NextChip = (BaseChip)dChip.FirstArray[0];
                                    dChip.EndChip.PreChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip = (BaseChip)dChip.FirstArray[0];
                                    tempChip.PreChip = dChip;
                                    dChip.NextChip = tempChip;
                                    tempChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip.NextChip = dChip.EndChip;
                                }
                                else if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LOGIC_SWITCH)
                                {
                                    // A LOGIC_SWITCH child has two branch lists, and both are
                                    // handed to FunctionDlgRecursive along with the updated
                                    // definition.
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                    FunctionDlgRecursive(dChip.SecondArray, userFuncChip, thisChip);
                                }
                                else if (dChip.GetSubChipKind > Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LINKED_CHIP
                                    && dChip.GetSubChipKind < Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.ACT_CHIP)
                                {
                                    // Kinds strictly between LINKED_CHIP and ACT_CHIP are searched
                                    // through FirstArray only. The recursive helper then applies
                                    // its own LOGIC_AND to LOGIC_Time range at deeper levels.
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                }
                            }
                        }
                        //リンクチップ配下のチップ内の_falseにロジック画面があるか確認して
                        //ユーザーフォルダで選択した名称と一致するなら入れ替え
                        if (thatChip.SecondArray != null)
                        {
                            // The SecondArray of the top-level chip is searched in the same way as
                            // its FirstArray above.
                            int c = thatChip.SecondArray.Count;
                            for (int d = 0; d < c; d++)
                            {
                                BaseChip dChip = (BaseChip)thatChip.SecondArray[d];
                                if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION
                                    && dChip.Name.ToString() == userFuncChip.Name.ToString())
                                {

                                    cloneChip = (BaseChip)userFuncChip.Clone();
                                    dChip.FirstArray = cloneChip.FirstArray;
                                    dChip.NextChip = (BaseChip)dChip.FirstArray[0];
                                    dChip.EndChip.PreChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip = (BaseChip)dChip.FirstArray[0];
                                    tempChip.PreChip = dChip;
                                    dChip.NextChip = tempChip;
                                    tempChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip.NextChip = dChip.EndChip;
                                }
                                else if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LOGIC_SWITCH)
                                {
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                    FunctionDlgRecursive(dChip.SecondArray, userFuncChip, thisChip);
                                }
                                else if (dChip.GetSubChipKind > Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LINKED_CHIP
                                    && dChip.GetSubChipKind < Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.ACT_CHIP)
                                {
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                }
                            }
                        }
                    }
                }

                //ロジックに使われていないチップの場合、再帰呼び出し
                count = MainFrame.mUnLinkedChipArray.Count;
                // MainFrame.mUnLinkedChipArray is scanned from index 0, with the same matching and
                // relinking used for the linked array.
                for (int a = 0; a < count; a++)
                {
                    thatChip = (BaseChip)MainFrame.mUnLinkedChipArray[a];
                    //リンクチップ(直配置)(単純にchip切り替え)
                    if (thatChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION
                        && thatChip.Name.ToString() == thisChip_Origin.Name.ToString())
                    {
                        // Rebuilds the placement's chain as block, body, EndChip from a new Clone
                        // of the stored definition.
                        cloneChip = (BaseChip)userFuncChip.Clone();
                        thatChip.FirstArray = cloneChip.FirstArray;
                        thatChip.NextChip = (BaseChip)thatChip.FirstArray[0];
                        thatChip.EndChip.PreChip = (BaseChip)cloneChip.FirstArray[thatChip.FirstArray.Count - 1];
                        tempChip = (BaseChip)thatChip.FirstArray[0];
                        tempChip.PreChip = thatChip;
                        tempChip = (BaseChip)thatChip.FirstArray[thatChip.FirstArray.Count - 1];
                        tempChip.NextChip = thatChip.EndChip;
                    }
                    else
                    {
                        //リンクチップ配下のチップ内にロジック画面があるか確認して
                        //ユーザーフォルダで選択した名称と一致するなら入れ替え
                        if (thatChip.FirstArray != null)
                        {
                            int c = thatChip.FirstArray.Count;
                            for (int d = 0; d < c; d++)
                            {
                                BaseChip dChip = (BaseChip)thatChip.FirstArray[d];
                                if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION
                                    && dChip.Name.ToString() == userFuncChip.Name.ToString())
                                {

                                    cloneChip = (BaseChip)userFuncChip.Clone();
                                    dChip.FirstArray = cloneChip.FirstArray;
                                    dChip.NextChip = (BaseChip)dChip.FirstArray[0];
                                    dChip.EndChip.PreChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip = (BaseChip)dChip.FirstArray[0];
                                    tempChip.PreChip = dChip;
                                    dChip.NextChip = tempChip;
                                    tempChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip.NextChip = dChip.EndChip;
                                }
                                else if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LOGIC_SWITCH)
                                {
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                    FunctionDlgRecursive(dChip.SecondArray, userFuncChip, thisChip);
                                }
                                else if (dChip.GetSubChipKind > Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LINKED_CHIP
                                    && dChip.GetSubChipKind < Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.ACT_CHIP
                                    || dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION)
                                {
                                    // Because && binds tighter than ||, this branch also catches
                                    // any USER_FUNCTION chip whose name did not match above. Its
                                    // FirstArray is then searched, so placements nested inside
                                    // another function's body in this list are updated too.
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                }
                            }
                        }
                        //リンクチップ配下のチップ内の_falseにロジック画面があるか確認して
                        //ユーザーフォルダで選択した名称と一致するなら入れ替え
                        if (thatChip.SecondArray != null)
                        {
                            // This SecondArray pass mirrors the FirstArray pass above, but without
                            // the extra USER_FUNCTION branch.
                            int c = thatChip.SecondArray.Count;
                            for (int d = 0; d < c; d++)
                            {
                                BaseChip dChip = (BaseChip)thatChip.SecondArray[d];
                                if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.USER_FUNCTION
                                    && dChip.Name.ToString() == userFuncChip.Name.ToString())
                                {

                                    cloneChip = (BaseChip)userFuncChip.Clone();
                                    dChip.FirstArray = cloneChip.FirstArray;
                                    dChip.NextChip = (BaseChip)dChip.FirstArray[0];
                                    dChip.EndChip.PreChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip = (BaseChip)dChip.FirstArray[0];
                                    tempChip.PreChip = dChip;
                                    dChip.NextChip = tempChip;
                                    tempChip = (BaseChip)dChip.FirstArray[dChip.FirstArray.Count - 1];
                                    tempChip.NextChip = dChip.EndChip;
                                }
                                else if (dChip.GetSubChipKind == Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LOGIC_SWITCH)
                                {
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                    FunctionDlgRecursive(dChip.SecondArray, userFuncChip, thisChip);
                                }
                                else if (dChip.GetSubChipKind > Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.LINKED_CHIP
                                    && dChip.GetSubChipKind < Garvoro.ClientArea.BaseChip.BaseChip.cChipKind.ACT_CHIP)
                                {
                                    FunctionDlgRecursive(dChip.FirstArray, userFuncChip, thisChip);
                                }
                            }
                        }
                    }
                }
                // Clears the locals once every list has been updated. The chips they referenced
                // stay reachable through MainFrame's arrays.
                tempChip = null;
                cloneChip = null;
                thatChip = null;
                userFuncChip = null;
                thisChip_Origin = null;
            }
        }
    }
}
