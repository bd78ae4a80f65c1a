/*
 * Downloads the page named in the address box, collects the distinct href values of its anchor
 * tags and lets the user pick one to return to the caller. The Find button runs FindLinks on a
 * worker thread. That thread reads the address and writes the note label and list only through
 * OnDialog, and it fills HtmlText and slLink itself. Picking a row fills the edit box. OK appends
 * its text to the builder passed to the constructor and closes the dialog, while Close returns
 * without touching that builder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Collections;
using System.Threading;
using System.Text;
using System.ComponentModel;

namespace TaoTu
{
	/// <summary>
	/// FormLinkAddrs 链接地址 的摘要说明。
	/// </summary>
	public class FormLinkAddrs : System.Windows.Forms.Form
	{
        private System.Windows.Forms.TextBox textUrl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnGetHTML;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSubmit;
        /// <summary>
        /// Link addresses are held as keys with empty values; the keys keep them unique and sorted.
        /// </summary>
        private SortedList slLink = new SortedList();
        private string HtmlText;
        private ColumnHeader columnHeader1;
        private Thread GetLinkThread;
        private ListView lvLink;
        private TextBox textLinkSelected;
        /// <summary>
        /// Only the reference is kept, so the append in btnSubmit_Click is visible to the caller
        /// once the dialog closes.
        /// </summary>
        private StringBuilder TextSubmit;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

        public FormLinkAddrs(ref StringBuilder str, string strurl)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
            TextSubmit = str;
            textUrl.Text = strurl;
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormLinkAddrs));
            this.textUrl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnGetHTML = new System.Windows.Forms.Button();
            this.lvLink = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.lblNote = new System.Windows.Forms.Label();
            this.textLinkSelected = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textUrl
            // 
            this.textUrl.Location = new System.Drawing.Point(56, 5);
            this.textUrl.Name = "textUrl";
            this.textUrl.Size = new System.Drawing.Size(328, 21);
            this.textUrl.TabIndex = 0;
            this.textUrl.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "在页面";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(392, 8);
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = "中         链接";
            // 
            // btnGetHTML
            // 
            this.btnGetHTML.Location = new System.Drawing.Point(413, 2);
            this.btnGetHTML.Name = "btnGetHTML";
            this.btnGetHTML.Size = new System.Drawing.Size(40, 27);
            this.btnGetHTML.TabIndex = 1;
            this.btnGetHTML.Text = "寻找";
            this.btnGetHTML.Click += new System.EventHandler(this.btnGetHTML_Click);
            // 
            // lvLink
            // 
            this.lvLink.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvLink.FullRowSelect = true;
            this.lvLink.Location = new System.Drawing.Point(8, 64);
            this.lvLink.Name = "lvLink";
            this.lvLink.Size = new System.Drawing.Size(488, 256);
            this.lvLink.TabIndex = 2;
            this.lvLink.View = System.Windows.Forms.View.Details;
            this.lvLink.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvLink_MouseUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "链接地址";
            this.columnHeader1.Width = 450;
            // 
            // lblNote
            // 
            this.lblNote.ForeColor = System.Drawing.Color.Firebrick;
            this.lblNote.Location = new System.Drawing.Point(8, 40);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(488, 16);
            this.lblNote.TabIndex = 5;
            this.lblNote.Text = "请输入要分析的网页地址";
            // 
            // textLinkSelected
            // 
            this.textLinkSelected.Location = new System.Drawing.Point(8, 328);
            this.textLinkSelected.Name = "textLinkSelected";
            this.textLinkSelected.Size = new System.Drawing.Size(376, 21);
            this.textLinkSelected.TabIndex = 3;
            this.textLinkSelected.Text = "";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(448, 328);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(48, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "关闭";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(392, 328);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(48, 23);
            this.btnSubmit.TabIndex = 4;
            this.btnSubmit.Text = "确定";
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // FormLinkAddrs
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(504, 355);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.textLinkSelected);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.lvLink);
            this.Controls.Add(this.btnGetHTML);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textUrl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormLinkAddrs";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "寻找所有链接";
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Reads from pos until a space, a quote of either kind or '&gt;' is reached. For
        /// href="/x.html"&gt; with pos on the slash, the result is /x.html.
        /// </summary>
        public string getURL(int pos)
        {
            StringBuilder ret = new StringBuilder("");
            for (int p = pos; (HtmlText[p] != ' ') && (HtmlText[p] != '\"') && (HtmlText[p] != '\'') && (HtmlText[p] != '>'); p++)
            {
                ret.Append(HtmlText[p]);
            }
            return ret.ToString();
        }

        /// <summary>
        /// Runs act on the dialog's own thread, which owns its controls; the search thread reads and
        /// changes them only through this. Once the dialog is closed there is nothing left to change.
        /// </summary>
        private void OnDialog(MethodInvoker act)
        {
            try
            {
                Invoke(act);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void FindLinks()
        {
            WebRequest req;
            WebResponse res = null;
            StreamReader sr;
            string ret;
            StringBuilder sbTemp;
            string url = null;

            // A skipped invoke leaves url null, and WebRequest.Create then throws into the catch
            // below.
            OnDialog(delegate { url = textUrl.Text; });
            try
            {
                req = WebRequest.Create(url);
                res = req.GetResponse();
                sr = new StreamReader(res.GetResponseStream(), System.Text.Encoding.Default);

                //取得页面
                ret = "";
                sbTemp = new StringBuilder();
                while ((ret = sr.ReadLine()) != null)
                {
                    // Joining lines with a space means an address never runs across a line break,
                    // because getURL stops at that space.
                    sbTemp.Append(ret + " ");
                }
                // The page keeps its case, so the addresses do too; tags and attributes are
                // matched without regard to case.
                HtmlText = sbTemp.ToString();
                sr.Close();
            }
            catch (Exception)
            {
                if (res != null)
                    res.Close();
                OnDialog(delegate { lblNote.Text = "下载页面失败"; });
                return;
            }

            //分析
            OnDialog(delegate
            {
                lblNote.Text = "开始分析页面HTML源码";
                //清空
                lvLink.Items.Clear();
            });
            // Emptied before scanning, so only links from this page are shown.
            slLink.Clear();

            //分析页面
            int poshref = 0, posend = 0;
            while (true)
            {
                // The space after <a keeps tags such as <abbr> from matching. An anchor written as
                // <a followed by a line break still matches, because the break became a space.
                if ((poshref = HtmlText.IndexOf("<a ", posend, StringComparison.OrdinalIgnoreCase)) == -1)
                {
                    break;
                }

                // posend is where this tag ends and where the next pass starts searching, so each
                // anchor is examined once.
                if ((posend = HtmlText.IndexOf(">", poshref)) == -1)
                {
                    break;
                }

                // This search is not bounded by the tag, so an anchor without href can pick up one
                // from a later tag; the posend check below rejects it.
                if ((poshref = HtmlText.IndexOf("href=", poshref, StringComparison.OrdinalIgnoreCase)) == -1)
                {
                    continue;
                }

                // Skips the five characters of href= and then any spaces and quotes before the
                // address itself.
                poshref += 5;
                while ((HtmlText[poshref] == ' ') ||
                    (HtmlText[poshref] == '\"') ||
                    (HtmlText[poshref] == '\''))
                {
                    ++poshref;
                }

                // href="" leaves poshref on the tag's '>', and a match from a later tag lies
                // beyond it; either way nothing is added.
                if (poshref >= posend)
                {
                    continue;
                }

                string str = getURL(poshref);
                //增加网址，去除重复
                if (!slLink.ContainsKey(str))
                {
                    // A link repeated on the page is kept once.
                    slLink.Add(str, "");
                }
            }
            //输出链接列表
            OnDialog(delegate
            {
                for (int j = 0; j < slLink.Count; j++)
                {
                    // Keys come back in sorted order by index, which sets the row order.
                    ListViewItem temp = new ListViewItem(slLink.GetKey(j).ToString());
                    lvLink.Items.Add(temp);
                }

                lblNote.Text = "请挑出所需链接们的地址，并将他们共同的前缀填好后，点确定";
            });
        }

        private void btnGetHTML_Click(object sender, System.EventArgs e)
        {
            // One search at a time: the search thread fills HtmlText and slLink.
            if (GetLinkThread != null && GetLinkThread.IsAlive)
                return;
            // Shown right away on the dialog thread while the worker waits for the page.
            lblNote.Text = "正在下载页面 请稍后";
            GetLinkThread = new Thread(new ThreadStart(FindLinks));
            GetLinkThread.Priority = ThreadPriority.Normal;
            GetLinkThread.Start();
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// After a mouse release it copies the selected row into the edit box, and with several
        /// rows selected the last one wins.
        /// </summary>
        private void lvLink_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            foreach (ListViewItem item in lvLink.SelectedItems)
            {
                textLinkSelected.Text = item.Text;
            }
        }

        private void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // The builder is appended to, so text the caller put there earlier comes first.
            TextSubmit.Append(textLinkSelected.Text);
            Close();
        }
    }
}
