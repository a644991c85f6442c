/*
 * Runs the game from text commands. Boot registers the "Game" and "Loading" scene builders and
 * loads "Loading", which creates the GameLoader together with the online, store and analytics
 * objects that keep running while scenes change. After that, each call to Execute parses one line
 * and advances time, injects a key or touches, toggles focus, calls methods on a named object by
 * reflection, or prints the active hierarchy as text. Callers poll Ready to know when the loader
 * has reached GameReady and Finished to know when to stop. Execute acts on whatever scene
 * EngineHost currently holds, so it belongs after Boot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using MelriLor.Store;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    /// <summary>
    /// The host's part of the engine: it builds the "Loading" scene, registers the "Game" scene and
    /// runs the typed commands.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Set once a quit was asked for, by the quit command or by the game.
        /// </summary>
        public static bool Finished { get; private set; }

        /// <summary>
        /// The loader has reached GameReady.
        /// </summary>
        public static bool Ready
        {
            get
            {
                // GameLoader.Instance is null until the "Loading" scene has been built, so the
                // null check comes first.
                return GameLoader.Instance != null && GameLoader.Instance.LoadPhase == GameLoader.GameLoadPhase.GameReady;
            }
        }

        public static void Boot()
        {
            // Finished is reset, so Boot can start a new run after an earlier quit.
            Finished = false;
            EngineHost.RegisterScene("Game", GameScene.Build);
            EngineHost.RegisterScene("Loading", BuildLoadingScene);
            // Only "Loading" is loaded here; "Game" is only registered.
            EngineHost.LoadScene("Loading");
        }

        static void BuildLoadingScene()
        {
            var loaderObject = new GameObject("GameLoader");
            var loader = loaderObject.AddComponent<GameLoader>();
            loaderObject.AddComponent<DoNotDestroy>();
            var loadingScreen = SceneKit.Node("LoadingScreen", loaderObject);
            loadingScreen.AddComponent<Canvas>();
            SceneKit.Label("LoadingLabel", loadingScreen, "Loading");
            // SceneKit.Set writes the field named by the string, so renaming that field in
            // GameLoader or TIRPCubedManager breaks these calls without a compile error.
            SceneKit.Set(loader, "m_loadingObjectsToBeDisabled", new[] { loadingScreen });

            var pcubedObject = new GameObject("PCubed");
            pcubedObject.AddComponent<PCubedManager>();
            var pcubed = pcubedObject.AddComponent<TIRPCubedManager>();
            SceneKit.Set(pcubed, "m_connectionConfigProduction", Config("ConnectionConfigProduction"));
            SceneKit.Set(pcubed, "m_connectionConfigTest", Config("ConnectionConfigTest"));
            // The online check is retried up to 3 times, 1 second apart.
            SceneKit.Set(pcubed, "m_secondsBetweenOnlineCheck", 1);
            SceneKit.Set(pcubed, "m_numOnlineCheckAttempts", 3);
            pcubedObject.AddComponent<ProductCatalogueConfig>();
            pcubedObject.AddComponent<StoreMessaging>();
            pcubedObject.AddComponent<TIRPCubedDemo>();
            pcubedObject.AddComponent<DoNotDestroy>();

            var storeObject = new GameObject("Store");
            storeObject.AddComponent<StoreManager>().Catalogue = Catalogue();
            storeObject.AddComponent<DoNotDestroy>();

            var analyticsObject = new GameObject("Analytics");
            analyticsObject.AddComponent<ClickerAnalytics>();
            analyticsObject.AddComponent<DoNotDestroy>();
        }

        /// <summary>
        /// A server connection settings asset (the server stand-in needs no values in it).
        /// </summary>
        static ConnectionConfig Config(string name)
        {
            // ConnectionConfig is created with CreateInstance if it is a ScriptableObject, because
            // engine assets cannot be built with a constructor. Otherwise it needs a public
            // parameterless constructor for Activator.
            object config = typeof(ScriptableObject).IsAssignableFrom(typeof(ConnectionConfig))
                ? ScriptableObject.CreateInstance(typeof(ConnectionConfig))
                : Activator.CreateInstance(typeof(ConnectionConfig));
            // Only engine objects have a name to set.
            if (config is UnityEngine.Object asset)
            {
                asset.name = name;
            }
            return (ConnectionConfig)config;
        }

        /// <summary>
        /// The product catalogue asset: the gold packs, each with its regular price, the first-time
        /// buyer price and the price of a 50% sale.
        /// </summary>
        static ProductCatalogue Catalogue()
        {
            var catalogue = ScriptableObject.CreateInstance<ProductCatalogue>();
            catalogue.name = "ProductCatalogue";
            // packs and amounts are parallel arrays of the same length, so gold_chest is 600. The
            // index 3 marks gold_crate as the only hot deal.
            string[] packs = { "gold_pouch", "gold_sack", "gold_chest", "gold_crate", "gold_vault" };
            int[] amounts = { 100, 250, 600, 1500, 4000 };
            for (int i = 0; i < packs.Length; i++)
            {
                catalogue.Products.Add(Product(packs[i], amounts[i], i == 3));
            }
            return catalogue;
        }

        static StoreProduct Product(string identifier, int amount, bool hotDeal)
        {
            var product = ScriptableObject.CreateInstance<StoreProduct>();
            // A new blank asset makes up an identifier and its state entry; the asset's own identifier
            // replaces them.
            KeyValueStorage.Remove("st:p:" + product.Identifier);
            product.name = identifier;
            // Construct gives the asset its identifier before Load fills in the rest from the
            // dictionary.
            product.Construct(identifier);
            // Each pack has three purchase options, and every store uses the same id per option:
            // Default uses the identifier, FirstTimeBuyer adds "_first" and Sale50 adds "_50". For
            // example, "gold_sack" gives "gold_sack_50".
            product.Load(new Dictionary<string, object>
            {
                { "identifier", identifier },
                { "name", "Iap_" + identifier },
                { "category", "Gold" },
                { "description", "Iap_" + identifier + "_Description" },
                { "consumable", true },
                { "purchaseInformation", new List<object>
                    {
                        new Dictionary<string, object> { { "name", "Default" }, { "GooglePlay", identifier }, { "iTunesConnect", identifier }, { "Amazon", identifier } },
                        new Dictionary<string, object> { { "name", "FirstTimeBuyer" }, { "GooglePlay", identifier + "_first" }, { "iTunesConnect", identifier + "_first" }, { "Amazon", identifier + "_first" } },
                        new Dictionary<string, object> { { "name", "Sale50" }, { "GooglePlay", identifier + "_50" }, { "iTunesConnect", identifier + "_50" }, { "Amazon", identifier + "_50" } },
                    }
                },
                { "properties", new Dictionary<string, object>
                    {
                        { "Title", "Iap_" + identifier },
                        { "Amount", amount.ToString(CultureInfo.InvariantCulture) },
                        { "HotDeal", hotDeal ? "1" : "0" },
                    }
                },
                { "defaultPurchasing", "Default" },
            });
            return product;
        }

        // ---- commands ----

        /// <summary>
        /// Runs one typed command; the line is echoed first, so a piped run reads as a transcript.
        /// </summary>
        public static void Execute(string line, TextWriter output)
        {
            // Every line is echoed, including blank lines, comments and lines that fail.
            output.WriteLine("> " + line);
            // A null separator array splits on any whitespace. The limit of 4 keeps the rest of
            // the line as the last word, so "send Canvas OnTap hello world" gives "send",
            // "Canvas", "OnTap", "hello world".
            string[] words = line.Trim().Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
            // Empty lines and lines whose first word starts with "#" do nothing beyond the echo.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }

            // Only the command word ignores case. Arguments such as "left" or "on" must be lower
            // case.
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    float seconds;
                    // Parsing with the invariant culture means "0.5" works whatever the machine's
                    // locale.
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        output.WriteLine("error: wait needs a number of seconds");
                        return;
                    }
                    EngineHost.RunSeconds(seconds);
                    break;
                case "send":
                    if (words.Length < 3)
                    {
                        output.WriteLine("error: send needs an object and a method");
                        return;
                    }
                    // The argument is null when the line has only three words.
                    Send(words[1], words[2], words.Length > 3 ? words[3].Trim() : null, output);
                    break;
                case "key":
                    KeyCode key;
                    // The parse ignores case, so "space" finds KeyCode.Space. Enum.TryParse also
                    // accepts a number such as "32". One frame runs after the press so the game
                    // can read it.
                    if (words.Length < 2 || !Enum.TryParse(words[1], true, out key))
                    {
                        output.WriteLine("error: unknown key " + (words.Length > 1 ? words[1] : string.Empty));
                        return;
                    }
                    EngineHost.PressKey(key);
                    EngineHost.RunFrame();
                    break;
                case "swipe":
                    if (words.Length < 2 || (words[1] != "left" && words[1] != "right"))
                    {
                        output.WriteLine("error: swipe left or swipe right");
                        return;
                    }
                    // "left" moves the finger toward smaller x (-1), "right" toward larger x (+1).
                    Swipe(words[1] == "left" ? -1f : 1f);
                    break;
                case "focus":
                    if (words.Length < 2 || (words[1] != "on" && words[1] != "off"))
                    {
                        output.WriteLine("error: focus on or focus off");
                        return;
                    }
                    EngineHost.SetFocus(words[1] == "on");
                    break;
                case "show":
                    Show(words.Length > 1 ? words[1] : null, output);
                    break;
                case "quit":
                    EngineHost.Quit();
                    Finished = true;
                    break;
                // Errors return here and in the cases above, so a failed command skips the
                // game-quit check below.
                default:
                    output.WriteLine("error: unknown command " + words[0]);
                    return;
            }

            // The game itself may ask to quit (the back key's quit prompt).
            if (EngineHost.QuitRequested && !Finished)
            {
                // The Finished guard keeps Quit from running a second time after the quit command
                // has already run it.
                EngineHost.Quit();
                Finished = true;
            }
        }

        /// <summary>
        /// A horizontal drag across the screen middle, one touch phase a frame.
        /// </summary>
        static void Swipe(float direction)
        {
            // The drag starts 30% of the width away from the centre, on the side opposite its
            // direction. Swiping left on a screen 1000 pixels wide gives x = 800, 600, 200, 200
            // with deltas 0, -200, -400, 0. The Ended phase repeats the last position, so the
            // finger lifts without moving.
            float y = Screen.height / 2f;
            float start = Screen.width / 2f - direction * Screen.width * 0.3f;
            float[] offsets = { 0f, 0.2f, 0.6f, 0.6f };
            TouchPhase[] phases = { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended };
            var frames = new Touch[phases.Length][];
            for (int i = 0; i < phases.Length; i++)
            {
                float previous = i > 0 ? offsets[i - 1] : 0f;
                frames[i] = new[]
                {
                    new Touch
                    {
                        fingerId = 0,
                        phase = phases[i],
                        position = new Vector2(start + direction * offsets[i] * Screen.width, y),
                        deltaPosition = new Vector2(direction * (offsets[i] - previous) * Screen.width, 0f),
                        deltaTime = EngineHost.FrameStep,
                        tapCount = 1,
                    },
                };
            }
            // Each queued array holds the touches for one frame, so exactly one frame runs per
            // entry to play the whole drag.
            EngineHost.QueueTouches(frames);
            for (int i = 0; i < frames.Length; i++)
            {
                EngineHost.RunFrame();
            }
        }

        static void Send(string objectName, string method, string argument, TextWriter output)
        {
            // Searches every MonoBehaviour on the object for methods with the given name, picks an
            // argument value that suits one of them, then delivers it with SendMessage.
            GameObject target = EngineHost.Find(objectName);
            if (target == null)
            {
                output.WriteLine("error: no object " + objectName);
                return;
            }

            bool parameterless = false;
            var parameterTypes = new List<Type>();
            // Each class from the component's own type up to MonoBehaviour is searched, with
            // DeclaredOnly so every level is read once and with private methods included. Only
            // methods with zero or one parameter count; longer ones are ignored.
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            {
                for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != method)
                        {
                            continue;
                        }
                        ParameterInfo[] parameters = m.GetParameters();
                        if (parameters.Length == 0)
                        {
                            parameterless = true;
                        }
                        else if (parameters.Length == 1)
                        {
                            parameterTypes.Add(parameters[0].ParameterType);
                        }
                    }
                }
            }
            // The name must match at least one method with zero or one parameter, or the call is
            // refused.
            if (!parameterless && parameterTypes.Count == 0)
            {
                output.WriteLine("error: " + objectName + " has no method " + method);
                return;
            }

            object value = null;
            if (argument != null)
            {
                bool converted = false;
                // The parameter types are tried in the order they were found, and the first
                // successful conversion wins. If none converts but a parameterless overload
                // exists, the message is sent with a null value.
                foreach (Type type in parameterTypes)
                {
                    if (TryConvert(argument, type, out value))
                    {
                        converted = true;
                        break;
                    }
                }
                if (!converted && !parameterless)
                {
                    output.WriteLine("error: " + method + " takes no " + argument);
                    return;
                }
            }
            else if (!parameterless)
            {
                // An event handler gets the pointer event a tap would bring.
                foreach (Type type in parameterTypes)
                {
                    // The first parameter type that accepts a PointerEventData gets a new one. If
                    // no type does, the value stays null.
                    if (type.IsAssignableFrom(typeof(PointerEventData)))
                    {
                        value = new PointerEventData(EventSystem.current);
                        break;
                    }
                }
            }

            // SendMessage reaches every component on the object, and DontRequireReceiver stops it
            // from reporting an error when none of them takes the value.
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Tries, in order: string as is, enum by name ignoring case, a new pointer event for any
        /// text, then Convert.ChangeType for IConvertible types. So "3" becomes the int 3, "true"
        /// becomes a bool, and "abc" for an int fails with false.
        /// </summary>
        static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                value = text;
                return true;
            }
            if (type.IsEnum)
            {
                object parsed;
                if (Enum.TryParse(type, text, true, out parsed))
                {
                    value = parsed;
                    return true;
                }
                return false;
            }
            if (type.IsAssignableFrom(typeof(PointerEventData)))
            {
                value = new PointerEventData(EventSystem.current);
                return true;
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                try
                {
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// The renderer stand-in: the active objects, one a line, indented by depth, with their texts.
        /// </summary>
        static void Show(string objectName, TextWriter output)
        {
            // With no name, the full tree under each root is printed.
            if (objectName == null)
            {
                foreach (GameObject root in EngineHost.Roots)
                {
                    Show(root, 0, output);
                }
                return;
            }

            GameObject target = EngineHost.Find(objectName);
            if (target == null)
            {
                output.WriteLine("error: no object " + objectName);
            }
            else if (!target.activeInHierarchy)
            {
                // An inactive object prints one marked line instead of nothing, so "show" still
                // confirms that it exists.
                output.WriteLine(target.name + " (inactive)");
            }
            else
            {
                Show(target, 0, output);
            }
        }

        static void Show(GameObject go, int depth, TextWriter output)
        {
            // The check uses activeSelf, so an inactive object hides its whole subtree. The
            // callers start from a root or from an object already active in the hierarchy.
            if (!go.activeSelf)
            {
                return;
            }

            // Each level of depth adds two spaces of indent.
            string line = new string(' ', depth * 2) + go.name;
            foreach (UnityEngine.UI.Text text in go.GetComponents<UnityEngine.UI.Text>())
            {
                if (text.enabled)
                {
                    // Escaping newlines keeps every object on a single output line.
                    line += " \"" + text.text.Replace("\n", "\\n") + "\"";
                }
            }
            foreach (UnityEngine.UI.Toggle toggle in go.GetComponents<UnityEngine.UI.Toggle>())
            {
                // Each toggle adds its state, on or off.
                line += toggle.isOn ? " [on]" : " [off]";
            }
            // What the speakers play: each sounding source with its clip.
            foreach (AudioSource source in go.GetComponents<AudioSource>())
            {
                if (source.isPlaying && !source.mute && source.clip != null)
                {
                    line += " (playing " + source.clip.name + ")";
                }
            }
            output.WriteLine(line);

            // Children are printed in sibling order, one level deeper.
            foreach (Transform child in go.transform)
            {
                Show(child.gameObject, depth + 1, output);
            }
        }
    }
}
