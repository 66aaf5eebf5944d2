/// <summary>
/// Contract for objects that export state to SaveData and restore from it.
/// </summary>
interface ISavable
{
    public SaveData Save();
    public void Load(SaveData data);
}
