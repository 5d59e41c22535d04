/*
 * Schedules and clears Android local notifications by calling methods on the Java class's static
 * instance. Each call builds the Java handles and disposes of them right afterwards, so nothing is
 * kept between calls. Init simply clears the existing notifications.
 */
using UnityEngine;

public class MyLocalNotification {

    public MyLocalNotification()
    {

    }

    public static void Init()
    {
        CleanNotifications();
    }

    public static void PushSimpleNotification(string text, int delay)
    {
        AndroidJavaClass externclass = new AndroidJavaClass("com.landevel.googleplay.ExternalInterface");
        AndroidJavaObject externalInterface = externclass.GetStatic<AndroidJavaObject>("instance");

        // The text and the delay are passed through unchanged; the Java side decides how the delay
        // is read.
        externalInterface.Call("PushNotification",text, delay);
        externclass.Dispose();
        externalInterface.Dispose();
    }

    public static void CleanNotifications()
    {
        AndroidJavaClass externclass = new AndroidJavaClass("com.landevel.googleplay.ExternalInterface");
        AndroidJavaObject externalInterface = externclass.GetStatic<AndroidJavaObject>("instance");

        externalInterface.Call("ClearNotifications");
        externclass.Dispose();
        externalInterface.Dispose();
    }
}
