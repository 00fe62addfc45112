// Part of the iText stand-in (see Kernel.cs): lays paragraphs and tables out down the pages and draws them
// with PDFsharp.
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout.Element;
using iText.Layout.Properties;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace iText.Layout.Engine
{
    /// <summary>
    /// Fonts.Get always asks for Helvetica, and the resolver below maps every family to DejaVu
    /// Sans, so a paragraph given another family through SetFont is still drawn in DejaVu Sans.
    /// </summary>
    internal static class Fonts
    {
        internal const float DefaultSize = 12;
        private const string Folder = "/usr/share/fonts/truetype/dejavu/";
        private static readonly object Gate = new();

        internal static void Register()
        {
            lock (Gate)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new DejaVuResolver();
            }
        }

        internal static XFont Get(float size, bool bold) => new("Helvetica", size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);

        /// <summary>
        /// Every family, Helvetica included, is drawn with DejaVu Sans.
        /// </summary>
        private class DejaVuResolver : IFontResolver
        {
            public FontResolverInfo? ResolveTypeface(string familyName, bool isBold, bool isItalic) =>
                new(isBold ? "DejaVuSans-Bold" : "DejaVuSans");

            public byte[]? GetFont(string faceName) => File.ReadAllBytes(Folder + faceName + ".ttf");
        }
    }

    /// <summary>
    /// Writes blocks one below the other, starting a new page where the next one does not fit.
    /// </summary>
    internal class Flow
    {
        private const double LineSpacing = 1.2;
        [ThreadStatic]
        private static XGraphics? measure;

        /// <summary>
        /// Measures text; one a thread, as requests lay out reports side by side.
        /// </summary>
        private static XGraphics Measure => measure ??= XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        private readonly PdfDocument pdf;
        private readonly Rectangle pageSize;
        private float top = 36, right = 36, bottom = 36, left = 36;
        private PdfSharp.Pdf.PdfPage? page;
        private double y;

        internal Flow(PdfDocument pdf, Rectangle pageSize) => (this.pdf, this.pageSize) = (pdf, pageSize);

        internal void SetMargins(float top, float right, float bottom, float left) =>
            (this.top, this.right, this.bottom, this.left) = (top, right, bottom, left);

        private double Width => pageSize.Width - left - right;

        private double Room => pageSize.Height - bottom - y;

        private void NewPage()
        {
            page = pdf.AddPage(pageSize);
            y = top;
        }

        /// <summary>
        /// Starts a new page unless the height fits on this one, or this page has nothing on it yet.
        /// </summary>
        private void Reserve(double height)
        {
            // A paragraph taller than the room left moves whole to a new page and is never split,
            // unlike iText, which breaks a paragraph across pages; on a page with nothing on it
            // yet it is drawn anyway and can run past the bottom margin.
            if (page == null || (height > Room && y > top))
                NewPage();
        }

        internal void Add(IBlockElement element)
        {
            switch (element)
            {
                case Paragraph paragraph:
                    var height = Height(paragraph, Width, null);
                    Reserve(height);
                    // Blank text draws nothing, and an empty content stream is refused by readers.
                    if (!string.IsNullOrWhiteSpace(paragraph.Text))
                    {
                        using var gfx = XGraphics.FromPdfPage(page!, XGraphicsPdfPageOptions.Append);
                        Draw(gfx, paragraph, left, y, Width, null, null);
                    }
                    y += height;
                    break;
                case Table table:
                    AddTable(table);
                    break;
            }
        }

        private void AddTable(Table table)
        {
            var count = table.Weights.Length;
            var total = Width * table.WidthPercent / 100;
            var widths = table.Weights.Select(w => total * w / table.Weights.Sum()).ToArray();
            var headers = table.HeaderCells.Chunk(count).ToList();
            var rows = table.Cells.Chunk(count).ToList();
            var headerHeight = headers.Sum(row => RowHeight(row, widths));

            y += table.Padding;
            Reserve(headerHeight + (rows.Count > 0 ? RowHeight(rows[0], widths) : 0));
            DrawRows(headers, widths);
            foreach (var row in rows)
            {
                var height = RowHeight(row, widths);
                // A row that does not fit moves whole to the next page under the repeated headers
                // and is never split, whereas iText splits the cells of a row across pages.
                if (height > Room && y > top)
                {
                    NewPage();
                    DrawRows(headers, widths);
                }
                DrawRows([row], widths);
            }
            y += table.Padding + table.MarginBottom;
        }

        private void DrawRows(List<Cell[]> rows, double[] widths)
        {
            if (rows.Count == 0)
                return;
            using var gfx = XGraphics.FromPdfPage(page!, XGraphicsPdfPageOptions.Append);
            foreach (var row in rows)
            {
                var height = RowHeight(row, widths);
                var x = (double)left;
                for (var i = 0; i < row.Length; i++)
                {
                    DrawCell(gfx, row[i], x, y, widths[i], height);
                    x += widths[i];
                }
                y += height;
            }
        }

        private static double RowHeight(Cell[] row, double[] widths) =>
            row.Select((cell, i) => CellHeight(cell, widths[i])).DefaultIfEmpty(0).Max();

        private static double CellHeight(Cell cell, double width)
        {
            var inner = width - 2 * (cell.Margin + cell.Padding);
            return 2 * (cell.Margin + cell.Padding) + cell.Content.Sum(p => Height(p, inner, cell));
        }

        private static void DrawCell(XGraphics gfx, Cell cell, double x, double y, double width, double height)
        {
            var box = new XRect(x + cell.Margin, y + cell.Margin, width - 2 * cell.Margin, height - 2 * cell.Margin);
            if (cell.Background != null)
            {
                var brush = new XSolidBrush(cell.Background.ToXColor());
                if (cell.Radius > 0)
                    gfx.DrawRoundedRectangle(brush, box, new XSize(2 * cell.Radius, 2 * cell.Radius));
                else
                    gfx.DrawRectangle(brush, box);
            }
            if (cell.HasBorder)
                gfx.DrawRectangle(new XPen(XColors.Black, 0.5), box);

            var inner = box.Width - 2 * cell.Padding;
            var content = cell.Content.Sum(p => Height(p, inner, cell));
            var free = box.Height - 2 * cell.Padding - content;
            var top = box.Y + cell.Padding + cell.VerticalAlignment switch
            {
                VerticalAlignment.MIDDLE => free / 2,
                VerticalAlignment.BOTTOM => free,
                _ => 0
            };
            foreach (var paragraph in cell.Content)
            {
                Draw(gfx, paragraph, box.X + cell.Padding, top, inner, cell.FontSize, cell.Alignment);
                top += Height(paragraph, inner, cell);
            }
        }

        private static XFont FontOf(Paragraph paragraph, float? inheritedSize) =>
            Fonts.Get(paragraph.FontSize ?? inheritedSize ?? Fonts.DefaultSize, paragraph.Bold);

        private static double Height(Paragraph paragraph, double width, Cell? cell)
        {
            var font = FontOf(paragraph, cell?.FontSize);
            return Lines(paragraph.Text, font, width).Count * font.Size * LineSpacing + paragraph.MarginBottom;
        }

        private static void Draw(XGraphics gfx, Paragraph paragraph, double x, double y, double width, float? inheritedSize, TextAlignment? inheritedAlignment)
        {
            var font = FontOf(paragraph, inheritedSize);
            var brush = new XSolidBrush(paragraph.FontColor?.ToXColor() ?? XColors.Black);
            foreach (var line in Lines(paragraph.Text, font, width))
            {
                var lineWidth = Measure.MeasureString(line, font).Width;
                var lineX = (paragraph.Alignment ?? inheritedAlignment) switch
                {
                    TextAlignment.CENTER => x + (width - lineWidth) / 2,
                    TextAlignment.RIGHT => x + width - lineWidth,
                    _ => x
                };
                gfx.DrawString(line, font, brush, lineX, y, XStringFormats.TopLeft);
                y += font.Size * LineSpacing;
            }
        }

        /// <summary>
        /// The text broken into lines that fit the width: at its line breaks, between words, and inside a word
        /// that is wider than the width on its own.
        /// </summary>
        private static List<string> Lines(string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (var source in text.Replace("\r", "").Split('\n'))
            {
                var line = "";
                foreach (var word in source.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (Measure.MeasureString(candidate, font).Width <= width || line.Length == 0 && !TooWide(word, font, width))
                    {
                        line = candidate;
                        continue;
                    }
                    if (line.Length > 0)
                        lines.Add(line);
                    line = word;
                    while (TooWide(line, font, width))
                    {
                        var cut = line.Length - 1;
                        while (cut > 1 && TooWide(line[..cut], font, width))
                            cut--;
                        lines.Add(line[..cut]);
                        line = line[cut..];
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        private static bool TooWide(string text, XFont font, double width) => text.Length > 1 && Measure.MeasureString(text, font).Width > width;
    }
}
