/*
 * Extracts image addresses and page links from one page's HTML text, held in the HTML field, using
 * plain string searches rather than an HTML parser. Callers fill the settings fields and HTML
 * first. They then call findImage with the page's own address to refill ImageList, or findLinks to
 * refill UrlQueue against the base in url. Both scans find an attribute name, read its value up to
 * the next space, quote or '>', and pass it through checkCompleteURL to make it absolute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace TaoTu
{
    public class TaotuTask
    {
        /// <summary>
        /// 起始地址
        /// </summary>
        public String url;
        /// <summary>
        /// 保存路径
        /// </summary>
        public String savepath;
        /// <summary>
        /// 图片地址开头
        /// </summary>
        public String imagehead;
        /// <summary>
        /// 图片地址结尾
        /// </summary>
        public String imagetail;

        /// <summary>
        /// 网址开头
        /// </summary>
        public String linkhead;
        
        /// <summary>
        /// Attribute name searched for in findImage's third pass when searchmode is 2. It is given
        /// without the '=', because an empty imagehead skips its length plus one character to reach
        /// the value.
        /// </summary>
        public String tagname;
        /// <summary>
        /// 搜索模式 0为自动搜索 2为添加标签
        /// </summary>
        public Int32 searchmode;
        /// <summary>
        /// 网页源代码
        /// </summary>
        public String HTML;

        /// <summary>
        /// 网址队列
        /// </summary>
        public Queue UrlQueue;

        /// <summary>
        /// 图片列表
        /// </summary>
        public SortedList ImageList;
        /// <summary>
        /// 图片公共前缀
        /// </summary>
        public String strHead; 
        /// <summary>
        /// 图片公共后缀
        /// </summary>
        public String strTail;

        public String digitFrom;
        public String digitTo;

        /// <summary>
        /// Both collections are made once here. findImage and findLinks clear and refill them on
        /// every call, so one page's results must be read before the next call.
        /// </summary>
        public TaotuTask()
        {
            UrlQueue = new Queue();
            ImageList = new SortedList();
        }
        /// <summary>
        /// 检查完整URL
        /// </summary>
        public String checkCompleteURL(String crtURL,String crtImage)
        {
            // In mode 2 the base address is ignored and every value is joined to linkhead, whether
            // or not it is already absolute.
            if (searchmode == 2) return linkhead + crtImage;
            if (crtImage.ToLower().StartsWith("http://") || crtImage.ToLower().StartsWith("https://"))
                return crtImage;
            else
            {
                String head = crtURL.Substring(0, crtURL.LastIndexOf("/")+1);
                return head + crtImage;
            }
        }
        /// <summary>
        /// 获取标签内网址
        /// </summary>
        public String getURL(Int32 pos)
        {
            StringBuilder sb = new StringBuilder("");
            // Stops at the first space, double or single quote, or '>'. Every caller passes a
            // position before the tag's closing '>', which keeps the index inside HTML.
            for (int i = pos; HTML[i] != ' ' && HTML[i] != '"' && HTML[i]!='\'' && HTML[i]!='>'; i++)
            {
                sb.Append(HTML[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 查找图片
        /// </summary>
        public void findImage(String CurrentURL)
        {
            // ImageList is a SortedList keyed by full address, so entries come out in key order
            // rather than page order, and each address appears once.
            ImageList.Clear();
            int intResult;
            int intNextTag;
            /*查找SRC文件*/
            intNextTag = intResult = 0;
            // Each match is judged only against the first '>' after it, and the next search starts
            // from that '>', so one attribute per tag is read. The page keeps its case, and names
            // and prefixes are matched in it without regard to case.
            while ((intResult=HTML.IndexOf("src=",intNextTag,StringComparison.OrdinalIgnoreCase))!=-1)
            {
                if ((intNextTag = HTML.IndexOf(">", intResult))==-1)
                {
                    break;
                }
                else
                {
                    // With no imagehead, the value starts after the name, its '=' and any spaces
                    // or quotes. The skip halts at the '>' at the latest, and that position then
                    // fails the bound check below.
                    if (imagehead == "")
                    {
                        intResult += 4;
                        while (HTML[intResult] == ' ' || HTML[intResult]=='"' || HTML[intResult]=='\'') intResult++;
                    }
                    else
                        intResult = HTML.IndexOf(imagehead, intResult, StringComparison.OrdinalIgnoreCase);
                    // With an imagehead, the value starts at the prefix itself, so the prefix
                    // stays part of the address. A prefix found only beyond this tag's '>' is
                    // dropped here.
                    if(intResult!=-1 && intResult<intNextTag)
                    {
                        
                        // Only the tail test ignores case; the value is stored as the page has it.
                        String CurImage = getURL(intResult);
                        // An empty imagetail accepts every value, since every string ends with the
                        // empty string. For example, <img src="pic/a.JPG"> passes with tail .jpg.
                        if (CurImage.ToLower().EndsWith(imagetail.ToLower()))
                        {
                           
                            String strCompURL = checkCompleteURL(CurrentURL, CurImage);
                            if (!ImageList.ContainsKey(strCompURL))
                            {
                                ImageList.Add(strCompURL, "未下载");
                            }
                        }
                    }
                }
            }
            /*查找HREF文件*/
            intNextTag = intResult = 0;
            // Same scan over href attributes, so anchor targets that end with imagetail are
            // collected too, under the same imagehead rule.
            while ((intResult = HTML.IndexOf("href=", intNextTag, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                if ((intNextTag = HTML.IndexOf(">", intResult))==-1)
                {
                    break;
                }
                else
                {
                    if (imagehead == "")
                    {
                        intResult += 5;
                        while (HTML[intResult] == ' ' || HTML[intResult] == '"' || HTML[intResult] == '\'') intResult++;
                    }
                    else
                        intResult = HTML.IndexOf(imagehead, intResult, StringComparison.OrdinalIgnoreCase);
                    if(intResult!=-1 && intResult<intNextTag)
                    {
                        
                        String CurImage = getURL(intResult);
                        if (CurImage.ToLower().EndsWith(imagetail.ToLower()))
                        {
                           
                            String strCompURL = checkCompleteURL(CurrentURL, CurImage);
                            if (!ImageList.ContainsKey(strCompURL))
                            {
                                ImageList.Add(strCompURL, "未下载");
                            }
                        }
                    }
                }
            }
            // Runs only in mode 2 with a tag name set. The empty base passed below is unused,
            // because checkCompleteURL in mode 2 returns linkhead plus the value.
            if (searchmode == 2 && tagname != "")
            {
                /*查找用户自定义文件*/
                intNextTag = intResult = 0;
                while ((intResult = HTML.IndexOf(tagname, intNextTag, StringComparison.OrdinalIgnoreCase)) != -1)
                {
                    if ((intNextTag = HTML.IndexOf(">", intResult)) == -1)
                    {
                        break;
                    }
                    else
                    {
                        if (imagehead == "")
                        {
                            // Skips the name plus one character, meant for the '=' that follows
                            // it.
                            intResult += tagname.Length + 1;
                            while (HTML[intResult] == ' ' || HTML[intResult] == '"' || HTML[intResult] == '\'') intResult++;
                        }
                        else
                            intResult = HTML.IndexOf(imagehead, intResult, StringComparison.OrdinalIgnoreCase);
                        if (intResult != -1 && intResult < intNextTag)
                        {
                            String CurImage = getURL(intResult);
                            if (CurImage.ToLower().EndsWith(imagetail.ToLower()))
                            {
                                String strCompURL = checkCompleteURL("", CurImage);
                                if (!ImageList.ContainsKey(strCompURL))
                                {
                                    ImageList.Add(strCompURL, "未下载");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the search settings and page text but leaves savepath, strHead, strTail,
        /// digitFrom, digitTo and both collections untouched. searchmode -1 matches neither 0 nor
        /// 2, so checkCompleteURL then resolves values against the base.
        /// </summary>
        public void clear()
        {
            searchmode = -1;
            url = "";
            imagehead = "";
            imagetail = "";
            linkhead = "";
            HTML = "";
            tagname = "";
        }


        /// <summary>
        /// Refills UrlQueue, in page order, with href values made absolute against url. Unlike
        /// findImage, no tail filter is applied, and linkhead takes the place of imagehead as the
        /// prefix.
        /// </summary>
        public void findLinks()
        {
            UrlQueue.Clear();
            int intResult;
            int intNextTag;
            /*查找HREF链接*/
            intNextTag = intResult = 0;
            while ((intResult = HTML.IndexOf("href=", intNextTag, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                if ((intNextTag = HTML.IndexOf(">", intResult)) == -1)
                {
                    break;
                }
                else
                {
                    
                    // As in findImage, an empty linkhead takes the value right after "href=".
                    if (linkhead == "")
                    {
                        intResult += 5;
                        while (HTML[intResult] == ' ' || HTML[intResult] == '"' || HTML[intResult] == '\'') intResult++;
                    }
                    else
                        intResult = HTML.IndexOf(linkhead, intResult, StringComparison.OrdinalIgnoreCase);
                    if (intResult != -1 && intResult < intNextTag)
                    {

                        String CurrentURL = getURL(intResult);
                        
                            String strCompURL = checkCompleteURL(url, CurrentURL);
                            // Queue.Contains scans the whole queue, so a repeated address keeps
                            // only its first position.
                            if (!UrlQueue.Contains(strCompURL))
                            {
                                UrlQueue.Enqueue(strCompURL);
                            }
                        
                    }
                }
            }
        }
    }
}
