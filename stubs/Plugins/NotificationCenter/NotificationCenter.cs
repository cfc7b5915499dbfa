// Replaces the Unify wiki's NotificationCenter and Notification: messages by name to registered observers.
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter : MonoBehaviour
{
    private static NotificationCenter _defaultCenter;

    private readonly Dictionary<string, List<Component>> _observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter()
    {
        if (!_defaultCenter)
        {
            GameObject go = new GameObject("Default Notification Center");
            _defaultCenter = go.AddComponent<NotificationCenter>();
            // Observers registered by managers that outlive a scene must stay registered.
            DontDestroyOnLoad(go);
        }
        return _defaultCenter;
    }

    public void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!_observers.TryGetValue(name, out list))
        {
            list = new List<Component>();
            _observers[name] = list;
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void PostNotification(Component aSender, string aName)
    {
        PostNotification(aSender, aName, null);
    }

    // Calls the method named aName on each observer, with the Notification where the method takes one;
    // destroyed observers are dropped and observers without the method are skipped.
    public void PostNotification(Component aSender, string aName, object aData)
    {
        List<Component> list;
        if (!_observers.TryGetValue(aName, out list))
        {
            return;
        }
        list.RemoveAll(observer => observer == null);
        Notification notification = new Notification(aData);
        foreach (Component observer in list.ToArray())
        {
            if (observer != null)
            {
                observer.SendMessage(aName, notification, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

public class Notification
{
    public object data;

    public Notification(object aData)
    {
        data = aData;
    }
}
