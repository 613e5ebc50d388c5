/*
 * Starts the editor the way its start class does and answers the modal dialogs and message boxes
 * it opens, so that the tests can drive MainFrame's own handlers. MainFrame keeps the program in
 * static fields, so the tests run one at a time and each start begins from an empty canvas.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
        /// Runs the action while a watcher answers each modal form it opens (message boxes and
        /// dialogs other than the given ones) with the next answer; returns the texts of the
        /// message boxes seen.
        /// </summary>
        public static List<string> Answering(Action action, params DialogResult[] answers)
        {
            var seen = new List<string>();
            var queue = new Queue<DialogResult>(answers);
            var handled = new HashSet<Form>();
            var before = new HashSet<Form>();
            foreach (Form f in Application.OpenForms) before.Add(f);
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (before.Contains(f) || handled.Contains(f) || !f.Visible || !f.Modal) continue;
                    handled.Add(f);
                    seen.Add(MessageText(f));
                    DialogResult answer = queue.Count > 0 ? queue.Dequeue() : DialogResult.Cancel;
                    f.BeginInvoke((Action)(() => { f.DialogResult = answer; f.Close(); }));
                    break;
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        static string MessageText(Form f)
        {
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text != null ? (string)text.GetValue(f) : f.GetType().Name;
        }

        /// <summary>Calls a non-public instance method of MainFrame (its event handlers).</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return m.Invoke(target, args);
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
