using System;

namespace MelriLor.Core
{
    /// <summary>
    /// Marks a ScriptableObject type whose assets are created from the editor's menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AssetCreatorAttribute : Attribute
    {
    }
}
