/*
 * A message bus keyed by name. Components register under a notification name, and posting that
 * name calls the method of the same name on each live registered observer's GameObject via
 * SendMessage, passing the data object. One instance is created on demand and survives scene
 * loads. Observers destroyed without unregistering are pruned the next time their name is posted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter : MonoBehaviour
{
    //Instance of Notification Center
    private static NotificationCenter m_Instance;
    //List of defined observer
    private Hashtable notifications = new Hashtable();


    public static NotificationCenter Instance
    {
        get
        {
            //no instance check
            if (!m_Instance)
            {
                //create game object and add script
                GameObject notifManager = new GameObject("Notification Center");
                m_Instance = notifManager.AddComponent<NotificationCenter>();
                //do not destroy on load
                DontDestroyOnLoad(m_Instance);
            }
            return m_Instance;
        }

        private set { m_Instance = value; }
    }

    public void AddObserver(Component observer, string name)
    {
        // Null or empty names are ignored, and adding the same observer twice under one name has
        // no effect.
        if (name == null || name == string.Empty) return;

        if (!notifications.ContainsKey(name))
            notifications[name] = new List<Component>();

        var notifList = (List<Component>)notifications[name];

        if (!notifList.Contains(observer))
            notifList.Add(observer);
    }

    public void RemoveObserver(Component observer, string name)
    {
        // The Hashtable indexer returns null for an unknown name, so removal then does nothing. A
        // name whose list becomes empty is dropped entirely.
        var notifList = (List<Component>)notifications[name];

        if (notifList != null)
        {
            if (notifList.Contains(observer))
                notifList.Remove(observer);

            if (notifList.Count == 0)
                notifications.Remove(name);
        }
    }

    public void PostNotification(Component aSender, string aName)
    {
        PostNotification(aSender, aName, null);
    }

    public void PostNotification(Component aSender,string aName, object aData)
    {
        PostNotification(new Notification (aSender, aName, aData) );
    }

    public void PostNotification(Notification aNotification)
    {
        if (aNotification.name == null || aNotification.name == string.Empty)
            return;

        var observers = (List<Component>)notifications[aNotification.name];
        if (observers == null)
            return;

        var registeredObservers = observers;

        // Since we send messages, avoid issues
        // if we add or remove observers during
        // the forward
        observers = new List<Component>(observers);

        //Foreach observer with that name
        var observerGone = new List<Component>();
        foreach (var observer in observers)
        {
            // Just because observers can be
            // destroyed without removing
            // themselves from observing
            if (!observer)
            {
                observerGone.Add(observer);
            }
            else
            {
                // SendMessage reaches every script on the observer's GameObject that has a method
                // of that name and passes the data as its argument. The sender is not passed on,
                // and DontRequireReceiver skips objects that lack the method.
                observer.SendMessage(aNotification.name, aNotification.data, SendMessageOptions.DontRequireReceiver);
            }
        }

        foreach (var obsGone in observerGone)
        {
            // Pruning runs on the registered list rather than the copy, and only after the loop,
            // so iteration is not disturbed.
            registeredObservers.Remove(obsGone);
        }
    }
}
/// <summary>
/// Plain holder for sender, name and optional data; the two-argument constructor leaves data null.
/// </summary>
public class Notification
{
    public Component sender;
    public string name;
    public object data;

    public Notification(Component aSender, string aName)
    {
        sender = aSender;
        name = aName;
        data = null;
    }

    public Notification(Component aSender, string aName, object aData)
    {
        sender = aSender;
        name = aName;
        data = aData;
    }
}
