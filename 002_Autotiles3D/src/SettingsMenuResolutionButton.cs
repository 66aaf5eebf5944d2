/*
 * Lists screen resolutions as a step menu and applies the chosen width and height immediately. The
 * label key is built as width, " x ", then height.
 */
using System.Linq;
using UnityEngine;

public class SettingsMenuResolutionButton : SettingsMenuArrowListButton
{
    public Resolution[] resolutions;
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // Copying only width and height lets Distinct merge sizes that differ only in refresh
        // rate.
        resolutions = Screen.resolutions.Select(resolution => new Resolution { width = resolution.width, height = resolution.height }).Distinct().ToArray();
        
        // Keeps only wide sizes: 1920x1080 (ratio 1.78) stays, while 1280x1024 (1.25) is dropped.
        resolutions = resolutions.ToList().FindAll(res => res.width / (float)res.height > 1.4f).ToArray();

        menu.Setup(resolutions.Length);
        
        for (int i = 0; i < resolutions.Length; i++)
        {
            // Selects the entry matching the saved width and height; with no match, SetXPosition
            // is not called.
            if (resolutions[i].width != SettingsService.Instance.Resolution.x)
            {
                continue;
            }
            
            if (resolutions[i].height == SettingsService.Instance.Resolution.y)
            {
                menu.SetXPosition(i);
                break;
            }
        }

        var pos = menu.GetPosition().x;
        valueText.Key = resolutions[pos].width + " x " + resolutions[pos].height;
        CheckArrowsForEnable();
    }

    protected override void ChangeValue(int change)
    {
        base.ChangeValue(change);

        valueText.Key = resolutions[menu.GetPosition().x].width + " x " + resolutions[menu.GetPosition().x].height;
        SettingsService.Instance.SetResolution(resolutions[menu.GetPosition().x].width, resolutions[menu.GetPosition().x].height);
    }
}
