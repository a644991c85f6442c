/*
 * This is a registry of popups looked up by their GameObject name. Get scans the list in order,
 * returns the first match and returns null when nothing matches.
 */
using MelriLor;
using MelriLor.Core;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : SingletonInstance<PopupManager> {
    public List<Popup> Popups = new List<Popup>();

    public Popup Get(string name)
    {
        for (int i = 0; i < Popups.Count; i++)
        {
            if( Popups[i]!=null )
            {
                if (Popups[i].name == name)
                {
                    return Popups[i];
                }
            }
            else
            {
                // Null entries are logged with their index and skipped, and the search goes on
                // through the rest of the list.
                Log.Error("Missing pop at index "+i,this.gameObject);
            }
        }

        return null;
    }
}
