/*
 * Test helpers. MainWindow runs frmMainControl on its own UI thread as Program does through
 * Application.Run and reaches its private members by reflection; Dialogs answers the modal boxes
 * and common dialogs of Mono's WinForms from the test thread, on the thread that shows them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mbox2Pst;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mbox2Pst.Tests
{
	internal static class Reflect
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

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
	}

	internal sealed class Window<T> : IDisposable where T : Form, new()
	{
		private readonly Thread thread;

		public Window(Action<T> prepare = null)
		{
			ManualResetEventSlim loaded = new ManualResetEventSlim();
			thread = new Thread(() =>
			{
				T form = new T();
				prepare?.Invoke(form);
				form.Load += (sender, e) => loaded.Set();
				Form = form;
				Application.Run(form);
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			Assert.True(loaded.Wait(TimeSpan.FromSeconds(30)), typeof(T).Name + " did not load");
		}

		public T Form { get; private set; }

		/// <summary>Runs the function on the form's UI thread and returns its result.</summary>
		public object On(Func<object> function)
		{
			return Form.Invoke(function);
		}

		public object Get(string name)
		{
			return On(() => Reflect.Field(Form, name));
		}

		public void Set(string name, object value)
		{
			On(() => { Reflect.SetField(Form, name, value); return null; });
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
			thread.Join(TimeSpan.FromSeconds(30));
		}
	}

	internal static class Dialogs
	{
		private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

		/// <summary>Waits for a shown form that matches and returns it.</summary>
		public static Form Wait(Func<Form, bool> match, string what)
		{
			DateTime end = DateTime.Now + Timeout;
			while (DateTime.Now < end)
			{
				Form[] forms;
				try
				{
					forms = Application.OpenForms.Cast<Form>().ToArray();
				}
				catch (InvalidOperationException)
				{
					continue;
				}
				Form found = forms.FirstOrDefault(form => form.IsHandleCreated && form.Visible && match(form));
				if (found != null)
				{
					return found;
				}
				Thread.Sleep(50);
			}
			throw new TimeoutException("No " + what + " was shown");
		}

		/// <summary>Answers the next message box and returns its text.</summary>
		public static string Answer(DialogResult answer)
		{
			Form box = Wait(form => form.GetType().Name == "MessageBoxForm", "message box");
			string text = (string)Reflect.Field(box, "msgbox_text");
			box.Invoke((Action)(() => box.DialogResult = answer));
			return text;
		}

		/// <summary>Types the paths into the open or save dialog's file name box and clicks its button.</summary>
		public static void ChooseFiles(params string[] paths)
		{
			CommonDialog dialog = Owner();
			string text = paths.Length == 1 ? paths[0] : string.Join(" ", paths.Select(path => "\"" + path + "\""));
			Run(dialog, () =>
			{
				((ComboBox)Reflect.Field(dialog, "fileNameComboBox")).Text = text;
				((Button)Reflect.Field(dialog, "openSaveButton")).PerformClick();
			});
		}

		/// <summary>Takes the folder as the folder dialog's selection, as picking it in the tree does, and clicks OK.</summary>
		public static void ChooseFolder(string path)
		{
			FolderBrowserDialog dialog = (FolderBrowserDialog)Owner();
			Run(dialog, () =>
			{
				dialog.SelectedPath = path;
				((Button)Reflect.Field(dialog, "okButton")).PerformClick();
			});
		}

		private static CommonDialog Owner()
		{
			return (CommonDialog)Reflect.Field(Wait(form => form.GetType().Name == "DialogForm", "dialog"), "owner");
		}

		private static void Run(CommonDialog dialog, Action action)
		{
			Form form = (Form)Reflect.Field(dialog, "form");
			form.Invoke(action);
		}
	}
}
