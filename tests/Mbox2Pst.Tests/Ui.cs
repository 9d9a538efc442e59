/*
 * Test helpers. Window shows a form on the tests' UI thread, and Reflect reaches the forms'
 * private members. Dialogs answers the modal boxes and common
 * dialogs of Mono's WinForms from the test thread, on the thread that shows them. Every call into
 * a UI thread and every wait gives up after a minute, so a blocked window fails its test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mbox2Pst.Tests
{
	internal static class Reflect
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

		public static object Field(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, Any);
				if (field != null)
				{
					return field.GetValue(target);
				}
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		public static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, Any).SetValue(target, value);
		}

		public static object Call(object target, string name, params object[] args)
		{
			return target.GetType().GetMethod(name, Any).Invoke(target, args);
		}

		/// <summary>Raises a control's Click event as a mouse click does.</summary>
		public static void Click(Control control)
		{
			typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { EventArgs.Empty });
		}

		/// <summary>Runs the function on the control's UI thread and returns its result.</summary>
		public static object On(Control control, Func<object> function)
		{
			IAsyncResult call = control.BeginInvoke(function);
			Assert.True(call.AsyncWaitHandle.WaitOne(Timeout), "The UI thread of " + control.Name + " is blocked");
			return control.EndInvoke(call);
		}

		public static bool Within(TimeSpan time, Func<bool> condition)
		{
			DateTime end = DateTime.Now + time;
			while (!condition())
			{
				if (DateTime.Now >= end)
				{
					return false;
				}
				Thread.Sleep(20);
			}
			return true;
		}

		public static void Until(Func<bool> condition, string what)
		{
			Assert.True(Within(Timeout, condition), "Gave up waiting: " + what);
		}
	}

	/// <summary>
	/// Shows a form on the tests' one UI thread, whose message loop runs as Application.Run runs
	/// the program's: Mono's WinForms is not safe with many UI threads.
	/// </summary>
	internal sealed class Window<T> : IDisposable where T : Form, new()
	{
		private static readonly Control Ui = StartUi();

		public Window(Action<T> prepare = null)
		{
			Form = (T)Reflect.On(Ui, () =>
			{
				T form = new T();
				prepare?.Invoke(form);
				form.Show();
				return form;
			});
		}

		private static Control StartUi()
		{
			Control ui = null;
			ManualResetEventSlim ready = new ManualResetEventSlim();
			Thread thread = new Thread(() =>
			{
				ui = new Control();
				IntPtr handle = ui.Handle;
				ready.Set();
				Application.Run();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			Assert.True(ready.Wait(Reflect.Timeout), "The UI thread did not start");
			return ui;
		}

		public T Form { get; private set; }

		public object On(Func<object> function)
		{
			return Reflect.On(Form, function);
		}

		public object Get(string name)
		{
			return On(() => Reflect.Field(Form, name));
		}

		public Control Control(string name)
		{
			return (Control)Get(name);
		}

		/// <summary>Clicks the named control without waiting, since the click may open a modal box.</summary>
		public void Click(string name)
		{
			Control control = Control(name);
			Form.BeginInvoke((Action)(() => Reflect.Click(control)));
		}

		/// <summary>Closes the form without its close question, which ends the process on Yes.</summary>
		public void Dispose()
		{
			On(() =>
			{
				if (Form is frmMainControl)
				{
					Delegate ask = Delegate.CreateDelegate(typeof(FormClosingEventHandler), Form, "FormClosingHandler");
					Form.FormClosing -= (FormClosingEventHandler)ask;
				}
				Form.Close();
				return null;
			});
			// Mono's GDI+ is not safe against finalizers that run while the next window draws, so
			// the closed window's are run now.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}

	internal static class Dialogs
	{
		/// <summary>Waits for a shown form that matches and returns it.</summary>
		public static Form Wait(Func<Form, bool> match, string what)
		{
			Form found = null;
			Reflect.Until(() =>
			{
				try
				{
					found = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.IsHandleCreated && form.Visible && match(form));
				}
				catch (InvalidOperationException)
				{
				}
				return found != null;
			}, what);
			return found;
		}

		/// <summary>Answers the next message box and returns its text.</summary>
		public static string Answer(DialogResult answer)
		{
			Form box = Wait(form => form.GetType().Name == "MessageBoxForm", "a message box");
			string text = (string)Reflect.Field(box, "msgbox_text");
			Close(box, () => box.DialogResult = answer);
			return text;
		}

		/// <summary>
		/// Opens the files' folder in the open or save dialog, as picking it in its folder list
		/// does, types their names into the file name box, each in quotes where there are several,
		/// and clicks the dialog's button.
		/// </summary>
		public static void ChooseFiles(params string[] paths)
		{
			CommonDialog dialog = Owner();
			Close((Form)Reflect.Field(dialog, "form"), () =>
			{
				object view = Reflect.Field(dialog, "mwfFileView");
				view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, Path.GetDirectoryName(paths[0]) });
				string[] names = paths.Select(Path.GetFileName).ToArray();
				((ComboBox)Reflect.Field(dialog, "fileNameComboBox")).Text = names.Length == 1 ? names[0] : "\"" + string.Join("\" \"", names) + "\"";
				((Button)Reflect.Field(dialog, "openSaveButton")).PerformClick();
			});
		}

		/// <summary>Takes the folder as the folder dialog's selection, as picking it in the tree does, and clicks OK.</summary>
		public static void ChooseFolder(string path)
		{
			FolderBrowserDialog dialog = (FolderBrowserDialog)Owner();
			Close((Form)Reflect.Field(dialog, "form"), () =>
			{
				dialog.SelectedPath = path;
				((Button)Reflect.Field(dialog, "okButton")).PerformClick();
			});
		}

		private static CommonDialog Owner()
		{
			return (CommonDialog)Reflect.Field(Wait(form => form.GetType().Name == "DialogForm", "a dialog"), "owner");
		}

		/// <summary>
		/// Runs the answer on the form's thread and waits until the form has closed, so that its
		/// modal loop has ended before the test goes on. An answer that comes before the loop has
		/// started is lost, so it is given again while the form stays open.
		/// </summary>
		private static void Close(Form form, Action answer)
		{
			Func<bool> closed = () => form.IsDisposed || !form.Visible;
			DateTime end = DateTime.Now + Reflect.Timeout;
			do
			{
				Assert.True(DateTime.Now < end, "Gave up waiting: the answered " + form.GetType().Name + " to close");
				Reflect.On(form, () =>
				{
					if (!closed())
					{
						answer();
					}
					return null;
				});
			}
			while (!Reflect.Within(TimeSpan.FromSeconds(2), closed));
		}
	}
}
