using CentralDataManager;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.DocumentObjectModel;
using Util;
using MigraDoc.Rendering;

namespace DocWriter
{
    #region Einfache Tabellen

    public class ColumnDefintion
    {
        public string Caption { get; set; }
        public Unit Width { get; set; }
        public ColumnDefintion(string caption, double width)
        {
            this.Caption = caption;
            // Widths are given in millimetres; for example, 40 becomes a 40mm column.
            this.Width = new Unit(width, UnitType.Millimeter);
        }
    }

    public class TableFactory
    {
        public static Table CreateTable(params ColumnDefintion[] columns)
        {
            Table table = new Table();

            table.Borders.Width = 0.25;
            table.Borders.Left.Width = 0.5;
            table.Borders.Right.Width = 0.5;
            table.Rows.LeftIndent = 0;

            table.Style = "Table";

            foreach (ColumnDefintion column in columns)
            {
                // MigraDoc parses the unit string, for example "40mm".
                table.AddColumn(column.Width.ToString());
            }
 
            Row rowHeader = table.AddRow();
            // The header row is flagged as heading format, so MigraDoc repeats it at the top of
            // each page when the table breaks.
            rowHeader.HeadingFormat = true;
            rowHeader.Format.Alignment = ParagraphAlignment.Center;
            rowHeader.Format.Font.Bold = true;

            for (int i = 0; i < columns.Length; i++)
            {
                rowHeader.Cells[i].AddParagraph(columns[i].Caption);
            }

            return table;
        }

        public static void AddDataRow(Table table, params string[] cols)
        {
            Row row = table.AddRow();

            // Cells are filled by index, so cols must not hold more entries than the table has
            // columns; missing entries leave trailing cells blank.
            for (int i = 0; i < cols.Length; i++)
            {
                row.Cells[i].AddParagraph(cols[i]);
            }
        }
    }

    #endregion Einfache Tabellen
}
