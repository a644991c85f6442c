/*
 * Holds only inspector references to store UI objects and effects; it has no behaviour and is
 * marked obsolete.
 */
using System;
using UnityEngine;
using MelriLor.Store;

[Obsolete( "This has been replaced by the MelriLor.Store.StoreManager" )]
public class IAPStoreManager : MonoBehaviour
{
    public IAPStoreController IAPStoreController;
    public GameObject shopScreen;
    public ClickerButtonColor shopColor;
    public ClickerUIController uiController;

    public ParticleSystem goldParticle;

    public GameObject saleBanner;
}
