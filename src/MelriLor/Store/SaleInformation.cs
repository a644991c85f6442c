/*
 * Describes one sale parsed from a message; StoreManager gives it to each listed product whose
 * purchasing entry matches Name, with higher Priority winning where sales overlap.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed.Services;

namespace MelriLor.Store
{
    public class SaleInformation
    {
        public string                 Name;

        public long                   Priority = 0;

        public DateTime               Expires;

        public PayloadDescription     Payload;

        public IDictionary<string, object> Data;

        public List<string>           ProductsIdentifiers = new List<string>();
    }
}
