/*
 * Drives the program end to end through its main window. Each test starts the window with
 * Ui.Start, then fills the new-task dialog or fires menu and toolbar handlers by name. It waits on
 * worker threads read from private fields, then checks the picture list rows, the page list and
 * the strings the helpers return. Web serves the pages and pictures, and its Held and Release
 * members let a test keep one request waiting. The helpers at the top are also used by RuleTests,
 * so their row format and defaults matter there too.
 */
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

	/// <summary>
	/// Only the first column of the page list is read: the addresses of the pages that were
	/// fetched.
	/// </summary>
	internal static string[] Pages(Form1 f) {
		return Ui.Get<ListView>(f, "lvURL").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
	}

	/// <summary>A mode-0 search (FormNew tab 0) of url with an empty prefix; dir null keeps the folder FormNew shows.</summary>
	internal static List<string> Search(Form1 f, string url, string dir, string tail) {
		// The lambda answers the dialog that opens, and the returned strings are what the calling
		// tests compare with message texts.
		return Ui.NewTask(f, d => {
			Ui.Type(d, "textURL", url);
			// Leaving the folder box alone when dir is null lets a test rely on the folder already
			// chosen through the save-folder menu.
			if (dir != null)
				Ui.Type(d, "textSavePath", dir);
			Ui.Type(d, "textImageTail", tail);
			Ui.Click(d, "button1_Click");
		});
	}

	/// <summary>Picture addresses made in mode 3 (FormNew tab 3).</summary>
	internal static List<string> Generate(Form1 f, string dir, string from, string to) {
		return Ui.NewTask(f, d => {
			// Tab 3 is selected before typing so that button4 submits the number mode; with 08 to
			// 10 this yields p08, p09 and p10.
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
			// The thread field is read only after the click, since RuleTests shows it stays null
			// when no download starts.
			Thread t = Ui.Get<Thread>(f, "downloadThread");
			Ui.Wait(() => !t.IsAlive);
		});
	}

	static string[] States(Form1 f) {
		return Ui.Images(f).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
	}

	/// <summary>
	/// Calls the toolbar handler directly with the button at that index, as a click would pass it;
	/// index 3 clears the list and index 4 writes the HTML page in the tests below.
	/// </summary>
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
			// The status bar starts with the same site line the about dialog shows.
			Assert.Equal("SAMPLESOFT.EXAMPLE | 示例原创 ", Ui.Get<StatusBar>(f, "TTStatusBar").Text);
		}
	}

	[Fact]
	public void SearchMode0_ListsEachPictureOfThePageOnce() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			// Red.jpg appears twice, once as unquoted IMG SRC, and is listed once. note.png fails
			// the .jpg suffix, while Blue.JPG passes, so the suffix check ignores case. Relative
			// addresses resolve against a/ and absolute ones stay as written.
			web.Put("a/page.html", "<img src=\"Red.jpg\">\n<a href='" + web.Root + "b/Blue.JPG'>x</a><IMG SRC=Red.jpg><img src=\"note.png\"><a href=\"https://h/c.jpg\">");
			string dir = Ui.Folder("Pics");
			List<string> said = Search(f, web.Root + "a/page.html", dir, ".jpg");
			Assert.Equal(new[] { "淘图:搜寻到3个图片地址" }, said);
			Assert.Equal(new[] { web.Root + "a/page.html" }, Pages(f));
			Assert.Equal(new[] { web.Root + "a/Red.jpg|未下载|" + dir, web.Root + "b/Blue.JPG|未下载|" + dir, "https://h/c.jpg|未下载|" + dir }, Rows(f));
		}
	}

	[Fact]
	public void SearchMode1_ListsLinkedPagesAndTheirPictures() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			// Only links containing show pass, so about.html is dropped; show1.html appears twice
			// but is fetched once, and Show2.html passes despite its capital letter.
			web.Put("list.html", "<a href=\"show1.html\">1</a><a href=\"about.html\">?</a><a href=\"Show2.html\">2</a><a href='show1.html'>")
				.Put("show1.html", "<img src=\"one.jpg\">").Put("Show2.html", "<img src=\"two.jpg\">");
			string dir = Ui.Folder("Linked");
			List<string> said = Ui.NewTask(f, d => {
				Ui.Type(d, "textURL", web.Root + "list.html");
				Ui.Type(d, "textSavePath", dir);
				Ui.Type(d, "textLink", "show");
				Ui.Click(d, "button2_Click");
			});
			Assert.Equal(new[] { "淘图:搜寻到2个图片地址" }, said);
			Assert.Equal(new[] { web.Root + "show1.html", web.Root + "Show2.html" }, Pages(f));
			Assert.Equal(new[] { web.Root + "one.jpg|未下载|" + dir, web.Root + "two.jpg|未下载|" + dir }, Rows(f));
		}
	}

	[Fact]
	public void SearchMode2_PutsSrcHrefAndTagValuesAfterTheCustomPrefix() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			// Mode 2 also takes the attribute named in textTagName, besides src and href, and puts
			// textLinkHead in front of each value unchanged.
			web.Put("feed.xml", "<pic file=\"p/One.jpg\"/><img src='two.jpg'><a href=\"three.jpg\">");
			string dir = Ui.Folder("Custom");
			Ui.NewTask(f, d => {
				Ui.Type(d, "textURL", web.Root + "feed.xml");
				Ui.Type(d, "textSavePath", dir);
				Ui.Type(d, "textLinkHead", "http://h/Store/");
				Ui.Type(d, "textTagName", "file");
				Ui.Click(d, "button3_Click");
			});
			Assert.Equal(new[] { "http://h/Store/p/One.jpg", "http://h/Store/three.jpg", "http://h/Store/two.jpg" }, Ui.Images(f).Items.Cast<ListViewItem>().Select(i => i.Text));
		}
	}

	[Fact]
	public void GenerateMode3_ListsZeroPaddedPictureAddresses() {
		using (Form1 f = Ui.Start()) {
			string dir = Ui.Folder("Numbered");
			List<string> said = Generate(f, dir, "08", "10");
			Assert.Equal(new[] { "淘图:搜寻到3个图片地址" }, said);
			Assert.Equal(new[] { "http://h/p08.jpg|未下载|" + dir, "http://h/p09.jpg|未下载|" + dir, "http://h/p10.jpg|未下载|" + dir }, Rows(f));
			// The new-task menu is enabled again once generation ends.
			Assert.True(Ui.Get<MenuItem>(f, "menuItemNew").Enabled);
		}
	}

	[Fact]
	public void GenerateMode4_FetchesEachNumberedPageForPictures() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			web.Put("page1.html", "<img src=\"one.jpg\">").Put("page2.html", "<img src=\"two.jpg\">");
			string dir = Ui.Folder("Pages");
			Ui.NewTask(f, d => {
				// Tab 4 builds page1.html and page2.html from head, number and tail, fetches each
				// page and lists the pictures found on it.
				Ui.Get<TabControl>(d, "tabControl1").SelectedIndex = 4;
				Ui.Type(d, "textPageHead", web.Root + "page");
				Ui.Type(d, "textPageFrom", "1");
				Ui.Type(d, "textPageTo", "2");
				Ui.Type(d, "textPageTail", ".html");
				Ui.Type(d, "textSavePath", dir);
				Ui.Click(d, "button5_Click");
			});
			Assert.Equal(new[] { web.Root + "page1.html", web.Root + "page2.html" }, Pages(f));
			Assert.Equal(new[] { web.Root + "one.jpg|未下载|" + dir, web.Root + "two.jpg|未下载|" + dir }, Rows(f));
		}
	}

	[Fact]
	public void NewTaskHelpers_FillTheBoxesTheyServe() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			web.Put("a.html", "<img src=\"Pics/One.jpg\"><a href=\"Show1.html\">1</a>");
			string dir = Ui.Folder("Chosen");
			string head = null, link = null, path = null;
			bool[] urlEnabled = new bool[5];
			// This one lambda answers every dialog that opens: the picture and link pickers from
			// the find buttons, the folder chooser from buttonGetPath, and FormNew itself.
			Ui.NewTask(f, d => {
				if (d is FormImgAddrs || d is FormLinkAddrs) {
					Ui.Click(d, "btnGetHTML_Click");
					// Waiting for the picker's fetch thread ensures its list is filled before the
					// first item is selected.
					Thread t = Ui.Get<Thread>(d, d is FormImgAddrs ? "GetImgThread" : "GetLinkThread");
					Ui.Wait(() => !t.IsAlive);
					Ui.Get<ListView>(d, d is FormImgAddrs ? "lvImg" : "lvLink").Items[0].Selected = true;
					// The MouseUp handler is called with null sender and arguments; the asserted
					// boxes below show that Submit copies the chosen item back into FormNew.
					Ui.Call(d, d is FormImgAddrs ? "lvImg_MouseUp" : "lvLink_MouseUp", null, null);
					Ui.Click(d, "btnSubmit_Click");
				}
				else if (d is FormNew) {
					Ui.Type(d, "textURL", web.Root + "a.html");
					Ui.Click(d, "btnFindImage0_Click");
					Ui.Click(d, "btnFindLink1_Click");
					Ui.Click(d, "buttonGetPath_Click");
					head = Ui.Get<TextBox>(d, "textImageHead").Text;
					link = Ui.Get<TextBox>(d, "textLink").Text;
					path = Ui.Get<TextBox>(d, "textSavePath").Text;
					// Tabs 3 and 4 build addresses from numbers, and there the address box is
					// disabled, as the expected array shows.
					for (int tab = 4; tab >= 0; tab--) {
						Ui.Get<TabControl>(d, "tabControl1").SelectedIndex = tab;
						urlEnabled[tab] = Ui.Get<TextBox>(d, "textURL").Enabled;
					}
					// Closing without submitting runs no search, so the picture list stays empty.
					d.Close();
				}
				else
					Ui.Choose(d, dir);
			});
			Assert.Equal("Pics/One.jpg", head);
			Assert.Equal("Show1.html", link);
			Assert.Equal(dir, path);
			Assert.Equal(new[] { true, true, true, false, false }, urlEnabled);
			Assert.Empty(Ui.Images(f).Items);
		}
	}

	[Fact]
	public void Download_SavesEachPictureInTheChosenFolder() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			// The PNG bytes are 3x2 and 1x1, so saved files can be compared byte for byte;
			// gone.png is never served.
			byte[] red = Ui.Png(3, 2), blue = Ui.Png(1, 1);
			web.Put("page.html", "<img src=\"red.png\"><img src='blue.png'><img src=\"gone.png\">").Put("red.png", red).Put("blue.png", blue);
			string dir = Ui.Folder("Downloads");
			Ui.Run(() => Ui.Click(f, "menuItemSaveSet_Click"), d => Ui.Choose(d, dir));
			Search(f, web.Root + "page.html", null, ".png");
			Assert.Equal(new[] { "淘图:所列图片下载完毕。" }, Download(f));
			// In row order, the missing gone.png is marked failed while the other two complete,
			// and the run still ends with the all-done message.
			Assert.Equal(new[] { "下载完成", "下载失败", "下载完成" }, States(f));
			Assert.Equal(blue, File.ReadAllBytes(Path.Combine(dir, "blue.png")));
			Assert.Equal(red, File.ReadAllBytes(Path.Combine(dir, "red.png")));
		}
	}

	[Fact]
	public void StopDownload_EndsAfterTheCurrentPictureAndStartingAgainResumes() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			web.Put("page.html", "<img src=\"a.png\"><img src=\"b.png\">").Put("a.png", Ui.Png(1, 1)).Put("b.png", Ui.Png(2, 2));
			// The answer for a.png is held until Release is set, so the stop click lands while the
			// first picture is still in flight.
			web.Held = "a.png";
			string dir = Ui.Folder("Stopped");
			Search(f, web.Root + "page.html", dir, ".png");
			List<string> said = Ui.Run(() => {
				Ui.Click(f, "menuItem2_Click");
				Ui.Wait(() => web.WasAsked("a.png"));
				Ui.Click(f, "menuItemStopDown_Click");
				web.Release.Set();
				Thread t = Ui.Get<Thread>(f, "downloadThread");
				Ui.Wait(() => !t.IsAlive);
			});
			// Stopping shows no message, b.png is never requested, and both rows read 未下载, even
			// a.png, whose transfer was released after the stop.
			Assert.Empty(said);
			Assert.False(web.WasAsked("b.png"));
			Assert.Equal(new[] { "未下载", "未下载" }, States(f));
			// A second download starts over and completes both rows.
			Download(f);
			Assert.Equal(new[] { "下载完成", "下载完成" }, States(f));
			Assert.True(File.Exists(Path.Combine(dir, "b.png")));
		}
	}

	[Fact]
	public void SetSaveFolder_LaterItemsAreSavedThere() {
		using (Form1 f = Ui.Start()) {
			string first = Ui.Folder("First"), second = Ui.Folder("Second");
			Generate(f, first, "1", "1");
			string offered = null;
			Ui.Run(() => Ui.Click(f, "menuItemSaveSet_Click"), d => {
				offered = Ui.Get<FolderBrowserDialog>(d, "owner").SelectedPath;
				Ui.Choose(d, second);
			});
			Generate(f, null, "2", "2");
			// FormNew's folder chooser offers the previous task's folder; after choosing second,
			// only the new row gets it while the earlier row keeps first.
			Assert.Equal(first, offered);
			Assert.Equal(new[] { "http://h/p1.jpg|未下载|" + first, "http://h/p2.jpg|未下载|" + second }, Rows(f));
		}
	}

	[Fact]
	public void ClearFromTheToolbar_EmptiesThePictureList() {
		using (Form1 f = Ui.Start()) {
			Generate(f, Ui.Folder("Clear"), "1", "3");
			Toolbar(f, 3);
			Assert.Empty(Ui.Images(f).Items);
		}
	}

	[Fact]
	public void ImportList_MakesAnItemOfEachLine() {
		using (Form1 f = Ui.Start()) {
			string dir = Ui.Folder("Import"), list = Path.Combine(dir, "list.txt");
			// The blank middle line becomes an item with an empty address, while the trailing
			// newline adds none.
			File.WriteAllText(list, "http://h/1.jpg\n\nhttp://h/2.jpg\n");
			// Setting savepath directly on the window's TaotuTask meets the import's folder
			// requirement.
			Ui.Task(f).savepath = dir;
			Ui.Run(() => Ui.Click(f, "menuItemImport_Click"), d => Ui.Choose(d, list));
			Assert.Equal(new[] { "http://h/1.jpg|未下载|" + dir, "|未下载|" + dir, "http://h/2.jpg|未下载|" + dir }, Rows(f));
		}
	}

	[Fact]
	public void ExportList_WritesOneAddressALine() {
		using (Form1 f = Ui.Start()) {
			string dir = Ui.Folder("Export"), file = Path.Combine(dir, "out.txt");
			Generate(f, dir, "1", "2");
			List<string> said = Ui.Run(() => Ui.Click(f, "menuItemExport_Click"), d => Ui.Choose(d, file));
			Assert.Equal(new[] { ":已保存！" }, said);
			Assert.Equal(new[] { "http://h/p1.jpg", "http://h/p2.jpg" }, File.ReadAllLines(file));
		}
	}

	[Fact]
	public void HtmlPageFromTheToolbar_LinksEachAddress() {
		using (Form1 f = Ui.Start()) {
			string dir = Ui.Folder("Html"), file = Path.Combine(dir, "list.html");
			Generate(f, dir, "1", "1");
			List<string> said = Ui.Run(() => Toolbar(f, 4), d => Ui.Choose(d, file));
			Assert.Equal(new[] { ":已保存！" }, said);
			// Each address becomes an anchor opening in a new window, followed by a line break.
			Assert.Equal(new[] { "<a href=\"http://h/p1.jpg\" target=\"_blank\">http://h/p1.jpg</a><br />" }, File.ReadAllLines(file));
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
			// Clearing the image before the double click shows that the double-click path loads
			// the file again on its own.
			box.Image = null;
			Ui.Click(f, "lvImage_DoubleClick");
			Assert.Equal(new Size(3, 2), box.Image.Size);
		}
	}

	[Fact]
	public void About_OpensWithNameAndVersionAndCloses() {
		using (Form1 f = Ui.Start()) {
			string[] shown = null;
			Ui.Run(() => Ui.Click(f, "menuItemAbout_Click"), d => {
				shown = d.Controls.Cast<Control>().Select(c => c.Text).ToArray();
				((Button)d.AcceptButton).PerformClick();
			});
			Assert.Contains("淘图 1.1", shown);
			Assert.Contains("SAMPLESOFT.EXAMPLE | 示例原创 ", shown);
		}
	}

	[Fact]
	public void Exit_EndsTheWorkerThreads() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			web.Put("slow.html", "<img src=\"a.jpg\">");
			// Holding the page keeps the search thread running when Exit is clicked; the test then
			// releases it and waits on getHtmlThread to see it end.
			web.Held = "slow.html";
			Ui.Run(() => {
				Ui.Click(f, "menuItemNew_Click");
				Ui.Wait(() => web.WasAsked("slow.html"));
			}, d => {
				Ui.Type(d, "textURL", web.Root + "slow.html");
				Ui.Type(d, "textSavePath", Ui.Folder("Exit"));
				Ui.Click(d, "button1_Click");
			});
			Thread t = Ui.Get<Thread>(f, "getHtmlThread");
			Ui.Run(() => {
				Ui.Click(f, "menuItemExit_Click");
				web.Release.Set();
				Ui.Wait(() => !t.IsAlive);
			});
			Assert.Empty(Ui.Images(f).Items);
		}
	}
}
