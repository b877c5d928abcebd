// Stand-in for the DevExpress.Web grid, which no package registry here serves. It holds only what
// the WFH list page and its markup use: columns (a field or a DataItemTemplate, each with Visible),
// Styles.CssFilePath, PageIndex, DataSource with DataBind, and PageIndexChanged. It renders a plain
// HTML table, ten rows a page, with a pager whose links post back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;

namespace DevExpress.Web
{
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : Control, INamingContainer, IPostBackEventHandler
    {
        /// <summary>
        /// Fixed at ten here, whereas the DevExpress grid takes its page size from
        /// SettingsPager.PageSize, which defaults to ten.
        /// </summary>
        const int PageSize = 10;
        readonly List<GridViewDataColumn> columns = new List<GridViewDataColumn>();
        readonly GridViewStyles styles = new GridViewStyles();
        List<object> rows = new List<object>();
        int pageCount = 1;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<GridViewDataColumn> Columns
        {
            get { return columns; }
        }

        public GridViewStyles Styles
        {
            get { return styles; }
        }

        public object DataSource { get; set; }

        public int PageIndex
        {
            get { return ViewState["PageIndex"] == null ? 0 : (int)ViewState["PageIndex"]; }
            set { ViewState["PageIndex"] = value; }
        }

        public event EventHandler PageIndexChanged;

        /// <summary>
        /// Takes the rows of the current page from DataSource and builds the template cells.
        /// </summary>
        public override void DataBind()
        {
            IEnumerable source = DataSource is DataTable ? ((DataTable)DataSource).DefaultView : DataSource as IEnumerable;
            List<object> all = new List<object>();
            if (source != null)
            {
                foreach (object item in source)
                {
                    all.Add(item);
                }
            }
            pageCount = Math.Max(1, (all.Count + PageSize - 1) / PageSize);
            if (PageIndex >= pageCount)
            {
                PageIndex = pageCount - 1;
            }
            int first = PageIndex * PageSize;
            rows = all.GetRange(first, Math.Min(PageSize, all.Count - first));

            Controls.Clear();
            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < columns.Count; c++)
                {
                    if (columns[c].DataItemTemplate != null)
                    {
                        GridViewDataItemTemplateContainer cell = new GridViewDataItemTemplateContainer(rows[r], first + r);
                        cell.ID = "r" + r + "c" + c;
                        columns[c].DataItemTemplate.InstantiateIn(cell);
                        Controls.Add(cell);
                        cell.DataBind();
                    }
                }
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            PageIndex = Convert.ToInt32(eventArgument);
            if (PageIndexChanged != null)
            {
                PageIndexChanged(this, EventArgs.Empty);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(styles.CssFilePath))
            {
                writer.Write("<link rel=\"stylesheet\" href=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(styles.CssFilePath)) + "\" />");
            }
            writer.Write("<table id=\"" + ClientID + "\" class=\"dxgvTable\"><tr>");
            foreach (GridViewDataColumn column in columns)
            {
                if (column.Visible)
                {
                    writer.Write("<th>" + HttpUtility.HtmlEncode(column.Caption) + "</th>");
                }
            }
            writer.Write("</tr>");
            if (rows.Count == 0)
            {
                writer.Write("<tr><td colspan=\"" + columns.Count + "\">No data to display</td></tr>");
            }
            for (int r = 0; r < rows.Count; r++)
            {
                writer.Write("<tr class=\"dxgvDataRow\">");
                for (int c = 0; c < columns.Count; c++)
                {
                    if (!columns[c].Visible)
                    {
                        continue;
                    }
                    writer.Write("<td>");
                    if (columns[c].DataItemTemplate != null)
                    {
                        FindControl("r" + r + "c" + c).RenderControl(writer);
                    }
                    else
                    {
                        writer.Write(HttpUtility.HtmlEncode(Convert.ToString(DataBinder.Eval(rows[r], columns[c].FieldName))));
                    }
                    writer.Write("</td>");
                }
                writer.Write("</tr>");
            }
            writer.Write("</table>");
            if (pageCount > 1)
            {
                writer.Write("<div class=\"dxgvPager\">");
                for (int p = 0; p < pageCount; p++)
                {
                    writer.Write(p == PageIndex
                        ? "<b>" + (p + 1) + "</b> "
                        : "<a href=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, p.ToString(), true)) + "\">" + (p + 1) + "</a> ");
                }
                writer.Write("</div>");
            }
        }
    }

    public class GridViewDataColumn
    {
        public GridViewDataColumn()
        {
            Visible = true;
        }

        public string FieldName { get; set; }

        public string Caption { get; set; }

        public bool Visible { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
        public ITemplate DataItemTemplate { get; set; }
    }

    public class GridViewDataItemTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        public GridViewDataItemTemplateContainer(object dataItem, int dataItemIndex)
        {
            DataItem = dataItem;
            DataItemIndex = dataItemIndex;
        }

        public object DataItem { get; private set; }

        public int DataItemIndex { get; private set; }

        public int DisplayIndex
        {
            get { return DataItemIndex; }
        }
    }

    public class GridViewStyles
    {
        public string CssFilePath { get; set; }
    }
}
