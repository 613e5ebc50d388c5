using System;

namespace BTPairingTool
{
    class ATCommand
    {

        private byte[] mATCommand;
        private byte[] mATResponseOK;
        private byte[] mATResponseERROR;

        private CommandKind mKind;
        private byte mEndPacket;

        private byte[] mOKResponsPacket;
        private byte[] mERRORResponsPacket;

        private const string mSpecialCharQuestion = "V";
        private const string mSpecialCharASSignment = "S";

        public Boolean mResponse;

        /// <summary>
        /// Sequnece Enumration clss
        /// </summary>
        public enum CommandKind
        {
            STEP1,
            STEP2,
            STEP3,
            ReConnect,
            Close,
            BluetoothInfo,
            AT,
            ATZ0,
            ATR0,
            ATR1,
            ATO0,
            ATO1,
            ATL,
            ATL1,
            ATL2,
            ATL4,
            ATL5,
            ATNS,
            ATPS,
            ATBV,
            ATDS,
            ATDV
        }

        /// <summary>
        /// Command 객체 생성자
        /// </summary>
        /// <param name="command">CommandList 중 하나</param>
        /// <param name="strValue">(gloabl or 페어링) 이름 or 패스워드</param>
        public ATCommand(CommandKind command, String strValue)
        {
            mKind = command;

            mEndPacket = 0x0D;
           
            mOKResponsPacket = new byte[] { 0x0D, 0x0A, 0x4F, 0x4B, 0x0D, 0x0A };
            mERRORResponsPacket = new byte[] { 0x0D, 0x0A, 0x45, 0x52, 0x52, 0x4F, 0x52, 0x0D, 0x0A };
           
            mResponse = false;

            if (strValue == String.Empty)
            {
                mATCommand = MakeFixedCommand(command);
                mATResponseOK = MakeFixedOKResponse(command);
                mATResponseERROR = MakeFixedERRORResponse(command);
            }
            else
            {
                mATCommand = MakeDynamicCommand(command, strValue);
            }

                
        }

        /// <summary>
        /// 현재 Command 객체의 상태
        /// </summary>
        /// <returns>상태값</returns>
        public CommandKind GetCommand()
        {
            return mKind;
        }

        /// <summary>
        /// Command의 AT Command 문자열
        /// </summary>
        /// <returns>AT Command 문자열</returns>
        public byte[] GetATCommand()
        {
            return mATCommand;
        }

        /// <summary>
        /// Command의 AT Response 정상 문자열
        /// </summary>
        /// <returns>AT Response 정상 문자열</returns>
        public byte[] GetATResponseOK()
        {
            return mATResponseOK;
        }

        /// <summary>
        /// Command의 AT Response 오류 문자열
        /// </summary>
        /// <returns>AT Response 오류 문자열</returns>
        public byte[] GetATResponseERROR()
        {
            return mATResponseERROR;
        }

        /// <summary>
        /// 고정값의 CMD, Response 값 세팅 - 1바이트값을 읽어서 하나의 스트링으로 조합
        /// </summary>
        /// <param name="command">목적하는 기능</param>
        /// <returns>CMD</returns>
        private byte[] MakeFixedCommand(CommandKind command)
        {
            String strCommand = Enum.GetName(typeof(CommandKind), command).Replace(mSpecialCharQuestion, "?");
            
            byte[] tmp = new byte[strCommand.Length + 1];

            for (int i = 0; i < strCommand.Length; i++)
            {
                tmp[i] = (byte)System.Convert.ToChar(strCommand[i].ToString());
            }

            tmp[tmp.Length - 1] = mEndPacket;
           
            return tmp;
        }

        /// <summary>
        /// OK값의 CMD, Response 값 세팅 - 1바이트값을 읽어서 하나의 스트링으로 조합
        /// </summary>
        /// <param name="command">목적하는 기능</param>
        /// <returns>CMD</returns>
        private byte[] MakeFixedOKResponse(CommandKind command)
        {
            String strCommand = Enum.GetName(typeof(CommandKind), command).Replace(mSpecialCharQuestion, "?");

            byte[] tmp = new byte[strCommand.Length + mOKResponsPacket.Length + 1];

            for (int i = 0; i < strCommand.Length; i++)
            {
                tmp[i] = (byte)System.Convert.ToChar(strCommand[i].ToString());
            }
            tmp[strCommand.Length] = mEndPacket;
            for (int i = strCommand.Length + 1; i < mOKResponsPacket.Length + strCommand.Length + 1; i++)
            {
                tmp[i] = mOKResponsPacket[i - (strCommand.Length + 1)];
            }
            
            return tmp;
        }

        /// <summary>
        /// ERROR값의 CMD, Response 값 세팅 - 1바이트값을 읽어서 하나의 스트링으로 조합
        /// </summary>
        /// <param name="command">목적하는 기능</param>
        /// <returns>CMD</returns>
        private byte[] MakeFixedERRORResponse(CommandKind command)
        {
            String strCommand = Enum.GetName(typeof(CommandKind), command).Replace(mSpecialCharQuestion, "?");

            byte[] tmp = new byte[strCommand.Length + mERRORResponsPacket.Length + 1];

            for (int i = 0; i < strCommand.Length; i++)
            {
                tmp[i] = (byte)System.Convert.ToChar(strCommand[i].ToString());
            }
            tmp[strCommand.Length] = mEndPacket;
            for (int i = strCommand.Length + 1; i < mERRORResponsPacket.Length + strCommand.Length + 1; i++)
            {
                tmp[i] = mERRORResponsPacket[i - (strCommand.Length + 1)];
            }

            return tmp;
        }

        /// <summary>
        /// 가변값의 CMD, Response 값 세팅 - 1바이트값을 읽어서 하나의 스트링으로 조합
        /// </summary>
        /// <param name="command">목적하는 기능</param>
        /// <param name="strValue">목적하는 문자열</param>
        /// <returns>Response</returns>
        private byte[] MakeDynamicCommand(CommandKind command, String strValue)
        {
            String strCommand = Enum.GetName(typeof(CommandKind), command).Replace(mSpecialCharASSignment, "=");

            byte[] tmp = new byte[strCommand.Length + strValue.Length + 1];

            for (int i = 0; i < tmp.Length - 1; i++)
            {
                if (i < strCommand.Length)
                {
                    tmp[i] = (byte)System.Convert.ToChar(strCommand[i].ToString());
                }                   
                else
                {
                    tmp[i] = (byte)System.Convert.ToChar(strValue[i - strCommand.Length].ToString());
                }
            }

            tmp[tmp.Length - 1] = mEndPacket;

            return tmp;

        }
    }
}
