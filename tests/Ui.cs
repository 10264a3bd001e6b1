using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace JalveNix.Tests
{
    /// <summary>The program's singletons and forms are shared, so its tests run one at a time.</summary>
    [CollectionDefinition("Program", DisableParallelization = true)]
    public class ProgramCollection { }

    /// <summary>Drives the program's forms as a user would: their own handlers, by name.</summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object o, string name)
        {
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                    return (T)f.GetValue(target);
            }
            throw new MissingMemberException(name);
        }

        public static void Set(object o, string name, object value)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                {
                    f.SetValue(o, value);
                    return;
                }
            }
            throw new MissingMemberException(name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            if (args.Length == 0 && name.EndsWith("_Click"))
                args = new object[] { null, EventArgs.Empty };
            for (; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Any | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args.Length)
                        return m.Invoke(target, args);
            }
            throw new MissingMethodException(name);
        }

        /// <summary>Lets the message loop run for a while.</summary>
        public static void Pump(int milliseconds = 200)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (DateTime.Now < end);
        }

        /// <summary>Pumps until the condition holds, or fails after the time given.</summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Pump(20);
            }
        }

        /// <summary>
        /// Answers the next modal window whose type name is typeName, from inside its own
        /// message loop.
        /// </summary>
        public static void OnNextDialog(string typeName, Action<Form> answer)
        {
            OnNextDialog(typeName, delegate(Form f) { return true; }, answer);
        }

        /// <summary>The same, once ready holds for that window.</summary>
        public static void OnNextDialog(string typeName, Func<Form, bool> ready, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.GetType().Name == typeName && f.Visible && ready(f))
                    {
                        timer.Dispose();
                        answer(f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>Presses the button of the next message box whose text contains label.</summary>
        public static void AnswerMessageBox(string label)
        {
            OnNextDialog("MessageBoxForm", delegate(Form box)
            {
                foreach (Control c in box.Controls)
                    if (c is Button && c.Text.Replace("&", "") == label)
                        ((Button)c).PerformClick();
            });
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "jalvenix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
