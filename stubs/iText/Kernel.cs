// Stand-in for iText 8, which is not served here: the classes and members of iText's kernel and layout
// that PdfReportGenerator.cs and iTextExtensions.cs call, and no others, under iText's namespaces. The
// pages are laid out by Layout/Engine.cs and drawn with PDFsharp 6.2.4 (MIT); "Helvetica" is drawn
// with DejaVu Sans from Debian's fonts-dejavu-core.
using PdfSharp.Drawing;

namespace iText.Kernel.Colors
{
    public abstract class Color
    {
        internal abstract XColor ToXColor();
    }

    public class DeviceRgb : Color
    {
        private readonly int r, g, b;

        public DeviceRgb(int r, int g, int b) => (this.r, this.g, this.b) = (r, g, b);

        internal override XColor ToXColor() => XColor.FromArgb(r, g, b);
    }

    public class DeviceGray : Color
    {
        public static readonly DeviceGray WHITE = new(1f);
        public static readonly DeviceGray GRAY = new(0.5f);
        private readonly float gray;

        private DeviceGray(float gray) => this.gray = gray;

        internal override XColor ToXColor() => XColor.FromGrayScale(gray);
    }

    public static class ColorConstants
    {
        public static readonly Color WHITE = DeviceGray.WHITE;
        public static readonly Color GRAY = DeviceGray.GRAY;
    }
}

namespace iText.Kernel.Font
{
    /// <summary>
    /// One of the standard fonts by name; the bold ones end in "-Bold".
    /// </summary>
    public class PdfFont
    {
        internal PdfFont(bool bold) => Bold = bold;

        internal bool Bold { get; }
    }

    public static class PdfFontFactory
    {
        /// <summary>
        /// No font program is loaded and any name is accepted, only its ending deciding bold; iText
        /// loads the named font and throws on one it cannot find.
        /// </summary>
        public static PdfFont CreateFont(string fontProgram) => new(fontProgram.EndsWith("-Bold", StringComparison.OrdinalIgnoreCase));
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        internal Rectangle(float width, float height) => (Width, Height) = (width, height);

        internal float Width { get; }
        internal float Height { get; }

        public float GetWidth() => Width;
    }

    public class PageSize : Rectangle
    {
        public static readonly PageSize A4 = new(595f, 842f);

        private PageSize(float width, float height) : base(width, height) { }

        public PageSize Rotate() => new(Height, Width);
    }
}

namespace iText.Kernel.Pdf
{
    using iText.Kernel.Geom;
    using iText.Layout.Engine;

    public class PdfWriter : IDisposable
    {
        public PdfWriter(string filename) => Filename = filename;

        internal string Filename { get; }

        /// <summary>
        /// Does nothing, and no file exists until the PdfDocument closes and saves to Filename,
        /// whereas iText's PdfWriter opens its file when it is constructed.
        /// </summary>
        public void Dispose() { }
    }

    public class PdfDocument : IDisposable
    {
        private readonly PdfWriter writer;
        private bool closed;

        public PdfDocument(PdfWriter writer)
        {
            Fonts.Register();
            this.writer = writer;
        }

        internal PdfSharp.Pdf.PdfDocument Pages { get; } = new();

        internal PdfSharp.Pdf.PdfPage AddPage(Rectangle size)
        {
            var page = Pages.AddPage();
            page.Width = XUnit.FromPoint(size.Width);
            page.Height = XUnit.FromPoint(size.Height);
            return page;
        }

        public int GetNumberOfPages() => Pages.PageCount;

        public PdfPage GetPage(int pageNum) => new(Pages.Pages[pageNum - 1]);

        internal void Close()
        {
            if (closed)
                return;
            closed = true;
            // A document closed with no pages gets one blank A4 page here, where iText throws
            // instead.
            if (Pages.PageCount == 0)
                AddPage(PageSize.A4);
            Pages.Save(writer.Filename);
        }

        public void Dispose() => Close();
    }

    public class PdfPage
    {
        internal PdfPage(PdfSharp.Pdf.PdfPage page) => Page = page;

        internal PdfSharp.Pdf.PdfPage Page { get; }

        /// <summary>
        /// Content drawn through this stream goes beneath what the page already shows.
        /// </summary>
        public PdfStream NewContentStreamBefore() => new(Page);

        public PdfResources GetResources() => new();

        public Rectangle GetPageSize() => new((float)Page.Width.Point, (float)Page.Height.Point);
    }

    public class PdfStream
    {
        internal PdfStream(PdfSharp.Pdf.PdfPage page) => Page = page;

        internal PdfSharp.Pdf.PdfPage Page { get; }
    }

    public class PdfResources { }
}

namespace iText.Kernel.Pdf.Canvas
{
    public class PdfCanvas
    {
        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document) => Page = contentStream.Page;

        internal PdfSharp.Pdf.PdfPage Page { get; }
    }
}
