/*
 * Runs a container crane in Unity. Start spawns a hook implement and joins it to the moving cart
 * with a ConfigurableJoint. Each physics step, HandleControls applies the values in the shared
 * controls object to the crane, cart, hook and boom, and FixedUpdate then redraws the cable line
 * renderers. Update reads the camera, control and selection flags from GlobalInterface on the same
 * object and flips isAIControlled when control changes hands. Pickup alternates between
 * AttemptContainerPickup and DropContainer. Start must run before any control or pickup call,
 * because it finds the clamps, lock indicators and hook sides by their child names.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CraneControl : MonoBehaviour
{
	private bool PickupMode = true;
	public Animation anim;
	
	/// <summary>
	/// Boom animation time stepped by the V and N keys in HandleControls, kept between 0 and 4.9.
	/// </summary>
	private float tm;
	private float tm2;

	public AnimationClip clip;

	public GameObject implementTemplate;

	public Transform wholeCart;
	/// <summary>
	/// The cart's local x recorded in Start; the cart animation time is derived from how far the
	/// cart has moved from it.
	/// </summary>
	private float cabinOriginX;

	public Rigidbody wholeCartRigid;
	public GameObject hook;
	public Transform hookCenter;
	public Transform hookLeftSide;
	public Transform hookRightSide;
	public Transform theCrane;

	public ConfigurableJoint theJoint;

	private Collider FrontLeftClamp;
	private Collider FrontRightClamp;
	private Collider BackLeftClamp;
	private Collider BackRightClamp;
	/// <summary>
	/// The hook's "ContainerProxy" collider. DropContainer makes it a trigger, and Update makes it
	/// solid again once a container has been carried for more than 0.1 s.
	/// </summary>
	private Collider ImplementContProxyColl;

	/// <summary>
	/// Non-null while a container is held; it is then parented to the hook.
	/// </summary>
	public GameObject CarriedContainer;

	public LineRenderer lineR;
	public LineRenderer mainLineR;

	public bool mustLoad;
	
	private bool ClampPosition = false;
	
	public int loadRow;
	
	public int brandSelect;
	
	public MeshRenderer[] branding;
	
	public GameObject CabinCamera;
	public GameObject ImplementCamera;
	public GameObject ExternalCamera;
	
	public AudioClip aclip_Lock;
	public AudioClip aclip_NoLock;
	public AudioClip craneClip;
	
	public CraneControls controls;
	
	/// <summary>
	/// Time.time of the last successful pickup; Start sets it to -1 until one happens.
	/// </summary>
	private float pickTime;
	
	/// <summary>
	/// 0 shows the external camera and 1 the cabin camera; Awake starts at 1.
	/// </summary>
	public int cameramode;
	
	public virtual bool IsClear ()
	{
		return true;
	}
	
	/// <summary>
	/// All cameras start off; ManageCameras, called from every Update, turns the right ones back
	/// on.
	/// </summary>
	public void Awake ()
	{
		CabinCamera.camera.enabled = false;
		ImplementCamera.camera.enabled = false;
		ExternalCamera.camera.enabled = false;
		cameramode = 1;
	}

	public void Start ()
	{
		tm = 0.1f;
		tm2 = 0.1f;
		
		// -1 marks that no pickup has happened yet.
		pickTime = -1;
		
		noTension = false;
		controls.shift = 0;
		controls.cartMovement = 0;
		controls.hookMovement = 0;
		controls.hookShift = 0;
		touchingTerrain = false;
		lastIsControlled = false;
		
		// Only the renderer at brandSelect is enabled, so brandSelect must be a valid index into
		// branding.
		branding[brandSelect].enabled = true;
		
		cabinOriginX = wholeCart.localPosition.x;
		
		Vector3 loc = new Vector3();
		Quaternion rot = Quaternion.identity;

		// The spawn point is given in the crane's local space and TransformPoint converts it to
		// world space for Instantiate.
		loc = new Vector3 (23.5f, 32, 0);

		hook = (GameObject)Instantiate(implementTemplate, theCrane.TransformPoint(loc), rot);
		hook.AddComponent(typeof(Rigidbody));
		hook.GetComponent<Rigidbody>().mass = 50;
		
		// The hook template must contain colliders named Snap1Collider to Snap4Collider and
		// ContainerProxy. A missing one leaves its field null, and AttemptContainerPickup and
		// FixedUpdate dereference these fields.
		foreach (Collider meshColliders in hook.GetComponentsInChildren(typeof(Collider)))
		{
			if (meshColliders.name == "Snap1Collider")
			{
				FrontLeftClamp = meshColliders;
			}
			
			if (meshColliders.name == "Snap2Collider")
			{
				FrontRightClamp = meshColliders;
			}
			
			if (meshColliders.name == "Snap3Collider")
			{
				BackLeftClamp = meshColliders;
			}
			
			if (meshColliders.name == "Snap4Collider")
			{
				BackRightClamp = meshColliders;
			}
			
			if (meshColliders.name == "ContainerProxy")
			{
				ImplementContProxyColl = meshColliders;
			}
		}
		
		
		// Finds the hook sides, the four lock indicators and the hook centre by exact transform
		// name, in the same way as the collider search.
		foreach (Transform meshTransforms in hook.GetComponentsInChildren(typeof(Transform)))
		{
			if (meshTransforms.name == "LeftSide")
			{
				hookLeftSide = meshTransforms;
			}
			
			if (meshTransforms.name == "RightSide")
			{
				hookRightSide = meshTransforms;
			}
			
			if (meshTransforms.name == "Lock")
			{
				lockIndicator1 = meshTransforms;
			}
			
			if (meshTransforms.name == "Lock1")
			{
				lockIndicator2 = meshTransforms;
			}
			
			if (meshTransforms.name == "Lock2")
			{
				lockIndicator3 = meshTransforms;
			}
			
			if (meshTransforms.name == "Lock3")
			{
				lockIndicator4 = meshTransforms;
			}
			
			if (meshTransforms.name == "ContainerProxy")
			{
				hookCenter = meshTransforms;
			}
		}
		
		
		// Ties the hook to the cart's rigidbody: x and all rotation are locked, while y and z may
		// move within linearLimit. That limit acts as the cable length, starts at 7.5 (the minimum
		// HandleControls allows) and is springy.
		hook.AddComponent(typeof(ConfigurableJoint));
		theJoint = (ConfigurableJoint)hook.GetComponent(typeof(ConfigurableJoint));
		theJoint.connectedBody = wholeCartRigid;
		theJoint.axis = new Vector3(0, 0, 1);
		theJoint.xMotion = ConfigurableJointMotion.Locked;
		theJoint.yMotion = ConfigurableJointMotion.Limited;
		theJoint.zMotion = ConfigurableJointMotion.Limited;
		
		theJoint.angularXMotion = ConfigurableJointMotion.Locked;
		theJoint.angularYMotion = ConfigurableJointMotion.Locked;
		theJoint.angularZMotion = ConfigurableJointMotion.Locked;
		
		float linearLimit = 7.5f;
		// Joint limit and drive settings are structs, so each one is copied, changed and written
		// back to take effect.
		var limit_a = theJoint.linearLimit; limit_a.limit = linearLimit; theJoint.linearLimit = limit_a;
		
		float linearSpring = 20000;
		var limit_b = theJoint.linearLimit; limit_b.spring = linearSpring; theJoint.linearLimit = limit_b;
		
		float linearDamper = 100;
		var limit_c = theJoint.linearLimit; limit_c.damper = linearDamper; theJoint.linearLimit = limit_c;
		
		float linearBounciness = 0;
		var limit_d = theJoint.linearLimit; limit_d.bounciness = linearBounciness; theJoint.linearLimit = limit_d;
		
		
		// A position drive on z with spring 100 and damper 10 pulls the hook back toward the drive
		// target along z and damps its swing.
		JointDriveMode zDriveMode = JointDriveMode.Position;
		var drive_a = theJoint.zDrive; drive_a.mode = zDriveMode; theJoint.zDrive = drive_a;
		
		int zDriveSpring = 100;
		var drive_b = theJoint.zDrive; drive_b.positionSpring = zDriveSpring; theJoint.zDrive = drive_b;
		
		int zDriveDamper = 10;
		var drive_c = theJoint.zDrive; drive_c.positionDamper = zDriveDamper; theJoint.zDrive = drive_c;
		
		
		((SmoothLookAt)ExternalCamera.GetComponent("SmoothLookAt")).target = hook.transform;
		
		// Both clips get speed 0 so they never play by themselves; HandleControls scrubs them by
		// setting their time directly.
		anim["boomDown"].weight = 0.1f;
		anim["boomDown"].enabled = true;
		anim["boomDown"].speed = 0;
		anim["boomDown"].time = 0;
		
		anim["cartMovement"].weight = 0.9f;
		anim["cartMovement"].enabled = true;
		anim["cartMovement"].speed = 0;
		anim["cartMovement"].time = 0;
		

		// Parenting the implement camera to the hook makes it ride with the hook at local offset
		// (0.2, 6.5, -1).
		var implementCam = (Transform)ImplementCamera.GetComponent(typeof(Transform));
		implementCam.parent = hook.transform;
		
		var cam_x = implementCam.localPosition; cam_x.x = 0.2f; implementCam.localPosition = cam_x;
		var cam_y = implementCam.localPosition; cam_y.y = 6.5f; implementCam.localPosition = cam_y;
		var cam_z = implementCam.localPosition; cam_z.z = -1; implementCam.localPosition = cam_z;
		
		lineR.SetWidth(0.08f, 0.08f);
		
		mainLineR.SetWidth(0.12f, 0.12f);
		
		// Update overwrites isControlled and isSelected from GlobalInterface on every frame.
		isControlled = false;
		isAIControlled = false;
		isSelected = false;
		
		// The boom starts at 4.999, the top of the range that HandleControls clamps the fold value
		// to.
		controls.fold = 4.999f;
		anim["boomDown"].time = controls.fold;
	}

	/// <summary>
	/// Rotated in FixedUpdate to show how far the clamps have engaged a container.
	/// </summary>
	private Transform lockIndicator1;
	private Transform lockIndicator2;
	private Transform lockIndicator3;
	private Transform lockIndicator4;
	
	public bool isAIControlled;
	private bool isCameraActive;
	private bool isControlled;
	private bool isSelected;
	
	private bool touchingTerrain;
	/// <summary>
	/// Set by HandleControls when the cable is slack; FixedUpdate then draws the main cable with
	/// four points instead of two.
	/// </summary>
	private bool noTension;
	
	/// <summary>
	/// The previous frame's isControlled, used to detect a change of control.
	/// </summary>
	private bool lastIsControlled;

	public void Update ()
	{
		isCameraActive	=	GetComponent<GlobalInterface>().isCameraActive;
		isControlled	=	GetComponent<GlobalInterface>().isControlled;
		isSelected		=	GetComponent<GlobalInterface>().isSelected;

		// Acts only on a change. Both values start false, so isAIControlled stays false until a
		// human has taken control and then released it.
		if (lastIsControlled != isControlled) {
			if(isControlled) {
				print("****************** CRANE NOW CONTROLLED BY HUMAN");
				isAIControlled = false;
			} else {
				print("*****************  CRANE NOW AUTONOMOUS");
				isAIControlled = true;
			}
		}
		
		ManageCameras();
		
		if (CarriedContainer != null)
		{
		
			// Once a container has been held for more than 0.1 s, the proxy collider becomes
			// solid. The delay lets physics move objects out of the collider first.
			if (ImplementContProxyColl.isTrigger == true)
			{
				
				if (Time.time - pickTime <= 0.1f)
				{
					// do nothing, give time for physics things to move outside of collider
				}
				else
				{
					ImplementContProxyColl.isTrigger = false;
				}
				
			}
			
		}
		
		lastIsControlled = isControlled;
	}


	
	/// <summary>
	/// MoveCart, MoveHook, ShiftHook and MoveCrane only store a value. HandleControls applies it on
	/// each physics step, scaled by Time.fixedDeltaTime.
	/// </summary>
	public virtual void MoveCart(float movement) {
		controls.cartMovement = movement;
	}

	
	public virtual void MoveHook(float movement) {
		controls.hookMovement = movement;
	}

	
	public virtual void ShiftHook (float movement) {
		controls.hookShift = movement;
	}

	
	/// <summary>
	/// One call both closes and opens the clamp, depending on whether a container is held.
	/// </summary>
	public virtual void Pickup ()
	{
		if (CarriedContainer != null)
		{
			DropContainer();
		}
		else
		{
			AttemptContainerPickup();
		}
	}
	
	/// <summary>
	/// Only cameramode persists, because ManageCameras re-applies the camera choice from it on
	/// every Update.
	/// </summary>
	public virtual void CameraSwap()
	{
		if (cameramode == 0)
		{
			cameramode = 1;
			ExternalCamera.camera.enabled = false;
			CabinCamera.camera.enabled = true;
		}
		else
		{
			cameramode = 0;
			ExternalCamera.camera.enabled = true;
			CabinCamera.camera.enabled = false;
		}
	}

	
	
	/// <summary>
	/// Rotates the cabin camera 0.15 degrees per input unit, pitch first and then yaw, in its own
	/// local space.
	/// </summary>
	public virtual void Look(float ud, float lr)
	{
		CabinCamera.transform.Rotate(new Vector3(0.15f * ud, 0, 0));
		CabinCamera.transform.Rotate(new Vector3(0, 0.15f * lr, 0));
	}
	

	
	public virtual void MoveCrane (float movement) {
		controls.shift = movement;
	}
	
	
	public virtual void HandleControls ()
	{
	
		float lastFold = controls.fold;
		
		// Keyboard and axis input are read only when the crane is not AI-controlled; the shift,
		// hook and cart values below apply in both modes.
		if (isAIControlled == false)
		{
			
			// Any non-zero axis value pitches the camera by a fixed 0.15 degrees, whatever its
			// size.
			float ls = Input.GetAxis("CraneImplement");
			
			if (ls > 0)
			{
				CabinCamera.transform.Rotate(new Vector3(-0.15f, 0, 0));
			}
			else if (ls < 0)
			{
				CabinCamera.transform.Rotate(new Vector3(0.15f, 0, 0));
			}


			// foldDrive is reset on each step. N is checked after V, so when both keys are held N
			// wins with -0.02.
			controls.foldDrive = 0;
			if (Input.GetKey(KeyCode.V))
			{
				controls.foldDrive = 0.02f;
			}
			
			if (Input.GetKey(KeyCode.N))
			{
				controls.foldDrive = -0.02f;
			}
			



			// This also scrubs boomDown from tm, but the fold block below sets the same clip time
			// from controls.fold later in this call, so that value is the one left in place.
			if (Input.GetKey(KeyCode.V))
			{
				
				anim["boomDown"].time = tm;
				tm += 0.02f;
				
				if(tm >= 4.9f)
				{
					tm = 4.9f;
				}
				
				print(tm);
			}
			
			if (Input.GetKey(KeyCode.N))
			{
				
				anim["boomDown"].time = tm;
				tm -= 0.02f;
				
				if(tm <= 0)
				{
					tm = 0;
				}
				
				print(tm);
			}
			

		}

		// Example: fold 4.999 with foldDrive -0.02 gives 4.979. The result is clamped to 0..4.999
		// and then written to the boom clip time.
		if (controls.foldDrive != 0)
		{
			
			controls.fold = controls.fold + controls.foldDrive;
			
			if(controls.fold < 0)
			{
				controls.fold = 0;
			}
			
			if (controls.fold > 4.999f)
			{
				controls.fold = 4.999f;
			}

			anim["boomDown"].time = controls.fold;
		}
		



		// The crane travels along local z between 100 and 800. The bound is checked before the
		// move, so the crane can overshoot by one step: z 799.9 with shift 10 and fixedDeltaTime
		// 0.02 ends at 800.1, and then it stops.
		if (controls.shift > 0)
		{
			if (theCrane.localPosition.z < 800)
			{
				
				float finalZ = theCrane.localPosition.z + (controls.shift * Time.fixedDeltaTime);
				
				var pos_z = theCrane.localPosition; pos_z.z = finalZ; theCrane.localPosition = pos_z;
			}		
		}
		
		if (controls.shift < 0)
		{
			if (theCrane.localPosition.z > 100)
			{
				
				float finalZ = theCrane.localPosition.z + (controls.shift * Time.fixedDeltaTime);
				
				var pos_z = theCrane.localPosition; pos_z.z = finalZ; theCrane.localPosition = pos_z;
			}		
		}



		// Inputs of 0.1 or less are ignored. Both hook sides move by the same amount, and only the
		// left side's z, between -2.8 and -1.8, gates the move, with the same one-step overshoot.
		if (Mathf.Abs(controls.hookShift) > 0.1f)
		{
			if (controls.hookShift > 0)
			{
				if (hookLeftSide.localPosition.z < -1.8f)
				{
					float finalZ = hookLeftSide.localPosition.z + (controls.hookShift * Time.fixedDeltaTime);
					
					Vector3 sideMovement = hookLeftSide.localPosition;
					sideMovement.z = finalZ; hookLeftSide.localPosition = sideMovement;
					
					float finalZb = hookRightSide.localPosition.z + (controls.hookShift * Time.fixedDeltaTime);
					
					Vector3 sideMovementb = hookRightSide.localPosition;
					sideMovementb.z = finalZb; hookRightSide.localPosition = sideMovementb;
				}		
			}
		
			if (controls.hookShift < 0)
			{
				if (hookLeftSide.localPosition.z > -2.8f)
				{
					
					float finalZ = hookLeftSide.localPosition.z + (controls.hookShift * Time.fixedDeltaTime);
					
					Vector3 sideMovement = hookLeftSide.localPosition;
					sideMovement.z = finalZ; hookLeftSide.localPosition = sideMovement;
					
					float finalZb = hookRightSide.localPosition.z + (controls.hookShift * Time.fixedDeltaTime);
					
					Vector3 sideMovementb = hookRightSide.localPosition;
					sideMovementb.z = finalZb; hookRightSide.localPosition = sideMovementb;
					
				}		
			}
		}
		
		



		// Changes the cable length (the joint limit) and clamps it to 7.5..32.65. Length plus hook
		// height then sets the slack state: above 64.2 the cable is slack and a lengthening step
		// is undone, and below 63.8 a shortening step is undone. The hook has no parent here, so
		// its local y is its world y. Example: limit 20 with hook y 44.5 gives 64.5, which is
		// slack.
		if (Mathf.Abs(controls.hookMovement) > 0.1f)
		{
			float oldJointVal = theJoint.linearLimit.limit;
			

			float finalY = theJoint.linearLimit.limit + (controls.hookMovement * Time.fixedDeltaTime);
			
			var limit_y = theJoint.linearLimit; limit_y.limit = finalY; theJoint.linearLimit = limit_y;
			
			if (theJoint.linearLimit.limit < 7.5f)
			{
				float finalYb = 7.5f;
				var limit_min = theJoint.linearLimit; limit_min.limit = finalYb; theJoint.linearLimit = limit_min;
			}
			
			if (theJoint.linearLimit.limit > 32.65f)
			{
				float finalYb = 32.65f;
				var limit_max = theJoint.linearLimit; limit_max.limit = finalYb; theJoint.linearLimit = limit_max;
			}
			
			
			noTension = false;


					if (theJoint.linearLimit.limit + hook.transform.localPosition.y > 64.2f)
					{
						noTension = true;
						
			
						if (controls.hookMovement > 0)
						{
							var limit_old = theJoint.linearLimit; limit_old.limit = oldJointVal; theJoint.linearLimit = limit_old;
						}
						

					}
					else if (theJoint.linearLimit.limit + hook.transform.localPosition.y < 63.8f)
					{
							
						if (controls.hookMovement < 0)
						{
							var limit_old = theJoint.linearLimit; limit_old.limit = oldJointVal; theJoint.linearLimit = limit_old;
						}
					}

			
		}


		
		bool HandleAnim = false;
		
		// The cart moves opposite to the sign of cartMovement and is clamped to x -55..26, a span
		// of 81.
		if (Mathf.Abs(controls.cartMovement) > 0.01f)
		{
			float finalX = wholeCart.localPosition.x - (controls.cartMovement * Time.fixedDeltaTime);
			
			Vector3 cartPosition = wholeCart.localPosition;
			cartPosition.x = finalX; wholeCart.localPosition = cartPosition;
			
			if (wholeCart.localPosition.x < -55)
			{
				float minX = -55;
				
				Vector3 sideMovement = wholeCart.localPosition;
				sideMovement.x = minX; wholeCart.localPosition = sideMovement;
			}
			
			if (wholeCart.localPosition.x > 26)
			{
				float maxX = 26;
				
				Vector3 sideMovement = wholeCart.localPosition;
				sideMovement.x = maxX; wholeCart.localPosition = sideMovement;
			}
			
			HandleAnim = true;
		}
		
		if (HandleAnim == true)
		{
		
			// Maps cart travel onto the 13.35-long cart clip. With the origin at 26 and the cart
			// at -14.5, normTime is 40.5/81 = 0.5, giving time 6.675.
			float normTime = (cabinOriginX-wholeCart.localPosition.x)/81;			
			
			anim["cartMovement"].time = 13.35f * normTime;
			
		}



	}
	
	
	
	/// <summary>
	/// With the camera active, the implement camera is always on, plus either the external or the
	/// cabin camera according to cameramode.
	/// </summary>
	public virtual void ManageCameras()
	{
		if (isCameraActive == false)
		{
			CabinCamera.camera.enabled = false;
			ImplementCamera.camera.enabled = false;
			ExternalCamera.camera.enabled = false;
		}
		else
		{
			ImplementCamera.camera.enabled = true;
			
			if (cameramode == 0)
			{
				ExternalCamera.camera.enabled = true;
				CabinCamera.camera.enabled = false;
			}
			else
			{
				ExternalCamera.camera.enabled = false;
				CabinCamera.camera.enabled = true;
			}
		}
	}
	
	
	
	/// <summary>
	/// Called from FixedUpdate on every step while selected; it does nothing here.
	/// </summary>
	public virtual void HandleSelection () {}
	


	/// <summary>
	/// Called from FixedUpdate on every step while not selected; it does nothing here.
	/// </summary>
	public virtual void DeSelect () {}
	
	
	
	
	
	public virtual void AttemptContainerPickup ()
	{
		bool Pickup = false;
		
		GameObject FrontLeftContainerColliderID = null;
		GameObject FrontRightContainerColliderID = null;
		GameObject BackLeftContainerColliderID = null;
		GameObject BackRightContainerColliderID = null;
		
		print("Closing Clamp / Attempting Pickup");
		Pickup = false;

		// Each clamp's ImplementClamp reports which object it is touching, if any.
		FrontLeftContainerColliderID = FrontLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
		FrontRightContainerColliderID = FrontRightClamp.GetComponent<ImplementClamp>().AttachedTo;
		BackLeftContainerColliderID = BackLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
		BackRightContainerColliderID = BackRightClamp.GetComponent<ImplementClamp>().AttachedTo;
		
		if (BackRightContainerColliderID != null &&
		    BackLeftContainerColliderID != null &&
		    FrontLeftContainerColliderID != null &&
		    FrontRightContainerColliderID != null &&
		    BackRightContainerColliderID.GetInstanceID() == BackLeftContainerColliderID.GetInstanceID() &&
		    FrontLeftContainerColliderID.GetInstanceID() == FrontRightContainerColliderID.GetInstanceID() &&
		    FrontLeftContainerColliderID.GetInstanceID() == BackRightContainerColliderID.GetInstanceID()) // Check if all clamp values are the same
		{
			// The container must have a Rigidbody and a Collider. It becomes kinematic and a
			// trigger, then rides the hook as a child carrying CarriedContainerBehavior.
			CarriedContainer = FrontLeftContainerColliderID;
			print("Picked up" + CarriedContainer.GetInstanceID());
			
			CarriedContainer.GetComponent<Rigidbody>().isKinematic = true;
			CarriedContainer.GetComponent<Collider>().isTrigger = true;
			
			CarriedContainer.transform.parent = hook.transform;
			CarriedContainer.AddComponent(typeof(CarriedContainerBehavior));
			
			audio.PlayOneShot(aclip_Lock);
			
			Pickup = true;
			
			// Update waits 0.1 s from this time before making the proxy collider solid.
			pickTime = Time.time;
		}
		
		
		if (!Pickup) {
			// Any failed lock, whether a clamp is empty or the clamps disagree, only plays the
			// no-lock sound.
			audio.PlayOneShot(aclip_NoLock);
		}
		
		
		
	}
	
	public virtual void DropContainer ()
	{
		print("Opening Clamp / Dropping Container");
		
		if (CarriedContainer != null)
		{
			// The proxy becomes a trigger so it doesn't push the released container. Update makes
			// it solid again only 0.1 s after a later pickup.
			ImplementContProxyColl.isTrigger = true;

			// enable container
			CarriedContainer.transform.parent = null;
			
			// Undoes each change made at pickup, so the container falls under physics again.
			Destroy(CarriedContainer.GetComponent(typeof(CarriedContainerBehavior)));
			
			CarriedContainer.GetComponent<Rigidbody>().isKinematic = false;
			CarriedContainer.GetComponent<Collider>().isTrigger = false;
			
			CarriedContainer = null;
		}
	}
	
	

	
	public virtual void FixedUpdate ()
	{
		// Movement applies only while a human or the AI flag holds control.
		if (isControlled || isAIControlled)
		{
			HandleControls();
		}
		
		if (isSelected)
		{
			HandleSelection();
		}
		else
		{
			DeSelect();
		}
		
		float saveFloat = theJoint.linearLimit.limit;
		var jointLimit = theJoint.linearLimit; jointLimit.limit = saveFloat; theJoint.linearLimit = jointLimit;


		GameObject FrontLeftContainerColliderID = null;
		GameObject FrontRightContainerColliderID = null;
		GameObject BackLeftContainerColliderID = null;
		GameObject BackRightContainerColliderID = null;
		
		// Each clamp is tested with Unity's object truth check, which is false for null or
		// destroyed objects. The indicators update only when all four clamps touch something, even
		// if the objects differ.
		FrontLeftContainerColliderID = FrontLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
		if (FrontLeftContainerColliderID)
		{
			
			FrontRightContainerColliderID = FrontRightClamp.GetComponent<ImplementClamp>().AttachedTo;
			if (FrontRightContainerColliderID)
			{
				
				BackLeftContainerColliderID = BackLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
				if (BackLeftContainerColliderID)
				{
					
					BackRightContainerColliderID = BackRightClamp.GetComponent<ImplementClamp>().AttachedTo;
					if (BackRightContainerColliderID)
					{
						
						float difference;
						float cta;
						difference = hookLeftSide.position.y - BackLeftContainerColliderID.transform.position.y;
						
						// Maps the vertical gap between the hook's left side and the back-left
						// container linearly: a gap of 2.3 gives 1, 2.6 gives 0, and cta is
						// clamped to 0..1. Example: a gap of 2.45 gives 0.5, turning the
						// indicators by 30 degrees.
						cta = 1 - ((difference - 2.3f)/0.3f);
						
						
						if (cta < 0)
						{
							cta = 0;
						}
						
						if (cta > 1)
						{
							cta = 1;
						}
						
						// Alternating signs turn the indicator pairs in opposite directions, up to
						// 60 degrees.
						float finalRot = -cta * 60;
						
						Vector3 rot = lockIndicator1.localEulerAngles;
						rot.y = finalRot; lockIndicator1.localEulerAngles = rot;		
						
						
						float finalRot2 = cta * 60;
						
						Vector3 rot2 = lockIndicator2.localEulerAngles;
						rot2.y = finalRot2; lockIndicator2.localEulerAngles = rot2;
						
						
						float finalRot3 = -cta * 60;
						
						Vector3 rot3 = lockIndicator3.localEulerAngles;
						rot3.y = finalRot3; lockIndicator3.localEulerAngles = rot3;		
						
						
						
						float finalRot4 = cta * 60;
						
						Vector3 rot4 = lockIndicator4.localEulerAngles;
						rot4.y = finalRot4; lockIndicator4.localEulerAngles = rot4;
					}
					
				}
				
			}
			
		}


		
		Vector3 finalPos = new Vector3();
		
		Transform hookTransform = null;
		hookTransform = (Transform)hook.GetComponent(typeof(Transform));
		
		// The slack cable runs from the fixed cart anchor through points at 0.75 and 0.875 of the
		// sum of the anchor and hook points, offset by 1 on x and then on z, so the line bends.
		// Positions are in the cart's local space.
		if (noTension)
		{
			Vector3 anchor = new Vector3(-3.6f, 2.13f, 1.6f);
			
			Vector3 hookPos = new Vector3();
			Vector3 setPos = new Vector3();
			
			// The cable attaches 1.9 units above the hook's origin.
			hookPos	= hookTransform.TransformPoint(0f, 1.9f, 0f);
			hookPos = wholeCart.InverseTransformPoint(hookPos);
			
			mainLineR.SetVertexCount(4);
			mainLineR.SetPosition(0, anchor);
			
			setPos = ((3) * (anchor + hookPos)/4);
			setPos.x = setPos.x + 1;
			
			mainLineR.SetPosition(1, setPos);
			
			setPos = ((3.5f) * (anchor + hookPos)/4);
			setPos.z = setPos.z + 1;
			
			mainLineR.SetPosition(2, setPos);
			
			mainLineR.SetPosition(3, hookPos);
		}
		else
		{
			mainLineR.SetVertexCount(2);
			mainLineR.SetPosition(0, new Vector3(-3.6f, 2.13f, 1.6f));
			
			Vector3 hookPos = new Vector3();
			
			hookPos	= hookTransform.TransformPoint(0f, 1.9f, 0f);
			hookPos = wholeCart.InverseTransformPoint(hookPos);
			mainLineR.SetPosition(1, hookPos);
		}
		

		// Sixteen points are given in the crane's local space, zig-zagging cart, hook, hook, cart:
		// the first eight use the front set (cart z 4, hook z 2.9), and the rest use the back set
		// (cart z -0.8, hook z near -2.9).
		lineR.SetVertexCount(16);
		
		// Front Line
		finalPos = wholeCart.TransformPoint(-1.66f, 2.13f, 4);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(0,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(0.6f, 2.59f, 2.9f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(1,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(0.03f, 2.59f, 2.9f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(2,finalPos);
		
		
		
		finalPos = wholeCart.TransformPoint(-2.58f, 2.13f, 4);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(3,finalPos);
		
		
		finalPos = wholeCart.TransformPoint(-4.5f, 2.13f, 4);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(4,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(-0.03f, 2.59f, 2.9f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(5,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(-0.6f, 2.6f, 2.9f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(6,finalPos);
		
		
		finalPos = wholeCart.TransformPoint(-5.5f, 2.13f, 4);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(7,finalPos);
		
		
		finalPos = wholeCart.TransformPoint(-5.5f, 2.13f, -0.8f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(8,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(-0.6f, 2.59f, -2.9f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(9,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(-0.03f, 2.6f, -2.9f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(10,finalPos);
		
		
		finalPos = wholeCart.TransformPoint(-5.16f, 2.13f, -0.8f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(11,finalPos);
		
		
		finalPos = wholeCart.TransformPoint(-2.6f, 2.13f, -0.8f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(12,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(0.06f, 2.59f, -2.87f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(13,finalPos);
		
		
		finalPos = hookTransform.TransformPoint(0.63f, 2.59f, -2.87f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(14,finalPos);
		
		
		finalPos = wholeCart.TransformPoint(-1.63f, 2.12f, -0.8f);
		finalPos = theCrane.InverseTransformPoint(finalPos);
		lineR.SetPosition(15,finalPos);
	}
}
