/*
 * Starts the editor the way its start class does and answers the modal dialogs and message boxes
 * it opens, so that the tests can drive MainFrame's own handlers. MainFrame keeps the program in
 * static fields, so the tests run one at a time and each start begins from an empty canvas.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garvoro.ClientArea.BaseChip;
using NewRogic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class EditorSupport
    {
        /// <summary>Empties the static program and the last session, then builds and shows MainFrame.</summary>
        public static MainFrame StartEditor(string rpj = null)
        {
            Collect();
            string dir = Path.GetDirectoryName(typeof(MainFrame).Assembly.Location);
            File.Delete(Path.Combine(dir, "recent"));
            MainFrame.mLinkedChipArray.Clear();
            MainFrame.mUnLinkedChipArray.Clear();
            MainFrame.mVarArray.Clear();
            MainFrame.mCommentArray.Clear();
            MainFrame.mCommentIndex = 0;
            MainFrame.mFunctionCnt[0] = 1;
            MainFrame form = rpj == null ? new MainFrame() : new MainFrame(rpj);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Writes the program (the .rpj after its two header lines) to dir/in.rpj and starts the editor with it.</summary>
        public static MainFrame StartWith(string dir, string program)
        {
            Directory.CreateDirectory(dir);
            string rpj = Path.Combine(dir, "in.rpj");
            File.WriteAllText(rpj, "RogicCode\n004\n" + program);
            return StartEditor(rpj);
        }

        /// <summary>The first chip of the kind on the main chain.</summary>
        public static BaseChip Chip(int kind)
        {
            return MainFrame.mLinkedChipArray.Cast<BaseChip>().First(c => c.GetSubChipKind == kind);
        }

        /// <summary>
        /// Under Mono, fonts and images that the finalizer frees while this thread draws can corrupt
        /// the native heap: the editor leaves many, so they are freed while nothing draws.
        /// </summary>
        public static void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Runs the action while each modal form it opens (message boxes and dialogs) goes to the
        /// next step, a null or missing step answering Cancel; returns the message texts or form
        /// names seen, plus "stuck" for each form still open after 5 seconds (then closed).
        /// </summary>
        public static List<string> Drive(Action action, params Action<Form>[] steps)
        {
            return Drive(5, action, steps);
        }

        /// <summary>Drive with forms left open for up to the seconds given.</summary>
        public static List<string> Drive(int seconds, Action action, params Action<Form>[] steps)
        {
            var seen = new List<string>();
            var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var handled = new List<Form>();
            DateTime until = DateTime.Now.AddSeconds(seconds);
            var timer = new System.Windows.Forms.Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                if (DateTime.Now > until)
                {
                    until = DateTime.MaxValue;
                    foreach (Form g in handled.Where(g => !g.IsDisposed && g.Visible)) { seen.Add("stuck"); g.Close(); }
                }
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(g => !before.Contains(g) && !handled.Contains(g) && g.Visible && g.Modal);
                if (form == null) return;
                handled.Add(form);
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                seen.Add(text != null ? (string)text.GetValue(form) : form.GetType().Name);
                Action<Form> step = handled.Count <= steps.Length && steps[handled.Count - 1] != null ? steps[handled.Count - 1] : Answer(DialogResult.Cancel);
                form.BeginInvoke(step, form);
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        public static Action<Form> Answer(DialogResult result) { return g => { g.DialogResult = result; g.Close(); }; }

        /// <summary>Drives the action, answering its modal forms in turn with the answers (then Cancel).</summary>
        public static List<string> Answering(Action action, params DialogResult[] answers)
        {
            return Drive(action, answers.Select(Answer).ToArray());
        }

        /// <summary>Calls a non-public instance method of MainFrame (its event handlers).</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return m.Invoke(target, args);
        }

        /// <summary>
        /// Posts a mouse message (0x0200 move, 0x0201 left down, 0x0202 left up) at x, y to the
        /// control through Mono's XplatUI, so that it comes from the message loop as a real one does.
        /// </summary>
        public static void Post(Control control, int message, int x, int y)
        {
            Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage",
                BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            post.Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, message), (IntPtr)(message == 0x0202 ? 0 : 1), (IntPtr)((y << 16) | x) });
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(target);
        }
    }

    public class EditorStartTests
    {
        [Fact]
        public void EditorStartsWithStartChipOnCanvas()
        {
            MainFrame form = EditorSupport.StartEditor();
            try
            {
                Assert.Single(MainFrame.mLinkedChipArray);
                Assert.Equal(0, ((Garvoro.ClientArea.BaseChip.BaseChip)MainFrame.mLinkedChipArray[0]).GetSubChipKind);
            }
            finally { form.Dispose(); }
        }
    }
}
