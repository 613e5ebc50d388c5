/*
 * Collects a COM port, baud rate, module name and PIN from the user and passes them to an
 * ATCommunications object, which runs the chosen sequence. Each button handler checks its required
 * inputs, copies them into ATCommunications fields, and only then calls InitSquence with one
 * Squence value. Picking a port stores its name and starts the BluetoothInfo sequence.
 * UpdateControls switches every input and the spinner between idle and busy in one call.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace BTPairingTool
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Created in the constructor with a reference to this form; every sequence is started
        /// through it.
        /// </summary>
        ATCommunications mATCommunication;

        #region public field
        public Label mCurrentPairingModeLabel;

        public Label mCurrentBaudLabel;

        public TextBox mModuleNameText;

        public TextBox mModulePinText;

        public ComboBox mBaudRateCombo;
        #endregion 

        #region constructor
        public MainForm()
        {
            InitializeComponent();

            // The spinner starts hidden and appears only through VisibleProgressIndicator(true).
            mProgressIndicator.Parent = this;
            mProgressIndicator.Hide();

            // Add Event Handler
            mPortCombo.Click += mPortCombo_Click;
            mPortCombo.SelectedIndexChanged += mPortCombo_SelectedIndexChanged;
            mModuleNameText.KeyPress += mModuleNameText_KeyPress;
            mModuleNameText.Leave += mModuleNameText_Leave;
            mModulePinText.KeyPress += mModulePinText_KeyPress;
            mBaudrateChangeBtn.Click += mBaudrateChangeBtn_Click;
            mModuleNameChangeBtn.Click += mModuleNameChangeBtn_Click;
            mDevicePairingBtn.Click += mDevicePairingBtn_Click;
            mModulePairingBtn.Click += mModulePairingBtn_Click;

            // Add new class
            mATCommunication = new ATCommunications(this);

            // Turns off the check that raises an exception when a control is accessed from a
            // thread other than the one that created it.
            CheckForIllegalCrossThreadCalls = false;
        }

        #endregion

        #region private method
        /// <summary>
        /// Char.IsLetterOrDigit in the KeyPress filter accepts Hangul, so the text is checked again
        /// when focus leaves.
        /// </summary>
        private void mModuleNameText_Leave(object sender, EventArgs e)
        {
            // Matches Hangul compatibility consonants, vowels and whole syllables; one match
            // clears the entire name.
            Regex KOR = new Regex("[ㄱ-ㅎㅏ-ㅣ가-힣]");  // 한글 체크

            bool isKOR = KOR.IsMatch(mModuleNameText.Text);
            if (isKOR == true)
            {
                MessageBox.Show("영문만 입력 가능합니다!!");
                mModuleNameText.Clear();
            }
        }

        private void mModuleNameText_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace always passes, even at the length limit, so the text can still be
            // shortened.
            if (e.KeyChar == (char)Keys.Back) return;

            if (mModuleNameText.Text.Length > 16)
            {
                e.Handled = true;
                return;
            }

            // Spaces and punctuation are dropped, so only letters and digits reach the name.
            if ((!Char.IsLetterOrDigit(e.KeyChar)) && (e.KeyChar != (char)Keys.Back)) e.Handled = true;  // 문자와 숫자만 허용
        }

        private void mModulePinText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Back) return;

            if (mModulePinText.Text.Length > 8)
            {
                e.Handled = true;
                return;
            }

            // Only digits are kept, e.g. typing 'a' after '1234' leaves '1234'.
            if ((!Char.IsDigit(e.KeyChar)) && (e.KeyChar != (char)Keys.Back)) e.Handled = true;  // 숫자만 허용
        }

        private void mPortCombo_Click(object sender, EventArgs e)
        {
            // The list is rebuilt from GetPortList on every click, replacing the earlier entries
            // rather than adding to them.
            string[] strPorts = mATCommunication.GetPortList();

            mPortCombo.Items.Clear();

            for (int i = 0; i < strPorts.Length; ++i)
            {
                mPortCombo.Items.Add(strPorts[i]);
            }
        }

        private void mPortCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means nothing is selected, for example after the list is cleared; no sequence
            // starts then.
            if (mPortCombo.SelectedIndex == -1) return;

            // Port create
            mATCommunication.mPortName = mPortCombo.Text;

            // Every new selection restarts the BluetoothInfo sequence with the port name just
            // stored.
            mATCommunication.InitSquence(ATCommunications.Squence.BluetoothInfo);
        }

        private void mModuleNameChangeBtn_Click(object sender, EventArgs e)
        {
            // Name and PIN are both required before the Name sequence starts; each empty field
            // gets its own message.
            if(mModuleNameText.Text == string.Empty)
            {
                ShowMessageBox("모듈 이름을 입력해주세요.");
                return;
            }

            if (mModulePinText.Text == string.Empty)
            {
                ShowMessageBox("모듈 비밀번호를 입력해주세요.");
                return;
            }

            mATCommunication.mModuleName = mModuleNameText.Text;
            mATCommunication.mModulePin = mModulePinText.Text;

            mATCommunication.InitSquence(ATCommunications.Squence.Name);
        }

        private void mBaudrateChangeBtn_Click(object sender, EventArgs e)
        {
            if(mBaudRateCombo.SelectedIndex == -1)
            {
                ShowMessageBox("통신속도를 선택해주세요.");
                return;
            }

            // The combo index, not the baud value, is passed on: 0, 1 and 2 stand for the 9600,
            // 57600 and 115200 entries.
            mATCommunication.mBaudrateIndex = mBaudRateCombo.SelectedIndex;

            mATCommunication.InitSquence(ATCommunications.Squence.Baudrate);

            // Both current-setting labels get the same ATDefine.mStrCurrentModes entry right after
            // the sequence is started.
            mCurrentBaudLabel.Text = ATDefine.mStrCurrentModes[2];
            mCurrentPairingModeLabel.Text = ATDefine.mStrCurrentModes[2];
        }

        private void mDevicePairingBtn_Click(object sender, EventArgs e)
        {
            // Device pairing needs baud rate, name and PIN, checked in that order; only the first
            // missing one is reported.
            if (mBaudRateCombo.SelectedIndex == -1)
            {
                ShowMessageBox("통신속도를 선택해주세요.");
                return;
            }

            if (mModuleNameText.Text == string.Empty)
            {
                ShowMessageBox("모듈 이름을 입력해주세요.");
                return;
            }

            if (mModulePinText.Text == string.Empty)
            {
                ShowMessageBox("모듈 비밀번호를 입력해주세요.");
                return;
            }

            mATCommunication.mBaudrateIndex = mBaudRateCombo.SelectedIndex;
            mATCommunication.mModuleName = mModuleNameText.Text;
            mATCommunication.mModulePin = mModulePinText.Text;

            mATCommunication.InitSquence(ATCommunications.Squence.Device);
        }

        private void mModulePairingBtn_Click(object sender, EventArgs e)
        {
            // Module pairing checks only the baud rate; the name and PIN fields are not copied.
            if (mBaudRateCombo.SelectedIndex == -1)
            {
                ShowMessageBox("통신속도를 선택해주세요.");
                return;
            }

            mATCommunication.mBaudrateIndex = mBaudRateCombo.SelectedIndex;

            mATCommunication.InitSquence(ATCommunications.Squence.Module);
        }

        public void VisibleProgressIndicator(bool bFlag)
        {
            if (bFlag)
            {
                mProgressIndicator.Show();
                mProgressIndicator.Start();
            }
            else
            {
                mProgressIndicator.Stop();
                mProgressIndicator.Hide();
            }
        }

        /// <summary>
        /// true means idle, with inputs enabled and the spinner hidden; UpdateControls(false)
        /// disables all eight inputs and shows the spinner.
        /// </summary>
        public void UpdateControls(bool bFlag)
        {
            VisibleProgressIndicator(!bFlag);

            mPortCombo.Enabled = bFlag;
            mModuleNameChangeBtn.Enabled = bFlag;
            mDevicePairingBtn.Enabled = bFlag;
            mBaudrateChangeBtn.Enabled = bFlag;
            mModulePairingBtn.Enabled = bFlag;
            mModuleNameText.Enabled = bFlag;
            mModulePinText.Enabled = bFlag;
            mBaudRateCombo.Enabled = bFlag;
        }

        /// <summary>
        /// Being static, it needs no form instance; it shows an OK-only information box and returns
        /// the button pressed.
        /// </summary>
        public static DialogResult ShowMessageBox(string msg)
        {
            return MessageBox.Show(msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion   
    }
}
