// Part of the iText stand-in (see Kernel.cs): the layout classes and members PdfReportGenerator.cs and
// iTextExtensions.cs call.
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout.Element;
using iText.Layout.Engine;
using iText.Layout.Properties;
using PdfSharp.Drawing;

namespace iText.Layout
{
    public class Document : IDisposable
    {
        private readonly PdfDocument pdf;
        private readonly Flow flow;

        public Document(PdfDocument pdf) : this(pdf, PageSize.A4) { }

        public Document(PdfDocument pdf, PageSize pageSize)
        {
            this.pdf = pdf;
            flow = new Flow(pdf, pageSize);
        }

        /// <summary>
        /// Pages are kept open until Close in any case, which is what immediateFlush false asks for.
        /// </summary>
        public Document(PdfDocument pdf, PageSize pageSize, bool immediateFlush) : this(pdf, pageSize) { }

        public Document Add(IBlockElement element)
        {
            flow.Add(element);
            return this;
        }

        public void SetMargins(float topMargin, float rightMargin, float bottomMargin, float leftMargin) =>
            flow.SetMargins(topMargin, rightMargin, bottomMargin, leftMargin);

        public void Close() => pdf.Close();

        public void Dispose() => Close();
    }

    /// <summary>
    /// Draws on one page, in the page's own coordinates (origin at the bottom left).
    /// </summary>
    public class Canvas
    {
        private readonly PdfCanvas pdfCanvas;
        private readonly Rectangle rootArea;

        public Canvas(PdfCanvas pdfCanvas, Rectangle rootArea) => (this.pdfCanvas, this.rootArea) = (pdfCanvas, rootArea);

        public Canvas ShowTextAligned(Paragraph p, float x, float y, int pageNumber, TextAlignment? textAlign, VerticalAlignment? vertAlign, float radAngle)
        {
            using var gfx = XGraphics.FromPdfPage(pdfCanvas.Page, XGraphicsPdfPageOptions.Prepend);
            var font = Fonts.Get(p.FontSize ?? Fonts.DefaultSize, p.Bold);
            var size = gfx.MeasureString(p.Text, font);
            var left = textAlign switch
            {
                TextAlignment.RIGHT => x - size.Width,
                TextAlignment.CENTER => x - size.Width / 2,
                _ => x
            };
            var bottom = vertAlign switch
            {
                VerticalAlignment.MIDDLE => y - size.Height / 2,
                _ => y
            };
            var top = rootArea.Height - bottom - size.Height;
            if (radAngle != 0)
                gfx.RotateAtTransform(-radAngle * 180 / Math.PI, new XPoint(x, rootArea.Height - y));
            gfx.DrawString(p.Text, font, new XSolidBrush(p.FontColor?.ToXColor() ?? XColors.Black), left, top, XStringFormats.TopLeft);
            return this;
        }

        /// <summary>
        /// Does nothing in this stub, as each ShowTextAligned call has already drawn its text;
        /// iText's Canvas.Close flushes the content added to it.
        /// </summary>
        public void Close() { }
    }

    public class Style { }
}

namespace iText.Layout.Borders
{
    public class Border
    {
        public static readonly Border? NO_BORDER = null;
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT }

    /// <summary>
    /// Has no TOP member, unlike iText; a cell with no vertical alignment set is drawn from the
    /// top.
    /// </summary>
    public enum VerticalAlignment { MIDDLE, BOTTOM }

    public class UnitValue
    {
        private UnitValue(float value) => Value = value;

        internal float Value { get; }

        public static UnitValue CreatePercentValue(float value) => new(value);

        public static UnitValue[] CreatePercentArray(float[] values) => values.Select(v => new UnitValue(v)).ToArray();
    }

    public class BorderRadius
    {
        public BorderRadius(float radius) => Radius = radius;

        internal float Radius { get; }
    }
}

namespace iText.Layout.Element
{
    using iText.Layout.Borders;

    public interface IBlockElement { }

    public class Paragraph : IBlockElement
    {
        public Paragraph(string text) => Text = text;

        internal string Text { get; }
        internal float? FontSize { get; private set; }
        internal bool Bold { get; private set; }
        internal float MarginBottom { get; private set; } = 4;
        internal TextAlignment? Alignment { get; private set; }
        internal Color? FontColor { get; private set; }

        public Paragraph SetFontSize(float fontSize) { FontSize = fontSize; return this; }

        public Paragraph SimulateBold() { Bold = true; return this; }

        public Paragraph SetMarginBottom(float value) { MarginBottom = value; return this; }

        public Paragraph SetTextAlignment(TextAlignment alignment) { Alignment = alignment; return this; }

        /// <summary>
        /// Keeps only whether the font is bold; the family is dropped and every paragraph uses the
        /// same face, unlike iText, which draws with the given font.
        /// </summary>
        public Paragraph SetFont(PdfFont font) { Bold = font.Bold; return this; }

        public Paragraph SetFontColor(Color fontColor) { FontColor = fontColor; return this; }
    }

    public class Cell
    {
        internal List<Paragraph> Content { get; } = new();
        internal Color? Background { get; private set; }
        internal float Padding { get; private set; } = 2;
        internal float Margin { get; private set; }
        internal bool HasBorder { get; private set; } = true;
        internal float Radius { get; private set; }
        internal TextAlignment? Alignment { get; private set; }
        internal VerticalAlignment? VerticalAlignment { get; private set; }
        internal float? FontSize { get; private set; }

        public Cell SetBackgroundColor(Color backgroundColor) { Background = backgroundColor; return this; }

        public Cell SetPadding(float padding) { Padding = padding; return this; }

        public Cell SetMargin(float margin) { Margin = margin; return this; }

        public Cell SetBorder(Border? border) { HasBorder = border != null; return this; }

        public Cell SetBorderRadius(BorderRadius borderRadius) { Radius = borderRadius.Radius; return this; }

        public Cell SetTextAlignment(TextAlignment alignment) { Alignment = alignment; return this; }

        public Cell SetVerticalAlignment(Properties.VerticalAlignment alignment) { VerticalAlignment = alignment; return this; }

        public Cell SetFontSize(float fontSize) { FontSize = fontSize; return this; }

        public Cell Add(IBlockElement element)
        {
            // Anything but a paragraph throws here, whereas iText cells also take tables, lists
            // and images.
            Content.Add(element as Paragraph ?? throw new NotSupportedException("A cell holds paragraphs."));
            return this;
        }
    }

    public class Table : IBlockElement
    {
        /// <summary>
        /// Column widths as points or percentages; either way they share out the table's width.
        /// </summary>
        public Table(float[] pointColumnWidths) => Weights = pointColumnWidths;

        public Table(UnitValue[] columnWidths) => Weights = columnWidths.Select(w => w.Value).ToArray();

        internal float[] Weights { get; }
        internal float WidthPercent { get; private set; } = 100;
        internal float MarginBottom { get; private set; }
        internal float Padding { get; private set; }
        internal List<Cell> HeaderCells { get; } = new();
        internal List<Cell> Cells { get; } = new();

        public Table SetWidth(UnitValue width) { WidthPercent = width.Value; return this; }

        public Table SetMarginBottom(float value) { MarginBottom = value; return this; }

        public Table SetPadding(float padding) { Padding = padding; return this; }

        public Table AddCell(Cell cell) { Cells.Add(cell); return this; }

        /// <summary>
        /// Header cells are drawn again at the top of each page the table continues on.
        /// </summary>
        public Table AddHeaderCell(Cell headerCell) { HeaderCells.Add(headerCell); return this; }
    }
}
