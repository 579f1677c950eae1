/*
 * Asks the user, through three dialogs, for an order export CSV, a packing-sheet PDF and a path
 * for the result, and stops at the first cancelled dialog. It then loads the export into a Model,
 * with the first line as header and each later line as a row. Finally, PackingListSorter writes
 * the reordered packing sheet to the chosen path.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BradeZa
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var openExport = new OpenFileDialog { Title = "Choisir l'export des commandes", Filter = "Export CSV (*.csv)|*.csv" };
            // Cancelling here or at either later dialog returns before any file is read or
            // written.
            if (openExport.ShowDialog() != DialogResult.OK) return;
            var openPackingSheet = new OpenFileDialog { Title = "Choisir la packing-sheet", Filter = "PDF (*.pdf)|*.pdf" };
            if (openPackingSheet.ShowDialog() != DialogResult.OK) return;
            var saveSorted = new SaveFileDialog { Title = "Enregistrer la packing-sheet triée", Filter = "PDF (*.pdf)|*.pdf" };
            if (saveSorted.ShowDialog() != DialogResult.OK) return;

            var lines = File.ReadAllLines(openExport.FileName);
            // The header line tells Model how to read the rows; an empty export makes lines[0]
            // throw.
            var model = new Model(lines[0]);
            lines.Skip(1).ToList().ForEach(model.AddLine);
            new PackingListSorter(model, openPackingSheet.FileName).Render(saveSorted.FileName);
        }
    }
}
