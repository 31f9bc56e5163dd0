/*
 * Moves the camera toward a target that has a RaycastCharacterController, keeping the target
 * inside a zone set by limits relative to the camera. If the target moves at half its run speed or
 * more, an overhead view shifts that zone so the camera leads in the look direction. Slowing down
 * again starts a transition that brings the horizontal step down to zero. Each frame the step on
 * an axis grows with the target's distance outside the zone, and that axis is not moved if the
 * step would leave worldBounds. CameraFollowProperties only stores tuning values, such as those
 * held by CameraChangeTrigger.
 */
using System;
using UnityEngine;


public class CameraFollow2 : MonoBehaviour {

	//camera settings

	public GameObject target;

	public float marginY = 0;

	public Rect worldBounds;

	/// <summary>
	/// Direction signs from the last Mathf.Sign of each delta; lastDeltaX keeps the previous
	/// horizontal delta for the case where the target faces neither way.
	/// </summary>
	private float moveX = 0;
	private float moveY = 0;
	private float lastDeltaX = 0;

	//weird settings (should not be public since it does not need to be modified, but serialized fields are not easily accessible in the inspector)
	public float lowerLimit = -3;
	public float upperLimit = 0;
	/// <summary>
	/// Working horizontal limits, overwritten every frame the target has a controller, from either
	/// the fixed or the overhead values.
	/// </summary>
	private float rightLimit = -4;
	private float leftLimit = -8;

	public float rightLimitFixed = 4;
	public float leftLimitFixed = -4;

	public float limitOverheadView = 4;
	public float marginX = 2;
	public float cameraSpeedX = 1.5f;
	public float cameraSpeedY = 1.5f;
	private float speedX= 3;
	private float speedY = 3;
	public float targetSpeedDivider = 0.5f;
	public float overheadSpeedModifier = 0.5f;
	public bool overheadView = false;
	public bool transition = false;
	public float transitionTime = 1;
	private float transitionDeceleration = 1;
	private bool transitionFromRun = false;
	/// <summary>
	/// Horizontal step in units per frame from the last normal move, used as the starting speed
	/// when a transition slows the camera down.
	/// </summary>
	private float currentSpeed;
	
	// Use this for initialization
	void Start () 
	{	
		speedX = cameraSpeedX;
		speedY = cameraSpeedY;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float deltaX = 0;
		float deltaY = 0;
		
		// With no controller both deltas stay 0, so every translation below is zero and the camera
		// holds still.
		if(target.GetComponent<RaycastCharacterController>())
		{
			// With a runSpeed of 8, the overhead view starts once the absolute x velocity reaches
			// 4.
			if(Mathf.Abs(target.GetComponent<RaycastCharacterController>().Velocity.x) >= (target.GetComponent<RaycastCharacterController>().movement.runSpeed*0.5f))
			{
				if(!overheadView)
				{
					transition = true;
				}
				overheadView = true;
			}
			else 
			{
				if(overheadView)
				{
					transition =true;
					transitionFromRun = true;
					// Dividing by transitionTime brings currentSpeed to zero in that many seconds:
					// 0.2 per frame with a time of 1 loses 0.2 each second.
					transitionDeceleration = currentSpeed/transitionTime;
					
				}
				overheadView = false;
			}
			if(Mathf.Abs(target.GetComponent<RaycastCharacterController>().Velocity.x) >= 0.5f)
			{
				// Fast targets raise the follow speed: a divider of 0.5 and a velocity of 6 give a
				// speed of 3. Below 0.5 the base speed applies.
				speedX = targetSpeedDivider * Mathf.Abs(target.GetComponent<RaycastCharacterController>().Velocity.x);
			}
			else
			{
				speedX = cameraSpeedX;
			}
			if(Mathf.Abs(target.GetComponent<RaycastCharacterController>().Velocity.y) >= 0.5f)
			{
				speedY = targetSpeedDivider * Mathf.Abs(target.GetComponent<RaycastCharacterController>().Velocity.y);
			}
			else
			{
				speedY = cameraSpeedY;
			}
			
			if(overheadView)
			{
				if(target.GetComponent<RaycastCharacterController>().CurrentDirection == LookDirection.Right)
				{
					// With the defaults 4 and 2, rightLimit is -2, so the camera settles 2 units
					// right of a right-facing target and shows more space ahead.
					rightLimit = -limitOverheadView+ marginX;
					leftLimit = -limitOverheadView - 2*marginX;
					deltaX = target.transform.position.x - (transform.position.x + rightLimit);
				}
				else if(target.GetComponent<RaycastCharacterController>().CurrentDirection == LookDirection.Left)
				{
					// Mirror case: leftLimit is 2, so the camera settles 2 units left of a
					// left-facing target.
					leftLimit = limitOverheadView - marginX;
					rightLimit = limitOverheadView + 2*marginX;
					deltaX = target.transform.position.x - (transform.position.x + leftLimit);
				}
				else
				{
					moveX = -moveX;
					// Negates the previous delta, so the camera steps back by the previous frame's
					// amount in the opposite direction.
					deltaX = -lastDeltaX;
				}
			}
			else
			{
				rightLimit = rightLimitFixed;
				leftLimit = leftLimitFixed;
				// Dead zone: a positive delta means the target is past the right edge, a negative
				// one past the left edge, and 0 inside. With ±4 and the camera at 0, a target at 5
				// gives 1, one at -6 gives -2, and one at 1 gives 0.
				deltaX = target.transform.position.x -(transform.position.x + rightLimit) ;
				if(deltaX <= 0)
				{
					deltaX = target.transform.position.x -(transform.position.x +leftLimit) ;
					if(deltaX >= 0)
					{
						deltaX = 0;
					}
				}
			}
			
			// Same dead zone vertically: above cam.y+upperLimit gives a positive delta, below
			// cam.y+lowerLimit a negative one.
			deltaY = target.transform.position.y - (transform.position.y + upperLimit);
			if(deltaY <= 0)
			{
				deltaY = target.transform.position.y -(transform.position.y + lowerLimit) ;
				if(deltaY >= 0)
				{
					deltaY = 0;
				}
			}
		}
		// Mathf.Sign returns 1 for zero, so a zero delta still gives a sign of 1, but the move
		// stays zero because it is scaled by the absolute delta.
		moveX = Mathf.Sign(deltaX);
		moveY = Mathf.Sign(deltaY);
		lastDeltaX = deltaX;
		
		if((transform.position.x + moveX * speedX * Mathf.Abs(deltaX) * Time.deltaTime) > worldBounds.xMax ||
		   (transform.position.x + moveX * speedX * Mathf.Abs(deltaX) * Time.deltaTime) < worldBounds.xMin)
		{
			moveX = 0;
		}
		// The lower bound is tested only for downward moves.
		if((transform.position.y + moveY * speedY * Mathf.Abs(deltaY) * Time.deltaTime) > worldBounds.yMax ||
		   (moveY < 0 && (transform.position.y + moveY * speedY * Mathf.Abs(deltaY) * Time.deltaTime) < worldBounds.yMin))
		{
			moveY = 0;
		}
		
		if(transition == false)
		{
			// The step is speed times distance times frame time, so the camera slows as it closes
			// in: 1.5, 2 and 0.02 give 0.06 units.
			transform.Translate(moveX * speedX * Mathf.Abs(deltaX) * Time.deltaTime, 
				moveY * speedY * Mathf.Abs(deltaY) * Time.deltaTime, 0);
			currentSpeed = speedX * Mathf.Abs(deltaX) * Time.deltaTime;
		}
		else
		{
			if(transitionFromRun== false)
			{
				// While entering the overhead view, the horizontal step is scaled down by
				// overheadSpeedModifier.
				transform.Translate(moveX*speedX*overheadSpeedModifier*Mathf.Abs(deltaX) * Time.deltaTime,
                                    moveY * speedY * Mathf.Abs(deltaY) * Time.deltaTime, 0);
			}
			else
			{
				currentSpeed -= transitionDeceleration * Time.deltaTime;
				if(currentSpeed <= 0)
				{
					currentSpeed = 0;
					transition = false;
					transitionFromRun = false;
				}
				// When leaving overhead, the horizontal move is the shrinking currentSpeed itself,
				// not scaled by distance or frame time.
				transform.Translate(moveX*currentSpeed, moveY*speedY*	Mathf.Abs(deltaY) * Time.deltaTime, 0);
			}
		}
		
		// This check ends an entering-overhead transition: once the target is back behind the
		// limit on the side the camera moved toward, transition is cleared unless a slowdown is
		// still running.
		if(moveX == 1 && target.transform.position.x < transform.position.x + rightLimit || 
           moveX == -1 && target.transform.position.x > transform.position.x + leftLimit)
		{
			moveX = 0;
			if(transitionFromRun == false)
			{
				transition = false;
			}
		}
		
		// marginY narrows the vertical zone for this check.
		if(moveY == 1 && target.transform.position.y < transform.position.y + upperLimit-marginY || 
           moveY == -1 && target.transform.position.y > transform.position.y + lowerLimit+marginY)
		{
			moveY = 0;
		}

	}
	
	void OnDrawGizmos()
	{
		// Draws the worldBounds rectangle, then the fixed dead zone around the camera.
		Vector3 point = new Vector3(worldBounds.xMin,worldBounds.yMin,0);
		Vector3 deltaPoint = new Vector3(worldBounds.xMin, worldBounds.yMax,0);
		Gizmos.DrawLine(point, deltaPoint);
		point = deltaPoint;
		deltaPoint.x = worldBounds.xMax;
		Gizmos.DrawLine(point, deltaPoint);
		point = deltaPoint;
		deltaPoint.y = worldBounds.yMin;
		Gizmos.DrawLine(point, deltaPoint);
		point = deltaPoint;
		deltaPoint.x = worldBounds.xMin;
		Gizmos.DrawLine(point, deltaPoint);
		
		// The dead zone drawn here always uses the fixed horizontal limits, not the overhead ones.
		point.x = transform.position.x + rightLimitFixed;
		point.y = transform.position.y + lowerLimit;
		deltaPoint.x = transform.position.x + leftLimitFixed;
		deltaPoint.y = point.y;
		Gizmos.DrawLine(point, deltaPoint);
		point = deltaPoint;
		deltaPoint.y = transform.position.y + upperLimit;
		Gizmos.DrawLine(point, deltaPoint);
		point = deltaPoint;
		deltaPoint.x = transform.position.x + rightLimitFixed;
		Gizmos.DrawLine(point, deltaPoint);
		point = deltaPoint;
		deltaPoint.y = transform.position.y + lowerLimit;
		Gizmos.DrawLine(point, deltaPoint);
	}
	
}
[System.Serializable]
public class CameraFollowProperties
{
	public GameObject target;

	public float lowerLimit = -3f;
	public float upperLimit;
	public float rightLimit = 4;
	public float leftLimit = -4;

	public float overheadTargetOffsetX = 4f;
	public float overheadTargetOffsetY = 3f;
	public float m_OverheadDelayInX;
	public float m_OverheadDelayInY = 0.5f;

	public float cameraSpeed;
	public float m_CameraAcceleration=0.0f;

	public float RecenterTime = 5;
	public float m_TransitionTimeInX = 1.5f;
	public float m_TransitionTimeInY = 1.5f;
	public float m_TransitionTimeWhenTurningAround = 1.0f;

	public Vector3 Offset = Vector3.zero;

	public Vector3 m_ZoomInOffset = Vector3.zero;

	public float OffsetSpeed = 5;
	public float zoomSpeed = 5f;

	public float m_OffsetWhenHoldingVerticalDirection = 5f;

	public float m_TimeBeforeVerticalOffset = 1;

	public float m_VerticalOffsetSpeed = 5;

	public float m_OffsetDelayWhenIdle = 5;
	public float m_OffsetDelayWhenMoving = 1;
	public float m_OffsetDurationWhenIdle = 5;
	public float m_OffsetDurationWhenMoving = 2;
}
