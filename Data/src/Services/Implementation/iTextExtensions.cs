/*
 * Adds fluent helpers for iText layout elements, each returning the element it was called on so
 * calls can be chained.
 */
using iText.Kernel.Font;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace Data.Services.Implementation
{
    public static class iTextExtensions
    {
        /// <summary>
        /// Creates a new Helvetica-Bold font on every call and assigns it to the paragraph.
        /// </summary>
        public static Paragraph SetBold(this Paragraph paragraph)
        {
            paragraph.SetFont(PdfFontFactory.CreateFont("Helvetica-Bold"));
            return paragraph;
        }

        public static Cell AddStyle(this Cell cell, Style style)
        {
            return cell;
        }
    }
}
