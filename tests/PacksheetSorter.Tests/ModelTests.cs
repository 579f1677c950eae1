/*
 * Checks how Model groups export rows into pickup-point summaries and orders them. Read loads rows
 * the same way the program does. Summaries reduces each summary to one string so a whole grouping
 * can be compared in a single assertion.
 */
using System.Linq;
using Xunit;

namespace BradeZa.Tests
{
    public class ModelTests
    {
        static Model Read(params string[] lines)
        {
            var model = new Model(lines[0]);
            lines.Skip(1).ToList().ForEach(model.AddLine);
            return model;
        }

        /// <summary>
        /// Yields one string per summary, for example "PICKUP/Lyon 40,30": the sort key, a space,
        /// then the order numbers in the order the summary holds them.
        /// </summary>
        static string[] Summaries(Model model)
        {
            return model.GetPickupPointSummaries()
                .Select(p => p.DeliveryForSort + " " + string.Join(",", p.Orders.Select(o => o.OrderNumber)))
                .ToArray();
        }

        [Fact]
        public void ExportIsGroupedByPlaceHomeDeliveriesFirst()
        {
            // The fields are quoted and the columns come in a different order than in the next
            // test, so the expected result needs columns found by header name and quotes removed.
            var model = Read(
                "\"Order Shipping Method\";\"Item Name\";\"Order Number\";\"Customer Name\";\"Customer Email\";\"Order Date\";\"Item SKU\";\"Item Qty Ordered\";\"Order Item Increment\"",
                "\"CHOISISSEZ VOTRE POINT DE RETRAIT - Lyon\";\"Pain\";\"40\";\"Alice\";\"a@x.fr\";\"2026-12-01\";\"P1\";\"1\";\"1\"",
                "\"Livraison à Domicile : Paris\";\"Miel\";\"20\";\"Bob\";\"b@x.fr\";\"2026-12-01\";\"M1\";\"2\";\"1\"",
                "\"CHOISISSEZ VOTRE POINT DE RETRAIT - Annecy\";\"Oeufs\";\"10\";\"Chloé\";\"c@x.fr\";\"2026-12-02\";\"O1\";\"6\";\"1\"",
                "\"CHOISISSEZ VOTRE POINT DE RETRAIT - Lyon\";\"Lait\";\"30\";\"David\";\"d@x.fr\";\"2026-12-02\";\"L1\";\"1\";\"1\"",
                "\"CHOISISSEZ VOTRE POINT DE RETRAIT - Lyon\";\"Miel\";\"40\";\"Alice\";\"a@x.fr\";\"2026-12-01\";\"M1\";\"1\";\"2\"");

            // Order 40 has two item rows yet is listed once. Within Lyon, 40 comes before 30, so
            // orders follow their first appearance in the export rather than numeric order.
            Assert.Equal(new[] { "DOMICILE/Paris 20", "PICKUP/Annecy 10", "PICKUP/Lyon 40,30" }, Summaries(model));
        }

        [Fact]
        public void PlacesWithTheSameNameKeepTheirOwnOrders()
        {
            var model = Read(
                "Order Number;Order Date;Customer Name;Customer Email;Order Item Increment;Item Name;Item SKU;Item Qty Ordered;Order Shipping Method",
                "1;2026-12-01;Alice;a@x.fr;1;Pain;P1;1;CHOISISSEZ VOTRE POINT DE RETRAIT - Colissimo",
                "2;2026-12-01;Bob;b@x.fr;1;Pain;P1;1;Livraison à Domicile : Colissimo",
                "3;2026-12-01;Chloé;c@x.fr;1;Pain;P1;1;CHOISISSEZ VOTRE POINT DE RETRAIT - Annecy");

            // Both shipping methods end in "Colissimo", yet orders 1 and 2 stay apart because the
            // DOMICILE/ and PICKUP/ prefixes make different keys.
            Assert.Equal(new[] { "DOMICILE/Colissimo 2", "PICKUP/Annecy 3", "PICKUP/Colissimo 1" }, Summaries(model));
        }
    }
}
