/*
 * Rescans the active A* pathfinding graphs, at once on Execute and the same way when skipped.
 */
using UnityEngine;

public class ForceAstarScanCommand : CustomCommand
{
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly() 
    {
        base.FinishEarly();
        AstarPath.active.Scan();    
    }
}
