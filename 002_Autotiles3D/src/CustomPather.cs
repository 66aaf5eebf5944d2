/*
 * Moves a MovingUnit along paths from the A* Seeker, either following a Transform or heading to a
 * fixed point with a final facing. Each start ends the old run through StopPath, subscribes
 * OnPathFinished to the unit and asks the seeker. The result arrives later in OnPathFound, which
 * hands the waypoints to the unit. OnPathFinished ends a run when the unit finishes, the search
 * fails or StopPath is called.
 */
using Pathfinding;
using UnityEngine;

public class CustomPather : MonoBehaviour
{
    public Seeker seeker;
    public Path path;
    public MovingUnit unit;
    
    private float _updatePathTime = 0.3f;
    private float _updateCapacitor;

    private bool _foundPath;
    
    private bool _pathMoving;

    private Transform _target;
    private Vector3 _targetPosition;
    
    private MovingUnit.FacingDirection endDirection = MovingUnit.FacingDirection.None;

    public void FindAndStartPath(Transform target)
    {
        // A repeat request for the target already being followed is ignored, so calling this every
        // frame does not restart the path.
        if (_pathMoving)
        {
            if (target == _target)
            {
                return;
            }
        }
        
        // endDirection is not reset here, so a followed Transform ends with the facing from the
        // last positional request.
        StopPath();
        
        _updateCapacitor = 0f;

        _target = target;
        _targetPosition = _target.position;

        _pathMoving = true;

        _foundPath = false;
        seeker.StartPath(transform.position, _target.position, OnPathFound);
        unit.OnFinishPath += OnPathFinished;
    }

    public void FindAndStartPath(Vector3 position, MovingUnit.FacingDirection facingDirection)
    {
        if (_pathMoving)
        {
            if (position == _targetPosition)
            {
                return;
            }
        }
        
        endDirection = facingDirection;
        StopPath();
        
        _updateCapacitor = 0f;
        
        _target = null;
        _targetPosition = position;

        _pathMoving = true;
        
        _foundPath = false;

        seeker.StartPath(transform.position, _targetPosition, OnPathFound);
        unit.OnFinishPath += OnPathFinished;
    }

    public void StopPath()
    {
        OnPathFinished();
    }
    
    public void OnPathFound(Path p)
    {
        // A search that returns after StopPath starts nothing.
        if (!_pathMoving)
        {
            return;
        }
        if (!p.error)
        {
            path = p;
            _foundPath = true;
            // The first waypoint is removed from the Path's own list, and the unit gets an array
            // copy of the rest.
            path.vectorPath.RemoveAt(0);
            
            unit.StartPath(path.vectorPath.ToArray(), endDirection, false, false, false, false);
        }
        else
        {
            DebugService.Log("path was not found: " + p.errorLog);
            OnPathFinished();
        }
    }

    private void OnPathFinished()
    {
        unit.OnFinishPath -= OnPathFinished;

        _pathMoving = false;
        _target = null;
        _targetPosition = Vector3.zero;
    }

    private void Update()
    {
        if (_pathMoving)
        {
            _updateCapacitor += TimeService.DeltaTime();

            // _foundPath holds back a new search while one is still pending, and a moved target is
            // checked at most about every 0.3 s.
            if (_updateCapacitor > _updatePathTime && _foundPath)
            {
                // Only Transform targets are re-pathed, because a positional run has _target null.
                if (_target != null && _target.position != _targetPosition)
                {
                    _targetPosition = _target.position;
                    
                    _updateCapacitor = 0f;
                    _foundPath = false;
                    seeker.StartPath(transform.position, _target != null ? _target.position : _targetPosition, OnPathFound);
                }
            }
        }
    }
}
