/*
 * Turns a semicolon-separated order export into SourceItem rows and groups them by delivery
 * destination and by order. The constructor must get the header line first, because it stores the
 * column position of each named header, and AddLine reads every later line through those
 * positions. GetPickupPointSummaries and GetAllOrdersIds only read the collected Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BradeZa
{
    public class Model
    {
        public List<SourceItem> Items = new List<SourceItem>();
        int orderNumberColumnIndex;
        int orderDateColumnIndex;
        int customerNameColumnIndex;
        int customerEmailColumnIndex;
        int orderItemIncrementColumnIndex;
        int itemNameColumnIndex;
        int itemSKUColumnIndex;
        int itemQuantityOrderedColumnIndex;
        int deliveryColumnIndex;
        public Model(string firstLine)
        {
            // Double quotes are stripped after splitting on ';'. A header missing from the line
            // leaves its index at -1, so AddLine then throws when it indexes that field.
            var headers = firstLine.Split(';').Select(h => h.Replace("\"", "")).ToList();
            orderNumberColumnIndex = headers.IndexOf("Order Number");
            orderDateColumnIndex = headers.IndexOf("Order Date");
            customerNameColumnIndex = headers.IndexOf("Customer Name");
            customerEmailColumnIndex = headers.IndexOf("Customer Email");
            orderItemIncrementColumnIndex = headers.IndexOf("Order Item Increment");
            itemNameColumnIndex = headers.IndexOf("Item Name");
            itemSKUColumnIndex = headers.IndexOf("Item SKU");
            itemQuantityOrderedColumnIndex = headers.IndexOf("Item Qty Ordered");
            deliveryColumnIndex = headers.IndexOf("Order Shipping Method");
        }

        public void AddLine(string line)
        {
            // Each data line must have at least as many fields as the highest index found. The
            // quantity, increment and order number must be whole-number text, or Parse throws.
            var fields = line.Split(';').Select(h => h.Replace("\"", "")).ToList();
            Items.Add(new SourceItem
            {
                CustomerEmail = fields[customerEmailColumnIndex],
                CustomerName = fields[customerNameColumnIndex],
                Delivery = fields[deliveryColumnIndex],
                ItemName = fields[itemNameColumnIndex],
                ItemQuantityOrdered = UInt32.Parse(fields[itemQuantityOrderedColumnIndex]),
                ItemSKU = fields[itemSKUColumnIndex],
                OrderItemIncrement = UInt32.Parse(fields[orderItemIncrementColumnIndex]),
                OrderDate = fields[orderDateColumnIndex],
                OrderNumber = UInt64.Parse(fields[orderNumberColumnIndex])
            });
        }

        public List<PickupPointSummary> GetPickupPointSummaries()
        {
            var all = new Dictionary<string, PickupPointSummary>();

            // The grouping key is the prefixed raw Delivery text, so two spellings of the same
            // place form separate groups.
            Items.GroupBy(i => i.DeliveryForSort).ToList().ForEach(g =>
            {
                var name = g.First().UserFriendlyPlace;
                // The display name and kind come from the first item of the group.
                all[g.Key] = new PickupPointSummary(name, g.First().IsPickupPoint);
                // Each distinct order number gives one Order, in order of first appearance, named
                // after the customer on its first item.
                all[g.Key].Orders.AddRange(g.GroupBy(i => i.OrderNumber).Select(gr => new Order(gr.First().OrderNumber, gr.First().CustomerName)));
            });

            // The sort uses the summary's key built from the friendly name, so home deliveries
            // come before pickup points.
            return all.Values.OrderBy(p => p.DeliveryForSort).ToList();
        }

        /// <summary>
        /// Distinct order numbers over all items. PackingListSorter uses this set to check that
        /// every order reached the sorted file.
        /// </summary>
        public HashSet<ulong> GetAllOrdersIds()
        {
            var output = new HashSet<ulong>();
            Items.ForEach(i => output.Add(i.OrderNumber));
            return output;
        }
    }
}
