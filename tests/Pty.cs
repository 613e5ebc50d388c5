/*
 * A pseudo-terminal pair for the tests' stand-in devices: the program under test opens Path as its
 * serial port, the test plays the device on the master side.
 */
using System;
using System.Runtime.InteropServices;

namespace Tests
{
    sealed class Pty : IDisposable
    {
        public readonly string Path;
        readonly int mMaster, mSlave;

        public Pty()
        {
            mMaster = posix_openpt(0x902); // O_RDWR | O_NOCTTY | O_NONBLOCK
            grantpt(mMaster);
            unlockpt(mMaster);
            Path = Marshal.PtrToStringAnsi(ptsname(mMaster));
            mSlave = open(Path, 0x102); // held open so the master never reads EIO between opens
        }

        /// <summary>Reads what the program wrote without waiting; the count read, 0 or less for none.</summary>
        public int Read(byte[] buf) { return (int)read(mMaster, buf, (IntPtr)buf.Length); }

        public void Write(byte[] data) { write(mMaster, data, (IntPtr)data.Length); }

        /// <summary>The termios code of the output speed the program set on its port.</summary>
        public uint Speed()
        {
            var tio = new byte[64];
            tcgetattr(mMaster, tio);
            return cfgetospeed(tio);
        }

        public void Dispose()
        {
            close(mSlave);
            close(mMaster);
        }

        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern uint cfgetospeed(byte[] termios);
    }
}
