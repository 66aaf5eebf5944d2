/*
 * Holds the words placed in one worksheet and whether it is finished.
 */
using System.Collections.Generic;

[System.Serializable]
public class DeductionWorkSave
{
    public List<string> currentWords;
    public bool Completed;
    public DeductionWorkSave(int count)
    {
        // Starts with count null slots, not an empty list.
        currentWords = new List<string>(new string[count]);
    }

    public DeductionWorkSave Copy()
    {
        // A null list is replaced on this instance before copying.
        if(currentWords == null)
        {
            currentWords = new List<string>();
        }
        return new DeductionWorkSave(currentWords.Count)
        {
            currentWords = new List<string>(currentWords),
            Completed = Completed
        };
    }
}
