/*
 * Defines a ScriptableObject settings asset stored at a fixed project path, holding an
 * undo-registration toggle.
 */
using UnityEngine;

namespace Autotiles3D
{
    public class Autotiles3D_Settings : ScriptableObject
    {
        static Autotiles3D_Settings _settings;

        public const string SettingsPath = "Assets/Autotiles3D/Content/Autotiles3D_Settings.asset";

        public bool DontRegisterUndo = false;
    }
}
