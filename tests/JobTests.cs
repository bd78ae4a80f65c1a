using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TaoTu;
using Xunit;

/// <summary>One test for each job of the program, through the main window as Main starts it.</summary>
public class JobTests {
	internal static string[] Rows(Form1 f) {
		return Ui.Images(f).Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text).ToArray();
	}

	internal static string[] Pages(Form1 f) {
		return Ui.Get<ListView>(f, "lvURL").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
	}

	/// <summary>A mode-0 search (FormNew tab 0) of url with an empty prefix; dir null keeps the folder FormNew shows.</summary>
	internal static List<string> Search(Form1 f, string url, string dir, string tail) {
		return Ui.NewTask(f, d => {
			Ui.Type(d, "textURL", url);
			if (dir != null)
				Ui.Type(d, "textSavePath", dir);
			Ui.Type(d, "textImageTail", tail);
			Ui.Click(d, "button1_Click");
		});
	}

	/// <summary>Picture addresses made in mode 3 (FormNew tab 3).</summary>
	internal static List<string> Generate(Form1 f, string dir, string from, string to) {
		return Ui.NewTask(f, d => {
			Ui.Get<TabControl>(d, "tabControl1").SelectedIndex = 3;
			Ui.Type(d, "textMKImgHead", "http://h/p");
			Ui.Type(d, "textDigitFrom", from);
			Ui.Type(d, "textDigitTo", to);
			Ui.Type(d, "textMKImgTail", ".jpg");
			if (dir != null)
				Ui.Type(d, "textSavePath", dir);
			Ui.Click(d, "button4_Click");
		});
	}

	internal static List<string> Download(Form1 f) {
		return Ui.Run(() => {
			Ui.Click(f, "menuItem2_Click");
			Thread t = Ui.Get<Thread>(f, "downloadThread");
			Ui.Wait(() => !t.IsAlive);
		});
	}

	static string[] States(Form1 f) {
		return Ui.Images(f).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
	}

	static void Toolbar(Form1 f, int button) {
		ToolBar bar = Ui.Get<ToolBar>(f, "TTBar");
		Ui.Call(f, "TTBar_ButtonClick", bar, new ToolBarButtonClickEventArgs(bar.Buttons[button]));
	}

	[Fact]
	public void Start_ShowsMenusToolbarImagesListsAndStatus() {
		using (Form1 f = Ui.Start()) {
			Assert.Equal("淘图 1.1", f.Text);
			Assert.Equal(new[] { "文件(&F)", "任务(&T)", "帮助(&H)" }, f.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
			ToolBar bar = Ui.Get<ToolBar>(f, "TTBar");
			Assert.Equal(7, bar.Buttons.Count);
			Assert.Equal(6, bar.ImageList.Images.Count);
			Assert.Equal(new Size(48, 48), bar.ImageList.Images[5].Size);
			Assert.True(Ui.Get<ListView>(f, "lvURL").Visible && Ui.Images(f).Visible && Ui.Get<PictureBox>(f, "picbox").Visible);
			Assert.Equal("SAMPLESOFT.EXAMPLE | 示例原创 ", Ui.Get<StatusBar>(f, "TTStatusBar").Text);
		}
	}

	[Fact]
	public void Download_SavesEachPictureInTheChosenFolder() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			byte[] red = Ui.Png(3, 2), blue = Ui.Png(1, 1);
			web.Put("page.html", "<img src=\"red.png\"><img src='blue.png'><img src=\"gone.png\">").Put("red.png", red).Put("blue.png", blue);
			string dir = Ui.Folder("Downloads");
			Ui.Run(() => Ui.Click(f, "menuItemSaveSet_Click"), d => Ui.Choose(d, dir));
			Search(f, web.Root + "page.html", null, ".png");
			Assert.Equal(new[] { "淘图:所列图片下载完毕。" }, Download(f));
			Assert.Equal(new[] { "下载完成", "下载失败", "下载完成" }, States(f));
			Assert.Equal(blue, File.ReadAllBytes(Path.Combine(dir, "blue.png")));
			Assert.Equal(red, File.ReadAllBytes(Path.Combine(dir, "red.png")));
		}
	}

	[Fact]
	public void Preview_ShowsADownloadedPictureOnClickAndDoubleClick() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			web.Put("page.html", "<img src=\"red.png\">").Put("red.png", Ui.Png(3, 2));
			string dir = Ui.Folder("Preview");
			Ui.Run(() => Ui.Click(f, "menuItemSaveSet_Click"), d => Ui.Choose(d, dir));
			Search(f, web.Root + "page.html", null, ".png");
			Download(f);
			PictureBox box = Ui.Get<PictureBox>(f, "picbox");
			Ui.Images(f).Items[0].Selected = true;
			Ui.Call(f, "lvImage_MouseUp", null, null);
			Assert.Equal(new Size(3, 2), box.Image.Size);
			box.Image = null;
			Ui.Click(f, "lvImage_DoubleClick");
			Assert.Equal(new Size(3, 2), box.Image.Size);
		}
	}
}
