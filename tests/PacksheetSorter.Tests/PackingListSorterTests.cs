/*
 * Builds a three-order model and a five-page source PDF in which each page shows a "Commande n°"
 * marker. It runs PackingListSorter.Render on them, then reads the output back to check that pages
 * now follow the model's place order.
 */
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace BradeZa.Tests
{
    public class PackingListSorterTests
    {
        [Fact]
        public void RenderWritesPagesGroupedByPlace()
        {
            var model = new Model("Order Number;Order Date;Customer Name;Customer Email;Order Item Increment;Item Name;Item SKU;Item Qty Ordered;Order Shipping Method");
            model.AddLine("12;2026-12-01;Alice;a@x.fr;1;Pain;P1;1;Livraison à Domicile : Paris");
            model.AddLine("5;2026-12-01;Bob;b@x.fr;1;Pain;P1;1;CHOISISSEZ VOTRE POINT DE RETRAIT - Annecy");
            model.AddLine("7;2026-12-01;Chloé;c@x.fr;1;Pain;P1;1;Livraison à Domicile : Lyon");

            // A random subfolder of the temp directory keeps parallel or repeated runs from
            // sharing files.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var source = new PdfDocument();
            foreach (var text in new[] { "Commande n°5 a", "Commande n°12 b", "Commande n°7 c", "Commande n°12 d" })
            {
                // Each page gets a raw content stream with text in font /F1, encoded as
                // Windows-1252 so "°" is a single byte.
                source.AddPage().Contents.AppendContent().CreateStream(Encoding.GetEncoding(1252).GetBytes($"BT /F1 12 Tf 72 700 Td ({text}) Tj ET"));
            }
            // "Commande n°" with its digits in another run, then the whole marker: filed under 12.
            source.AddPage().Contents.AppendContent().CreateStream(Encoding.GetEncoding(1252).GetBytes("BT /F1 12 Tf 72 700 Td (Commande n°) Tj (12) Tj (Commande n°12 e) Tj ET"));
            source.Save(Path.Combine(dir, "source.pdf"));

            new PackingListSorter(model, Path.Combine(dir, "source.pdf")).Render(Path.Combine(dir, "sorted.pdf"));

            var sorted = PdfReader.Open(Path.Combine(dir, "sorted.pdf"), PdfDocumentOpenMode.Import);
            // The expected order is Lyon home delivery (7), then Paris home delivery (12: pages b,
            // d and the split-marker page, kept in source order), then the Annecy pickup (5).
            Assert.Equal(new[] { "Commande n°7 c", "Commande n°12 b", "Commande n°12 d", "Commande n°12Commande n°12 e", "Commande n°5 a" },
                sorted.Pages.Cast<PdfPage>().Select(p => string.Join("", p.ExtractText())).ToArray());
            Directory.Delete(dir, true);
        }
    }
}
