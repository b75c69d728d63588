/*
 * Moves an object along the chain of linked tiles. _pct runs from 0 to 1 across the current tile,
 * and the position follows a curve from the entry point through the tile centre to the exit point.
 * Speed drops when no next tile is attached yet, and the mover stops and waits at an open end
 * until one is attached.
 */
using UnityEngine;

public class TileMover : MonoBehaviour {
	
	public float speed;
	public float minSpeed;
	
	
	private DirectionalTile _currentTile;
	private Vector3 _targetPosition, _enterPosition;
	
	private DIRECTION _exitDirection;
	
	private float _pct;
	
	private bool _isStopped;
	
	public void SetInitialTile(DirectionalTile newTile, DIRECTION initialDirection) {
		transform.position = newTile.transform.position;
		_currentTile = newTile;
		_targetPosition = _currentTile.GetDirectionPosition(initialDirection);
		// The entry point is the other end of the path that leaves through initialDirection, and
		// motion starts a quarter of the way along it.
		_enterPosition = _currentTile.GetDirectionPosition(_currentTile.GetExitDirection(initialDirection));
		_exitDirection = initialDirection;
		_pct = .25f;
		_isStopped = false;
	}
	
	void Update () {
		if (_pct < 1) {
			
			_isStopped = false;
			
			// The speed is constant while a next tile exists; otherwise it slows toward minSpeed.
			// For example, with speed 2, minSpeed 0.5 and _pct 0.5, the rate is 1.25 per second.
			_pct += Time.deltaTime * (_currentTile.NextTile(_exitDirection) != null ? 
				                          speed : Mathf.Lerp(speed, minSpeed, _pct));
			
			if ( _pct > 1 ) {
				if ( _currentTile.NextTile(_exitDirection) != null ) {
					_currentTile = _currentTile.NextTile(_exitDirection);
					_enterPosition = transform.position;
					_exitDirection = _currentTile.GetExitDirection(DirectionalLink.Connections[_exitDirection]);
					_targetPosition = _currentTile.GetDirectionPosition(_exitDirection);
					// The overshoot past 1 carries into the next tile, so no frame time is lost.
					_pct --;
				}
				else {
					_isStopped = true;
				}
			}
			
			// Nested lerps form a quadratic curve. Vector3.Lerp clamps t, so an overshoot with no
			// next tile leaves the mover at the exit point.
			transform.position = Vector3.Lerp(
				Vector3.Lerp(
					_enterPosition,
					_currentTile.transform.position,
					_pct
				),
				Vector3.Lerp(
					_currentTile.transform.position,
					_targetPosition,
					_pct
				)
				, _pct
			);
		}
		else if ( _currentTile.NextTile(_exitDirection) != null ) {
			
			// A tile attached while the mover waited lets it continue from the start of that tile.
			_currentTile = _currentTile.NextTile(_exitDirection);
			_enterPosition = transform.position;
			_exitDirection = _currentTile.GetExitDirection(DirectionalLink.Connections[_exitDirection]);
			_targetPosition = _currentTile.GetDirectionPosition(_exitDirection);
			_pct = 0;
		}
		else {
			_isStopped = true;
		}
	}
	
	public DirectionalTile CurrentTile {
		get { return _currentTile; }
	}
	
	public DIRECTION ExitDirection {
		get { return _exitDirection; }
	}
	
	public bool IsStopped {
		get { return _isStopped; }
	}
}
