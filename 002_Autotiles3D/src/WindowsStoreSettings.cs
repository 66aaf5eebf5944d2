/*
 * Asset holding two SCID strings, created from the Scriptable Objects menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/WindowsStoreSettings", order = 1)]
public class WindowsStoreSettings : ScriptableObject
{
    public string SCID_DD1;
	public string SCID_DD2;
}
