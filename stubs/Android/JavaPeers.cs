// Part of the phone stand-in (PhoneStandIn): the phone-side Java objects that AndroidJavaObject
// handles stand for: the game's billing / notification / share plugin, the Unity activity, an
// Intent and a Uri. Each answers the methods the game calls on it, by name.
using System;

namespace UnityEngine
{
    internal abstract class JavaPeer
    {
        public readonly string ClassName;

        protected JavaPeer(string className)
        {
            ClassName = className;
        }

        public abstract object Call(string methodName, object[] args);

        protected Exception NoSuchMethod(string methodName, object[] args)
        {
            return new InvalidOperationException("java.lang.NoSuchMethodError: " + ClassName + "." + methodName + " with " + args.Length + " argument(s)");
        }

        protected static string Str(object[] args, int index)
        {
            return args[index] == null ? null : args[index].ToString();
        }
    }

    /// <summary>
    /// The plugin's "instance" (com.landevel.googleplay.ExternalInterface and
    /// com.gplus.googleplay.ExternalInterface): store, notifications and shares.
    /// </summary>
    internal class JavaPluginPeer : JavaPeer
    {
        public JavaPluginPeer(string className) : base(className)
        {
        }

        public override object Call(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "fetchProductsForIds":
                    PhoneStandIn.FetchProducts(Str(args, 0));
                    return null;
                case "Purchase":
                    PhoneStandIn.Purchase(Str(args, 0));
                    return null;
                case "PushNotification":
                    PhoneStandIn.PushNotification(Str(args, 0), Convert.ToInt32(args[1]));
                    return null;
                case "ClearNotifications":
                    PhoneStandIn.ClearNotifications();
                    return null;
                case "shareToFacebook":
                    PhoneStandIn.ShareTo("Facebook", Str(args, 0), Str(args, 1));
                    return null;
                case "shareToTwitter":
                    PhoneStandIn.ShareTo("Twitter", Str(args, 0), Str(args, 1));
                    return null;
                case "checkApplication":
                    // The stand-in phone has every app the game asks about.
                    return true;
            }
            throw NoSuchMethod(methodName, args);
        }
    }

    /// <summary>The Unity activity (UnityPlayer.currentActivity): starts activities for intents.</summary>
    internal class JavaActivityPeer : JavaPeer
    {
        public JavaActivityPeer() : base("android.app.Activity")
        {
        }

        public override object Call(string methodName, object[] args)
        {
            if (methodName == "startActivity")
            {
                JavaIntentPeer intent = args[0] as JavaIntentPeer;
                if (intent == null)
                {
                    throw new InvalidOperationException("startActivity needs an android.content.Intent");
                }
                PhoneStandIn.StartActivity(intent);
                return null;
            }
            throw NoSuchMethod(methodName, args);
        }
    }

    /// <summary>An android.content.Intent: its action and data; the setters return the intent.</summary>
    internal class JavaIntentPeer : JavaPeer
    {
        public string Action;
        public JavaUriPeer Data;

        public JavaIntentPeer() : base("android.content.Intent")
        {
        }

        public override object Call(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "setAction":
                    Action = Str(args, 0);
                    return this;
                case "setData":
                    Data = args[0] as JavaUriPeer;
                    return this;
            }
            throw NoSuchMethod(methodName, args);
        }
    }

    /// <summary>An android.net.Uri, made by Uri.parse: the text it was parsed from.</summary>
    internal class JavaUriPeer : JavaPeer
    {
        public readonly string Text;

        public JavaUriPeer(string text) : base("android.net.Uri")
        {
            Text = text;
        }

        public override object Call(string methodName, object[] args)
        {
            throw NoSuchMethod(methodName, args);
        }
    }
}
