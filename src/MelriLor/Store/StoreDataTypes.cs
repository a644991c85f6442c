/*
 * Serializable holders for store data; StoreProduct keeps its text properties in ProductProperties
 * and the name of its default purchasing entry in DefaultPurchasingIdentifier.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Collections;
using UnityEngine;

namespace MelriLor.Store
{
    [Serializable]
    public class Sale
    {
        public string Name;

        public string PurchaseIdentifier;
    }

    [Serializable]
    public class ProductProperties : SerializableDictionary<string, string>
    {
        public ProductProperties()
        {
        }
    }

    [Serializable]
    public class DefaultPurchasingIdentifier
    {
        public string Identifier;
    }

    [Serializable]
    public class PurchasingList
        : List<Purchasing>
    {
    }
}
