/*
 * Reveals a map area's name key and sprite once the player is in that area or a save exists under
 * its name. Otherwise it shows the hidden sprite and the label key "???"; the check happens only
 * on enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapArea : MonoBehaviour
{
    private void OnEnable()
    {
        if (InstanceService.CurrentInstance == this.area || InstanceService.InstanceSaves.ContainsKey(this.area.name))
        {
            this.label.Key = this.nameKey;
            this.areaImage.sprite = this.showSprite;
            return;
        }
        this.label.Key = "???";
        this.areaImage.sprite = this.hiddenSprite;
    }

    public Image areaImage;

    public LocalizableTMPText label;

    public InstanceArea area;

    public string nameKey;

    public Sprite showSprite;

    public Sprite hiddenSprite;
}
