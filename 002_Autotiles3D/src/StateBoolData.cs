/// <summary>
/// One story flag in a save.
/// </summary>
[System.Serializable]
public class StateBoolData
{
    public string name;
    public bool value;

    public StateBoolData(string name, bool value)
    {
        this.name = name;
        this.value = value;
    }
}
