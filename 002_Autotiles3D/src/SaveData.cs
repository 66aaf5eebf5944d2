/// <summary>
/// Base of the state an ISavable object hands to its area save. Each object downcasts it to its
/// own data type; everything is written by BinaryFormatter, so subclasses must be [Serializable].
/// </summary>
[System.Serializable]
public class SaveData
{
}
