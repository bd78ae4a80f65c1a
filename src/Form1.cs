/*
 * A Windows Forms window that gathers image addresses from web pages or number ranges and saves
 * the images to disk. A task is set up in FormNew. getHTML runs on a worker thread, puts page
 * addresses in the left list and image addresses in the upper right list, and re-enables New when
 * it ends. A second worker, downloadImages, saves each listed image into the folder stored in its
 * row, and the stop command ends it by clearing a shared flag. A save folder must be chosen before
 * downloading or importing. The image list can be exported as text, imported again, or written out
 * as an HTML page of links, and finished images can be previewed or opened.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System.Diagnostics;

namespace TaoTu {
	public class Form1 : System.Windows.Forms.Form {
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.ToolBar TTBar;
		private System.Windows.Forms.StatusBar TTStatusBar;
		private System.Windows.Forms.ToolBarButton toolBarButtonNew;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.ListView lvURL;
		private System.Windows.Forms.ListView lvImage;
		private System.Windows.Forms.PictureBox picbox;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.ComponentModel.IContainer components;
		private WebClient wc;
		private Thread getHtmlThread;
		private Thread downloadThread;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private ToolBarButton toolBarButtonDownload;
		private MenuItem menuItem5;
		private MenuItem menuItem6;
		private MenuItem menuItem12;
		private MenuItem menuItemSaveSet;
		private MenuItem menuItemExport;
		private MenuItem menuItemImport;
		private MenuItem menuItemVisitHome;
		private MenuItem menuItemHelp;
		private MenuItem menuItemAbout;
		private FolderBrowserDialog folderBrowserDlg;
		private Panel panel1;
		private OpenFileDialog openFileDialog1;
		private SaveFileDialog saveFileDialog1;
		private MenuItem menuItemHTMLPage;
		private MenuItem menuItem7;
		/// <summary>
		/// The window's one task object. FormNew fills it in through a ref parameter, getHTML reads
		/// its settings and stores page text in it on the worker thread, and savepath is copied
		/// into every row added afterwards.
		/// </summary>
		private TaotuTask ttt;
		/// <summary>
		/// The default status bar text, put back when a search or a download ends.
		/// </summary>
		static string statusText="SAMPLESOFT.EXAMPLE | 示例原创 ";
		/// <summary>
		/// True while getHTML runs; if it is cleared before getHTML reaches its end, getHTML skips
		/// the summary message and leaves New disabled.
		/// </summary>
		private bool Th_getHtml;
		/// <summary>
		/// True while downloadImages runs; stop clears it to end the loop, and menuItem4_Click
		/// refuses to clear the image list while it is set.
		/// </summary>
		private bool Th_download;
		private ColumnHeader columnHeader4;
		public ImageList imageList1;
		private ToolBarButton toolBarButtonClear;
		private ToolBarButton toolBarButtonHelp;
		private ToolBarButton toolBarButton3;
		private ToolBarButton toolBarButtonStop;
		private MenuItem menuItemStopDown;
		private ToolBarButton toolBarButtonExHTML;
		private ToolTip toolTip1;
		private MenuItem menuItem4;

		public Form1() {
			
			InitializeComponent();
			
		}
		
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// This method is required for Win Forms designer support.
		// Do not change the method contents inside the source code editor. The Forms designer might
		// not be able to load this method if it was changed manually.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemImport = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemHTMLPage = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemStopDown = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemSaveSet = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemVisitHome = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.TTBar = new System.Windows.Forms.ToolBar();
			this.toolBarButtonNew = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDownload = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonStop = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonClear = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonExHTML = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonHelp = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.TTStatusBar = new System.Windows.Forms.StatusBar();
			this.lvURL = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.lvImage = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.picbox = new System.Windows.Forms.PictureBox();
			this.folderBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemFile,
																					  this.menuItem1,
																					  this.menuItem5});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemImport,
																						 this.menuItemExport,
																						 this.menuItem3,
																						 this.menuItemHTMLPage,
																						 this.menuItem7,
																						 this.menuItemExit});
			this.menuItemFile.Text = "文件(&F)";
			// 
			// menuItemImport
			// 
			this.menuItemImport.Index = 0;
			this.menuItemImport.Text = "导入图片列表(&I)...";
			this.menuItemImport.Click += new System.EventHandler(this.menuItemImport_Click);
			// 
			// menuItemExport
			// 
			this.menuItemExport.Index = 1;
			this.menuItemExport.Text = "导出图片列表(&E)...";
			this.menuItemExport.Click += new System.EventHandler(this.menuItemExport_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "-";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItemHTMLPage
			// 
			this.menuItemHTMLPage.Index = 3;
			this.menuItemHTMLPage.Text = "为图片列表生成超链接HTML页(&H)...";
			this.menuItemHTMLPage.Click += new System.EventHandler(this.menuItemHTMLPage_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 5;
			this.menuItemExit.Text = "退出(&X)";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemNew,
																					   this.menuItem2,
																					   this.menuItemStopDown,
																					   this.menuItem6,
																					   this.menuItemSaveSet,
																					   this.menuItem4});
			this.menuItem1.Text = "任务(&T)";
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 0;
			this.menuItemNew.Text = "新建(&N)...";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "开始下载(&D)";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItemStopDown
			// 
			this.menuItemStopDown.Index = 2;
			this.menuItemStopDown.Text = "停止下载(&T)";
			this.menuItemStopDown.Click += new System.EventHandler(this.menuItemStopDown_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "-";
			// 
			// menuItemSaveSet
			// 
			this.menuItemSaveSet.Index = 4;
			this.menuItemSaveSet.Text = "设置保存目录(&S)...";
			this.menuItemSaveSet.Click += new System.EventHandler(this.menuItemSaveSet_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 5;
			this.menuItem4.Text = "清空图片地址列表(&C)";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemVisitHome,
																					   this.menuItemHelp,
																					   this.menuItem12,
																					   this.menuItemAbout});
			this.menuItem5.Text = "帮助(&H)";
			// 
			// menuItemVisitHome
			// 
			this.menuItemVisitHome.Index = 0;
			this.menuItemVisitHome.Text = "访问作者网站(&V)";
			this.menuItemVisitHome.Click += new System.EventHandler(this.menuItemVisitHome_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 1;
			this.menuItemHelp.Text = "使用说明(&H)";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 2;
			this.menuItem12.Text = "-";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 3;
			this.menuItemAbout.Text = "关于(&A)...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// TTBar
			// 
			this.TTBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					 this.toolBarButtonNew,
																					 this.toolBarButtonDownload,
																					 this.toolBarButtonStop,
																					 this.toolBarButtonClear,
																					 this.toolBarButtonExHTML,
																					 this.toolBarButton3,
																					 this.toolBarButtonHelp});
			this.TTBar.DropDownArrows = true;
			this.TTBar.ImageList = this.imageList1;
			this.TTBar.Location = new System.Drawing.Point(0, 0);
			this.TTBar.Name = "TTBar";
			this.TTBar.ShowToolTips = true;
			this.TTBar.Size = new System.Drawing.Size(656, 73);
			this.TTBar.TabIndex = 0;
			this.TTBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.TTBar_ButtonClick);
			// 
			// toolBarButtonNew
			// 
			this.toolBarButtonNew.ImageIndex = 0;
			this.toolBarButtonNew.Text = "新建任务";
			// 
			// toolBarButtonDownload
			// 
			this.toolBarButtonDownload.ImageIndex = 1;
			this.toolBarButtonDownload.Text = "开始下载";
			// 
			// toolBarButtonStop
			// 
			this.toolBarButtonStop.ImageIndex = 2;
			this.toolBarButtonStop.Text = "停止下载";
			// 
			// toolBarButtonClear
			// 
			this.toolBarButtonClear.ImageIndex = 3;
			this.toolBarButtonClear.Text = "清空列表";
			// 
			// toolBarButtonExHTML
			// 
			this.toolBarButtonExHTML.ImageIndex = 5;
			this.toolBarButtonExHTML.Text = "生成Html";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonHelp
			// 
			this.toolBarButtonHelp.ImageIndex = 4;
			this.toolBarButtonHelp.Text = "使用说明";
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(48, 48);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// TTStatusBar
			// 
			this.TTStatusBar.Location = new System.Drawing.Point(0, 432);
			this.TTStatusBar.Name = "TTStatusBar";
			this.TTStatusBar.Size = new System.Drawing.Size(656, 22);
			this.TTStatusBar.TabIndex = 4;
			this.TTStatusBar.Text = "SAMPLESOFT.EXAMPLE | 示例原创 ";
			// 
			// lvURL
			// 
			this.lvURL.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					this.columnHeader1});
			this.lvURL.Dock = System.Windows.Forms.DockStyle.Left;
			this.lvURL.FullRowSelect = true;
			this.lvURL.Location = new System.Drawing.Point(0, 73);
			this.lvURL.Name = "lvURL";
			this.lvURL.Size = new System.Drawing.Size(328, 359);
			this.lvURL.TabIndex = 1;
			this.lvURL.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "网页URL";
			this.columnHeader1.Width = 500;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(328, 73);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 359);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// lvImage
			// 
			this.lvImage.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.columnHeader2,
																					  this.columnHeader3,
																					  this.columnHeader4});
			this.lvImage.Dock = System.Windows.Forms.DockStyle.Top;
			this.lvImage.FullRowSelect = true;
			this.lvImage.Location = new System.Drawing.Point(331, 73);
			this.lvImage.Name = "lvImage";
			this.lvImage.Size = new System.Drawing.Size(325, 303);
			this.lvImage.TabIndex = 2;
			this.lvImage.View = System.Windows.Forms.View.Details;
			this.lvImage.DoubleClick += new System.EventHandler(this.lvImage_DoubleClick);
			this.lvImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvImage_MouseUp);
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "图片地址";
			this.columnHeader2.Width = 400;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "状态";
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "保存于";
			this.columnHeader4.Width = 200;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(331, 376);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(325, 3);
			this.splitter2.TabIndex = 6;
			this.splitter2.TabStop = false;
			// 
			// picbox
			// 
			this.picbox.BackColor = System.Drawing.Color.White;
			this.picbox.Location = new System.Drawing.Point(0, 0);
			this.picbox.Name = "picbox";
			this.picbox.Size = new System.Drawing.Size(285, 85);
			this.picbox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picbox.TabIndex = 7;
			this.picbox.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.picbox});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(331, 379);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(325, 53);
			this.panel1.TabIndex = 3;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "文本文件 (*.txt)|*.txt|All files (*.*)|*.*";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(656, 454);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.splitter2,
																		  this.lvImage,
																		  this.splitter1,
																		  this.lvURL,
																		  this.TTStatusBar,
																		  this.TTBar});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "淘图 1.1";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Windows Forms and its common dialogs, such as the folder browser, need the main thread
		/// to be a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.Run(new Form1());
		}

		private void Form1_Load(object sender, System.EventArgs e) {
			// Starts with an empty task and no save folder, so menuItem2_Click and
			// menuItemImport_Click refuse to run until menuItemSaveSet_Click sets one.
			ttt=new TaotuTask();
			ttt.clear();
			ttt.savepath="";
			wc=new WebClient();
			Th_getHtml=false;
			Th_download=false;

			this.menuItem2.Enabled=true;
			this.menuItemStopDown.Enabled=false;

			// Toolbar buttons are addressed by position in the order TTBar.Buttons was filled: 1
			// starts a download and 2 stops it.
			this.TTBar.Buttons[1].Enabled=true;
			this.TTBar.Buttons[2].Enabled=false;
		}

		private void menuItemExit_Click(object sender, System.EventArgs e) {
			// Aborts any worker that may still be running and clears both flags before the
			// application exits.
			if(getHtmlThread!=null)
				getHtmlThread.Abort();
			if(downloadThread!=null)
				downloadThread.Abort();
			this.Th_download=false;
			this.Th_getHtml=false;
			Application.Exit();
		}

		private void menuItem3_Click(object sender, System.EventArgs e) {
		
		}

		private void TTBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			int n;
			// The position of the clicked button selects the action; position 5 is the separator
			// and has no case, so clicking it does nothing.
			n=this.TTBar.Buttons.IndexOf(e.Button);
			switch(n) {
				case 0:menuItemNew_Click(sender,e);
					break;
				case 1:menuItem2_Click(sender,e);
					break;
				case 2:menuItemStopDown_Click(sender,e);
					break;
				case 3:menuItem4_Click(sender,e);
					break;
				case 4:menuItemHTMLPage_Click(sender,e);
					break;
				case 6:menuItemHelp_Click(sender,e);
					break;
			}
		}

		

		/// <summary>
		/// Runs act on the window's own thread, which owns the lists, menus and status bar and
		/// shows the messages; the worker threads use them only through this. Once the window is
		/// closed there is nothing left to change.
		/// </summary>
		private void onWindow(MethodInvoker act) {
			try {
				this.Invoke(act);
			}
			catch(InvalidOperationException) {
			}
		}

		/// <summary>
		/// Runs on a worker thread started by menuItemNew_Click. The lists, status bar, menu items
		/// and messages belong to the window's thread, so each use of them goes through onWindow,
		/// but for the message of a failed fetch (see there).
		/// </summary>
		public void getHTML() {
			// Set first, because the end of this method checks it to tell a normal finish from one
			// that was cut short.
			this.Th_getHtml=true;
			//下载页面
			
			if(ttt.searchmode<3) {
				// Modes 0 to 2 start from a single page, so its text is fetched here; modes 3 and
				// 4 build their addresses from a number range instead.
				WebResponse wr=null;
				try {
					onWindow(delegate { this.TTStatusBar.Text="正在下载页面 请稍后"; });
					WebRequest req=WebRequest.Create(ttt.url);
					wr=req.GetResponse();
					// Encoding.Default decodes the page with the system's ANSI code page.
					StreamReader sr = new StreamReader(wr.GetResponseStream(), Encoding.Default);
					string p = ""; StringBuilder data = new StringBuilder();   
					while ((p = sr.ReadLine()) != null) {     
						data.Append(p+" ");    
					}    
					// The page text keeps its case; findImage and findLinks match in it without
					// regard to case. Lines are joined with a space, so a tag split across lines is
					// rejoined and a value that ends a line ends there.
					ttt.HTML = data.ToString();   
					sr.Close();
				}
				catch(Exception err) {
					// A failed fetch shows a message and leaves no page text, so the mode branches
					// below find nothing rather than what a page before had. Closing the window
					// aborts this thread here, so the message is shown from this thread and does not
					// wait on the closing window.
					if(wr!=null)
						wr.Close();
					ttt.HTML="";
					MessageBox.Show(err.Message,"无法访问给定的地址");
				}
			}
			
			// Modes 0 and 2 are handled alike here: the start page goes into the URL list, and the
			// images findImage finds go into the image list.
			if(ttt.searchmode==0) {
				
				ListViewItem item=new ListViewItem(ttt.url);
				onWindow(delegate { this.lvURL.Items.Add(item); });

				onWindow(delegate { this.TTStatusBar.Text="正在搜寻图片地址"; });
				ttt.findImage(ttt.url);
				// Each entry of ttt.ImageList becomes one row, with its key as the address, its
				// value in the status column and the current save folder in the third column.
				for(int i=0;i<ttt.ImageList.Count;i++) {
					ListViewItem itemImg=new ListViewItem(ttt.ImageList.GetKey(i).ToString());
					itemImg.SubItems.Add(ttt.ImageList.GetByIndex(i).ToString());
					itemImg.SubItems.Add(ttt.savepath);
					onWindow(delegate { this.lvImage.Items.Add(itemImg); });
				}
				
			}
			// Mode 1 lists the links that findLinks puts in UrlQueue, then fetches each listed
			// page and adds its images.
			if(ttt.searchmode==1) {
				//搜索超链接
				onWindow(delegate { this.TTStatusBar.Text="正在搜索子页面"; });
				ttt.findLinks();

				while(ttt.UrlQueue.Count>0) {
					ListViewItem item=new ListViewItem(ttt.UrlQueue.Dequeue().ToString());
					onWindow(delegate { this.lvURL.Items.Add(item); });
				}
				// Walks the URL list by index; a page that cannot be fetched is skipped by the
				// continue below, and its images are not searched.
				for(int i=0;i<this.lvURL.Items.Count;i++) {
					string url=null;
					// Invoke waits for the delegate to finish, so url holds the address before the
					// fetch starts.
					onWindow(delegate {
						url=this.lvURL.Items[i].Text;
						this.TTStatusBar.Text="正在下载页面 "+url;
					});
					//下载页面
					WebResponse wr=null;
					try {
						WebRequest req=WebRequest.Create(url);
						wr=req.GetResponse();
						StreamReader sr = new StreamReader(wr.GetResponseStream(), Encoding.Default);
						string p = ""; StringBuilder data = new StringBuilder();   
						while ((p = sr.ReadLine()) != null) {     
							data.Append(p+" ");    
						}    
						ttt.HTML = data.ToString();   
						sr.Close();
					}
					catch(Exception){if(wr!=null) wr.Close(); continue;}

					onWindow(delegate { this.TTStatusBar.Text="正在 "+url+"中搜寻图片地址"; });
					//查找图片
					ttt.findImage(url);
					for(int j=0;j<ttt.ImageList.Count;j++) {
						ListViewItem itemImg=new ListViewItem(ttt.ImageList.GetKey(j).ToString());
						itemImg.SubItems.Add(ttt.ImageList.GetByIndex(j).ToString());
						itemImg.SubItems.Add(ttt.savepath);
						onWindow(delegate { this.lvImage.Items.Add(itemImg); });
					}
				}
			}
			if(ttt.searchmode==2) {
				
				ListViewItem item=new ListViewItem(ttt.url);
				onWindow(delegate { this.lvURL.Items.Add(item); });

				onWindow(delegate { this.TTStatusBar.Text="正在搜寻图片地址"; });
				ttt.findImage(ttt.url);
				for(int i=0;i<ttt.ImageList.Count;i++) {
					ListViewItem itemImg=new ListViewItem(ttt.ImageList.GetKey(i).ToString());
					itemImg.SubItems.Add(ttt.ImageList.GetByIndex(i).ToString());
					itemImg.SubItems.Add(ttt.savepath);
					onWindow(delegate { this.lvImage.Items.Add(itemImg); });
				}
				
			}

			// Mode 3 fetches no page. It builds each image address as strHead + number + strTail
			// and lists it as not yet downloaded.
			if(ttt.searchmode==3) {
				int nFrom, nTo, nLen;
				try {
					nFrom=Int32.Parse(ttt.digitFrom);
					nTo=Int32.Parse(ttt.digitTo);
				}
				catch(Exception err) {
					onWindow(delegate { MessageBox.Show(err.Message,"建任务时输入的数字格式不对"); });
					this.Th_getHtml=false;
					onWindow(delegate {
						this.menuItemNew.Enabled=true;
						this.TTBar.Buttons[0].Enabled=true;
					});
					return ;
				}
				// Swaps the bounds without a temporary. With 9 and 3, nFrom becomes 12, nTo
				// becomes 9, and nFrom then becomes 3.
				if(nFrom>nTo){ nFrom=nFrom+nTo; nTo=nFrom-nTo; nFrom=nFrom-nTo;}
				// Padding is applied only when both bounds were typed with the same length: with
				// 001 and 120, 5 becomes 005; with 1 and 120, 5 stays 5.
				bool isSame=(ttt.digitFrom.Length==ttt.digitTo.Length);
				nLen=ttt.digitTo.Length;

				for(int i=nFrom;i<=nTo;i++) {
					string strnums="";
					if(isSame) {
						for(int j=i.ToString().Length;j<nLen;j++)
							strnums+="0";
					}
					strnums=ttt.strHead+strnums+i.ToString()+ttt.strTail;
					ListViewItem itemImg=new ListViewItem(strnums);
					itemImg.SubItems.Add("未下载");
					itemImg.SubItems.Add(ttt.savepath);
					onWindow(delegate { this.lvImage.Items.Add(itemImg); });
				}
				
			}
			// Mode 4 builds page addresses the same way as mode 3, lists them as pages, then
			// fetches each page and adds its images as mode 1 does.
			if(ttt.searchmode==4) {
				int nFrom, nTo, nLen;
				try {
					nFrom=Int32.Parse(ttt.digitFrom);
					nTo=Int32.Parse(ttt.digitTo);
				}
				catch(Exception err) {
					onWindow(delegate { MessageBox.Show(err.Message,"建任务时输入的数字格式不对"); });
					this.Th_getHtml=false;
					onWindow(delegate {
						this.menuItemNew.Enabled=true;
						this.TTBar.Buttons[0].Enabled=true;
					});
					return ;
				}
				if(nFrom>nTo){ nFrom=nFrom+nTo; nTo=nFrom-nTo; nFrom=nFrom-nTo;}
				bool isSame=(ttt.digitFrom.Length==ttt.digitTo.Length);
				nLen=ttt.digitTo.Length;

				for(int i=nFrom;i<=nTo;i++) {
					string strnums="";
					if(isSame) {
						for(int j=i.ToString().Length;j<nLen;j++)
							strnums+="0";
					}
					strnums=ttt.strHead+strnums+i.ToString()+ttt.strTail;
					ListViewItem itemImg=new ListViewItem(strnums);
					onWindow(delegate { this.lvURL.Items.Add(itemImg); });
				}
				for(int i=0;i<this.lvURL.Items.Count;i++) {
					string url=null;
					onWindow(delegate {
						url=this.lvURL.Items[i].Text;
						this.TTStatusBar.Text="正在下载页面 "+url;
					});
					//下载页面
					WebResponse wr=null;
					try {
						WebRequest req=WebRequest.Create(url);
						wr=req.GetResponse();
						StreamReader sr = new StreamReader(wr.GetResponseStream(), Encoding.Default);
						string p = ""; StringBuilder data = new StringBuilder();   
						while ((p = sr.ReadLine()) != null) {     
							data.Append(p+" ");    
						}    
						ttt.HTML = data.ToString();   
						sr.Close();
					}
					catch(Exception){if(wr!=null) wr.Close(); continue;}

					onWindow(delegate { this.TTStatusBar.Text="正在 "+url+"中搜寻图片地址"; });
					//查找图片
					ttt.findImage(url);
					for(int j=0;j<ttt.ImageList.Count;j++) {
						ListViewItem itemImg=new ListViewItem(ttt.ImageList.GetKey(j).ToString());
						itemImg.SubItems.Add(ttt.ImageList.GetByIndex(j).ToString());
						itemImg.SubItems.Add(ttt.savepath);
						onWindow(delegate { this.lvImage.Items.Add(itemImg); });
					}
				}
				
			}

			onWindow(delegate { this.TTStatusBar.Text=Form1.statusText; });
			if(!this.Th_getHtml)
				return;
			this.Th_getHtml=false;

			// The count covers the whole image list, including rows left from earlier tasks, since
			// menuItemNew_Click clears only the URL list.
			onWindow(delegate { MessageBox.Show("搜寻到"+lvImage.Items.Count.ToString()+"个图片地址","淘图"); });
			onWindow(delegate {
				this.menuItemNew.Enabled=true;
				this.TTBar.Buttons[0].Enabled=true;
			});
		}

		private void menuItemNew_Click(object sender, System.EventArgs e) {
			// Only the URL list is cleared; image rows from earlier tasks stay, and new rows are
			// appended after them.
			this.lvURL.Items.Clear();
			FormNew formnew=new FormNew(ref ttt);
			formnew.ShowDialog(this);
			// A searchmode of -1 after the dialog closes means no task runs, and nothing else is
			// changed.
			if(ttt.searchmode==-1)
				return ;
			// New stays disabled until getHTML re-enables it at its end or after a bad number
			// range.
			this.menuItemNew.Enabled=false;
			this.TTBar.Buttons[0].Enabled=false;
			// The search strings are lowercased; findImage and findLinks match them in the page
			// text without regard to case. linkhead keeps its case, since mode 2 puts it in front
			// of every address.
			ttt.HTML=ttt.HTML.ToLower();
			ttt.imagehead=ttt.imagehead.ToLower();
			ttt.imagetail=ttt.imagetail.ToLower();
			ttt.tagname=ttt.tagname.ToLower();
			// The search runs on its own thread so the window keeps responding while pages are
			// fetched.
			getHtmlThread=new Thread(new ThreadStart(getHTML));
			getHtmlThread.Priority=ThreadPriority.Normal;
			getHtmlThread.Start();
		}
		private string getFilename(string fn) {
			StringBuilder sb=new StringBuilder(fn);
			int i;
			for(i=0;i<sb.Length;i++)
				if(sb[i]=='\\')
					sb[i]='/';
			fn=sb.ToString();

			int n=fn.LastIndexOf("/")+1;
			StringBuilder retsb=new StringBuilder(fn.Substring(n,fn.Length-n));
			for(int key=0;key<retsb.Length;key++) {
				if(!char.IsLetter(retsb[key])&&!char.IsDigit(retsb[key])&&retsb[key]!='.') {
					// key steps back after a removal, so the character that moved into this
					// position is checked as well.
					retsb.Remove(key,1);
					key--;
				}
			}
			return retsb.ToString();
		}
		/// <summary>
		/// Adds a trailing directory separator unless the path already ends with one, so the file
		/// name can be appended directly.
		/// </summary>
		private string getPathname(string pn) {
			if(pn.EndsWith("/")||pn.EndsWith("\\"))
				return pn;
			else
				return pn+Path.DirectorySeparatorChar;
		}
		/// <summary>
		/// Runs on its own thread. Each item's third column holds the folder it is saved into,
		/// fixed when the item was added. The list, menus, toolbar and messages belong to the
		/// window's thread, so each use of them goes through onWindow.
		/// </summary>
		public void downloadImages() {
			Th_download=true;

			// Swaps start for stop in the menu and toolbar while the loop runs.
			onWindow(delegate {
				this.menuItem2.Enabled=false;
				this.menuItemStopDown.Enabled=true;
				this.TTBar.Buttons[1].Enabled=false;
				this.TTBar.Buttons[2].Enabled=true;
			});

			for(int i=0;i<lvImage.Items.Count&&Th_download;i++) {
				ListViewItem item=null;
				onWindow(delegate { item=this.lvImage.Items[i]; });
				// Rows already marked 下载完成 are skipped, so starting again after a stop or a
				// failure fetches only the remaining rows.
				if(item.SubItems[1].Text=="下载完成")
					continue;
				onWindow(delegate { this.TTStatusBar.Text="正在下载图片 " + item.Text; });

				try {
					string fullname=getPathname(item.SubItems[2].Text)+getFilename(item.Text);
					onWindow(delegate { item.SubItems[1].Text="下载中"; });
					wc.DownloadFile(item.Text, fullname);
					if(!Th_download) //用以中转下载过程中用户的停止下载要求
						break;
					onWindow(delegate { item.SubItems[1].Text="下载完成"; });
				}
				catch(Exception) {
					// Any exception from building the name or from the download marks the row as
					// failed, and the loop goes on with the next row.
					onWindow(delegate { item.SubItems[1].Text="下载失败"; });
				}
			}
			onWindow(delegate {
				this.TTStatusBar.Text=Form1.statusText;
				this.menuItem2.Enabled=true;
				this.menuItemStopDown.Enabled=false;
				this.TTBar.Buttons[1].Enabled=true;
				this.TTBar.Buttons[2].Enabled=false;
			});

			// Th_download is still set only when the loop ran to its end, so no completion message
			// is shown after a stop.
			if(Th_download)
				onWindow(delegate { MessageBox.Show("所列图片下载完毕。","淘图"); });
			Th_download=false;
		}

		private void menuItem2_Click(object sender, System.EventArgs e) {
			// Downloading is refused while no save folder has been chosen.
			if(ttt.savepath=="") {
				MessageBox.Show("未设定图片保存路径，请先使用菜单中[任务]->[设置保存目录]进行设置。","请设置路径");
				return ;
			}
			// Disabled here too, so a second click cannot start another thread before this one has
			// disabled them.
			this.menuItem2.Enabled=false;
			this.TTBar.Buttons[1].Enabled=false;
			downloadThread=new Thread(new ThreadStart(downloadImages));
			downloadThread.Priority=ThreadPriority.Normal;
			downloadThread.Start();
		}

		private void lvImage_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Loads each selected row marked 下载完成 from the same path downloadImages wrote, so the
			// preview ends on the last one that loads; unfinished rows are skipped.
			foreach(ListViewItem item in lvImage.SelectedItems) {
				if(item.SubItems[1].Text!="下载完成")
					continue;
				try {
					string fullname=getPathname(item.SubItems[2].Text)+getFilename(item.Text);
					// The new image is set before the old one is disposed, so the picture box
					// never holds a disposed image.
					Image old=this.picbox.Image;
					this.picbox.Image=Image.FromFile(fullname);
					if(old!=null)
						old.Dispose();
				}
				catch(Exception) { //可能情况，服务器端数据传输终止；转换格式错误，等
				}
			}
		}

		private void menuItemSaveSet_Click(object sender, System.EventArgs e) {
			// The folder browser opens at the current folder when one is set.
			if(ttt.savepath!="")
				this.folderBrowserDlg.SelectedPath=ttt.savepath;

			if(this.folderBrowserDlg.ShowDialog()==DialogResult.OK)
				ttt.savepath=this.folderBrowserDlg.SelectedPath;
		}

		private void menuItemVisitHome_Click(object sender, System.EventArgs e) {
			Process.Start("http://www.samplesoft.example/");
		}

		private void menuItemImport_Click(object sender, System.EventArgs e) {
			// Each imported row takes the current save folder, so a folder must be set first.
			if(ttt.savepath=="") {
				MessageBox.Show("未设定图片保存路径，请先使用菜单中[任务]->[设置保存目录]进行设置。","请设置路径");
				return ;
			}
			
			if(openFileDialog1.ShowDialog()==DialogResult.OK) {
				StreamReader idFile = new StreamReader(this.openFileDialog1.FileName);
				string line;
				// Each line of the file becomes one row marked 未下载, with no check on its content;
				// an empty line also becomes a row.
				while((line=idFile.ReadLine())!=null) {
					ListViewItem itemImg=new ListViewItem(line);
					itemImg.SubItems.Add("未下载");
					itemImg.SubItems.Add(ttt.savepath);
					this.lvImage.Items.Add(itemImg);
				}
				idFile.Close();
			}
		}

		private void menuItemExport_Click(object sender, System.EventArgs e) {
			saveFileDialog1.Filter="文本文件 (*.txt)|*.txt|All files (*.*)|*.*";
			if(saveFileDialog1.ShowDialog()==DialogResult.OK) {
				// Writes one address per line, the same form menuItemImport_Click reads back.
				using(StreamWriter idFile = new StreamWriter(saveFileDialog1.OpenFile())) {
					for(int i=0;i<this.lvImage.Items.Count;i++)
						idFile.WriteLine(this.lvImage.Items[i].Text);
				}
				MessageBox.Show("已保存！");
			}
		}

		private void menuItemHTMLPage_Click(object sender, System.EventArgs e) {
			saveFileDialog1.Filter="HTML 文件 (*.html)|*.html|All files (*.*)|*.*";
			if(saveFileDialog1.ShowDialog()==DialogResult.OK) {
				using(StreamWriter idFile = new StreamWriter(saveFileDialog1.OpenFile())) {
					// Each address becomes a link whose text is the address itself and which opens
					// in a new window.
					for(int i=0;i<this.lvImage.Items.Count;i++)
						idFile.WriteLine("<a href=\""+this.lvImage.Items[i].Text+"\" target=\"_blank\">"+this.lvImage.Items[i].Text+"</a><br />");
				}
				MessageBox.Show("已保存！");
			}
		}

		private void menuItem4_Click(object sender, System.EventArgs e) {
			// Clearing is refused during a download, since downloadImages walks the image list by
			// index.
			if(Th_download) {
				MessageBox.Show("下载进行中，请不要进行此操作。");
				return ;
			}
			lvImage.Items.Clear();
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Closing the window aborts both workers and clears their flags, as the exit command
			// does.
			if(getHtmlThread!=null)
				getHtmlThread.Abort();
			if(downloadThread!=null)
				downloadThread.Abort();
			this.Th_download=false;
			this.Th_getHtml=false;
		}

		private void lvImage_DoubleClick(object sender, System.EventArgs e) {
			foreach(ListViewItem item in lvImage.SelectedItems) {
				if(item.SubItems[1].Text!="下载完成")
					continue;
				try {
					string fullname=getPathname(item.SubItems[2].Text)+getFilename(item.Text);
					Image old=this.picbox.Image;
					this.picbox.Image=Image.FromFile(fullname);
					if(old!=null)
						old.Dispose();
					// After the preview, the file is opened with the shell's default program for
					// its type.
					Process.Start(fullname);
				}
				catch(Exception) { //可能情况，服务器端数据传输终止；转换格式错误，等
				}
			}
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e) {
			About about=new About();
			about.ShowDialog(this);
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e) {
			Process.Start("http://www.samplesoft.example/pro/taotu/");
		}

		private void menuItemStopDown_Click(object sender, System.EventArgs e) {
			// Clearing the flag ends the download loop. A file being fetched at that moment still
			// completes, and the loop then breaks without marking that row as finished.
			this.Th_download=false;
			this.menuItem2.Enabled=true;
			this.menuItemStopDown.Enabled=false;
			this.TTBar.Buttons[1].Enabled=true;
			this.TTBar.Buttons[2].Enabled=false;
			//图片的状态改变，以使退出后重新开始下载。
			for(int i=0;i<lvImage.Items.Count;i++) {
				// Rows not marked finished, including the one that was being fetched, go back to
				// 未下载 so that the next start retries them.
				if(this.lvImage.Items[i].SubItems[1].Text!="下载完成")
					this.lvImage.Items[i].SubItems[1].Text="未下载";
			}
		}
	}
}
