/*
 * Edits which keys of an eight-key remote are pressed, plus a port chosen from a seven-entry combo
 * box. Eight RCImageButtons, laid out as two cross-shaped groups, receive this form as their
 * IButtonController. setPressedKey marks a key, counts presses and records direction keys. The
 * class keeps two copies of this state: the current buttons, count and direction flag, and a prev
 * snapshot. OK or Enter copies the current state into prev and hands the dialog to MainFrame.mChip
 * through FunctionDlgRenew; Cancel rebuilds the buttons from prev. Clone and the copying
 * constructor carry the state into a new dialog.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using NewRogic;
using REMOCON8KEY;

namespace ChipsDialogue
{
    /// <summary>
    /// 설명 : 8key 리모콘  다이얼로그를 정의해 놓았습니다.
    /// 버튼 Press, NotPress, DoublePress에 따른 동작을 정의해 놨습니다.
    /// </summary>
    public class Dlg_SetRemocon8Key : BaseForm, IButtonController
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Public; Clone copies its SelectedIndex into the new dialog.
        /// </summary>
        public ComboBox com_remocon;

        private RCImageButton[] imgButton = null;

        /// <summary>
        /// Snapshot that Cancel restores; on each OK it is replaced with a fresh copy of imgButton.
        /// </summary>
        private RCImageButton[] prevImgButton = null;

        //리모콘 이력에 대한 변수
        private int pressedCnt;
        /// <summary>
        /// prevPressedCnt and prevExistDirectionBtn pair with prevImgButton: they are written on OK
        /// and read back on Cancel.
        /// </summary>
        private int prevPressedCnt;
        private bool prevExistDirectionBtn;
        private bool existDirectionBtn;

        /// <summary>
        /// 사용 중인 자원들을 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            com_remocon = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)(pic_OK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pic_Cancel)).BeginInit();
            this.SuspendLayout();
            // 
            // pic_OK
            // 
            this.pic_OK.Location = new System.Drawing.Point(215, 338);
            // 
            // pic_Cancel
            // 
            this.pic_Cancel.Location = new System.Drawing.Point(103, 338);
            // 
            // com_remocon
            // 
            this.com_remocon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.com_remocon.Items.AddRange(new object[] {
            MainFrame.mResource.GetString("STR_PORT1"),
            MainFrame.mResource.GetString("STR_PORT2"),
            MainFrame.mResource.GetString("STR_PORT3"),
            MainFrame.mResource.GetString("STR_PORT4"),
            MainFrame.mResource.GetString("STR_PORT5"),
            MainFrame.mResource.GetString("STR_PORT6"),
            MainFrame.mResource.GetString("STR_PORT7")});
            this.com_remocon.SelectedIndex = 6;
            this.com_remocon.Location = new System.Drawing.Point(123, 275);
            this.com_remocon.Name = "com_remocon";
            this.com_remocon.Size = new System.Drawing.Size(80, 20);
            this.com_remocon.TabIndex = 2;
            // 
            // Dlg_SetRemocon8Key
            // 
            this.ClientSize = new System.Drawing.Size(330, 400);
            this.Controls.Add(this.com_remocon);
            this.Name = "Dlg_SetRemocon8Key";
            this.Controls.SetChildIndex(com_remocon, 0);
            this.Controls.SetChildIndex(pic_Cancel, 0);
            this.Controls.SetChildIndex(pic_OK, 0);
            ((System.ComponentModel.ISupportInitialize)(pic_OK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pic_Cancel)).EndInit();
            this.ResumeLayout(false);

        }

        public RCImageButton[] GetImgButton
        {
            get
            {
                return imgButton;
            }
        }

        #endregion

        /// <summary>
        /// The values 0 to 7 index imgButton; UP to RIGHT (0 to 3) are the direction keys that
        /// setPressedKey checks for.
        /// </summary>
        internal enum Button
        {
            UP,
            DOWN,
            LEFT,
            RIGHT,
            V,
            X,
            E,
            O
        }

        public Dlg_SetRemocon8Key()
        {
            // The arrays are allocated before InitializeComponent and AddButtonCtrl, which fills
            // the empty imgButton slots with new buttons; the counter starts at 0 and the
            // direction flag at false.
            imgButton = new RCImageButton[8];
            prevImgButton = new RCImageButton[8];

            initPrevRCImgArray();

            InitializeComponent();

            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.SetBounds(0, 0, 330, 400);
            this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "RemoconKey_Set_DlgBG.png");

            // These bounds replace the locations set in InitializeComponent, so OK ends up at x =
            // 103 and Cancel at x = 215.
            pic_OK.SetBounds(103, 338, 102, 39);
            pic_Cancel.SetBounds(215, 338, 102, 39);

            AddButtonCtrl();
        }

        public Dlg_SetRemocon8Key(int paramPressedCnt, bool paramExistDirectionBtn, RCImageButton[] paramPicBtn)
        {
            prevImgButton = new RCImageButton[8];
            imgButton = new RCImageButton[8];

            InitializeComponent();

            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.SetBounds(0, 0, 330, 400);
            this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "RemoconKey_Set_DlgBG.png");

            pic_OK.SetBounds(103, 338, 102, 39);
            pic_Cancel.SetBounds(215, 338, 102, 39);

            pressedCnt = paramPressedCnt;
            existDirectionBtn = paramExistDirectionBtn;
            prevPressedCnt = paramPressedCnt;
            prevExistDirectionBtn = paramExistDirectionBtn;

            // Gives each prevImgButton slot a button object before the DeepCopy below, as
            // initPrevRCImgArray does for the default constructor.
            for (int i = 0; i < 8; i++)
                prevImgButton[i] = new RCImageButton(i);

            // AddButtonCtrl creates, places and adds the eight buttons first, so DeepCopy is given
            // controls that are already on the form.
            AddButtonCtrl();
            RCImageButtonUtil.DeepCopy(paramPicBtn, imgButton);
            RCImageButtonUtil.DeepCopy(paramPicBtn, prevImgButton);
        }

        /// <summary>
        /// 이전 이미지를 담을 공간을 메모리에 할당하는 메서드
        /// </summary>
        private void initPrevRCImgArray()
        {
            // Drops any earlier snapshot. OK and Enter call this before copying, so prev always
            // gets fresh button objects.
            if (prevImgButton != null)
                prevImgButton = null;

            prevImgButton = new RCImageButton[8];

            for (int i = 0; i < 8; i++)
                prevImgButton[i] = new RCImageButton(i);
        }

        /// <summary>
        /// 클래스 내 변수 imgButton 에 리모콘 버튼 객체을 초기화 합니다.
        /// </summary>
        private void AddButtonCtrl()
        {
            for (int i = 0; i < 8; i++)
            {
                // Only empty slots get a new button, so existing ones, such as those rebuilt by
                // deleteCurrentButtonCtrls, keep their state.
                if (null == imgButton[i])
                    imgButton[i] = new RCImageButton(i);
                //버튼 이벤트 전송에 대한 인터페이스 초기화
                imgButton[i].SetInterface(this);
                //이미지박스 Size 설정
                imgButton[i].Size = new System.Drawing.Size(31, 31);
                this.Controls.Add(imgButton[i]);
            }

            //재설정
            int sub = 10;

            // The names run from 1 to 8 in enum order.
            imgButton[(int)Button.UP].Name = "1";
            imgButton[(int)Button.DOWN].Name = "2";
            imgButton[(int)Button.LEFT].Name = "3";
            imgButton[(int)Button.RIGHT].Name = "4";
            // All eight buttons are shifted up by sub = 10. UP lands at (82, 124) and DOWN at (82,
            // 186). LEFT and RIGHT sit 31 pixels (one button width) to either side at y = 155.
            imgButton[(int)Button.UP].Location = new System.Drawing.Point(82, 134 - sub);
            imgButton[(int)Button.DOWN].Location = new System.Drawing.Point(82, 196 - sub);
            imgButton[(int)Button.LEFT].Location = new System.Drawing.Point(51, 165 - sub);
            imgButton[(int)Button.RIGHT].Location = new System.Drawing.Point(113, 165 - sub);

            imgButton[(int)Button.V].Name = "5";
            imgButton[(int)Button.X].Name = "6";
            imgButton[(int)Button.E].Name = "7";
            imgButton[(int)Button.O].Name = "8";
            // The V, X, E, O group repeats the same cross 128 pixels further right.
            imgButton[(int)Button.V].Location = new System.Drawing.Point(210, 134 - sub);
            imgButton[(int)Button.X].Location = new System.Drawing.Point(210, 196 - sub);
            imgButton[(int)Button.E].Location = new System.Drawing.Point(179, 165 - sub);
            imgButton[(int)Button.O].Location = new System.Drawing.Point(241, 165 - sub);
        }

        /// <summary>
        /// 화살표 버튼 클릭(누른 횟수만큼 이미지 변경)
        /// 이전 이력은 OK 시 저장함.
        /// </summary>
        /// <param name="index"></param>
        public void setPressedKey(int index)
        {
            //화살표 버튼
            if (0 <= index && index <= 3)
            {
                //값 리셋
                existDirectionBtn = true;
            }
            //버튼 눌린 상태 셋팅
            imgButton[index].isPressed = true;
            //팝업창에서 눌린 버튼 수량 체크 & 저장
            pressedCnt += 1;
            //팝업창에 클릭한 버튼 이미지 정보를 변경하는 역할을 함
            imgButton[index].RefreshImage();
        }

        /// <summary>
        /// 해당 버튼I'ndex 체크하여 State 반환
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool getPressedKey(int index)
        {
            // An index outside 0 to 7 throws IndexOutOfRangeException.
            return imgButton[index].isPressed;
        }

        /// <summary>
        /// 현재 객체에 대한 초기화
        /// </summary>
        private void deleteCurrentButtonCtrls()
        {
            // Detaches the current buttons and replaces them with fresh ones that are not yet on
            // the form; changeButtonCtrlsPrevToCurrent must follow to fill them and add them back.
            for (int i = 0; i < 8; i++)
                this.Controls.Remove(imgButton[i]);

            imgButton = null;
            imgButton = new RCImageButton[8];

            for (int i = 0; i < 8; i++)
                imgButton[i] = new RCImageButton(i);
        }

        /// <summary>
        /// 팝업창에 셋팅 함.
        /// </summary>
        private void changeButtonCtrlsCurrentToPrev()
        {
            RCImageButtonUtil.DeepCopy(imgButton, prevImgButton);
        }

        /// <summary>
        /// requestCommand 순환참조를 하므로, SourceCode를 그대로 옮김.
        /// </summary>
        private void changeButtonCtrlsPrevToCurrent()
        {
            // Fills the rebuilt buttons from the snapshot. AddButtonCtrl then reattaches the
            // interface, size, names and positions, and RefreshImage redraws each button from its
            // copied state.
            RCImageButtonUtil.DeepCopy(prevImgButton, imgButton);

            AddButtonCtrl();

            for (int i = 0; i < 8; i++)
            {
                imgButton[i].RefreshImage();
            }
        }

        public override object Clone()
        {
            // The new dialog takes both its current and its snapshot state from this dialog, so
            // Cancel on the clone returns to this dialog's state.
            Dlg_SetRemocon8Key dlgSetChanRemotKey = new Dlg_SetRemocon8Key(this.pressedCnt,  this.existDirectionBtn, this.imgButton);
            dlgSetChanRemotKey.com_remocon.SelectedIndex = this.com_remocon.SelectedIndex;

            return dlgSetChanRemotKey;
        }

        #region 다이얼로그에 대한 오버라이딩 선언
        /// <summary>
        /// 다이얼로그 창이 컨트롤러의 OK 버튼을 클릭 시,
        /// BaseForm에 virtual로 선언된 pic_OK_Click를 override 해서 사용하는 방법
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void pic_OK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close means a ShowDialog caller receives OK.
            DialogResult = DialogResult.OK;

            //배열 저장
            prevPressedCnt = pressedCnt;
            prevExistDirectionBtn = existDirectionBtn;
            // Snapshot order: the counters first, then a fresh prev array, then the button copy.
            initPrevRCImgArray();
            RCImageButtonUtil.DeepCopy(imgButton, prevImgButton);

            // The chip receives this dialog itself before FunctionDlgRenew runs.
            MainFrame.mChip.GetDialog = this;
            FunctionDlgRenew(MainFrame.mChip);

            this.Close();
        }

        protected override void form_keydown(object sender, KeyEventArgs e)
        {
            // Enter commits exactly as OK does. Escape only closes, leaving the current buttons
            // and counters as they are.
            if (e.KeyCode == Keys.Return)
            {
                DialogResult = DialogResult.OK;

                //배열 저장
                prevPressedCnt = pressedCnt;
                prevExistDirectionBtn = existDirectionBtn;
                initPrevRCImgArray();
                RCImageButtonUtil.DeepCopy(imgButton, prevImgButton);

                MainFrame.mChip.GetDialog = this;
                FunctionDlgRenew(MainFrame.mChip);

                this.Close();
            }
            else if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        protected override void pic_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;

            // The counters roll back first, then the buttons are rebuilt from the snapshot; the
            // two button steps must run in this order.
            pressedCnt = prevPressedCnt;
            existDirectionBtn = prevExistDirectionBtn;
            deleteCurrentButtonCtrls();
            changeButtonCtrlsPrevToCurrent();
            this.Close();
        }
        #endregion

        /// <summary>
        /// 리시모콘 버튼 누른 횟수를 초기화
        /// </summary>
        public void ResetCounter()
        {
            pressedCnt = 0;
        }

        /// <summary>
        /// 누른 횟수 + 1
        /// </summary>
        public void IncreasePressedCount()
        {
            // Caps the count at 2: it goes 0 to 1 to 2 and then stays; setPressedKey counts
            // without this cap.
            if (pressedCnt <= 1)
                pressedCnt += 1;
        }

        /// <summary>
        /// 누른 횟수 - 1
        /// </summary>
        public void DecreasePressedCount()
        {
            // The count never goes below 0: from 1 it becomes 0, and from 0 or less it is set to
            // 0.
            if (pressedCnt >= 1)
                pressedCnt -= 1;
            else
                pressedCnt = 0;
        }

        /// <summary>
        /// 누른 횟수만큼 가져옴
        /// </summary>
        /// <returns></returns>
        public int GetPressedCount()
        {
            return pressedCnt;
        }

        /// <summary>
        /// 리모콘 방향키가 눌였는지 상태 값 Set, 사용 X
        /// </summary>
        /// <param name="flag"></param>
        public void SetPressedDir(bool flag)
        {
            // Overwrites the direction flag that setPressedKey sets for keys 0 to 3.
            existDirectionBtn = flag;
        }

        /// <summary>
        /// 리모콘 방향키가 눌였는지 상태 값 Get
        /// </summary>
        /// <returns></returns>
        public bool GetPressedDir()
        {
            return existDirectionBtn;
        }
    }   /* end of class Dlg_SetRemocon8Key */

}   /* end of namespace ChipsDialogue */
