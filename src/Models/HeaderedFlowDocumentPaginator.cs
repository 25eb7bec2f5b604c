/*
 * Wraps the paginator of a WPF FlowDocument and adds a header and footer to each page it hands
 * out. Page count, count validity, page size and source all pass straight through to the inner
 * paginator, so pagination stays that of the flow document. GetPage takes the inner page and
 * stacks three visuals in a new container: a header with a logo and rule, the original page
 * visual, and a footer with rules, version and contact text and two warning lines. The result
 * keeps the original page's size, bleed box and content box. The warning texts are fixed when the
 * paginator is built.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Windows.Markup;
using System.Reflection;

namespace ZalmeVia.Models
{
	public class HeaderedFlowDocumentPaginator : DocumentPaginator
	{
		private readonly DocumentPaginator _flowDocumentpaginator;
		private string WarningRanges;
		private string WarningLowTemp;

		public HeaderedFlowDocumentPaginator(FlowDocument document, string warningRanges, string warningLowTemp)
		{
			WarningRanges = warningRanges;
			WarningLowTemp = warningLowTemp;
			// FlowDocument implements IDocumentPaginatorSource, and every page request below is
			// served by the paginator taken here.
			_flowDocumentpaginator = (document as IDocumentPaginatorSource).DocumentPaginator;
		}

		public override bool IsPageCountValid
		{
			get { return _flowDocumentpaginator.IsPageCountValid; }
		}

		public override int PageCount
		{
			get { return _flowDocumentpaginator.PageCount; }
		}
		public override Size PageSize
		{
			get { return _flowDocumentpaginator.PageSize; }
			// Setting the size re-lays out the inner document, so PageCount and page contents
			// follow the new size.
			set { _flowDocumentpaginator.PageSize = value; }
		}

		public override IDocumentPaginatorSource Source
		{
			get { return _flowDocumentpaginator.Source; }
		}

		public override DocumentPage GetPage(int pageNumber)
		{
			var originalPage = _flowDocumentpaginator.GetPage(pageNumber);

			// Children paint in the order they are added, so later visuals draw over earlier ones
			// where they overlap.
			var newPage = new ContainerVisual();

			// --- Header ---
			DrawingVisual vHeader = new DrawingVisual();
			using (var dc = vHeader.RenderOpen())
			{
				Uri rLogo = new Uri("ZalmeVia;component/Resources/Logos/Dorlania_logo.xaml", UriKind.Relative);
				System.Windows.Resources.StreamResourceInfo sriLogo;
				sriLogo = Application.GetResourceStream(rLogo);
				XmlReader xrLogo = new XmlTextReader(sriLogo.Stream);
				// The loaded XAML must be a ResourceDictionary whose entry under this key is a
				// DrawingBrush; its Drawing becomes the logo image, and this load runs again on
				// every page request.
				ImageSource iLogo = new DrawingImage((((ResourceDictionary)XamlReader.Load(xrLogo))["DORLANIA_logo_"] as DrawingBrush).Drawing);
				// Closing the reader also closes the resource stream it reads.
				xrLogo.Close();

				// The logo box is right-aligned 33.6 units from the right edge: on a page 800 wide
				// its left edge is at 800 - 176.5 - 33.6 = 589.9, and it spans y 33.6 to 78.1.
				dc.DrawImage(iLogo, new Rect(originalPage.Size.Width - 176.5 - 33.6, 33.6, 176.5, 44.5)); //logo
				// The header rule at y 80 sits just under the logo's bottom edge at 78.1 and runs
				// from x 67.2 to 33.6 short of the right edge.
				dc.DrawLine(new Pen(Brushes.Black, 1), new Point(33.6 * 2, 80), new Point(originalPage.Size.Width - 33.6, 80));
			}

			newPage.Children.Add(vHeader);
			// Added after the header, so page content paints over the header where the two
			// overlap.
			newPage.Children.Add(originalPage.Visual);

			// --- Footer ---
			DrawingVisual vFooter = new DrawingVisual();
			using (var dc = vFooter.RenderOpen())
			{
				Typeface font = new Typeface(
					new FontFamily("Calibri"), //FontFamily
					FontStyles.Normal,
					FontWeights.Normal,
					FontStretches.Normal);

				FormattedText formattedText = new FormattedText(
					"ZalmeVia " + Assembly.GetExecutingAssembly().GetName().Version.ToString(),
					System.Globalization.CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					font,
					9d,
					Brushes.Black);

				// The footer rule lies 47 units above the bottom edge, and every footer text line
				// below starts 2 units under it at height - 45.
				dc.DrawLine(new Pen(Brushes.Black, 1), new Point(33.6 * 2, originalPage.Size.Height - 47), new Point(originalPage.Size.Width - 33.6, originalPage.Size.Height - 47));
				// On a page 800 wide the version text starts at x 660, sharing its line with the
				// contact text that starts at x 67.2.
				dc.DrawText(formattedText, new Point(originalPage.Size.Width - 140, originalPage.Size.Height - 45));

				formattedText = new FormattedText(
					"Example Company, 1 Sample str., 00000 Sample City, ph. +000 0 0000000, fax +000 0 0000000, export@company.example www.company.example",
					System.Globalization.CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					font,
					9d,
					Brushes.Black);
				dc.DrawText(formattedText, new Point(33.6 * 2, originalPage.Size.Height - 45));

				formattedText = new FormattedText(
					WarningRanges,
					System.Globalization.CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					font,
					8d,
					Brushes.Black);
				// The two 8-point warning lines sit above the footer rule: the ranges warning
				// starts 28 units and the low-temperature warning 16 units above the contact line,
				// so the ranges warning comes first.
				dc.DrawText(formattedText, new Point(33.6 * 2, originalPage.Size.Height - 45 - 28));

				formattedText = new FormattedText(
					WarningLowTemp,
					System.Globalization.CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					font,
					8d,
					Brushes.Black);
				dc.DrawText(formattedText, new Point(33.6 * 2, originalPage.Size.Height - 45 - 16));
			}

			newPage.Children.Add(vFooter);

			// Reusing the original size and boxes keeps the page geometry unchanged, so the header
			// and footer are drawn inside the same page area as the content.
			return new DocumentPage(newPage, originalPage.Size, originalPage.BleedBox, originalPage.ContentBox);
		}
	}
}
