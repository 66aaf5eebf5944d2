using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows notification toasts (NotificationBox) stacked under this object; a new toast pushes the
/// ones still showing up a slot.
/// </summary>
public class NotificationService : MonoBehaviour
{
    public static NotificationService Instance;

    public NotificationBox notificationBoxPrefab;

    private readonly List<NotificationBox> _boxes = new List<NotificationBox>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The key is the achievement's localisation key.
    /// </summary>
    public void NotifyAchievementUnlocked(string key)
    {
        foreach (NotificationBox shown in _boxes)
        {
            shown.MoveUp(false);
        }

        NotificationBox box = Instantiate(notificationBoxPrefab, transform);
        box.OnComplete += shownBox => _boxes.Remove(shownBox);
        _boxes.Add(box);
        box.Setup(new NotificationData("Notify.Achievement", key, null));
    }
}
