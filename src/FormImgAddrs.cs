/*
 * Downloads the page named in the address box, collects the distinct src values of its img tags
 * and lets the user pick one to hand back to the caller. The Find button starts FindImages on a
 * worker thread. That thread reads the address and updates the note label and list only through
 * OnDialog, while it alone writes the page text and the sorted address set during a search.
 * Clicking a row copies it into the edit box, where it can still be changed. OK appends that text
 * to the builder the constructor received and closes; Close leaves the builder untouched.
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
    /// FormImgAddrs 整合所有图片网址 的摘要说明。
    /// </summary>
    public class FormImgAddrs : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textUrl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnGetHTML;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.TextBox textImageSelected;
        private System.Windows.Forms.ListView lvImg;
        /// <summary>
        /// Found addresses are stored as keys with empty values, so each appears once and the keys
        /// can be read back in sorted order.
        /// </summary>
        private SortedList slImage = new SortedList();
        /// <summary>
        /// The whole downloaded page as one string; getURL and the scan in FindImages index into
        /// it.
        /// </summary>
        private string HtmlText;
        private ColumnHeader columnHeader1;
        private Thread GetImgThread;
        /// <summary>
        /// The caller's builder. btnSubmit_Click appends the chosen address to it, and that is the
        /// only way a result leaves the dialog.
        /// </summary>
        private StringBuilder TextSubmit;
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// strurl prefills the address box, so the user can start a search without typing.
        /// </summary>
        public FormImgAddrs(ref StringBuilder str,string strurl)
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
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormImgAddrs));
            this.textUrl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnGetHTML = new System.Windows.Forms.Button();
            this.lvImg = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.lblNote = new System.Windows.Forms.Label();
            this.textImageSelected = new System.Windows.Forms.TextBox();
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
            this.label2.Text = "中         图片";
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
            // lvImg
            // 
            this.lvImg.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                     this.columnHeader1});
            this.lvImg.FullRowSelect = true;
            this.lvImg.Location = new System.Drawing.Point(8, 64);
            this.lvImg.Name = "lvImg";
            this.lvImg.Size = new System.Drawing.Size(488, 256);
            this.lvImg.TabIndex = 2;
            this.lvImg.View = System.Windows.Forms.View.Details;
            this.lvImg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvImg_MouseUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "图片地址";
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
            // textImageSelected
            // 
            this.textImageSelected.Location = new System.Drawing.Point(8, 328);
            this.textImageSelected.Name = "textImageSelected";
            this.textImageSelected.Size = new System.Drawing.Size(376, 21);
            this.textImageSelected.TabIndex = 3;
            this.textImageSelected.Text = "";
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
            // FormImgAddrs
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(504, 355);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.textImageSelected);
            this.Controls.Add(this.textUrl);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.lvImg);
            this.Controls.Add(this.btnGetHTML);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormImgAddrs";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "寻找所有图片";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Copies from pos up to, but not including, the first space, double quote, single quote or
        /// '&gt;'. With src="a.jpg"&gt; and pos on a, it returns a.jpg; with src=a.jpg alt=x, it
        /// stops at the space and also returns a.jpg.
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

        /// <summary>
        /// Runs on a worker thread started by btnGetHTML_Click. Lines are joined with a space, and
        /// the page keeps its case while tags and attributes are matched without regard to case.
        /// </summary>
        private void FindImages()
        {
            WebRequest req;
            WebResponse res = null;
            StreamReader sr;
            string ret;
            StringBuilder sbTemp;
            string url = null;

            // If the invoke is skipped, url stays null, so WebRequest.Create throws and the catch
            // below reports the failure.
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
                    sbTemp.Append(ret + " ");
                }
                HtmlText = sbTemp.ToString();
                sr.Close();
            }
            catch (Exception)
            {
                // The failure can happen before any response exists, hence the null check.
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
                lvImg.Items.Clear();
            });
            // Cleared on the worker thread before scanning, so addresses from an earlier search do
            // not mix with this one.
            slImage.Clear();

            //分析页面
            int posimg = 0, posend = 0;
            // Each pass handles one img tag. posend marks the tag's closing '>' and is also where
            // the next pass resumes. In <img alt=x src='p.gif'>, posimg finds '<', posend finds
            // '>' and src= is found inside the tag.
            while (true)
            {
                if ((posimg = HtmlText.IndexOf("<img", posend, StringComparison.OrdinalIgnoreCase)) == -1)
                {
                    break;
                }

                if ((posend = HtmlText.IndexOf(">", posimg)) == -1)
                {
                    break;
                }

                // This search is not bounded by the tag, so it can land on src= in a later tag;
                // the posend check below throws such a match away.
                if ((posimg = HtmlText.IndexOf("src=", posimg, StringComparison.OrdinalIgnoreCase)) == -1)
                {
                    continue;
                }

                // Steps past the four characters of src= and then past any spaces and quotes,
                // landing on the first character of the address.
                posimg += 4;
                while ((HtmlText[posimg] == ' ') ||
                        (HtmlText[posimg] == '\"') ||
                        (HtmlText[posimg] == '\''))
                {
                    ++posimg;
                }

                // An empty value such as src="" leaves posimg on the '>', and a src= from a later
                // tag lies beyond it; both cases are skipped.
                if (posimg >= posend)
                {
                    continue;
                }

                string str = getURL(posimg);
                //增加网址，去除重复
                if (!slImage.ContainsKey(str))
                {
                    // Duplicates are dropped by key, so an image used several times on the page is
                    // listed once.
                    slImage.Add(str, "");
                }
            }
            //输出图片列表
            OnDialog(delegate
            {
                // GetKey reads the keys by index in their sorted order, so the rows appear sorted.
                for (int j = 0; j < slImage.Count; j++)
                {
                    ListViewItem temp = new ListViewItem(slImage.GetKey(j).ToString());
                    lvImg.Items.Add(temp);
                }

                lblNote.Text = "请挑出所需图片们的地址，并将他们共同的前缀填好后，点确定";
            });
        }

        private void btnGetHTML_Click(object sender, System.EventArgs e)
        {
            // One search at a time: the search thread fills HtmlText and slImage.
            if (GetImgThread != null && GetImgThread.IsAlive)
                return;
            // Set on the dialog thread before the worker starts, so the user sees a message while
            // the download blocks.
            lblNote.Text = "正在下载页面 请稍后";
            GetImgThread = new Thread(new ThreadStart(FindImages));
            GetImgThread.Priority = ThreadPriority.Normal;
            GetImgThread.Start();
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void lvImg_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            foreach (ListViewItem item in lvImg.SelectedItems)
            {
                // With several rows selected, the last one wins. The box stays editable, so the
                // address can be trimmed before OK.
                textImageSelected.Text = item.Text;
            }
        }

        private void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // Appends rather than replaces, so anything the caller already put in the builder
            // stays ahead of the address.
            TextSubmit.Append(textImageSelected.Text);
            Close();
        }

    }
}
