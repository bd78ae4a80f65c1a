/*
 * Provides a modal dialog that edits a TaotuTask handed in by the caller. On load it copies the
 * task's fields into one of five tab pages, chosen by searchmode, and then sets searchmode to -1.
 * Each tab's action button writes the save path and that tab's inputs back into the task. Only
 * when the save path is not empty does the button set searchmode to the tab's index and close the
 * form, so a task still holding -1 after closing was not confirmed. Helper buttons open
 * FormImgAddrs or FormLinkAddrs with a StringBuilder and copy its final text into a prefix box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace TaoTu
{
	public class FormNew : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textURL;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textSavePath;
		private System.Windows.Forms.Button buttonGetPath;
		private System.Windows.Forms.TabPage tpImage;
		private System.Windows.Forms.TabPage tpLinkImage;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox textImageHead;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textImageHead2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textImageTail;
		private System.Windows.Forms.TextBox textImageTail2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textLink;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.TabPage tpCustom;
		private System.Windows.Forms.TextBox textLinkHead;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.TextBox textImageTail3;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox textImageHead3;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox textTagName;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TabPage tpMakeImageUrl;
		private System.Windows.Forms.TabPage tpMakePageUrl;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox textDigitFrom;
		private System.Windows.Forms.TextBox textMKImgHead;
		private System.Windows.Forms.TextBox textMKImgTail;
		private System.Windows.Forms.TextBox textDigitTo;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.TextBox textPageTo;
		private System.Windows.Forms.TextBox textPageFrom;
		private System.Windows.Forms.TextBox textPageHead;
		private System.Windows.Forms.TextBox textPageTail;
		private System.Windows.Forms.TextBox textPageImageTail;
		private System.Windows.Forms.TextBox textPageImageHead;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.Button btnFindImage0;
		private System.Windows.Forms.Button btnFindImage1;
		private System.Windows.Forms.Button btnFindImage4;
		private System.Windows.Forms.Button btnFindLink1;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Task received by the constructor. Load reads its fields, and every action button writes
		/// them; searchmode is the value that reports which tab, if any, was confirmed.
		/// </summary>
		private TaotuTask mytask;
		/// <summary>
		/// The controls are built here, but the task's values are not copied into them until
		/// FormNew_Load runs.
		/// </summary>
		public FormNew( ref TaotuTask ttt )
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			mytask = ttt;

		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormNew));
			this.label1 = new System.Windows.Forms.Label();
			this.textURL = new System.Windows.Forms.TextBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpImage = new System.Windows.Forms.TabPage();
			this.btnFindImage0 = new System.Windows.Forms.Button();
			this.label22 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.textImageTail = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textImageHead = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tpLinkImage = new System.Windows.Forms.TabPage();
			this.btnFindLink1 = new System.Windows.Forms.Button();
			this.btnFindImage1 = new System.Windows.Forms.Button();
			this.label23 = new System.Windows.Forms.Label();
			this.textLink = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.textImageTail2 = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textImageHead2 = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tpCustom = new System.Windows.Forms.TabPage();
			this.label24 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.textTagName = new System.Windows.Forms.TextBox();
			this.textLinkHead = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.button3 = new System.Windows.Forms.Button();
			this.textImageTail3 = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.textImageHead3 = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.tpMakeImageUrl = new System.Windows.Forms.TabPage();
			this.label25 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.textDigitTo = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.textDigitFrom = new System.Windows.Forms.TextBox();
			this.textMKImgHead = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.button4 = new System.Windows.Forms.Button();
			this.textMKImgTail = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.tpMakePageUrl = new System.Windows.Forms.TabPage();
			this.btnFindImage4 = new System.Windows.Forms.Button();
			this.label26 = new System.Windows.Forms.Label();
			this.textPageImageTail = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.textPageImageHead = new System.Windows.Forms.TextBox();
			this.label21 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.textPageTo = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.textPageFrom = new System.Windows.Forms.TextBox();
			this.textPageHead = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.button5 = new System.Windows.Forms.Button();
			this.textPageTail = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textSavePath = new System.Windows.Forms.TextBox();
			this.buttonGetPath = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label27 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tpImage.SuspendLayout();
			this.tpLinkImage.SuspendLayout();
			this.tpCustom.SuspendLayout();
			this.tpMakeImageUrl.SuspendLayout();
			this.tpMakePageUrl.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "网页的URL";
			// 
			// textURL
			// 
			this.textURL.Location = new System.Drawing.Point(88, 8);
			this.textURL.Name = "textURL";
			this.textURL.Size = new System.Drawing.Size(560, 21);
			this.textURL.TabIndex = 0;
			this.textURL.Text = "http://";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tpImage);
			this.tabControl1.Controls.Add(this.tpLinkImage);
			this.tabControl1.Controls.Add(this.tpCustom);
			this.tabControl1.Controls.Add(this.tpMakeImageUrl);
			this.tabControl1.Controls.Add(this.tpMakePageUrl);
			this.tabControl1.Location = new System.Drawing.Point(8, 120);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(648, 304);
			this.tabControl1.TabIndex = 3;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tpImage
			// 
			this.tpImage.Controls.Add(this.btnFindImage0);
			this.tpImage.Controls.Add(this.label22);
			this.tpImage.Controls.Add(this.button1);
			this.tpImage.Controls.Add(this.textImageTail);
			this.tpImage.Controls.Add(this.label4);
			this.tpImage.Controls.Add(this.textImageHead);
			this.tpImage.Controls.Add(this.label3);
			this.tpImage.Location = new System.Drawing.Point(4, 21);
			this.tpImage.Name = "tpImage";
			this.tpImage.Size = new System.Drawing.Size(640, 279);
			this.tpImage.TabIndex = 0;
			this.tpImage.Text = "适用于直接出现原图或原图链接";
			// 
			// btnFindImage0
			// 
			this.btnFindImage0.Location = new System.Drawing.Point(472, 15);
			this.btnFindImage0.Name = "btnFindImage0";
			this.btnFindImage0.Size = new System.Drawing.Size(96, 24);
			this.btnFindImage0.TabIndex = 1;
			this.btnFindImage0.Text = "寻找所有图片";
			this.btnFindImage0.Click += new System.EventHandler(this.btnFindImage0_Click);
			// 
			// label22
			// 
			this.label22.ForeColor = System.Drawing.Color.Firebrick;
			this.label22.Location = new System.Drawing.Point(16, 112);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(608, 56);
			this.label22.TabIndex = 5;
			this.label22.Text = @"Tips: 适用于原图或原图的链接直接出现在页面中的情况。例如mydeskcity.com就是直接出现原图链接的（缩略图链接着原图）。再如，一般的图片论坛都是页面中直接出现原图的。这时，你需要在页面的HTML源码中找出你所要的那些图片URL的共同特征，即前缀是什么。（可利用“寻找所有图片”功能）";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(552, 240);
			this.button1.Name = "button1";
			this.button1.TabIndex = 3;
			this.button1.Text = "搜索";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// textImageTail
			// 
			this.textImageTail.Location = new System.Drawing.Point(184, 56);
			this.textImageTail.Name = "textImageTail";
			this.textImageTail.Size = new System.Drawing.Size(88, 21);
			this.textImageTail.TabIndex = 2;
			this.textImageTail.Text = ".jpg";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 60);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 20);
			this.label4.TabIndex = 2;
			this.label4.Text = "图片地址的后缀";
			// 
			// textImageHead
			// 
			this.textImageHead.Location = new System.Drawing.Point(184, 16);
			this.textImageHead.Name = "textImageHead";
			this.textImageHead.Size = new System.Drawing.Size(272, 21);
			this.textImageHead.TabIndex = 0;
			this.textImageHead.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 20);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 23);
			this.label3.TabIndex = 0;
			this.label3.Text = "HTML原码中图片地址的前缀";
			// 
			// tpLinkImage
			// 
			this.tpLinkImage.Controls.Add(this.btnFindLink1);
			this.tpLinkImage.Controls.Add(this.btnFindImage1);
			this.tpLinkImage.Controls.Add(this.label23);
			this.tpLinkImage.Controls.Add(this.textLink);
			this.tpLinkImage.Controls.Add(this.label7);
			this.tpLinkImage.Controls.Add(this.button2);
			this.tpLinkImage.Controls.Add(this.textImageTail2);
			this.tpLinkImage.Controls.Add(this.label5);
			this.tpLinkImage.Controls.Add(this.textImageHead2);
			this.tpLinkImage.Controls.Add(this.label6);
			this.tpLinkImage.Location = new System.Drawing.Point(4, 21);
			this.tpLinkImage.Name = "tpLinkImage";
			this.tpLinkImage.Size = new System.Drawing.Size(640, 279);
			this.tpLinkImage.TabIndex = 2;
			this.tpLinkImage.Text = "链接的页面中才出现原图";
			// 
			// btnFindLink1
			// 
			this.btnFindLink1.Location = new System.Drawing.Point(472, 15);
			this.btnFindLink1.Name = "btnFindLink1";
			this.btnFindLink1.Size = new System.Drawing.Size(96, 24);
			this.btnFindLink1.TabIndex = 1;
			this.btnFindLink1.Text = "寻找所有链接";
			this.btnFindLink1.Click += new System.EventHandler(this.btnFindLink1_Click);
			// 
			// btnFindImage1
			// 
			this.btnFindImage1.Location = new System.Drawing.Point(472, 55);
			this.btnFindImage1.Name = "btnFindImage1";
			this.btnFindImage1.Size = new System.Drawing.Size(96, 24);
			this.btnFindImage1.TabIndex = 3;
			this.btnFindImage1.Text = "寻找所有图片";
			this.btnFindImage1.Click += new System.EventHandler(this.btnFindImage1_Click);
			// 
			// label23
			// 
			this.label23.ForeColor = System.Drawing.Color.Firebrick;
			this.label23.Location = new System.Drawing.Point(16, 152);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(600, 56);
			this.label23.TabIndex = 12;
			this.label23.Text = "Tips: 适用于N个缩略图分别连着各自的子页面，子页面中才出现原图的情况，比如wallcoo.com。这时你要打开缩略图页的HTML源码，找出各个子页面的URL地址，把他们共同的前缀填到第一栏，然后打开任意一个子界面，把子页面的HTML源码打开，找出原图的URL地址，把图片们共同的前缀填到第二栏。";
			// 
			// textLink
			// 
			this.textLink.Location = new System.Drawing.Point(184, 16);
			this.textLink.Name = "textLink";
			this.textLink.Size = new System.Drawing.Size(272, 21);
			this.textLink.TabIndex = 0;
			this.textLink.Text = "";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 20);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(160, 16);
			this.label7.TabIndex = 10;
			this.label7.Text = "HTML原码中链接地址的前缀";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(552, 240);
			this.button2.Name = "button2";
			this.button2.TabIndex = 5;
			this.button2.Text = "搜索";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// textImageTail2
			// 
			this.textImageTail2.Location = new System.Drawing.Point(184, 96);
			this.textImageTail2.Name = "textImageTail2";
			this.textImageTail2.Size = new System.Drawing.Size(80, 21);
			this.textImageTail2.TabIndex = 4;
			this.textImageTail2.Text = ".jpg";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(15, 100);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 20);
			this.label5.TabIndex = 7;
			this.label5.Text = "图片地址的后缀";
			// 
			// textImageHead2
			// 
			this.textImageHead2.Location = new System.Drawing.Point(184, 56);
			this.textImageHead2.Name = "textImageHead2";
			this.textImageHead2.Size = new System.Drawing.Size(272, 21);
			this.textImageHead2.TabIndex = 2;
			this.textImageHead2.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(15, 60);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(153, 23);
			this.label6.TabIndex = 5;
			this.label6.Text = "HTML原码中图片地址的前缀";
			// 
			// tpCustom
			// 
			this.tpCustom.Controls.Add(this.label24);
			this.tpCustom.Controls.Add(this.label11);
			this.tpCustom.Controls.Add(this.textTagName);
			this.tpCustom.Controls.Add(this.textLinkHead);
			this.tpCustom.Controls.Add(this.label8);
			this.tpCustom.Controls.Add(this.button3);
			this.tpCustom.Controls.Add(this.textImageTail3);
			this.tpCustom.Controls.Add(this.label9);
			this.tpCustom.Controls.Add(this.textImageHead3);
			this.tpCustom.Controls.Add(this.label10);
			this.tpCustom.Location = new System.Drawing.Point(4, 21);
			this.tpCustom.Name = "tpCustom";
			this.tpCustom.Size = new System.Drawing.Size(640, 279);
			this.tpCustom.TabIndex = 3;
			this.tpCustom.Text = "自定义图片地址前缀";
			// 
			// label24
			// 
			this.label24.ForeColor = System.Drawing.Color.Firebrick;
			this.label24.Location = new System.Drawing.Point(16, 176);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(520, 96);
			this.label24.TabIndex = 21;
			this.label24.Text = "Tips: 此功能用于一种极特殊的情况。比如图片索引页面不是一个HTML页，而是一个XML页，这时图片不是img标签标识的，可以是任何一个字符串（需要你找出这个标签名），而且就算得到了标签中的图片地址信息（相对地址），有可能还是无法通过当前XML页的URL路径和图片地址的相对路径得到图片真实地址。这时，你需要自定义一个图片URL前缀（当然你事先需要知道真实的图片完整地址），结合从XML文件中的图片地址信息，得到真实的图片地址。";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(16, 60);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(160, 16);
			this.label11.TabIndex = 20;
			this.label11.Text = "源码中图片地址前的标签名";
			// 
			// textTagName
			// 
			this.textTagName.Location = new System.Drawing.Point(184, 56);
			this.textTagName.Name = "textTagName";
			this.textTagName.Size = new System.Drawing.Size(104, 21);
			this.textTagName.TabIndex = 1;
			this.textTagName.Text = "";
			// 
			// textLinkHead
			// 
			this.textLinkHead.Location = new System.Drawing.Point(184, 16);
			this.textLinkHead.Name = "textLinkHead";
			this.textLinkHead.Size = new System.Drawing.Size(272, 21);
			this.textLinkHead.TabIndex = 0;
			this.textLinkHead.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 20);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(144, 16);
			this.label8.TabIndex = 17;
			this.label8.Text = "自定义图片完整URL前缀";
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(552, 240);
			this.button3.Name = "button3";
			this.button3.TabIndex = 4;
			this.button3.Text = "搜索";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// textImageTail3
			// 
			this.textImageTail3.Location = new System.Drawing.Point(184, 136);
			this.textImageTail3.Name = "textImageTail3";
			this.textImageTail3.Size = new System.Drawing.Size(88, 21);
			this.textImageTail3.TabIndex = 3;
			this.textImageTail3.Text = ".jpg";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(15, 140);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(96, 20);
			this.label9.TabIndex = 14;
			this.label9.Text = "图片地址的后缀";
			// 
			// textImageHead3
			// 
			this.textImageHead3.Location = new System.Drawing.Point(184, 96);
			this.textImageHead3.Name = "textImageHead3";
			this.textImageHead3.Size = new System.Drawing.Size(272, 21);
			this.textImageHead3.TabIndex = 2;
			this.textImageHead3.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(15, 100);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(137, 23);
			this.label10.TabIndex = 12;
			this.label10.Text = "源码中图片地址的前缀";
			// 
			// tpMakeImageUrl
			// 
			this.tpMakeImageUrl.Controls.Add(this.label25);
			this.tpMakeImageUrl.Controls.Add(this.label14);
			this.tpMakeImageUrl.Controls.Add(this.textDigitTo);
			this.tpMakeImageUrl.Controls.Add(this.label12);
			this.tpMakeImageUrl.Controls.Add(this.textDigitFrom);
			this.tpMakeImageUrl.Controls.Add(this.textMKImgHead);
			this.tpMakeImageUrl.Controls.Add(this.label13);
			this.tpMakeImageUrl.Controls.Add(this.button4);
			this.tpMakeImageUrl.Controls.Add(this.textMKImgTail);
			this.tpMakeImageUrl.Controls.Add(this.label15);
			this.tpMakeImageUrl.Location = new System.Drawing.Point(4, 21);
			this.tpMakeImageUrl.Name = "tpMakeImageUrl";
			this.tpMakeImageUrl.Size = new System.Drawing.Size(640, 279);
			this.tpMakeImageUrl.TabIndex = 4;
			this.tpMakeImageUrl.Text = "自定义图片地址";
			// 
			// label25
			// 
			this.label25.ForeColor = System.Drawing.Color.Firebrick;
			this.label25.Location = new System.Drawing.Point(16, 144);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(608, 64);
			this.label25.TabIndex = 32;
			this.label25.Text = "Tips: 当图片地址有规律时（图片文件名都是字母＋递增的数字），可使用此功能。将地址前缀、后缀、数字范围自定义出来即可。需要说明的是，如果填的是1到10，那么生成的就是1,2,3,4,…10，如果是01到10，那么就是01,02,03…10。";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(248, 60);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(24, 12);
			this.label14.TabIndex = 31;
			this.label14.Text = "到";
			// 
			// textDigitTo
			// 
			this.textDigitTo.Location = new System.Drawing.Point(280, 56);
			this.textDigitTo.Name = "textDigitTo";
			this.textDigitTo.Size = new System.Drawing.Size(73, 21);
			this.textDigitTo.TabIndex = 2;
			this.textDigitTo.Text = "";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(15, 59);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(96, 16);
			this.label12.TabIndex = 29;
			this.label12.Text = "中间数字部分";
			// 
			// textDigitFrom
			// 
			this.textDigitFrom.Location = new System.Drawing.Point(160, 55);
			this.textDigitFrom.Name = "textDigitFrom";
			this.textDigitFrom.Size = new System.Drawing.Size(73, 21);
			this.textDigitFrom.TabIndex = 1;
			this.textDigitFrom.Text = "";
			// 
			// textMKImgHead
			// 
			this.textMKImgHead.Location = new System.Drawing.Point(160, 15);
			this.textMKImgHead.Name = "textMKImgHead";
			this.textMKImgHead.Size = new System.Drawing.Size(288, 21);
			this.textMKImgHead.TabIndex = 0;
			this.textMKImgHead.Text = "";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(15, 19);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(121, 16);
			this.label13.TabIndex = 26;
			this.label13.Text = "自定义图片URL前缀";
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(552, 240);
			this.button4.Name = "button4";
			this.button4.TabIndex = 4;
			this.button4.Text = "生成";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// textMKImgTail
			// 
			this.textMKImgTail.Location = new System.Drawing.Point(160, 95);
			this.textMKImgTail.Name = "textMKImgTail";
			this.textMKImgTail.Size = new System.Drawing.Size(288, 21);
			this.textMKImgTail.TabIndex = 3;
			this.textMKImgTail.Text = "";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(14, 99);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(114, 23);
			this.label15.TabIndex = 21;
			this.label15.Text = "自定义图片URL后缀";
			// 
			// tpMakePageUrl
			// 
			this.tpMakePageUrl.Controls.Add(this.btnFindImage4);
			this.tpMakePageUrl.Controls.Add(this.label26);
			this.tpMakePageUrl.Controls.Add(this.textPageImageTail);
			this.tpMakePageUrl.Controls.Add(this.label20);
			this.tpMakePageUrl.Controls.Add(this.textPageImageHead);
			this.tpMakePageUrl.Controls.Add(this.label21);
			this.tpMakePageUrl.Controls.Add(this.label16);
			this.tpMakePageUrl.Controls.Add(this.textPageTo);
			this.tpMakePageUrl.Controls.Add(this.label17);
			this.tpMakePageUrl.Controls.Add(this.textPageFrom);
			this.tpMakePageUrl.Controls.Add(this.textPageHead);
			this.tpMakePageUrl.Controls.Add(this.label18);
			this.tpMakePageUrl.Controls.Add(this.button5);
			this.tpMakePageUrl.Controls.Add(this.textPageTail);
			this.tpMakePageUrl.Controls.Add(this.label19);
			this.tpMakePageUrl.Location = new System.Drawing.Point(4, 21);
			this.tpMakePageUrl.Name = "tpMakePageUrl";
			this.tpMakePageUrl.Size = new System.Drawing.Size(640, 279);
			this.tpMakePageUrl.TabIndex = 5;
			this.tpMakePageUrl.Text = "自定义页面地址";
			// 
			// btnFindImage4
			// 
			this.btnFindImage4.Location = new System.Drawing.Point(464, 135);
			this.btnFindImage4.Name = "btnFindImage4";
			this.btnFindImage4.Size = new System.Drawing.Size(96, 24);
			this.btnFindImage4.TabIndex = 5;
			this.btnFindImage4.Text = "寻找所有图片";
			this.btnFindImage4.Click += new System.EventHandler(this.btnFindImage4_Click);
			// 
			// label26
			// 
			this.label26.ForeColor = System.Drawing.Color.Firebrick;
			this.label26.Location = new System.Drawing.Point(16, 216);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(512, 56);
			this.label26.TabIndex = 45;
			this.label26.Text = "Tips: 当出现原图的子页面地址有规律时（子页面URL都是字母＋递增的数字），可使用此功能。首先，你要将页面地址前缀、后缀、数字范围自定义出来，程序会生成一系列的页面地址，然后你从任意一个子页面的HTML源代码中找出图片地址们的共有的前缀，填入“子页源码中图片地址的前缀”即可。";
			// 
			// textPageImageTail
			// 
			this.textPageImageTail.Location = new System.Drawing.Point(192, 174);
			this.textPageImageTail.Name = "textPageImageTail";
			this.textPageImageTail.Size = new System.Drawing.Size(72, 21);
			this.textPageImageTail.TabIndex = 6;
			this.textPageImageTail.Text = ".jpg";
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(15, 182);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(96, 20);
			this.label20.TabIndex = 43;
			this.label20.Text = "图片地址的后缀";
			// 
			// textPageImageHead
			// 
			this.textPageImageHead.Location = new System.Drawing.Point(192, 136);
			this.textPageImageHead.Name = "textPageImageHead";
			this.textPageImageHead.Size = new System.Drawing.Size(256, 21);
			this.textPageImageHead.TabIndex = 4;
			this.textPageImageHead.Text = "";
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point(15, 142);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(161, 23);
			this.label21.TabIndex = 41;
			this.label21.Text = "子页源码中图片地址的前缀";
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(280, 61);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(24, 12);
			this.label16.TabIndex = 40;
			this.label16.Text = "到";
			// 
			// textPageTo
			// 
			this.textPageTo.Location = new System.Drawing.Point(312, 57);
			this.textPageTo.Name = "textPageTo";
			this.textPageTo.Size = new System.Drawing.Size(73, 21);
			this.textPageTo.TabIndex = 2;
			this.textPageTo.Text = "";
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(15, 60);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(96, 16);
			this.label17.TabIndex = 38;
			this.label17.Text = "中间数字部分";
			// 
			// textPageFrom
			// 
			this.textPageFrom.Location = new System.Drawing.Point(192, 56);
			this.textPageFrom.Name = "textPageFrom";
			this.textPageFrom.Size = new System.Drawing.Size(73, 21);
			this.textPageFrom.TabIndex = 1;
			this.textPageFrom.Text = "";
			// 
			// textPageHead
			// 
			this.textPageHead.Location = new System.Drawing.Point(192, 16);
			this.textPageHead.Name = "textPageHead";
			this.textPageHead.Size = new System.Drawing.Size(256, 21);
			this.textPageHead.TabIndex = 0;
			this.textPageHead.Text = "";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(15, 20);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(153, 16);
			this.label18.TabIndex = 35;
			this.label18.Text = "自定义子页面完整URL前缀";
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(552, 240);
			this.button5.Name = "button5";
			this.button5.TabIndex = 7;
			this.button5.Text = "生成";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// textPageTail
			// 
			this.textPageTail.Location = new System.Drawing.Point(192, 96);
			this.textPageTail.Name = "textPageTail";
			this.textPageTail.Size = new System.Drawing.Size(256, 21);
			this.textPageTail.TabIndex = 3;
			this.textPageTail.Text = "";
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(14, 100);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(154, 23);
			this.label19.TabIndex = 32;
			this.label19.Text = "自定义子页面完整URL后缀";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "图片保存于";
			// 
			// textSavePath
			// 
			this.textSavePath.Location = new System.Drawing.Point(88, 48);
			this.textSavePath.Name = "textSavePath";
			this.textSavePath.Size = new System.Drawing.Size(496, 21);
			this.textSavePath.TabIndex = 1;
			this.textSavePath.Text = "";
			// 
			// buttonGetPath
			// 
			this.buttonGetPath.Location = new System.Drawing.Point(600, 48);
			this.buttonGetPath.Name = "buttonGetPath";
			this.buttonGetPath.Size = new System.Drawing.Size(48, 23);
			this.buttonGetPath.TabIndex = 2;
			this.buttonGetPath.Text = "浏览";
			this.buttonGetPath.Click += new System.EventHandler(this.buttonGetPath_Click);
			// 
			// linkLabel1
			// 
			this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.linkLabel1.Location = new System.Drawing.Point(8, 88);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(624, 16);
			this.linkLabel1.TabIndex = 6;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "使用本软件需要有一点点的HTML基础。初次使用时请参考在线使用说明，有任何疑问可留言。";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label27
			// 
			this.label27.ForeColor = System.Drawing.Color.Red;
			this.label27.Location = new System.Drawing.Point(200, 432);
			this.label27.Name = "label27";
			this.label27.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.label27.Size = new System.Drawing.Size(440, 24);
			this.label27.TabIndex = 7;
			this.label27.Text = "执行后，视网速情况可能会有较长时间等待，请关注程序左下角状态栏的提示。";
			this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// FormNew
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(664, 459);
			this.Controls.Add(this.label27);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.buttonGetPath);
			this.Controls.Add(this.textSavePath);
			this.Controls.Add(this.textURL);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormNew";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "新建图片搜索任务";
			this.Load += new System.EventHandler(this.FormNew_Load);
			this.tabControl1.ResumeLayout(false);
			this.tpImage.ResumeLayout(false);
			this.tpLinkImage.ResumeLayout(false);
			this.tpCustom.ResumeLayout(false);
			this.tpMakeImageUrl.ResumeLayout(false);
			this.tpMakePageUrl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormNew_Load(object sender, System.EventArgs e)
		{
			textURL.Text = mytask.url;
			if ( textURL.Text == "" )
				textURL.Text = "http://";
			textSavePath.Text = mytask.savepath;
			// A searchmode outside 0 to 4 fills no tab, and tab 0 stays selected from the
			// designer. Modes 3 and 4 read the same strHead, strTail, digitFrom and digitTo
			// fields, so either tab shows values saved by the other.
			switch ( mytask.searchmode )
			{
				case 0:
					textImageHead.Text = mytask.imagehead;
					textImageTail.Text = mytask.imagetail;
					tabControl1.SelectedIndex = 0;
					break;
				case 1:
					textImageHead2.Text = mytask.imagehead;
					textImageTail2.Text = mytask.imagetail;
					textLink.Text = mytask.linkhead;
					tabControl1.SelectedIndex = 1;
					break;
				case 2:
					textImageHead3.Text = mytask.imagehead;
					textImageTail3.Text = mytask.imagetail;
					textLinkHead.Text = mytask.linkhead;
					textTagName.Text = mytask.tagname;
					tabControl1.SelectedIndex = 2;
					break;
				case 3:
					textMKImgHead.Text = mytask.strHead;
					textMKImgTail.Text = mytask.strTail;
					textDigitFrom.Text = mytask.digitFrom;
					textDigitTo.Text = mytask.digitTo;
					tabControl1.SelectedIndex = 3;
					break;
				case 4:
					textPageHead.Text = mytask.strHead;
					textPageTail.Text = mytask.strTail;
					textPageFrom.Text = mytask.digitFrom;
					textPageTo.Text = mytask.digitTo;
					textPageImageHead.Text = mytask.imagehead;
					textPageImageTail.Text = mytask.imagetail;
					tabControl1.SelectedIndex = 4;
					break;
			}
			// Cleared after the fields are shown, so closing the window without a successful
			// action button leaves -1 in the task.
			mytask.searchmode=-1;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			mytask.url = textURL.Text;
			mytask.savepath = textSavePath.Text;
			
			mytask.imagehead = textImageHead.Text;
			mytask.imagetail = textImageTail.Text;

			// The fields are written before the save path check, so an empty path leaves them in
			// the task while the dialog stays open; pressing again overwrites them. The mode is set
			// only once the check passes, so closing the dialog after it fails starts nothing.
			if ( mytask.savepath == "" )
			{
				MessageBox.Show("请选择图片保存位置。");
				return;
			}
			mytask.searchmode = 0;
			this.Close();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// This check runs before anything is written. An empty link prefix therefore leaves
			// the task untouched, unlike the save path check below, which runs after the fields
			// are stored.
			if ( textLink.Text == "" )
			{
				MessageBox.Show( "链接地址的前缀必须填写，因为有太多无用的链接。","请重新填写" );
				return;
			}
			mytask.url = textURL.Text;
			mytask.savepath = textSavePath.Text;
			mytask.imagehead = textImageHead2.Text;
			mytask.imagetail = textImageTail2.Text;
			mytask.linkhead = textLink.Text;

			// As in button1_Click, the fields above stay in the task even when this check fails,
			// but searchmode keeps -1.
			if ( mytask.savepath == "" )
			{
				MessageBox.Show("请选择图片保存位置。");
				return;
			}
			mytask.searchmode = 1;
			this.Close();
		}

		private void buttonGetPath_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();
			// The browser starts at the task's stored path, not at the text box. A path typed in
			// this session but not yet committed by an action button is ignored here. Cancelling
			// the browser leaves the text box unchanged.
			if ( mytask.savepath != "" )
				folderDialog.SelectedPath = mytask.savepath;

			if ( folderDialog.ShowDialog()==DialogResult.OK )
			{
				textSavePath.Text=folderDialog.SelectedPath;
			}
			folderDialog.Dispose();
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			mytask.url = textURL.Text;
			mytask.savepath = textSavePath.Text;
			
			mytask.imagehead = textImageHead3.Text;
			mytask.imagetail = textImageTail3.Text;
			mytask.linkhead = textLinkHead.Text;
			mytask.tagname = textTagName.Text;

			if ( mytask.savepath == "" )
			{
				MessageBox.Show("请选择图片保存位置。");
				return;
			}
			mytask.searchmode = 2;
			this.Close();
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Tabs 3 and 4 build their addresses from a prefix, a number range and a suffix, so
			// the page URL box is disabled there. Their buttons also never write mytask.url.
			if ( tabControl1.SelectedIndex >= 3 )
				textURL.Enabled = false;
			else
				textURL.Enabled = true;
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			// The task's url is not written here, so whatever value it held before is kept.
			mytask.savepath = textSavePath.Text;
			
			mytask.strHead = textMKImgHead.Text;
			mytask.strTail = textMKImgTail.Text;
			mytask.digitFrom = textDigitFrom.Text;
			mytask.digitTo = textDigitTo.Text;

			if ( mytask.savepath == "" )
			{
				MessageBox.Show("请选择图片保存位置。");
				return;
			}
			mytask.searchmode = 3;
			this.Close();
		}



		private void button5_Click(object sender, System.EventArgs e)
		{
			mytask.savepath = textSavePath.Text;
			
			// These go into the same task fields that button4_Click uses. The image prefix and
			// suffix are also stored, so the generated pages can be searched for images.
			mytask.strHead = textPageHead.Text;
			mytask.strTail = textPageTail.Text;
			mytask.digitFrom = textPageFrom.Text;
			mytask.digitTo = textPageTo.Text;

			mytask.imagehead = textPageImageHead.Text;
			mytask.imagetail = textPageImageTail.Text;

			if ( mytask.savepath == "" )
			{
				MessageBox.Show("请选择图片保存位置。");
				return;
			}
			mytask.searchmode = 4;
			this.Close();
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Hands the help page address to the shell, which opens it with the system's default
			// handler.
			System.Diagnostics.Process.Start( "http://www.softsite.example/pro/taotu/" );
		}

		private void btnFindImage0_Click(object sender, System.EventArgs e)
		{
			// The builder is filled by FormImgAddrs while its modal dialog is open. Afterwards its
			// whole text replaces the prefix box, so a dialog that adds nothing clears the box.
			StringBuilder urls = new StringBuilder();
			FormImgAddrs f = new FormImgAddrs(ref urls, this.textURL.Text );
			f.ShowDialog(this);
			f.Dispose();
			textImageHead.Text = urls.ToString();
		}

		private void btnFindImage1_Click(object sender, System.EventArgs e)
		{
			StringBuilder urls = new StringBuilder();
			FormImgAddrs f = new FormImgAddrs(ref urls, this.textURL.Text );
			f.ShowDialog(this);
			f.Dispose();
			textImageHead2.Text = urls.ToString();
		}

		private void btnFindImage4_Click(object sender, System.EventArgs e)
		{
			StringBuilder urls = new StringBuilder();
			// An empty string is passed instead of the page URL box, which is disabled on this
			// tab.
			FormImgAddrs f = new FormImgAddrs(ref urls, "");
			f.ShowDialog(this);
			f.Dispose();
			textPageImageHead.Text = urls.ToString();
		}

		private void btnFindLink1_Click(object sender, System.EventArgs e)
		{
			StringBuilder urllink = new StringBuilder();
			// This mirrors the image finders, but it uses FormLinkAddrs and fills the link prefix
			// box that button2_Click requires to be non-empty.
			FormLinkAddrs f = new FormLinkAddrs(ref urllink, this.textURL.Text );
			f.ShowDialog(this);
			f.Dispose();
			textLink.Text = urllink.ToString();
		}


	}
}
