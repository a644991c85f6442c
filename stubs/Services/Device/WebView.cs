// Stand-in for the device's in-app web view: it logs the address it would show.
using System;
using UnityEngine;

namespace MelriLor.Core
{
    public class WebView
    {
        private readonly string m_name;

        private Uri m_address;

        public WebView(string name)
        {
            m_name = name;
        }

        public void Load(Uri address)
        {
            m_address = address;
        }

        public void Show()
        {
            Debug.Log("WebView " + m_name + ": " + m_address);
        }
    }
}
