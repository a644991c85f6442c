/*
 * Turns sale messages from the messaging service into active sales. After a login, or on resume
 * while authenticated, it asks the MessagingService to refresh, each trigger under its own switch.
 * A successful refresh disables every sale this component enabled last time, then parses the JSON
 * "sale" entry of each ShowSale message into a SaleInformation and enables it on StoreManager, so
 * these sales always mirror the latest message list.
 */
using System.Collections.Generic;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.Core;
using UnityEngine;

namespace MelriLor.Store
{
    [RequireComponent(typeof(PCubedManager))]
    public class StoreMessaging : Singleton<StoreMessaging>
    {
        public bool RefreshMessagesOnLogin = true;

        public bool RefreshMessagesOnResume = true;

        /// <summary>
        /// Key in the message's Data whose string value is the sale's JSON definition; the keys
        /// below are read from that parsed definition, except PayloadKey, which is read from Data
        /// itself.
        /// </summary>
        private const string SaleDataKey = "sale";

        private PCubedManager m_pcubed;

        private string MessageNameKey          = "name";

        private string PriorityKey             = "priority";

        private string ProductIdentifiersKey   = "productsIdentifiers";

        private string PayloadKey              = "payload";

        private MessagingService m_messaging;

        public Dictionary<string, SaleInformation> Sales = new Dictionary<string, SaleInformation>();

        private void Start()
        {
            m_pcubed = GetComponent<PCubedManager>();

            if (m_pcubed != null)
            {
                m_pcubed.GetService<UserService>().LoginChanged += OnLoginChanged;
            }
        }

        /// <summary>
        /// Unity's pause callback; refreshes only on resume, and only when the current user is
        /// authenticated.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if(RefreshMessagesOnResume)
            {
                if (!paused && m_pcubed && m_pcubed.GetService<UserService>().IsCurrentUserAuthenticated)
                {
                    m_messaging = m_pcubed.GetService<MessagingService>();
                    if (m_messaging != null)
                    {
                        m_messaging.RefreshMessages(OnMessagesReceived);
                    }
                }
            }            
        }

        private void OnLoginChanged(User user)
        {
            if (RefreshMessagesOnLogin)
            {
                if (user.IsAuthenticated)
                {
                    m_messaging = m_pcubed.GetService<MessagingService>();
                    if (m_messaging != null)
                    {
                        m_messaging.RefreshMessages(OnMessagesReceived);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the "sale" entry is missing, empty or not a string, or when the parsed
        /// definition has no name. The expiry is the message's ExpiryTime read as milliseconds
        /// after the Unix epoch in UTC, so a value of 86,400,000 lands exactly one day after the
        /// epoch.
        /// </summary>
        public SaleInformation ProcessSaleMessage(Message saleMessage)
        {
            var saleDefinition = saleMessage.Data[SaleDataKey] as string;
            if (string.IsNullOrEmpty(saleDefinition))
            {
                return null;
            }

            var definition = JSON.Deserialise(saleDefinition) as Dictionary<string, object>;

            if (!definition.ContainsKey(MessageNameKey))
            {
                return null;
            }

            var sale  = new SaleInformation();
            sale.Name = definition[MessageNameKey] as string;

            if (definition.ContainsKey(PriorityKey))
            {
                // The unboxing cast succeeds only when the priority arrives as a boxed long.
                sale.Priority = (long)definition[PriorityKey];
            }

            sale.Expires = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(saleMessage.ExpiryTime);


            object payload = null;
            if (saleMessage.Data.TryGetValue(PayloadKey, out payload))
            {
                var description = payload as IDictionary<string, object>;
                if(description != null)
                {
                    sale.Payload = MelriLor.PCubed.Services.PayloadDescription.CreateFromDataTree(payload as IDictionary<string, object>);
                }
            }
            

            object productsList = null;
            if (definition.TryGetValue(ProductIdentifiersKey, out productsList))
            {
                // Entries that are not strings are skipped rather than failing the sale.
                var values = definition[ProductIdentifiersKey] as List<object>;
                foreach(var value in values)
                {
                    if (value is string)
                    {
                        sale.ProductsIdentifiers.Add(value as string);
                    }
                }
            }

            sale.Data = saleMessage.Data;

            return sale;
        }

        /// <summary>
        /// Only sales recorded in Sales are disabled, so sales enabled on StoreManager through
        /// other callers stay active. Reads the Messages of the service stored by the last refresh,
        /// which has to have run first.
        /// </summary>
        public void ProcessStoreMessages()
        {
            Log.Debug("StoreMessaging: Messages Received");

            var sManager = Singleton<StoreManager>.Instance;

            // Revoke all previous sales first
            foreach (var sale in Sales)
            {
                sManager.DisableSale(sale.Value);
            }

            Sales.Clear();

            // Scan through the result
            foreach (var message in m_messaging.Messages)
            {
                if (message.Type == Message.ShowSale)
                {
                    var sale = ProcessSaleMessage(message);
                    if (sale != null)
                    {
                        // Keyed by name, so a later message with the same sale name replaces the
                        // earlier one both here and in StoreManager's active sales.
                        Sales[sale.Name] = sale;

                        sManager.EnableSale(sale);
                    }
                }
            }
        }

        /// <summary>
        /// A failed refresh leaves the current sales in place.
        /// </summary>
        private void OnMessagesReceived(bool success)
        {
            if (success)
            {
                ProcessStoreMessages();
            }
        }
    }
}
