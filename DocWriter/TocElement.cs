/*
 * Stores one heading entry: its text, hyperlink target and level, plus a heading number text.
 */
namespace DocWriter
{
	class TocElement
	{
		public string HeadingText { get; set; }
		public string HyperlinkText { get; set; }
		public HeadingLevel HeadingLevel { get; set; }
		/// <summary>
		/// The constructor never sets this, so it stays null until a caller assigns it.
		/// </summary>
		public string HeadingNumberText { get; set; }
		public TocElement(string headingText, string hyperlinkText, HeadingLevel level)
		{
			HeadingText = headingText;
			HyperlinkText = hyperlinkText;
			HeadingLevel = level;
		}
	}
}
