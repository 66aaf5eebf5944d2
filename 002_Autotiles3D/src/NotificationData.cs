/*
 * Holds the data for one notification: an action string, an info string, a sprite and a localise
 * flag that defaults to true.
 */
using UnityEngine;

public class NotificationData
{
    public string action;
    public string info;
    public Sprite sprite;
    public bool localise = true;

    public NotificationData(string act, string inf,Sprite sprt, bool localiseOn = true)
    {
        action = act;
        info = inf;
        sprite = sprt;
        localise = localiseOn;
    }
}
