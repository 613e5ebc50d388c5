/*
 * An ATmega8 ISP programmer on a pseudo-terminal for the ISP downloader's tests. The pty is linked
 * to a /dev/ttyUSB<n> name (needs root), so that SerialPort.GetPortNames lists it for the
 * downloader's port search. The programmer answers the STK500v2-style frames (0x1B, sequence,
 * size, 0x0E, body, XOR) as it reads them: sign-on, programming mode, the signature, erase, load
 * address, flash pages written into and read back from its own 8 KiB memory, fuses, lock, leave.
 * Mono never raises SerialPort.DataReceived: a pump calls the downloader's own Isp_DataReceived
 * while bytes wait, as the port's event thread does on Windows.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ISPDownload;
using NewRogic;

namespace Tests
{
    sealed class ProgrammerRig : IDisposable
    {
        public readonly string Port;
        public readonly byte[] Flash = Enumerable.Repeat((byte)0xFF, 8192).ToArray();
        public readonly List<string> Commands = new List<string>();
        public byte[] Signature = { 0x1E, 0x93, 0x07 };
        public readonly Dictionary<byte, byte> Fuses = new Dictionary<byte, byte>();
        public byte? Lock;

        readonly Pty mPty = new Pty();
        readonly Thread mProgrammer, mPump;
        volatile bool mStop;
        int mAddress;       // word address, as the programmer counts flash

        public ProgrammerRig(int n)
        {
            Port = "/dev/ttyUSB" + n;
            unlink(Port);
            symlink(mPty.Path, Port);
            mProgrammer = Start(RunProgrammer);
            mPump = Start(RunPump);
        }

        static Thread Start(ThreadStart body)
        {
            var t = new Thread(body) { IsBackground = true };
            t.Start();
            return t;
        }

        /// <summary>Reads the downloader's frames (each padded with zeros) and answers each.</summary>
        void RunProgrammer()
        {
            var input = new List<byte>();
            var buf = new byte[4096];
            while (!mStop)
            {
                int n = mPty.Read(buf);
                if (n <= 0) { Thread.Sleep(2); continue; }
                input.AddRange(buf.Take(n));
                while (true)
                {
                    int start = input.IndexOf(0x1B);
                    if (start < 0) { input.Clear(); break; }
                    input.RemoveRange(0, start);
                    if (input.Count < 5) break;
                    int size = input[2] << 8 | input[3];
                    if (input.Count < 6 + size) break;
                    byte[] frame = input.Take(6 + size).ToArray();
                    if (input[4] == 0x0E && frame.Take(5 + size).Aggregate((byte)0, (x, b) => (byte)(x ^ b)) == frame[5 + size])
                    {
                        input.RemoveRange(0, 6 + size);
                        Answer(frame[1], frame.Skip(5).Take(size).ToArray());
                    }
                    else
                        input.RemoveAt(0);
                }
            }
        }

        void Answer(byte sequence, byte[] body)
        {
            lock (Commands) Commands.Add(body[0].ToString("X2"));
            var reply = new List<byte> { body[0], 0x00 };
            switch (body[0])
            {
                case 0x01: reply.Add(0x08); reply.AddRange(Encoding.ASCII.GetBytes("AVRISP_2")); break;
                case 0x1B: reply.Add(Signature[body[4]]); reply.Add(0x00); break;
                case 0x12: for (int i = 0; i < Flash.Length; i++) Flash[i] = 0xFF; break;
                case 0x06: mAddress = (body[1] & 0x7F) << 24 | body[2] << 16 | body[3] << 8 | body[4]; break;
                case 0x13:
                    int count = body[1] << 8 | body[2];
                    Array.Copy(body, 10, Flash, mAddress * 2, count);
                    mAddress += count / 2;
                    break;
                case 0x14:
                    int length = body[1] << 8 | body[2];
                    reply.AddRange(Flash.Skip(mAddress * 2).Take(length));
                    reply.Add(0x00);
                    mAddress += length / 2;
                    break;
                case 0x17: lock (Fuses) Fuses[body[2]] = body[4]; reply.Add(0x00); break;
                case 0x19: Lock = body[4]; reply.Add(0x00); break;
                case 0x10: case 0x11: break;
                default: reply[1] = 0xC0; break;      // a command this programmer does not know
            }
            var frame = new List<byte> { 0x1B, sequence, (byte)(reply.Count >> 8), (byte)reply.Count, 0x0E };
            frame.AddRange(reply);
            frame.Add(frame.Aggregate((byte)0, (x, b) => (byte)(x ^ b)));
            mPty.Write(frame.ToArray());
        }

        /// <summary>Stands in for DataReceived: calls the open downloader's handler while bytes wait.</summary>
        void RunPump()
        {
            MethodInfo handler = typeof(ISPDownloader).GetMethod("Isp_DataReceived", BindingFlags.NonPublic | BindingFlags.Instance);
            while (!mStop)
            {
                try
                {
                    var isp = (ISPDownloader)EditorSupport.Field(MainFrame.mRogicEditor, "mIspDownloader");
                    if (isp != null && isp.mIsp.IsOpen && isp.mIsp.BytesToRead > 7)
                    {
                        Thread.Sleep(2);
                        handler.Invoke(isp, new object[] { isp.mIsp, null });
                        continue;
                    }
                }
                catch (Exception) { }
                Thread.Sleep(1);
            }
        }

        public void Dispose()
        {
            mStop = true;
            mProgrammer.Join(2000);
            mPump.Join(2000);
            unlink(Port);
            mPty.Dispose();
        }

        [DllImport("libc")] static extern int symlink(string target, string link);
        [DllImport("libc")] static extern int unlink(string path);
    }
}
