/// <summary>
/// What the player knows of one suspect: whether they have met, the first and last name items
/// chosen for them ("" when unset) and which of the attributes were found.
/// </summary>
[System.Serializable]
public class SuspectCharacter
{
    public bool isMet;
    public string firstName;
    public string lastName;

    /// <summary>
    /// One entry per clue box of an inspection (up to four); the suspects page shows the first
    /// three.
    /// </summary>
    public bool[] foundsAttributes = new bool[4];

    public SuspectCharacter(string firstName, string lastName)
    {
        this.firstName = firstName;
        this.lastName = lastName;
    }

    public SuspectCharacter Copy()
    {
        return new SuspectCharacter(firstName, lastName)
        {
            isMet = isMet,
            foundsAttributes = (bool[])foundsAttributes.Clone()
        };
    }
}
