/*
 * The two sides of an STK500v2-style programmer session: ICommand builds and sends the request
 * frames, IResponse handles each reply by its command.
 */
namespace STK500
{
    /// <summary>
    /// Requests to the programmer; each one is framed by MakeBodyMsg.
    /// </summary>
    public interface ICommand
    {
        void Command_SignOn();
        void Command_GetParam(byte param);
        void Command_SetParam(byte param, byte value);
        void Command_EnteringProg();
        void Command_LeavingProg();
        void Command_ReadSignature();
        void Command_EraseChip();
        void Command_LoadAddress(byte addrByte1, byte addrByte2, byte addrByte3, byte addrByte4);
        void Command_FlashProg(byte[] downHex);
        void Command_ReadFuse();
        void Command_ReadLock();
        void Command_FuseProg(byte[] fuseByte);
        void Command_LockProg(byte lockByte);
        void Command_ReadFlash();

        /// <summary>
        /// Frames size bytes of body and writes the frame to the port.
        /// </summary>
        void MakeBodyMsg(byte size, byte[] body);

        /// <summary>
        /// XOR checksum of a frame buffer.
        /// </summary>
        byte ChkSum(byte[] wbuf);
    }

    /// <summary>
    /// Handlers of the programmer's replies, one per command.
    /// </summary>
    public interface IResponse
    {
        void Response_SignOn();
        void Response_GetParam();
        void Response_SetParam();
        void Response_EnteringProg();
        void Response_LeavingProg();
        void Response_ReadSignature();
        void Response_EraseChip();
        void Response_LoadAddress();
        void Response_FlashProg();
        void ResponseEepromProg();
        void Response_ReadFuse();
        void Response_ReadLock();
        void Response_FuseProg();
        void Response_LockProg();
        void Response_ReadFlash();

        /// <summary>
        /// Takes the device's sizes from the signature bytes read.
        /// </summary>
        void DeviceCheck(byte[] signByte);
    }
}
