/*
 * Holds the output of Model's grouping: an Order pairs an order number with a customer name, and a
 * PickupPointSummary gathers the orders for one destination along with its display name and kind.
 */
using System.Collections.Generic;

namespace BradeZa
{
    public struct Order
    {
        public ulong OrderNumber;
        public string CustomerName;
        public Order(ulong id, string customerName)
        {
            OrderNumber = id;
            CustomerName = customerName;
        }
    }

    public class PickupPointSummary
    {
        public string DeliveryPlace;
        public bool IsPickupPoint;
        public List<Order> Orders = new List<Order>();
        public PickupPointSummary(string deliveryPlace, bool isPickupPoint)
        {
            DeliveryPlace = deliveryPlace;
            IsPickupPoint = isPickupPoint;
        }

        /// <summary>
        /// Uses the same prefixes as SourceItem's key, but with the friendly place name.
        /// </summary>
        public string DeliveryForSort
        {
            get
            {
                if (IsPickupPoint) return "PICKUP/" + DeliveryPlace;
                else return "DOMICILE/" + DeliveryPlace;
            }
        }
    }
}
