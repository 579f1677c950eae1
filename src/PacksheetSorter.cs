/*
 * Reorders a packing-sheet PDF so that its pages follow the destination and order sequence
 * produced by Model. The constructor opens the PDF and reads each page's shown text. It looks for
 * a "Commande n°" number and indexes the pages by that order id. Render must be called afterwards:
 * it walks GetPickupPointSummaries, copies each order's pages into a new document and saves it. It
 * then reports missing orders and page-count mismatches in a warning box.
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BradeZa
{
    public static class PdfSharpExtensions
    {
        /// <summary>
        /// Parses the page's content stream and yields the strings drawn by its text-showing
        /// operators.
        /// </summary>
        public static IEnumerable<string> ExtractText(this PdfPage page)
        {
            return ExtractText(ContentReader.ReadContent(page));
        }

        /// <summary>
        /// Recursion handles nesting: Tj and TJ pass their operands back in, a sequence operand
        /// such as TJ's array is walked element by element, and only string objects yield text.
        /// Kerning numbers and all other operators yield nothing.
        /// </summary>
        public static IEnumerable<string> ExtractText(this CObject cObject)
        {
            if (cObject is COperator)
            {
                var cOperator = cObject as COperator;
                if (cOperator.OpCode.Name == OpCodeName.Tj.ToString() ||
                    cOperator.OpCode.Name == OpCodeName.TJ.ToString())
                {
                    foreach (var cOperand in cOperator.Operands)
                        foreach (var txt in ExtractText(cOperand))
                            yield return txt;
                }
            }
            else if (cObject is CSequence)
            {
                var cSequence = cObject as CSequence;
                foreach (var element in cSequence)
                    foreach (var txt in ExtractText(element))
                        yield return txt;
            }
            else if (cObject is CString)
            {
                var cString = cObject as CString;
                yield return cString.Value;
            }
        }
    }

    class PackingListSorter
    {

        /// <summary>
        /// Pages per order id, in source order; one order may span several pages.
        /// </summary>
        Dictionary<ulong, List<PdfPage>> pagesByOrderId = new Dictionary<ulong, List<PdfPage>>();
        PdfDocument sourceDocument;
        Model model;
        /// <summary>
        /// Counts every source page, matched or not, for the page-count check in Render.
        /// </summary>
        int sourcePageCounter;
        int outputPageCounter;
        string errors = "";
        public PackingListSorter(Model model, string magentoPackingSheetPath)
        {
            this.model = model;

            // A number only matches if "Commande n°" and its digits sit within one extracted
            // string.
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"Commande n°(?<id>[0-9]+)",
              System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled
            );

            // Import mode lets these pages be added to a different PdfDocument in Render.
            sourceDocument = PdfReader.Open(magentoPackingSheetPath, PdfDocumentOpenMode.Import);

            foreach (PdfPage page in sourceDocument.Pages)
            {
                var texts = page.ExtractText();
                bool found = false;
                foreach (var text in texts)
                {
                    var res = re.Match(text);
                    if (res.Success)
                    {
                        var id = UInt64.Parse(res.Groups["id"].Value);
                        if (!pagesByOrderId.ContainsKey(id))
                        {
                            pagesByOrderId[id] = new List<PdfPage>();
                        }
                        pagesByOrderId[id].Add(page);
                        found = true;
                        // Only the first order number found on a page counts.
                        break;
                    }
                }
                if (!found)
                {
                    // The counter is zero-based, so one is added to give a page number.
                    errors += $"Pas trouvé de numéro de commande à la page {sourcePageCounter + 1} de la packing-sheet\n";
                }
                sourcePageCounter++;
            }

            if (errors.Length > 0)
            {
                MessageBox.Show(errors, "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                errors = "";
            }
        }
        public void Render(string filename)
        {
            var renderingDocument = new PdfDocument();
            // Ids are removed as their pages are written, so leftovers are orders whose pages were
            // never found.
            var all = model.GetAllOrdersIds();
            errors = "";
            outputPageCounter = 0;
            foreach (var pps in model.GetPickupPointSummaries())
            {
                foreach (var order in pps.Orders)
                {
                    var id = order.OrderNumber;
                    // An order absent from the packing sheet is reported and adds no pages.
                    if (!pagesByOrderId.ContainsKey(id))
                    {
                        errors += $"La commande {id} ne se trouve pas dans la packing-sheet\n";
                    }
                    else
                    {
                        all.Remove(id);
                        foreach (var page in pagesByOrderId[id])
                        {
                            renderingDocument.AddPage(page);
                            outputPageCounter++;
                        }
                    }
                }
            }
            // The file is saved before the checks, so it is written even when errors are reported.
            renderingDocument.Save(filename);
            // Example: 10 source pages with one unnumbered page gives 9 output pages, so a
            // mismatch is reported. An order listed under two destinations adds its pages twice,
            // which pushes the count the other way.
            if (outputPageCounter != sourcePageCounter)
            {
                errors += $"Nombre de page différent dans le fichier source ({sourcePageCounter}) et le fichier destination ({outputPageCounter})\n";
            }

            // Each leftover id appears in some summary, so it was also reported as missing above.
            if (all.Count > 0)
            {
                foreach (var id in all)
                {
                    errors += $"La commande {id} ne se trouve pas dans le fichier trié\n";
                }
            }

            if (errors.Length > 0)
            {
                MessageBox.Show(errors, "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
