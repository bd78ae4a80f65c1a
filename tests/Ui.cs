using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TaoTu;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program's own windows as a user would. Private members are reached by reflection, and each
/// dialog or message box that opens is answered here, on the dialog's own thread.
/// </summary>
static class Ui {
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>A control used from a thread other than its window's throws, as under a debugger.</summary>
	static Ui() { Control.CheckForIllegalCrossThreadCalls = true; }

	static FieldInfo Field(object o, string name) {
		Type t = o.GetType();
		while (t.GetField(name, All) == null)
			t = t.BaseType;
		return t.GetField(name, All);
	}
	public static T Get<T>(object o, string name) { return (T)Field(o, name).GetValue(o); }
	public static void Set(object o, string name, object value) { Field(o, name).SetValue(o, value); }
	public static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, All).Invoke(o, args); }
	public static void Click(object o, string handler) { Call(o, handler, null, EventArgs.Empty); }
	public static void Type(object o, string box, string text) { Get<Control>(o, box).Text = text; }
	public static TaotuTask Task(Form1 f) { return Get<TaotuTask>(f, "ttt"); }
	public static ListView Images(Form1 f) { return Get<ListView>(f, "lvImage"); }

	/// <summary>Creates and shows the main window as Main does.</summary>
	public static Form1 Start() {
		Form1 f = new Form1();
		f.Show();
		Application.DoEvents();
		return f;
	}

	/// <summary>Pumps this thread's messages until done holds; 20 seconds at most.</summary>
	public static void Wait(Func<bool> done) {
		DateTime until = DateTime.Now.AddSeconds(20);
		while (!done()) {
			if (DateTime.Now > until)
				throw new TimeoutException();
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	/// <summary>
	/// Runs act while every form that opens, but the main window, is answered: a message box is closed and
	/// its caption and text returned as "caption:text"; any other form is handed to answer, or closed.
	/// </summary>
	public static List<string> Run(Action act, Action<Form> answer = null) {
		List<string> said = new List<string>();
		HashSet<Form> seen = new HashSet<Form>();
		Exception failed = null;
		bool stop = false;
		Thread answerer = new Thread(() => {
			while (!stop) {
				Thread.Sleep(30);
				Form[] open;
				try {
					open = new Form[Application.OpenForms.Count];
					((System.Collections.ICollection)Application.OpenForms).CopyTo(open, 0);
				}
				catch (Exception) { continue; }
				foreach (Form d in open) {
					if (d == null || d is Form1 || !d.Visible || !d.IsHandleCreated || !seen.Add(d))
						continue;
					d.BeginInvoke(new MethodInvoker(() => {
						try {
							if (d.GetType().Name == "MessageBoxForm") {
								lock (said) said.Add(d.Text + ":" + Get<string>(d, "msgbox_text"));
								d.Close();
							}
							else if (answer != null)
								answer(d);
							else
								d.Close();
						}
						catch (Exception e) {
							failed = failed ?? e;
							d.Close();
						}
					}));
				}
			}
		});
		answerer.IsBackground = true;
		answerer.Start();
		try { act(); }
		finally { stop = true; answerer.Join(); }
		if (failed != null)
			throw new Exception("answering a dialog failed", failed);
		return said;
	}

	/// <summary>Opens 任务→新建 and waits for the task it sets up; fill answers FormNew and its helpers.</summary>
	public static List<string> NewTask(Form1 f, Action<Form> fill) {
		return Run(() => {
			Click(f, "menuItemNew_Click");
			Thread t = Get<Thread>(f, "getHtmlThread");
			if (t != null)
				Wait(() => !t.IsAlive);
		}, fill);
	}

	/// <summary>Answers a folder picker or a file dialog with path, as a user who chose it and pressed OK.</summary>
	public static void Choose(Form dialog, string path) {
		object owner = Get<object>(dialog, "owner");
		if (owner is FolderBrowserDialog) {
			((FolderBrowserDialog)owner).SelectedPath = path;
			Get<Button>(owner, "okButton").PerformClick();
		}
		else {
			Type(owner, "fileNameComboBox", path);
			Get<Button>(owner, "openSaveButton").PerformClick();
		}
	}

	/// <summary>A new empty folder under the system's temporary folder, its last part named name.</summary>
	public static string Folder(string name) {
		string dir = Path.Combine(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), name);
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static byte[] Png(int width, int height) {
		using (Bitmap b = new Bitmap(width, height))
		using (MemoryStream ms = new MemoryStream()) {
			b.Save(ms, ImageFormat.Png);
			return ms.ToArray();
		}
	}
}

/// <summary>
/// A web server on 127.0.0.1 that serves the test's own pages and pictures. The answer for Held waits
/// until Release is set.
/// </summary>
sealed class Web : IDisposable {
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	public readonly List<string> Asked = new List<string>();
	public readonly ManualResetEvent Release = new ManualResetEvent(false);
	public readonly string Root;
	public string Held;

	public Web() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(Root);
		listener.Start();
		Thread serve = new Thread(() => {
			while (true) {
				HttpListenerContext c;
				try { c = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Answer(c));
			}
		});
		serve.IsBackground = true;
		serve.Start();
	}

	public bool WasAsked(string path) { lock (Asked) return Asked.Contains(path); }

	public Web Put(string path, string text) { return Put(path, Encoding.UTF8.GetBytes(text)); }
	public Web Put(string path, byte[] body) { files[path] = body; return this; }

	void Answer(HttpListenerContext c) {
		string path = c.Request.Url.AbsolutePath.TrimStart('/');
		lock (Asked) Asked.Add(path);
		if (path == Held)
			Release.WaitOne();
		byte[] body;
		if (files.TryGetValue(path, out body))
			c.Response.OutputStream.Write(body, 0, body.Length);
		else
			c.Response.StatusCode = 404;
		c.Response.Close();
	}

	public void Dispose() {
		Release.Set();
		listener.Close();
	}
}
