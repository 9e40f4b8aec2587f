/*
 * Numbers headings in outline form and writes each one into a MigraDoc section as a styled
 * paragraph carrying a bookmark, while also collecting every element in a shared static list. Four
 * static counters hold the current position at each heading level. Adding a heading increments its
 * own level's counter and zeroes every deeper one. The counters and the list persist across calls;
 * ResetHeadingCounter restarts the numbering but leaves the list untouched.
 */
using System.Collections.Generic;
using MigraDocCore.DocumentObjectModel;

namespace DocWriter
{
    internal class TocHelper
    {
        /// <summary>
        /// The setter replaces the shared list that every later AddTocElement call appends to.
        /// </summary>
        public static List<TocElement> TocElements
        {
            get { return mTocElements; }
            set { mTocElements = value; }
        }

        public static void ResetHeadingCounter()
        {
            // Zeroes all four counters so the next Heading1 is numbered "1".
            level4HeadingCounter = level3HeadingCounter = level2HeadingCounter = level1HeadingCounter = 0;
        }

        /// <summary>
        /// Builds the number from the counters, for example Heading1, Heading2, Heading2, Heading1,
        /// Heading2 gives "1", "1.1", "1.2", "2", "2.1".
        /// </summary>
        public static void AddTocElement(Section sectionToAdd, TocElement tocElement)
        {
            string headingNumber = "";

            if (tocElement.HeadingLevel == HeadingLevel.Heading1)
            {
                headingNumber = string.Format("{0}", ++level1HeadingCounter);
                level2HeadingCounter = level3HeadingCounter = level4HeadingCounter = 0;
            }
            else
            {
                if (tocElement.HeadingLevel == HeadingLevel.Heading2)
                {
                    // A Heading2 added before any Heading1 is numbered "0.1" because the level-one
                    // counter is still zero.
                    headingNumber = string.Format("{0}.{1}", level1HeadingCounter, ++level2HeadingCounter);
                    level3HeadingCounter = level4HeadingCounter = 0;
                }
                else
                {
                    if (tocElement.HeadingLevel == HeadingLevel.Heading3)
                    {
                        headingNumber = string.Format("{0}.{1}.{2}", level1HeadingCounter, level2HeadingCounter, ++level3HeadingCounter);
                        level4HeadingCounter = 0;
                    }
                    else
                    {
                        // Any other level leaves the number empty, so the paragraph text then
                        // starts with a space.
                        if (tocElement.HeadingLevel == HeadingLevel.Heading4)
                        {
                            headingNumber = string.Format("{0}.{1}.{2}.{3}", level1HeadingCounter, level2HeadingCounter, level3HeadingCounter, ++level4HeadingCounter);
                        }
                    }
                }
            }

            tocElement.HeadingNumberText = headingNumber;

            mTocElements.Add(tocElement);

            string paragraphText = tocElement.HeadingNumberText + " " + tocElement.HeadingText;

            // The bookmark takes its name from HyperlinkText, giving each heading a named target
            // in the document.
            sectionToAdd.AddParagraph(paragraphText, GetStyleStringForHeadingLevel(tocElement.HeadingLevel)).AddBookmark(tocElement.HyperlinkText);
        }

        public static void AddTocElement(Section sectionToAdd, string headingText, string linkText, HeadingLevel level)
        {
            AddTocElement(sectionToAdd, new TocElement(headingText, linkText, level));
        }

        /// <summary>
        /// Returns MigraDoc's built-in heading style names, falling back to "Normal".
        /// </summary>
        private static string GetStyleStringForHeadingLevel(HeadingLevel level)
        {
            if (level == HeadingLevel.Heading1)
            {
                return "Heading1";
            }

            if (level == HeadingLevel.Heading2)
            {
                return "Heading2";
            }

            if (level == HeadingLevel.Heading3)
            {
                return "Heading3";
            }

            if (level == HeadingLevel.Heading4)
            {
                return "Heading4";
            }

            return "Normal";
        }

        #region #### MEMBER VARIABLES ####

        private static int level1HeadingCounter = 0;
        private static int level2HeadingCounter = 0;
        private static int level3HeadingCounter = 0;
        private static int level4HeadingCounter = 0;

        private static List<TocElement> mTocElements = new List<TocElement>();

        #endregion #### MEMBER VARIABLES ####
    }

    internal enum HeadingLevel
    {
        Heading1,
        Heading2,
        Heading3,
        Heading4
    }
}
