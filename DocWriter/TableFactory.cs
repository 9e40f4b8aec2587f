using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using System.Linq;

namespace DocWriter
{
	/// <summary>
	/// The static paragraph and row fields are shared by all callers, so these methods are not safe
	/// to call from several threads at once.
	/// </summary>
	class TableFactory
	{
		static Paragraph paragraph;
		static Row row;

		/// <summary>
		/// Returns a table with the given columns and a header row.
		/// </summary>
		/// <param name="columnDefinitions">An array containing ColumnDefinition.</param>
		/// <returns></returns>
		internal static Table CreateTable(ColumnDefinition[] columnDefinitions)
		{
			Table table = new Table();
			table.Borders.Width = 0.5;

			foreach (ColumnDefinition columnDefinition in columnDefinitions)
			{
				// Widths are in whole millimetres.
				Column column = table.AddColumn(Unit.FromMillimeter(columnDefinition.ColumnWidthInMm));
				column.Format.Alignment = ParagraphAlignment.Center;
			}

			// HeadingFormat makes MigraDoc repeat the header row on every page the table spans.
			Row headerRow = table.AddRow();
			headerRow.HeadingFormat = true;
			headerRow.VerticalAlignment = VerticalAlignment.Center;

			for (int i = 0; i < columnDefinitions.Length; i++)
			{
				paragraph = headerRow.Cells[i].AddParagraph(columnDefinitions[i].ColumnHeader);
				paragraph.Style = "TableCellCenterAlign";
			}

			return table;
		}

		/// <summary>
		/// Add a data row to a given table, containg the data from the string array "content".
		/// </summary>
		/// <param name="table"></param>
		/// <param name="content"></param>
		internal static void AddDataRow(Table table, string[] content)
		{
			row = table.AddRow();

			// The content length must not exceed the column count, or the Cells indexer throws.
			// Shorter arrays leave the trailing cells empty.
			for(int i = 0; i < content.Length; i++)
			{
				paragraph = row.Cells[i].AddParagraph(content[i]);
				paragraph.Style = "TableCellCenterAlign";
			}
		}
	}

	class ColumnDefinition
	{
		public string ColumnHeader { get; set; }
		public int ColumnWidthInMm { get; set; }

		public ColumnDefinition(string colHeader, int colWidthMm)
		{
			ColumnHeader = colHeader;
			ColumnWidthInMm = colWidthMm;
		}
	}

	class CellDefinition
	{
		public string CellContent { get; set; }
		public ParagraphAlignment Alignment { get; set; }

		public CellDefinition(string content, ParagraphAlignment alignment)
		{
			CellContent = content;
			Alignment = alignment;
		}

		public CellDefinition (string content)
		{
			CellContent = content;
			Alignment = ParagraphAlignment.Center;
		}
	}
}
