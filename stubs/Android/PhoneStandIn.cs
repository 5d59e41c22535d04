// Stands in for the phone behind AndroidJavaClass / AndroidJavaObject and Application.OpenURL: the
// game's Java plugin (com.landevel.googleplay.ExternalInterface and
// com.gplus.googleplay.ExternalInterface: store, local notifications, shares), the Unity activity
// (com.unity3d.player.UnityPlayer.currentActivity), android.content.Intent and android.net.Uri.
// It keeps the phone's state (pending notifications, the last share, the last opened address, the
// purchases asked for) and answers the store on a later frame through
// GameObject.Find("ExternalInterface").SendMessage, as the plugin's UnitySendMessage does.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PhoneStandIn
    {
        /// <summary>A local notification waiting to be shown.</summary>
        public class Notification
        {
            public string Text { get; internal set; }
            public int DelaySeconds { get; internal set; }
        }

        /// <summary>A post handed to a sharing app.</summary>
        public class Share
        {
            /// <summary>"Facebook", "Twitter" or "LINE".</summary>
            public string Target { get; internal set; }
            public string Text { get; internal set; }
            /// <summary>The image's path, or null (LINE takes text only).</summary>
            public string ImagePath { get; internal set; }
        }

        public const string PluginClass = "com.landevel.googleplay.ExternalInterface";
        public const string SharePluginClass = "com.gplus.googleplay.ExternalInterface";
        public const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
        public const string IntentClass = "android.content.Intent";
        public const string UriClass = "android.net.Uri";
        public const string ActionView = "android.intent.action.VIEW";
        private const string LineTextPrefix = "line://msg/text/";
        /// <summary>The object the plugin answers, as the game names it.</summary>
        private const string AnswerObject = "ExternalInterface";
        /// <summary>The result of a purchase that was not paid (0 is paid).</summary>
        private const int ResultUnpaid = -1;

        /// <summary>
        /// False: every purchase answers unpaid. Only a test sets it, to have the store answer paid
        /// (decided when the purchase is asked for).
        /// </summary>
        public static bool StoreAnswersPaid;

        private static readonly List<Notification> s_Notifications = new List<Notification>();
        private static readonly List<string> s_Purchases = new List<string>();
        private static readonly Dictionary<string, JavaPluginPeer> s_Plugins = new Dictionary<string, JavaPluginPeer>();
        private static readonly JavaActivityPeer s_Activity = new JavaActivityPeer();
        private static bool s_LastPurchasePaid;

        /// <summary>The pending local notifications, in the order they were pushed.</summary>
        public static IReadOnlyList<Notification> Notifications
        {
            get { return s_Notifications; }
        }

        /// <summary>The last share handed to an app, or null.</summary>
        public static Share LastShare { get; private set; }

        /// <summary>The last address opened (Application.OpenURL or a VIEW intent), or null.</summary>
        public static string LastOpenedUrl { get; private set; }

        /// <summary>The product ids of every purchase asked for, in order.</summary>
        public static IReadOnlyList<string> Purchases
        {
            get { return s_Purchases; }
        }

        /// <summary>Called by Application.OpenURL: the phone opens the address.</summary>
        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
        }

        /// <summary>Lines for the screen listing: "notification: ...", "share: ...", "url: ...", "purchase: ...".</summary>
        public static List<string> Describe()
        {
            List<string> lines = new List<string>();
            foreach (Notification n in s_Notifications)
            {
                lines.Add("notification: " + n.Text + " (in " + n.DelaySeconds + " s)");
            }
            if (LastShare != null)
            {
                string line = "share: " + LastShare.Target + ": " + LastShare.Text;
                if (LastShare.ImagePath != null)
                {
                    line += " [image " + LastShare.ImagePath + "]";
                }
                lines.Add(line);
            }
            if (LastOpenedUrl != null)
            {
                lines.Add("url: " + LastOpenedUrl);
            }
            if (s_Purchases.Count > 0)
            {
                lines.Add("purchase: " + s_Purchases[s_Purchases.Count - 1] + (s_LastPurchasePaid ? " (paid)" : " (unpaid)"));
            }
            return lines;
        }

        /// <summary>A phone as new: no state, the store answering unpaid, every app installed, a network, no answer pending.</summary>
        public static void Reset()
        {
            StoreAnswersPaid = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s_Notifications.Clear();
            s_Purchases.Clear();
            s_LastPurchasePaid = false;
            LastShare = null;
            LastOpenedUrl = null;
            PhoneStandInDriver.DropPending();
        }

        // ---- the Java side, as AndroidJavaClass / AndroidJavaObject reach it ----

        internal static string CheckClass(string className)
        {
            switch (className)
            {
                case PluginClass:
                case SharePluginClass:
                case UnityPlayerClass:
                case IntentClass:
                case UriClass:
                    return className;
            }
            throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
        }

        internal static JavaPeer NewObject(string className, object[] args)
        {
            CheckClass(className);
            if (className == IntentClass && args.Length == 0)
            {
                return new JavaIntentPeer();
            }
            throw new InvalidOperationException("java.lang.NoSuchMethodError: no constructor of " + className + " with " + args.Length + " argument(s)");
        }

        internal static object GetStatic(string className, string fieldName)
        {
            CheckClass(className);
            if ((className == PluginClass || className == SharePluginClass) && fieldName == "instance")
            {
                JavaPluginPeer plugin;
                if (!s_Plugins.TryGetValue(className, out plugin))
                {
                    plugin = new JavaPluginPeer(className);
                    s_Plugins[className] = plugin;
                }
                return plugin;
            }
            if (className == UnityPlayerClass && fieldName == "currentActivity")
            {
                return s_Activity;
            }
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        internal static object CallStatic(string className, string methodName, object[] args)
        {
            CheckClass(className);
            if (className == UriClass && methodName == "parse" && args.Length == 1 && args[0] is string)
            {
                return new JavaUriPeer((string)args[0]);
            }
            throw new InvalidOperationException("java.lang.NoSuchMethodError: static " + className + "." + methodName + " with " + args.Length + " argument(s)");
        }

        // ---- what the phone does ----

        /// <summary>
        /// Answers OnRequestProducts with {"result":0,"products":[...]}, one product per requested id
        /// (read from {"productIds":[...]}), named after its id.
        /// </summary>
        internal static void FetchProducts(string requestJson)
        {
            JsonArray products = new JsonArray();
            JsonNode request = string.IsNullOrEmpty(requestJson) ? null : JsonNode.Parse(requestJson);
            JsonArray ids = request == null ? null : request["productIds"] as JsonArray;
            if (ids != null)
            {
                foreach (JsonNode id in ids)
                {
                    string productId = id == null ? null : id.GetValue<string>();
                    JsonObject product = new JsonObject();
                    product["id"] = productId;
                    product["name"] = productId;
                    products.Add(product);
                }
            }
            JsonObject answer = new JsonObject();
            answer["result"] = 0;
            answer["products"] = products;
            Answer("OnRequestProducts", answer.ToJsonString());
        }

        /// <summary>Answers OnPurchaseProduct with {"result":...,"productId":...}: unpaid unless StoreAnswersPaid.</summary>
        internal static void Purchase(string productId)
        {
            bool paid = StoreAnswersPaid;
            s_Purchases.Add(productId);
            s_LastPurchasePaid = paid;
            JsonObject answer = new JsonObject();
            answer["result"] = paid ? 0 : ResultUnpaid;
            answer["productId"] = productId;
            Answer("OnPurchaseProduct", answer.ToJsonString());
        }

        internal static void PushNotification(string text, int delaySeconds)
        {
            Notification n = new Notification();
            n.Text = text;
            n.DelaySeconds = delaySeconds;
            s_Notifications.Add(n);
        }

        internal static void ClearNotifications()
        {
            s_Notifications.Clear();
        }

        internal static void ShareTo(string target, string text, string imagePath)
        {
            Share share = new Share();
            share.Target = target;
            share.Text = text;
            share.ImagePath = imagePath;
            LastShare = share;
        }

        /// <summary>
        /// A VIEW intent: a line://msg/text/ address is a post handed to LINE; any other address
        /// is opened.
        /// </summary>
        internal static void StartActivity(JavaIntentPeer intent)
        {
            if (intent.Action != ActionView || intent.Data == null)
            {
                throw new InvalidOperationException("android.content.ActivityNotFoundException: no activity for action " + intent.Action);
            }
            string address = intent.Data.Text;
            if (address.StartsWith(LineTextPrefix, StringComparison.Ordinal))
            {
                ShareTo("LINE", address.Substring(LineTextPrefix.Length), null);
            }
            else
            {
                OpenURL(address);
            }
        }

        /// <summary>The plugin's answer, sent on a later frame to the object named "ExternalInterface".</summary>
        private static void Answer(string methodName, string json)
        {
            PhoneStandInDriver.Post(() =>
            {
                GameObject target = GameObject.Find(AnswerObject);
                if (target == null)
                {
                    Console.Error.WriteLine("PhoneStandIn: no object " + AnswerObject + " for " + methodName + "(" + json + ")");
                    return;
                }
                target.SendMessage(methodName, json);
            });
        }
    }
}
