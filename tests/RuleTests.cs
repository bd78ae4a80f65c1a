/*
 * Checks the rules beneath the jobs, partly on a bare TaotuTask and partly through Form1 and the
 * address pickers with handlers called by name. It covers picture and link extraction, number
 * ranges, file-name cleanup, picker scans, and the refusals in the new-task dialog and menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TaoTu;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests {
	/// <summary>
	/// Calls clear() first, then sets the mode, the page text, and the prefix and suffix that
	/// findImage filters on.
	/// </summary>
	static TaotuTask Task(int mode, string html, string head, string tail) {
		TaotuTask t = new TaotuTask();
		t.clear();
		t.searchmode = mode;
		t.HTML = html;
		t.imagehead = head;
		t.imagetail = tail;
		return t;
	}

	[Fact]
	public void FindImage_TakesSrcAndHrefValuesWithPrefixAndSuffixCompletedOnce() {
		// src with a space, href in single quotes and unquoted src all count. The repeated
		// a/one.jpg is kept once, three.png fails the suffix, and the file attribute is ignored in
		// mode 0 even with tagname set.
		TaotuTask t = Task(0, "<img src= \"a/one.jpg\"><a href='http://h/two.jpg'><img src=a/one.jpg><img src=\"three.png\"><pic file=\"four.jpg\">", "", ".jpg");
		t.tagname = "file";
		t.findImage("http://h/dir/page.html");
		Assert.Equal(new[] { "http://h/dir/a/one.jpg", "http://h/two.jpg" }, t.ImageList.Keys.Cast<string>());

		t = Task(0, "<img src=\"/pics/p.jpg\"><img src=\"other/q.jpg\"><img alt=\"pics/r.jpg\">", "pics/", ".jpg");
		t.findImage("http://h/dir/page.html");
		Assert.Equal(new[] { "http://h/dir/pics/p.jpg" }, t.ImageList.Keys.Cast<string>());
	}

	[Fact]
	public void FindLinks_TakesLinksFromTheirPrefixWithinTheTagOnce() {
		// With linkhead show, x.html is dropped even though its link text is show, since only the
		// address is tested; show1.html quoted and unquoted gives one entry.
		TaotuTask t = Task(1, "<a href=\"x.html\">show</a><a href=\"show1.html\"><a href=show1.html>", "", ".jpg");
		t.url = "http://h/dir/list.html";
		t.linkhead = "show";
		t.findLinks();
		Assert.Equal(new object[] { "http://h/dir/show1.html" }, t.UrlQueue.ToArray());
		t.linkhead = "";
		t.findLinks();
		// With an empty prefix every link passes, and show1.html still appears once, so the second
		// call does not add to the earlier queue.
		Assert.Equal(new object[] { "http://h/dir/x.html", "http://h/dir/show1.html" }, t.UrlQueue.ToArray());
	}

	[Fact]
	public void NumberRange_PadsOnlyEqualWidthsTakesEitherOrderAndRefusesNonNumbers() {
		using (Form1 f = Ui.Start()) {
			JobTests.Generate(f, "/tmp", "9", "11");
			JobTests.Generate(f, "/tmp", "12", "11");
			// 9 to 11 has unequal widths, so nothing is padded; 12 to 11 is reversed and still
			// yields 11 then 12.
			Assert.Equal(new[] { "http://h/p9.jpg", "http://h/p10.jpg", "http://h/p11.jpg", "http://h/p11.jpg", "http://h/p12.jpg" },
				Ui.Images(f).Items.Cast<ListViewItem>().Select(i => i.Text));
			foreach (int mode in new[] { 3, 4 }) {
				TaotuTask t = Ui.Task(f);
				t.searchmode = mode;
				t.digitFrom = "1";
				t.digitTo = "x";
				// Disabling the menu first proves that getHTML re-enables it when the number is
				// refused; no items are added, so the count stays 5.
				Ui.Get<MenuItem>(f, "menuItemNew").Enabled = false;
				List<string> said = Ui.Run(() => Ui.Call(f, "getHTML"));
				Assert.StartsWith("建任务时输入的数字格式不对:", said.Single());
				Assert.True(Ui.Get<MenuItem>(f, "menuItemNew").Enabled);
			}
			Assert.Equal(5, Ui.Images(f).Items.Count);
		}
	}

	[Fact]
	public void GetFilename_CutsAfterTheLastSlashAndKeepsLettersDigitsAndDots() {
		using (Form1 f = Ui.Start()) {
			// Only the part after the last slash or backslash is kept, and spaces and brackets are
			// removed: pic one(1).jpg becomes picone1.jpg.
			Assert.Equal("picone1.jpg", Ui.Call(f, "getFilename", "http://h/a/b\\pic one(1).jpg"));
			Assert.Equal("xy.jpg", Ui.Call(f, "getFilename", "x%y.jpg"));
		}
	}

	[Fact]
	public void AddressScans_ListEachValueOnceSortedAndSkipEmptyAndMissingOnes() {
		using (Web web = new Web()) {
			// The image scan takes src in any case and quoting, and skips the img without src, the
			// empty src and the p tag; the link scan likewise skips abbr, the anchor without href
			// and the empty href. Both list values once, in the order asserted.
			web.Put("img.html", "<img src=\"b.jpg\"><IMG SRC='a.jpg'><img alt=\"none\"><img src=\"\"><img src=\"a.jpg\"><p src=\"c.jpg\">")
				.Put("a.html", "<a href=\"y.html\"><abbr title=x><a href=\"x.html\"><a name=\"n\"><a href=''>");
			StringBuilder sb = new StringBuilder();
			using (FormImgAddrs images = new FormImgAddrs(ref sb, web.Root + "img.html"))
			using (FormLinkAddrs links = new FormLinkAddrs(ref sb, web.Root + "a.html")) {
				images.Show();
				links.Show();
				Ui.Call(images, "FindImages");
				Assert.Equal(new[] { "a.jpg", "b.jpg" }, Ui.Get<ListView>(images, "lvImg").Items.Cast<ListViewItem>().Select(i => i.Text));
				Ui.Call(links, "FindLinks");
				Assert.Equal(new[] { "x.html", "y.html" }, Ui.Get<ListView>(links, "lvLink").Items.Cast<ListViewItem>().Select(i => i.Text));
				// A page that cannot be fetched sets the note label and leaves the two earlier
				// links in place.
				Ui.Type(links, "textUrl", web.Root + "missing.html");
				Ui.Call(links, "FindLinks");
				Assert.Equal("下载页面失败", Ui.Get<Label>(links, "lblNote").Text);
				Assert.Equal(2, Ui.Get<ListView>(links, "lvLink").Items.Count);
			}
		}
	}

	[Fact]
	public void NewTaskDialog_KeepsOpenWithoutLinkPrefixOrSaveFolder() {
		using (Web web = new Web())
		using (Form1 f = Ui.Start()) {
			web.Put("page.html", "<img src=\"a.jpg\">");
			bool open = false;
			List<string> said = Ui.NewTask(f, d => {
				Ui.Type(d, "textURL", web.Root + "page.html");
				// button2 without a link prefix is refused, then button1 without a folder is
				// refused and the dialog stays visible; with /tmp typed in, the search runs.
				Ui.Click(d, "button2_Click");
				Ui.Click(d, "button1_Click");
				open = d.Visible;
				Ui.Type(d, "textSavePath", "/tmp");
				Ui.Click(d, "button1_Click");
			});
			Assert.True(open);
			Assert.Equal(new[] { "请重新填写:链接地址的前缀必须填写，因为有太多无用的链接。", ":请选择图片保存位置。", "淘图:搜寻到1个图片地址" }, said);
			said = Ui.NewTask(f, d => {
				Ui.Type(d, "textSavePath", "");
				Ui.Click(d, "button1_Click");
				d.Close();
			});
			Assert.Equal(new[] { ":请选择图片保存位置。" }, said);
			// After the closed dialog the page list is empty, even though the first search had
			// fetched page.html.
			Assert.Empty(JobTests.Pages(f));
		}
	}

	[Fact]
	public void Menus_RefuseDownloadAndImportWithoutFolderAndClearWhileDownloading() {
		using (Form1 f = Ui.Start()) {
			JobTests.Generate(f, "/tmp", "1", "1");
			// With savepath cleared after generating, both download and import refuse with the
			// no-folder message.
			Ui.Task(f).savepath = "";
			List<string> said = Ui.Run(() => {
				Ui.Click(f, "menuItem2_Click");
				Ui.Click(f, "menuItemImport_Click");
				// Setting Th_download makes the clear menu refuse as if a download were running;
				// the refused download left no thread, and the single item remains.
				Ui.Set(f, "Th_download", true);
				Ui.Click(f, "menuItem4_Click");
			});
			string noFolder = "请设置路径:未设定图片保存路径，请先使用菜单中[任务]->[设置保存目录]进行设置。";
			Assert.Equal(new[] { noFolder, noFolder, ":下载进行中，请不要进行此操作。" }, said);
			Assert.Null(Ui.Get<object>(f, "downloadThread"));
			Assert.Single(Ui.Images(f).Items);
		}
	}
}
