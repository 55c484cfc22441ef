// Stand-in for DevExpress's ASPxGridView (DevExpress.Web), which can't be had here: only the members the
// site's pages and their markup use. It binds to the data source its DataSourceID names, builds each row's
// cells (column templates, or the field's text), raises HtmlRowCreated for each data row it binds, and
// renders a plain HTML table of the visible columns. On a postback the cells are built again from view state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public enum GridViewRowType { Data }

    public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        private readonly object dataItem;

        public ASPxGridViewTableRowEventArgs(GridViewRowType rowType, int visibleIndex, object dataItem)
        {
            RowType = rowType;
            VisibleIndex = visibleIndex;
            this.dataItem = dataItem;
        }

        public GridViewRowType RowType { get; private set; }
        public int VisibleIndex { get; private set; }

        /// <summary>The value of the row's data field.</summary>
        public object GetValue(string fieldName)
        {
            return DataBinder.GetPropertyValue(dataItem, fieldName);
        }
    }

    public class GridViewStyles
    {
        /// <summary>A style sheet linked before the grid, when given.</summary>
        public string CssFilePath { get; set; }
    }

    /// <summary>A column: its caption, whether it shows, and the data field or template of its cells.</summary>
    public class GridViewDataColumn
    {
        public GridViewDataColumn()
        {
            Visible = true;
        }

        public string Caption { get; set; }
        public bool Visible { get; set; }
        public string FieldName { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
        public ITemplate DataItemTemplate { get; set; }
    }

    /// <summary>A cell of a data row, holding the column's template with the row's data item.</summary>
    public class GridViewDataItemTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        public GridViewDataItemTemplateContainer(object dataItem, int visibleIndex)
        {
            DataItem = dataItem;
            DataItemIndex = visibleIndex;
        }

        public object DataItem { get; private set; }
        public int DataItemIndex { get; private set; }
        public int DisplayIndex { get { return DataItemIndex; } }
    }

    public class ASPxGridView : CompositeDataBoundControl
    {
        private readonly List<GridViewDataColumn> columns = new List<GridViewDataColumn>();
        private readonly GridViewStyles styles = new GridViewStyles();
        private readonly List<GridViewDataItemTemplateContainer[]> rows = new List<GridViewDataItemTemplateContainer[]>();

        public event ASPxGridViewTableRowEventHandler HtmlRowCreated;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<GridViewDataColumn> Columns { get { return columns; } }

        public GridViewStyles Styles { get { return styles; } }

        /// <summary>The control of the given ID in a template of the row, searched in every cell (the column is not looked at).</summary>
        public Control FindRowCellTemplateControl(int visibleIndex, GridViewDataColumn column, string id)
        {
            if (visibleIndex < 0 || visibleIndex >= rows.Count)
                return null;
            for (int c = 0; c < columns.Count; c++)
            {
                Control found = rows[visibleIndex][c].FindControl(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        protected override int CreateChildControls(IEnumerable dataSource, bool dataBinding)
        {
            rows.Clear();
            int visibleIndex = 0;
            foreach (object dataItem in dataSource)
            {
                GridViewDataItemTemplateContainer[] cells = new GridViewDataItemTemplateContainer[columns.Count];
                for (int c = 0; c < columns.Count; c++)
                {
                    GridViewDataItemTemplateContainer cell = new GridViewDataItemTemplateContainer(dataItem, visibleIndex);
                    cell.ID = "cell" + visibleIndex + "_" + c;
                    Literal text = null;
                    if (columns[c].DataItemTemplate != null)
                        columns[c].DataItemTemplate.InstantiateIn(cell);
                    else
                        cell.Controls.Add(text = new Literal { Mode = LiteralMode.Encode });
                    Controls.Add(cell);
                    if (dataBinding)
                    {
                        if (text != null && !string.IsNullOrEmpty(columns[c].FieldName))
                            text.Text = Convert.ToString(DataBinder.GetPropertyValue(dataItem, columns[c].FieldName));
                        cell.DataBind();
                    }
                    cells[c] = cell;
                }
                rows.Add(cells);
                if (dataBinding && HtmlRowCreated != null)
                    HtmlRowCreated(this, new ASPxGridViewTableRowEventArgs(GridViewRowType.Data, visibleIndex, dataItem));
                visibleIndex++;
            }
            return visibleIndex;
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Table; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(styles.CssFilePath))
                writer.Write("<link rel=\"stylesheet\" href=\"" + ResolveUrl(styles.CssFilePath) + "\" />");
            base.Render(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (GridViewDataColumn column in columns)
            {
                if (!column.Visible)
                    continue;
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                writer.WriteEncodedText(column.Caption ?? string.Empty);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
            foreach (GridViewDataItemTemplateContainer[] cells in rows)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                for (int c = 0; c < columns.Count; c++)
                {
                    if (!columns[c].Visible)
                        continue;
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    cells[c].RenderControl(writer);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
        }
    }
}
