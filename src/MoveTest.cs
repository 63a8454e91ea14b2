using UnityEngine;
using Pathfinding;

/// <summary>
/// Walks this object along a path found by the Seeker, which must be on the same object.
/// </summary>
public class MoveTest : MonoBehaviour {

	//The point to move to
	public GameObject targetObject;

	private Path path;
	int currentWayPoint = 0;

	//The max distance from the AI to a waypoint for it to continue to the next waypoint
	private float nextWaypointDistance = 1;

	public void Start()
	{
		Seeker seeker = GetComponent<Seeker>();
		
		//Start a new path to the targetObject, return the result to the OnPathComplete method
		seeker.StartPath(transform.position, targetObject.transform.position, OnPathComplete);
	}
	
	public void OnPathComplete(Path p)
	{
		Debug.Log("Yey, we got a path back. Did it have an error? " + p.error);
		
		if(!p.error)
		{
			Debug.Log("Good : " + p.vectorPath.Count);
			// The path is stored only when there is no error, so FixedUpdate stays idle after a
			// failed search.
			path = p;
			for(int i = 0; i < path.vectorPath.Count; ++i)
			{
				Debug.Log("Path " + i + ": " + p.vectorPath[i]);
			}
		}
	}
	
	void FixedUpdate()
	{
		if ( path == null )
			return;

		if (currentWayPoint >= path.vectorPath.Count) {
			Debug.Log(currentWayPoint + " : FixedUpdate Done");
			return;
		}
	
		//Direction to the next waypoint
		Vector3 dir = ( path.vectorPath[currentWayPoint] - transform.position ).normalized;
		// Moves one unit per second, for example 0.02 units per step at a 0.02 second fixed step.
		dir *= 1 * Time.fixedDeltaTime;
		
		Debug.Log(currentWayPoint + " : FixedUpdate: " + dir);
		
		//Move the AI
		transform.Translate (dir, Space.World);
				
		// Advancing only inside the threshold means the distance must drop below 1 unit, or the
		// object keeps moving toward this waypoint.
		if (Vector3.Distance (transform.position, path.vectorPath[currentWayPoint]) < nextWaypointDistance) {
			++currentWayPoint;
		}
	}
}
