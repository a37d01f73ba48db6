/*
 * Drives a tug's rigidbody from the command in cmdState. Each frame Update picks a behaviour,
 * which writes thrust and steer into control, then applies them as forward force and yaw torque
 * unless the body is kinematic. MoveTo follows the waypoints in moveInfo.traj with a PID loop on
 * heading, advances nextPtIdx past each point and switches to Idle at the last point once nearly
 * stopped. DriveOnShipSide steers to offsets from the ship through a small state machine kept in
 * State. FixedUpdate holds the hull at a set height with PID forces at four corner points and
 * damps sideways drift. Start must run first, since it creates the late-bound arrays and moveInfo
 * that the other methods index.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Runtime = Boo.Lang.Runtime;

[Serializable]
public class TugboatBehavior : MonoBehaviour
{
	public GameObject me;
	public GameObject ship;
	public TugControls control;
	public TugCommand cmdState;
	public TugState State;
	public Transform marker;
	/// <summary>
	/// Holds a MoveToInfo whose traj (waypoint list) and nextPtIdx are read and written only
	/// through late-bound property calls, so a misspelt property name fails at run time rather than
	/// at compile time.
	/// </summary>
	public object moveInfo;
	public bool showRope;
	public bool Idle;
	/// <summary>
	/// prev_err, integ, kI and level are four-element arrays created in Start; index i refers to
	/// the i-th hull corner in FixedUpdate's contactPointMe order.
	/// </summary>
	private object prev_err;
	private object integ;
	private object kI;
	private object level;
	private object steer_prev_err;
	private object steer_integ;
	/// <summary>
	/// LineRenderer fetched in Start and rebuilt every frame in Update.
	/// </summary>
	private object rope;
	private Vector3 targPos;
	/// <summary>
	/// Both offsets are added to the ship's world position without rotation, so they are in world
	/// axes and do not turn with the ship.
	/// </summary>
	private Vector3 targPosOfs1;
	private Vector3 targPosOfs2;
	public virtual void Start()
	{
		prev_err = new Array(new object[4]
		{
			0f,
			0f,
			0f,
			0f
		});
		integ = new Array(new object[4]
		{
			0f,
			0f,
			0f,
			0f
		});
		kI = new Array(new object[4]
		{
			1,
			1,
			1,
			1
		});
		// Target world-space height for every corner; FixedUpdate pushes each corner toward y =
		// 29.7.
		level = new Array(new object[4]
		{
			29.7f,
			29.7f,
			29.7f,
			29.7f
		});
		// Heading PID state; only Start zeroes it, so the integral carries over between waypoints
		// and between MoveTo commands.
		steer_prev_err = 0f;
		steer_integ = 0f;
		// Starting in DriveOnSide makes the first drive-on-side command choose an approach route
		// before steering anywhere.
		State = TugState.DriveOnSide;
		moveInfo = new MoveToInfo();
		Runtime.RuntimeServices.SetProperty(moveInfo, "nextPtIdx", 0);
		Runtime.RuntimeServices.SetProperty(moveInfo, "traj", new Array());
		Idle = true;
		rope = GetComponent(typeof(LineRenderer));
		showRope = false;
	}

	public virtual void MoveTo()
	{
		double sideSign;
		double distance;
		// Requires traj to be non-empty and nextPtIdx to be within it.
		object nextPt = Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx") });
		object toNextPt = Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", nextPt, me.transform.position);
		Vector3 trajSegDir;
        distance = Runtime.RuntimeServices.UnboxDouble(UnityRuntimeServices.GetProperty(toNextPt, "magnitude"));
		// Within 25 units of the waypoint, heading is taken from the path segment rather than the
		// direct line, so the tug lines up with the path before reaching the point. At the last
		// point that is the segment ending there; otherwise it is the segment from this point to
		// the next.
		if (distance <= 25.0)
		{
			if (Runtime.RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"), Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction",
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(moveInfo, "traj"), "length"),
				1
			)))
			{
                object traj = Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx") });
                trajSegDir = (Vector3)Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", traj, Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"), 1) }));
			}
			else
			{
                object traj = Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"), 1) });
                trajSegDir = (Vector3)Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", traj, Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx") }));
			}
		}
		else
		{
			trajSegDir = (Vector3)toNextPt;
		}
		// Vector3.Angle is unsigned (0 to 180), so the sign comes from the 2D cross product below:
		// a positive value gives sideSign -1.
		var trajAngle
			= Vector3.Angle(trajSegDir, me.transform.forward);
		if (trajSegDir.z * me.transform.forward.x - trajSegDir.x * me.transform.forward.z > 0.0)
		{
            sideSign = -1;
		}
		else
		{
            sideSign = 1;
		}
		targPos = ship.transform.position + targPosOfs2;
		// Thrust ramps linearly with distance. On the first leg it reaches 1150 at 150 units, so
		// 75 units gives 575. Later legs reach 700 at 50 units, so 25 units gives 350.
		if (Runtime.RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"), 0))
		{
			control.thrust = Mathf.Lerp(0.0f, 1150.0f, Mathf.Min(1f, (float)(distance / 150f)));
		}
		else
		{
			control.thrust = Mathf.Lerp(0.0f, 700.0f, Mathf.Min(1f, (float)(distance / 50f)));
		}
		double steerErr;
		double steerDeriv;
		// PID on signed heading error: steer = 15.5·err + 0.45·integral + 0.65·derivative, with
		// the derivative taken over this frame's deltaTime.
		steerErr = sideSign * trajAngle;
		steer_integ = Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
			steer_integ,
			steerErr * Time.deltaTime
		);
		steerDeriv = Runtime.RuntimeServices.UnboxDouble(Runtime.RuntimeServices.InvokeBinaryOperator("op_Division",
			Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction",
				steerErr,
				steer_prev_err
			),
			Time.deltaTime
		));
		steer_prev_err = steerErr;
		control.steer = Runtime.RuntimeServices.UnboxDouble(Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
			Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
				Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply",
					15.5f,
					steerErr
				),
				Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply",
					0.45f,
					steer_integ
				)
			),
			Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply",
				0.65f,
				steerDeriv
			)
		));
		// The first point counts as reached within 12 units. Later points count as passed once a
		// point 16 units ahead of the tug lies beyond the waypoint along its segment. For example,
		// with segment (0,0,10), waypoint z=100 and lookahead z=101, the dot product is 10·(−1) =
		// −10 < 0, so the point is passed.
		bool passedPoint = false;
		if (Runtime.RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"), 0))
		{
			passedPoint = distance < 12.0;
		}
		else
		{
			Vector3 extrapLandPos = transform.TransformPoint(Vector3.forward * 16);
			object traj = Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx") });
			object traj2 = Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"), 1) });
			var waypointDir
				= (Vector3)Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", traj, traj2);
			var extrapDir
				= Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1] { UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx") }),
				extrapLandPos
			);
			passedPoint = Vector3.Dot(waypointDir,
				(Vector3)extrapDir
				) < 0;
		}
		if (passedPoint)
		{
			// At the last point, control is zeroed. Every frame MoveTo keeps running until speed
			// drops below 0.4; then velocity is zeroed, the command becomes Idle and the
			// trajectory is reset so a new one can be loaded.
			if (Runtime.RuntimeServices.ToBool(Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual",
				UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"),
				Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction",
					UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(moveInfo, "traj"), "length"),
					1
				)
			)))
			{
				control.steer = 0f;
				control.thrust = 0f;
				if (rigidbody.velocity.magnitude < 0.4f)
				{
					rigidbody.velocity = new Vector3(0f, 0f, 0f);
					cmdState = TugCommand.Idle;
					Runtime.RuntimeServices.SetProperty(moveInfo, "nextPtIdx", 0);
					UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(moveInfo, "traj"), "Clear", new object[0], typeof(MonoBehaviour));
				}
			}
            else
            {
                // Not the last point yet, so the tug aims at the next waypoint from the following
                // frame.
                Runtime.RuntimeServices.SetProperty(moveInfo, "nextPtIdx", Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(moveInfo, "nextPtIdx"), 1));
            }
		}
	}

	public virtual void DriveOnShipSide(bool moveToRightSide)
	{
		double distToWaypoint;
		
		Vector3 shipVector = ship.transform.forward;
		Vector3 shipToTug = me.transform.position - ship.transform.position;
		double distToTarget;
		double angleToTarget;
		
		double speed;
		
		// After normalising, proximityVector is the cosine of the angle between the ship's heading
		// and the ship-to-tug direction; a value above 0 means the tug is ahead of the ship's
		// beam.
		shipVector.Normalize();
		shipToTug.Normalize();
		var proximityVector = Vector3.Dot(shipVector, shipToTug);

		// This state only chooses offsets and the next state. It writes no thrust or steer, so
		// control keeps its previous values for this frame.
		if (State == TugState.DriveOnSide)
		{
			if (moveToRightSide)
			{
				targPosOfs2 = new Vector3(21f, 0f, -25f);
			}
			else
			{
				targPosOfs2 = new Vector3(-21, 0, -25f);
			}
			if (proximityVector > 0.0)
			{
				// With Unity's y-up axes, a negative 2D cross means the tug is on the ship's
				// right: for ship forward (0,0,1) and tug at (1,0,0) it gives −1.
				if (shipVector.x * shipToTug.z - shipVector.z * shipToTug.x < 0.0)
				{
					print("Ahead Right");
					if (moveToRightSide)
					{
						targPosOfs1 = new Vector3(30f, 0f, -70f);
					}
					else
					{
						targPosOfs1 = new Vector3(0f, 0f, -85f);
					}
					// When the tug is ahead, it first drives to intermediate offset targPosOfs1 in
					// DriveOnSide1 before heading to the final station.
					State = TugState.DriveOnSide1;
				}
				else
				{
					if (moveToRightSide)
					{
						targPosOfs1 = new Vector3(-13f, 0f, -35f);
					}
					else
					{
						targPosOfs1 = new Vector3(-20f, 0f, -20f);
					}
					State = TugState.DriveOnSide1;
				}
			}
			else if (shipVector.x * shipToTug.z - shipVector.z * shipToTug.x < 0.0)
			{
				if (moveToRightSide)
				{
					State = TugState.DriveOnSide2;
				}
				else
				{
					State = TugState.DriveOnSide2;
				}
			}
			else if (moveToRightSide)
			{
				State = TugState.DriveOnSide2;
			}
			else
			{
				State = TugState.DriveOnSide2;
			}
		}
		else if (State == TugState.DriveOnSide1)
		{
			targPos = ship.transform.position + targPosOfs1;
			distToWaypoint = (targPos - me.transform.position).magnitude;
			// The switch takes effect next frame; this frame still steers toward targPosOfs1.
			if (distToWaypoint < 20)
			{
				State = TugState.DriveOnSide2;
				print("Switching to Side2");
			}
			distToTarget = (me.transform.position - targPos).magnitude;
			angleToTarget = Vector3.Angle(me.transform.forward, targPos - me.transform.position);
			// Uses lower thrust (400) while still ahead of the ship and higher (900) once behind.
			if (proximityVector > 0.0)
			{
				control.thrust = 400;
			}
			else
			{
				control.thrust = 900;
			}
			// A positive y of forward × toTarget means the target is to starboard, and positive
			// yaw torque turns toward it. Steer is proportional to the angle, with gain 10 here
			// and 50 in DriveOnSide2.
			if ( Vector3.Cross(me.transform.forward, targPos - me.transform.position).y>0)
			{
				control.steer = 10 * angleToTarget;
			}
			else
			{
				control.steer = -10 * angleToTarget;
			}
			speed = me.rigidbody.velocity.magnitude;
		}
		else if (State == TugState.DriveOnSide2)
		{
			targPos = ship.transform.position + targPosOfs2;
			distToTarget = (me.transform.position - targPos).magnitude;
			angleToTarget = Vector3.Angle(me.transform.forward, targPos - me.transform.position);
			// Thrust ramps to 1400 at 150 units, so 30 units gives 280. Nothing in this class
			// moves State out of DriveOnSide2 except Start.
			control.thrust = Mathf.Lerp(0f, 1400f, Mathf.Min(1f, (float)(distToTarget / 150f)));
			if ( Vector3.Cross(me.transform.forward, targPos - me.transform.position).y>0)
			{
				control.steer = 50 * angleToTarget;
			}
			else
			{
				control.steer = -50 * angleToTarget;
			}
			speed = me.rigidbody.velocity.magnitude;
		}
	}

	public virtual void Update()
	{
		// The rope is redrawn each frame as three world-space points: two on the tug's stern and
		// one on the ship at local (0,10,75). Setting the vertex count to 0 hides it.
		if (showRope)
		{
			Runtime.RuntimeServices.SetProperty(rope, "useWorldSpace", true);
			UnityRuntimeServices.Invoke(rope, "SetVertexCount", new object[1]
			{
				3
			}, typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(rope, "SetWidth", new object[2]
			{
				0.2f,
				0.2f
			}, typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(rope, "SetColors", new object[2]
			{
				new Color(0.5f, 0.25f, 0f),
				new Color(0.5f, 0.25f, 0f)
			}, typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(rope, "SetPosition", new object[2]
			{
				0,
				transform.TransformPoint(new Vector3(0f, 2.2f, -4f))
			}, typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(rope, "SetPosition", new object[2]
			{
				1,
				transform.TransformPoint(new Vector3(0f, 2f, -17.3f))
			}, typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(rope, "SetPosition", new object[2]
			{
				2,
				ship.transform.TransformPoint(new Vector3(0f, 10f, 75f))
			}, typeof(MonoBehaviour));
		}
		else
		{
			UnityRuntimeServices.Invoke(rope, "SetVertexCount", new object[1]
			{
				0
			}, typeof(MonoBehaviour));
		}
		// The Idle, DriveOn and MoveTo branches write control before the force code below, so
		// forces reflect this frame's command. The StayFixedRel and Kinematic branches leave the
		// Idle flag at its previous value.
		if (cmdState == TugCommand.Idle)
		{
			control.thrust = 0f;
			control.steer = 0f;
			Idle = true;
		}
		else if (cmdState == TugCommand.DriveOnRightSide)
		{
			DriveOnShipSide(true);
			Idle = false;
		}
		else if (cmdState == TugCommand.DriveOnLeftSide)
		{
			DriveOnShipSide(false);
			Idle = false;
		}
		else if (cmdState == TugCommand.MoveTo)
		{
			// Undoes StayFixedRel by detaching from the ship and making the body dynamic again.
			rigidbody.isKinematic = false;
			if (transform.parent != null)
			{
				transform.parent = null;
			}
			Idle = false;
			MoveTo();
		}
		else if (cmdState == TugCommand.StayFixedRel)
		{
			// Parenting to the ship and going kinematic makes the tug ride along with the ship;
			// FixedUpdate and the force code then skip it.
			if (transform.parent == null)
			{
				transform.parent = ship.transform;
			}
			rigidbody.isKinematic = true;
		}
		else if (cmdState == TugCommand.Kinematic)
		{
			rigidbody.isKinematic = true;
		}
		// Thrust pushes along local z and steer twists about local y; forces are skipped while
		// kinematic because they would not move the body.
		if (!rigidbody.isKinematic)
		{
			me.rigidbody.AddRelativeForce(0f, 0f, (float)control.thrust);
			me.rigidbody.AddRelativeTorque(0f, (float)control.steer, 0f);
		}
	}

	public virtual void FixedUpdate()
	{
		// A kinematic tug is positioned by its parent, so no buoyancy or drift damping is applied.
		if (rigidbody.isKinematic)
		{
			return;
		}
		Vector3 position = me.transform.position;
		// Corners at ±5 in x and ±11 in z; their order matches the indices of level, integ and
		// prev_err.
		Array contactPointMe = new Array(new object[4]
		{
			me.transform.TransformPoint(new Vector3(5f, 0f, 11f)),
			me.transform.TransformPoint(new Vector3(-5f, 0f, 11f)),
			me.transform.TransformPoint(new Vector3(5f, 0f, -11f)),
			me.transform.TransformPoint(new Vector3(-5f, 0f, -11f))
		});
		double heightError;
		double gFactor;
		// kP scales with mass (1.375·mass, so 137.5 for mass 100); kD stays 2 and kI comes from
		// the kI array.
		float kP = 5.5f * (0.25f * me.rigidbody.mass);
		float kD = 2.0f;

		double errorRate;
		for (int i = 0; i < contactPointMe.length; i++)
		{
			// Error is target minus corner height, so a corner at y 29.2 gives +0.5 and an upward
			// push (68.75 from the P term for mass 100).
			heightError = Runtime.RuntimeServices.UnboxDouble(Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction",
				Runtime.RuntimeServices.GetSlice(this, "level", new object[1]
				{
					i
				}),
				UnityRuntimeServices.GetProperty(contactPointMe[i], "y")
			));
			Runtime.RuntimeServices.SetSlice(this, "integ", new object[2]
			{
				i,
				Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
					Runtime.RuntimeServices.GetSlice(this, "integ", new object[1]
					{
						i
					}),
					heightError * Time.fixedDeltaTime
				)
			});
			errorRate = Runtime.RuntimeServices.UnboxDouble(Runtime.RuntimeServices.InvokeBinaryOperator("op_Division",
				Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction",
					heightError,
					Runtime.RuntimeServices.GetSlice(this, "prev_err", new object[1]
					{
						i
					})
				),
				Time.fixedDeltaTime
			));
			Runtime.RuntimeServices.SetSlice(this, "prev_err", new object[2]
			{
				i,
				heightError
			});
			gFactor = Runtime.RuntimeServices.UnboxDouble(Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
				Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
					Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply",
						kP,
						heightError
					),
					Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply",
						Runtime.RuntimeServices.GetSlice(this, "kI", new object[1]
						{
							i
						}),
						Runtime.RuntimeServices.GetSlice(this, "integ", new object[1]
						{
							i
						})
					)
				),
				Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply",
					kD,
					errorRate
				)
			));
			// Forces act at each corner, so unequal corner errors also produce pitch and roll
			// torque that levels the hull.
			me.rigidbody.AddForceAtPosition(new Vector3(0f, (float)gFactor, 0f), (Vector3)contactPointMe[i]);
		}
		float speed = me.rigidbody.velocity.magnitude;
		
		Vector3 localVelocity = me.transform.InverseTransformDirection(me.rigidbody.velocity);
		// Lateral damping: speed capped at 25 gives drag = speed/25, and local sideways velocity
		// is scaled by 0.75 + 0.25·drag each step. At speed 10 the factor is 0.85; at 25 or more,
		// sideways motion is not damped.
		if (speed > 25f)
		{
			speed = 25;
		}
		float drag = Mathf.InverseLerp(0f, 25f, speed);
		localVelocity.x = localVelocity.x * (0.75f + 0.25f * drag);
		me.rigidbody.velocity = me.transform.TransformDirection(localVelocity);
	}

	public virtual void OnDrawGizmos()
	{
		// Draws each waypoint as a radius-2 sphere, but only while the MoveTo command is active.
		if (cmdState == TugCommand.MoveTo)
		{
			int i;
			Vector3 trajPoint;
			for (i = 0; Runtime.RuntimeServices.ToBool(Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan",
				i,
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(moveInfo, "traj"), "length")
			)); i++)
			{
				trajPoint = (Vector3)Runtime.RuntimeServices.GetSlice(moveInfo, "traj", new object[1]
				{
					i
				});
				Gizmos.DrawSphere(trajPoint, 2f);
			}
		}
	}

	public virtual void Main()
	{
	}
}
