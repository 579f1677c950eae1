/*
 * Holds one export row and derives from its Delivery text whether the destination is a pickup
 * point, a display name and a sort key.
 */
using System;

namespace BradeZa
{
    public struct SourceItem
    {
        public ulong OrderNumber;
        public string OrderDate;
        public string CustomerName;
        public string CustomerEmail;
        public uint OrderItemIncrement;
        public string ItemName;
        public string ItemSKU;
        public float ItemQuantityOrdered;
        public string Delivery;
        /// <summary>
        /// Delivery counts as a pickup point when the marker text appears anywhere in it;
        /// everything else is treated as home delivery.
        /// </summary>
        public bool IsPickupPoint { get { return (Delivery.IndexOf("CHOISISSEZ VOTRE POINT DE RETRAIT") != -1); } }
        public string UserFriendlyPlace
        {
            get
            {
                // Replace removes every occurrence and leaves the text unchanged when the prefix
                // is absent; for example "Livraison à Domicile : Paris" gives "Paris".
                if (IsPickupPoint) return Delivery.Replace("CHOISISSEZ VOTRE POINT DE RETRAIT - ", "");
                else return Delivery.Replace("Livraison à Domicile : ", "");
            }
        }
        /// <summary>
        /// The prefix makes every home delivery sort before every pickup point, since "DOMICILE/"
        /// &lt; "PICKUP/".
        /// </summary>
        public string DeliveryForSort
        {
            // Model groups items by this key, which uses the raw Delivery text rather than the
            // friendly name.
            get
            {
                if (IsPickupPoint) return "PICKUP/" + Delivery;
                else return "DOMICILE/" + Delivery;
            }
        }
    }
}
