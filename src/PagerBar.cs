/*
 * Renders a paging bar as a one-row, three-cell HTML table: the record total, then
 * first/previous/next/last links with a page drop-down, then a "page X / Y" readout. Every setting
 * is kept in ViewState, so values set in one request carry over to postbacks. Render calls
 * GetHTML, which sets Language from a cookie, gets all link URLs from GetPagerLinks (built on
 * GetPagerUrl), and then writes the markup. CurrentPage comes from the query parameter named by
 * PageParamName, and PageCount is derived from RecordCount and PageSize, so RecordCount has to be
 * set before the first read of CurrentPage for page clamping to apply.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace WebControls
{
    [ToolboxData("<{0}:PagerBar runat=\"server\"></{0}:PagerBar>")]
    public class PagerBar : System.Web.UI.Control, INamingContainer
    {        
        /// <summary>
        /// 获取或设置一个值,该值指示分页导航中用于设置表格单元格之间的空间量（以像素为单位）的值。
        /// </summary>
        [DefaultValue(0)]
        [Category("Layout")]
        public int CellPadding
        {
            // When unset this gives 0, and the value is written unchanged as the table's
            // cellpadding attribute.
            get { return (ViewState["CellPadding"] == null) ? 0 : (int)ViewState["CellPadding"]; }
            set { ViewState["CellPadding"] = value; }
        }

        /// <summary>
        /// 获取或设置一个值,该值指示分页导航中用于设置单元格文本与单元格边框之间的空间量（以像素为单位）的值。
        /// </summary>
        [DefaultValue(0)]
        [Category("Layout")]
        public int CellSpacing
        {
            get { return (ViewState["CellSpacing"] == null) ? 0 : (int)ViewState["CellSpacing"]; }
            set { ViewState["CellSpacing"] = value; }
        }

        /// <summary>
        /// 获取与 PagerBar 一起使用的当前页的索引。
        /// </summary>        
        [Category("Data")]
        [Browsable(false)]
        public int CurrentPage
        {
            // The value is read from the query string once, cached in ViewState, and reused on
            // later reads and postbacks. A missing or non-numeric parameter gives 1. A parsed
            // value below 1 gives 1, and one past the last page gives the last page when
            // RecordCount is already set.
            get
            {
                //获得得到的页码
                if (ViewState["CurrentPage"]==null)
                {
                    int currentPage;
                    if (int.TryParse(HttpContext.Current.Request.QueryString[PageParamName],out currentPage))
                    {
                        // With PageCount 5, a query value of 9 becomes Min(9,5)=5 and -2 becomes
                        // Max(1,-2)=1; with PageCount 0, a value of 9 is cached as 9 and not
                        // clamped on later reads.
                        ViewState["CurrentPage"] = Math.Max(1, PageCount > 0 ? Math.Min(currentPage, PageCount) : currentPage);
                    }
                    else
                    {
                        ViewState["CurrentPage"] = 1;
                    }
                }
                return (int)ViewState["CurrentPage"];
            }
            // The setter stores the value without clamping; GetPagerLinks uses it to set 0 when
            // there are no records.
            set { ViewState["CurrentPage"] = value; }
        }

        /// <summary>
        /// 获取或设置“第一页”按钮的文本标题。
        /// </summary>
        [DefaultValue("首页")]
        [Category("Navigation")]
        public string FirstPageText
        {
            // When unset, the Chinese default is passed through Translator from zh-CN to Language
            // on every read, so the result depends on Language already being assigned by GetHTML.
            get { return (ViewState["FirstPageText"] == null) ? Translator.TranslateChineseToOther("首页", "zh-CN", Language) : (string)ViewState["FirstPageText"]; }
            set { ViewState["FirstPageText"] = value; }
        }

        /// <summary>
        /// 获取或设置分页导航的高度。
        /// </summary>
        [Category("Layout")]
        public Unit Height
        {
            // Defaults to 20 pixels, which Unit.ToString writes as "20px" in the table's height
            // attribute.
            get { return (ViewState["Height"] == null) ? Unit.Pixel(20) : (Unit)ViewState["Height"]; }
            set { ViewState["Height"] = value; }
        }

        /// <summary>
        /// 获取或设置“最后一页”按钮的文本标题。
        /// </summary>
        [DefaultValue("末页")]
        [Category("Navigation")]
        public string LastPageText
        {
            get { return (ViewState["LastPageText"] == null) ? Translator.TranslateChineseToOther("末页", "zh-CN", Language) : (string)ViewState["LastPageText"]; }
            set { ViewState["LastPageText"] = value; }
        }

        /// <summary>
        /// 获取或设置“下一页”按钮的文本标题。
        /// </summary>
        [DefaultValue("下一页")]
        [Category("Navigation")]
        public string NextPageText
        {
            get
            { return (ViewState["NextPageText"] == null) ? Translator.TranslateChineseToOther("下一页", "zh-CN", Language) : (string)ViewState["NextPageText"]; }
            set { ViewState["NextPageText"] = value; }
        }

        /// <summary>
        /// 获取总页数。
        /// </summary>                
        [Browsable(false)]
        public int PageCount
        {
            // Rounds up a partial last page: RecordCount 45 with PageSize 10 gives Ceiling(4.5) =
            // 5; RecordCount 0 gives 0.
            get { return (int)Math.Ceiling((double)RecordCount / PageSize); }
        }

        /// <summary>
        /// 获取或设置用来传递页索引的参数名称。
        /// </summary>
        [DefaultValue("CurrentPage")]
        [Category("Navigation")]
        public string PageParamName
        {
            // The same name is read by CurrentPage and is dropped and appended again by
            // GetPagerUrl, so every link carries exactly one page parameter.
            get { return (ViewState["PageParamName"] == null) ? "CurrentPage" : (string)ViewState["PageParamName"]; } 
            set { ViewState["PageParamName"] = value; }
        }

        /// <summary>
        /// 获取或设置 PagerBar 的层叠样式表(CSS)类。
        /// </summary>
        [Category("Appearance")]
        public string PagerCssClass
        {
            // Unlike the cell class, this value is written on every anchor even when it is empty.
            get { return (ViewState["PagerCssClass"] != null) ? (string)ViewState["PagerCssClass"] : string.Empty; }
            set { ViewState["PagerCssClass"] = value; }
        }

        /// <summary>
        /// 获取或设置 PagerBar 上每页显示的项数。
        /// </summary>
        [Category("Data")]
        [DefaultValue(10)]
        public int PageSize
        {
            get
            {
                //每页显示的数据条数
                int pageSize = (ViewState["PageSize"] == null) ? 10 : (int)ViewState["PageSize"];
                // A stored value of zero or below is returned as 0.
                return pageSize > 0 ? pageSize : 0;
            }
            set { ViewState["PageSize"] = value; }
        }

        /// <summary>
        /// 获取或设置“上一页”按钮的文本标题。
        /// </summary>
        [DefaultValue("上一页")]
        [Category("Navigation")]
        public string PrePageText
        {
            get { return (ViewState["PrePageText"] == null) ? Translator.TranslateChineseToOther("上一页", "zh-CN", Language) : (string)ViewState["PrePageText"]; }
            set { ViewState["PrePageText"] = value; }
        }

        /// <summary>
        /// 获取数据总条数。
        /// </summary>        
        [Browsable(false)]
        [Category("Data")]
        public int RecordCount
        {
            // A total of 0 makes GetPagerLinks leave all links null and reset CurrentPage to 0.
            get { return (ViewState["RecordCount"] == null) ? 0 : (int)ViewState["RecordCount"]; }
            set { ViewState["RecordCount"] = value; }
        }

        /// <summary>
        /// 获取或设置表格单元格的层叠样式表(CSS)类。
        /// </summary>
        [Category("Appearance")]
        public string TableCellCssClass
        {
            get { return (ViewState["TableCellCssClass"] != null) ? (string)ViewState["TableCellCssClass"]: string.Empty; }
            set { ViewState["TableCellCssClass"] = value; }
        }

        /// <summary>
        /// 获取或设置 PagerBar 表格的层叠样式表(CSS)类。
        /// </summary>
        [Category("Appearance")]
        public string TableCssClass
        {
            get { return (ViewState["TableCssClass"] != null) ? (string)ViewState["TableCssClass"]: string.Empty;  }
            set { ViewState["TableCssClass"] = value; }
        }

        /// <summary>
        /// 获取或设置分页导航的宽度。
        /// </summary>
        [Category("Layout")]
        public Unit Width
        {
            // Defaults to 100 percent, written as "100%" in the table's width attribute.
            get { return (ViewState["Width"] == null) ? Unit.Percentage(100) : (Unit)ViewState["Width"]; }
            set { ViewState["Width"] = value; }
        }
        /// <summary>
        /// Assigned at the start of each GetHTML call and read by all translated texts, so text
        /// properties read before rendering see whatever value it held earlier.
        /// </summary>
        public string Language;
        public Company.COMM.Translate Translator = new Company.COMM.Translate();
        private void GetHTML(HtmlTextWriter writer)
        {
            // The language comes from the "valLanguage" value of the "htpLanguage" cookie when the
            // cookie exists, and otherwise falls back to zh-CN.
            if (HttpContext.Current.Request.Cookies["htpLanguage"] != null)
            {
                Language = new Company.COMM.SetCookie().selGetCookies(HttpContext.Current.Request.Cookies["htpLanguage"], "valLanguage").ToString().Trim();
            }
            else
            {
                Language = "zh-CN";
            }
            //获得分页链接
            string[] links = GetPagerLinks();
            //输出Html标记
            //开始表格
            writer.WriteBeginTag("table");
            //表格宽度
            writer.WriteAttribute("width", Width.ToString());
            //表格高度
            writer.WriteAttribute("height", Height.ToString());
            //表格单元格边距
            writer.WriteAttribute("cellpadding", CellPadding.ToString());
            //表格单元格间距
            writer.WriteAttribute("cellspacing", CellSpacing.ToString());
            //表格样式类
            writer.WriteAttribute("class", TableCssClass);
            //结束表格标记
            writer.Write('>');
            //开始行
            writer.WriteFullBeginTag("tr");
            //第一个单元格（左对齐）
            writer.WriteBeginTag("td");
            writer.WriteAttribute("align", "left");
            // The left cell has a fixed width of 100; the other two cells share the rest of the
            // table width.
            writer.WriteAttribute("width", "100");            
            // The cell class attribute is written only when one is set.
            if (TableCellCssClass.Length != 0)
            {
                writer.WriteAttribute("class", TableCellCssClass);
            }            
            writer.Write('>');
            writer.WriteFullBeginTag("span");            
            // The record total is inserted through the {0} placeholder of the assembled format
            // string.
            writer.Write("&nbsp;" + Translator.TranslateChineseToOther("共", "zh-CN", Language) + "&nbsp;{0}&nbsp;" + Translator.TranslateChineseToOther("条数据", "zh-CN", Language), RecordCount);
            writer.WriteEndTag("span");
            writer.WriteEndTag("td");
            //第二个单元格（居中）
            writer.WriteBeginTag("td");
            writer.WriteAttribute("align","center");
            //添加单元格CSS
            if (TableCellCssClass.Length != 0)
            {
                writer.WriteAttribute("class", TableCellCssClass);
            }            
            writer.Write('>');
            //添加“第一页”按钮
            writer.WriteBeginTag("a");
            writer.WriteAttribute("class", PagerCssClass);
            // A null link means the button would lead to the current page, so the anchor is
            // written without href and is not clickable.
            if (links[0] != null)
            {
                //第一页的链接                
                writer.WriteAttribute("href", links[0], true);
            }
            writer.Write('>');
            writer.Write(FirstPageText);
            writer.WriteEndTag("a");
            writer.Write("&nbsp;");//加空格作为分割
            //添加“上一页”按钮
            writer.WriteBeginTag("a");
            writer.WriteAttribute("class", PagerCssClass);
            if (links[1] != null)
            {
                //上一页的链接
                writer.WriteAttribute("href", links[1], true);
            }
            writer.Write('>');
            writer.Write(PrePageText);
            writer.WriteEndTag("a");
            writer.Write("&nbsp;");
            //添加“下一页”按钮
            writer.WriteBeginTag("a");
            writer.WriteAttribute("class", PagerCssClass);
            if (links[2] != null)
            {
                //下一页的链接
                writer.WriteAttribute("href", links[2], true);
            }
            writer.Write('>');
            writer.Write(NextPageText);
            writer.WriteEndTag("a");
            writer.Write("&nbsp;");
            //添加“最后一页”按钮
            writer.WriteBeginTag("a");
            writer.WriteAttribute("class", PagerCssClass);
            if (links[3] != null)
            {
                //最后一页的链接
                writer.WriteAttribute("href", links[3], true);
            }
            writer.Write('>');
            writer.Write(LastPageText);
            writer.WriteEndTag("a");
            writer.Write("&nbsp;&nbsp;" + Translator.TranslateChineseToOther("转到", "zh-CN", Language));
            writer.WriteBeginTag("select");
            // The script appends the chosen option's page number to the prefix from links[4]; the
            // prefix is escaped for a single-quoted script string and then HTML-encoded by
            // WriteAttribute.
            writer.WriteAttribute("onchange", string.Format("window.location.href='{0}'+this.options[this.selectedIndex].value;", EscapeScriptString(links[4])), true);
            writer.Write('>');
            // One option is written for each page from 1 to PageCount; with no records the list is
            // empty.
            for (int i = 1; i <= PageCount; i++)
            {
                writer.WriteBeginTag("option");
                writer.WriteAttribute("value",i.ToString());
                // Marks the current page as selected; when CurrentPage is 0, no option is
                // selected.
                if (i == CurrentPage)
                {
                    writer.WriteAttribute("selected","true");
                }
                writer.Write('>');
                writer.Write(i);
                writer.WriteEndTag("option");
            }
            writer.WriteEndTag("select");
            writer.Write("页");
            writer.WriteEndTag("td");
            //第三个单元格（右对齐）
            writer.WriteBeginTag("td");
            writer.WriteAttribute("align", "right");
            //添加单元格CSS
            if (TableCellCssClass.Length != 0)
            {
                writer.WriteAttribute("class", TableCellCssClass);
            }            
            writer.Write('>');            
            // Shows the current page and the total, such as "3 / 5"; with no records it shows "0 /
            // 0".
            writer.Write(Translator.TranslateChineseToOther("第", "zh-CN", Language) + "&nbsp;{0}&nbsp;/&nbsp;{1}&nbsp;" + Translator.TranslateChineseToOther("页", "zh-CN", Language) + "&nbsp;", CurrentPage, PageCount);
            writer.WriteEndTag("td");
            //结束行
            writer.WriteEndTag("tr");
            //结束表格
            writer.WriteEndTag("table");
        }

        /// <summary>
        /// 获得分页链接
        /// 共5个元素的字符串数组
        /// 索引0:第一页链接
        /// 索引1:前一页链接
        /// 索引2:下一页链接
        /// 索引3:最后一页链接
        /// 索引4:包含页数选择器的onchange事件处理程序中的Url
        /// </summary>
        private string[] GetPagerLinks()
        {
            // Slots left null mean "no link"; with no records all five stay null.
            string[] links = new string[5];
            int previousPage = 1;//前一页
            int nextPage = 1;//下一页
            //如果记录总数大于0则添加分页链接
            if (RecordCount > 0)
            {
                // For CurrentPage 5 of 5, the previous page is 4 and the next page is Min(6,5)=5,
                // so the next and last links are null while the first and previous links are
                // filled.
                string pagerUrl = GetPagerUrl();//包含页面索引的URL前缀部分
                //获得前一页页码
                previousPage = CurrentPage > 1 ? CurrentPage - 1 : 1;
                //以此类推
                nextPage = (CurrentPage + 1) > PageCount ? PageCount : CurrentPage + 1;
                //拼接得到第一页链接
                links[0] = CurrentPage == 1 ? null : pagerUrl + "1";
                //拼接得到前一页链接
                links[1] = CurrentPage == previousPage ? null : pagerUrl + previousPage;
                //拼接得到下一页链接
                links[2] = CurrentPage == nextPage ? null : pagerUrl + nextPage;
                //拼接得到最后一页链接
                links[3] = CurrentPage == PageCount ? null : pagerUrl + PageCount;
                //最后添加到字符串数组中
                links[4] = pagerUrl;
                // links[4] holds the bare prefix ending in "=", which the drop-down script
                // completes with a page number.
                return links;
            }
            else
            {
                // With no records, the page is set to 0 so the readout shows zero and no option is
                // marked as selected.
                CurrentPage = 0;
                return links;
            }
        }

        /// <summary>
        /// 获得包含页索引的URL前缀
        /// </summary>
        private string GetPagerUrl()
        {
            // Example: "/list.aspx?type=a&CurrentPage=3" gives "/list.aspx?type=a&CurrentPage=",
            // so appending a page number builds the link.
            StringBuilder url = new StringBuilder(HttpContext.Current.Request.Path);            
            url.Append('?');
            //得到QueryString集合
            NameValueCollection originalcollection=HttpContext.Current.Request.QueryString;
            // Every query pair except the page parameter is copied, URL-encoded, each followed by
            // "&"; the key comparison is case-sensitive.
            for (int i = 0; i < originalcollection.Count; i++)
            {
                //把页码参数排除
                if (originalcollection.GetKey(i)!= PageParamName)
                {
                    url.Append(HttpContext.Current.Server.UrlEncode(originalcollection.GetKey(i)));
                    url.Append('=');
                    // NameValueCollection.Get(i) joins repeated values for a key with commas, so
                    // repeated values become one comma-separated value.
                    url.Append(HttpContext.Current.Server.UrlEncode(originalcollection.Get(i)));
                    url.Append('&');
                }
            }
            // The page parameter is always added last with an empty value, so callers only append
            // the number.
            url.Append(PageParamName);
            url.Append('=');            
            return url.ToString();
        }
        private static string EscapeScriptString(string value)
        {
            // A null prefix, as when there are no records, gives an empty script string.
            if (value == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled first so that the backslashes added by the later
            // replacements are not doubled again; for example, a'b becomes a\'b.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        /// <summary>
        /// 渲染控件
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            //输出Html标记
            GetHTML(writer);
            //渲染控件
            base.Render(writer);
        }
    }
}
