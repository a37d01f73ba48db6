/*
 * Reads a text asset of named sections and uses it to populate the port scene when the component
 * wakes. ParseConfigFile cuts the file into sections and hands each one to a per-kind parser. Each
 * parser fills its info object and returns 0 on success or a negative code. Awake then spawns yard
 * container stacks, ships with their deck containers, cranes and vehicles from those objects, and
 * registers drivable machines with the camera control and Globals. Order matters: the per-block
 * stack counters in Globals are built before any yard container is placed, and cranes fill the
 * first Drivables slots before straddles read slots 0 and 1.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class SimInit : MonoBehaviour
{
	/// <summary>
	/// Configuration text; ParseConfigFile splits it on '\n' into lines.
	/// </summary>
	public TextAsset myFile;
	/// <summary>
	/// Indexed directly by the type numbers from the config (yard Type lines and ship spec type
	/// groups), so every such number must be a valid index here.
	/// </summary>
	public Transform[] contTemplate;
	public Transform ship1Template;
	public Transform reachStackerTemplate;
	public Transform tractorTemplate;
	public Transform chassisTemplate;
	public Transform straddleTemplate;
	public Transform craneTemplate;
	/// <summary>
	/// Must carry a GlobalCameraControl; Awake replaces its Drivables array and fills it with the
	/// spawned cranes, reach stackers, tractors and straddles.
	/// </summary>
	public GameObject globCamControlGO;
	/// <summary>
	/// Set to true only as the last step of Awake, after every object has been spawned.
	/// </summary>
	public bool initfinished;

	/// <summary>
	/// Copies the non-empty tokens into a new dynamic Array in their original order, e.g.
	/// ["a","","b"] gives ["a","b"]; the parsers run it after splitting, then convert the result
	/// back to string[].
	/// </summary>
	public virtual Array ClearEmpties(string[] tokens)
	{
		Array retval = new Array();
		int i = 0;
		while (i < tokens.Length)
		{
			if (tokens[i].Length > 0)
			{
				retval.Add(tokens[i]);
			}
			i = i + 1;
		}
		return retval;
	}


	//,item: 0 rows, 1 cols, 2 heights, 3 types
	//,num1: first value in array
	//,num2: last value in array,  -1 if the first num is the only number
	public virtual void ShipAddContainerSpec(ShipContSpec ship, int item, int num1, int num2)
	{
		// rng is the count of consecutive integers from num1 to num2 inclusive, e.g. num1=3,
		// num2=6 gives rng=4 and the values {3,4,5,6}. If num2 is exactly num1-1, rng is 0 and the
		// array is empty. If num2 is smaller still, the negative size makes the array allocation
		// throw, and checked arithmetic throws on overflow.
		int rng = 0;
		int runs = 0;
		if (num2 < 0)
		{
			rng = 1;
			num2 = num1;
		}
		else
		{
			rng = checked(1 + num2 - num1);
		}
		// Any item other than 0 to 3 returns without changing ship.
		if (item == 0)
		{
			ship.contRows = new int[rng];
			runs = 0;
			while (runs < rng)
			{
				ship.contRows[runs] = runs + num1;
				runs = runs + 1;
			}
			return;
		}
		if (item == 1)
		{
			ship.contCols = new int[rng];
			runs = 0;
			while (runs < rng)
			{
				ship.contCols[runs] = runs + num1;
				runs = runs + 1;
			}
			return;
		}
		if (item == 2)
		{
			ship.contHei = new int[rng];
			runs = 0;
			while (runs < rng)
			{
				ship.contHei[runs] = runs + num1;
				runs = runs + 1;
			}
			return;
		}
		if (item == 3)
		{
			ship.contTypes = new int[rng];
			runs = 0;
			while (runs < rng)
			{
				ship.contTypes[runs] = runs + num1;
				runs = runs + 1;
			}
			return;
		}
	}
	/// <summary>
	/// Returns 0 on success. It returns -1 for a Containers line without exactly one value or a
	/// "..." with no number before it, -2 for a Position line without three values, and -3 for a
	/// Heading line without one value. Without a Heading line, initHdg stays at -0.1.
	/// </summary>
	public virtual int ParseShip(object name, object datalines, ShipParseInfo ship)
	{
		int i = 0;
		int tokenIdx = 0;
		string[] tokens = null;
		Array contSpecs = new Array();
		ship.initPos.x = 0;
		ship.initPos.y = 0;
		ship.initPos.z = 0;
		ship.initHdg = -0.1f;
		i = 0;
		// datalines is late-bound, so its length and elements are read through runtime services;
		// each element is one line of the section, split on spaces.
		while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(datalines, "length"))))
		{
			tokens = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(datalines, string.Empty, new object[] { i }), "Split", new object[] { ' ', StringSplitOptions.RemoveEmptyEntries }, typeof(MonoBehaviour)), typeof(string[]));
			tokens = (string[])ClearEmpties(tokens).ToBuiltin(typeof(string));
			if (tokens.Length > 0 && tokens[0] == "Containers")
			{
				if (tokens.Length != 2)
				{
					return -1;
				}
				ship.numContainers = int.Parse(tokens[1]);
			}
			if (tokens.Length > 0 && tokens[0] == "Position")
			{
				if (tokens.Length != 4)
				{
					return -2;
				}
				ship.initPos.x = (float)double.Parse(tokens[1]);
				ship.initPos.y = (float)double.Parse(tokens[2]);
				ship.initPos.z = (float)double.Parse(tokens[3]);
			}
			if (tokens.Length > 0 && tokens[0] == "Heading")
			{
				if (tokens.Length != 2)
				{
					return -3;
				}
				ship.initHdg = (float)double.Parse(tokens[1]);
			}
			// Numbers fill four groups in order: rows, columns, heights, then types. "a ... b"
			// gives a range; a lone number gives one value. Example: "ContainerSpec 1 ... 4 2 1
			// ... 3 0" gives rows {1,2,3,4}, cols {2}, heights {1,2,3} and types {0}. Awake reads
			// all four arrays, so each spec line should supply four groups; a fifth group is
			// passed as item 4 and ignored.
			if (tokens.Length > 0 && tokens[0] == "ContainerSpec")
			{
				int whichType = 0;
				int first = -1;
				int last = -1;
				bool dotDotDot = false;
				ShipContSpec contSpec = new ShipContSpec();
				tokenIdx = 1;
				while (tokenIdx < tokens.Length)
				{
					if (tokens[tokenIdx] == "...")
					{
						// A range marker needs a start value already pending.
						if (first < 0)
						{
							print("Error1");
							return -1;
						}
						dotDotDot = true;
					}
					else 
					{
						if (dotDotDot)
						{
							last = int.Parse(tokens[tokenIdx]);
							ShipAddContainerSpec(contSpec, whichType, first, last);
							whichType = whichType + 1;
							first = -1;
							last = -1;
							dotDotDot = false;
						}
						else 
						{
							if (first < 0)
							{
								first = int.Parse(tokens[tokenIdx]);
							}
							else 
							{
								// A second plain number closes the pending group as a single value
								// and starts a new pending value.
								ShipAddContainerSpec(contSpec, whichType, first, first);
								whichType = whichType + 1;
								first = int.Parse(tokens[tokenIdx]);
							}
						}
					}
					tokenIdx = tokenIdx + 1;
				}
				// Flushes a single value still pending at the end of the line; first=0 counts as
				// pending, so type 0 works.
				if (first > -1)
				{
					ShipAddContainerSpec(contSpec, whichType, first, first);
				}
				contSpecs.Push(contSpec);
			}
			i = i + 1;
		}
		// Copies the dynamic list into the typed array, one entry per ContainerSpec line, in file
		// order.
		ship.contSpecs = new ShipContSpec[contSpecs.length];
		i = 0;
		while (i < contSpecs.length)
		{
			ship.contSpecs[i] = (ShipContSpec)RuntimeServices.Coerce(contSpecs[i], typeof(ShipContSpec));
			i = i + 1;
		}
		return 0;
	}
	/// <summary>
	/// Reads only Position (three values, else -2) and Heading (one value, else -3); other lines
	/// are ignored. The defaults are the origin and a heading of -0.1 when those lines are absent.
	/// </summary>
	public virtual int ParseVehicle(object name, object datalines, VehicleParseInfo veh)
	{
		int i = 0;
		string[] tokens = null;
		veh.initPos.x = 0;
		veh.initPos.y = 0;
		veh.initPos.z = 0;
		veh.initHdg = -0.1f;
		i = 0;
		while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(datalines, "length"))))
		{
			tokens = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(datalines, string.Empty, new object[] { i }), "Split", new object[] { ' ', StringSplitOptions.RemoveEmptyEntries }, typeof(MonoBehaviour)), typeof(string[]));
			tokens = (string[])ClearEmpties(tokens).ToBuiltin(typeof(string));
			if (tokens.Length > 0 && tokens[0] == "Position")
			{
				if (tokens.Length != 4)
				{
					return -2;
				}
				veh.initPos.x = (float)double.Parse(tokens[1]);
				veh.initPos.y = (float)double.Parse(tokens[2]);
				veh.initPos.z = (float)double.Parse(tokens[3]);
			}
			if (tokens.Length > 0 && tokens[0] == "Heading")
			{
				if (tokens.Length != 2)
				{
					return -3;
				}
				veh.initHdg = (float)double.Parse(tokens[1]);
			}
			i = i + 1;
		}
		return 0;
	}
	/// <summary>
	/// Stores the section tag as the crane name. Position takes one value, the z coordinate; Model
	/// takes one integer. Either line with the wrong number of values returns -2. Without a
	/// Position line, initPos keeps whatever CraneParseInfo starts with.
	/// </summary>
	public virtual int ParseCrane(object name, object datalines, CraneParseInfo crane)
	{
		int i = 0;
		string[] tokens = null;
		crane.name = (string)RuntimeServices.Coerce(name, typeof(string));
		i = 0;
		while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(datalines, "length"))))
		{
			tokens = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(datalines, string.Empty, new object[] { i }), "Split", new object[] { ' ', StringSplitOptions.RemoveEmptyEntries }, typeof(MonoBehaviour)), typeof(string[]));
			tokens = (string[])ClearEmpties(tokens).ToBuiltin(typeof(string));
			if (tokens.Length > 0 && tokens[0] == "Position")
			{
				if (tokens.Length != 2)
				{
					return -2;
				}
				crane.initPos.z = (float)double.Parse(tokens[1]);
				// z is clamped into [410, 820], e.g. 300 becomes 410 and 900 becomes 820. The
				// negated comparisons also send NaN to 410, because every comparison with NaN is
				// false. x and y are then fixed whatever the line says.
				if (!(crane.initPos.z >= 410f))
				{
					crane.initPos.z = 410f;
				}
				if (!(crane.initPos.z <= 820f))
				{
					crane.initPos.z = 820f;
				}
				crane.initPos.x = 112.7f;
				crane.initPos.y = 32f;
			}
			if (tokens.Length > 0 && tokens[0] == "Model")
			{
				if (tokens.Length != 2)
				{
					return -2;
				}
				crane.model = int.Parse(tokens[1]);
			}
			i = i + 1;
		}
		return 0;
	}
	/// <summary>
	/// Removes spaces and tabs. Because nsw starts as null, input with no other characters (empty
	/// or all whitespace) returns null instead of "".
	/// </summary>
	public virtual string NoSpaces(string word)
	{
		string nsw = null;
		int i = 0;
		while (i < word.Length)
		{
			if (word[i] != ' ' && word[i] != '\t')
			{
				nsw = nsw + word[i];
			}
			i = i + 1;
		}
		return nsw;
	}
	/// <summary>
	/// Appends the integers in tokens[1..] to numbers, skipping tokens[0], which holds the label. A
	/// "..." arms a range that runs from the last pushed value + 1 up to the next number, so "Row 1
	/// ... 4 7" gives 1,2,3,4,7. If that next number is not larger than the last one, the range
	/// adds nothing.
	/// </summary>
	private void ParseNumRange(string[] tokens, Array numbers)
	{
		bool wildcard = false;
		int i = 0;
		int i0 = 0;
		i = 1;
		while (i < tokens.Length)
		{
			if (tokens[i].Length > 0)
			{
				string t = NoSpaces(tokens[i]);
				if (t != "...")
				{
					int num = 0;
					bool err = false;
					// Tokens that fail to parse are skipped. This includes a null from NoSpaces,
					// since int.Parse throws on null. An armed range stays armed until the next
					// valid number.
					try
					{
						num = int.Parse(t);
					}
					catch (Exception)
					{
						err = true;
					}
					if (err)
					{
						i = i + 1;
						continue;
					}
					if (wildcard)
					{
						object lastNum = numbers[numbers.length - 1];
						i0 = RuntimeServices.UnboxInt32(lastNum) + 1;
						while (i0 <= num)
						{
							numbers.Push(i0);
							i0 = i0 + 1;
						}
						wildcard = false;
					}
					else 
					{
						numbers.Push(num);
					}
				}
				else 
				{
					wildcard = true;
				}
			}
			i = i + 1;
		}
	}
	/// <summary>
	/// Each Block, Row, Col or Type line replaces the matching array, so a later line with the same
	/// label wins. The cRow buffer is cleared after each copy so the next line starts empty. An
	/// "End" line stops early. The method always returns 0, and Awake reads all four arrays, so
	/// each container section should set every one of them.
	/// </summary>
	public virtual int ParseContainers(object name, object datalines, ContParseInfo cont)
	{
		int i = 0;
		int l = 0;
		string[] tokens = null;
		string label = null;
		Array cRow = new Array();
		i = 0;
		while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(datalines, "length"))))
		{
			tokens = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(datalines, string.Empty, new object[] { i }), "Split", new object[] { ' ', StringSplitOptions.RemoveEmptyEntries }, typeof(MonoBehaviour)), typeof(string[]));
			tokens = (string[])ClearEmpties(tokens).ToBuiltin(typeof(string));
			if (tokens.Length > 0)
			{
				label = NoSpaces(tokens[0]);
				if (label == "End")
				{
					return 0;
				}
				if (label == "Block")
				{
					ParseNumRange(tokens, cRow);
					cont.blocks = new int[cRow.length];
					l = 0;
					while (l < cRow.length)
					{
						cont.blocks[l] = RuntimeServices.UnboxInt32(cRow[l]);
						l = l + 1;
					}
					cRow.Clear();
				}
				else 
				{
					if (label == "Row")
					{
						ParseNumRange(tokens, cRow);
						cont.rows = new int[cRow.length];
						l = 0;
						while (l < cRow.length)
						{
							cont.rows[l] = RuntimeServices.UnboxInt32(cRow[l]);
							l = l + 1;
						}
						cRow.Clear();
					}
					else 
					{
						if (label == "Col")
						{
							ParseNumRange(tokens, cRow);
							cont.cols = new int[cRow.length];
							l = 0;
							while (l < cRow.length)
							{
								cont.cols[l] = RuntimeServices.UnboxInt32(cRow[l]);
								l = l + 1;
							}
							cRow.Clear();
						}
						else 
						{
							if (label == "Type")
							{
								ParseNumRange(tokens, cRow);
								cont.types = new int[cRow.length];
								l = 0;
								while (l < cRow.length)
								{
									cont.types[l] = RuntimeServices.UnboxInt32(cRow[l]);
									l = l + 1;
								}
								cRow.Clear();
							}
						}
					}
				}
			}
			i = i + 1;
		}
		return 0;
	}
	/// <summary>
	/// A line whose first space-separated token is one of the seven section keywords opens a
	/// section, and its second token becomes the tag. The lines after the header, up to and
	/// including the first one starting with "End" (or to the end of the file), are collected and
	/// passed to the matching parser. A parse failure is only reported; the info object is still
	/// added to its list. The method returns -1 when a header is the last line or has no tag;
	/// sections parsed before that stay in the lists.
	/// </summary>
	public virtual int ParseConfigFile(Array cranes, Array ships, Array reachStackers, Array tractors, Array chassis, Array straddles, Array conts)
	{
		int i = 0;
		string[] strLines = null;
		strLines = myFile.text.Split(new char[] { "\n"[0] });
		string[] tokens = null;
		Array simLines = new Array();
		string nameToken = null;
		string tag = null;
		int result = 0;
		int inTag = 0;
		i = 0;
		while (i < strLines.Length)
		{
			tokens = strLines[i].Split(new char[] { " "[0] });
			if (tokens.Length > 0 && tokens[0] == "Ship" || tokens[0] == "ReachStacker" || tokens[0] == "PortTractor" || tokens[0] == "Chassis" || tokens[0] == "Straddle" || tokens[0] == "Containers" || tokens[0] == "Crane")
			{
				i = i + 1;
				if (i >= strLines.Length)
				{
					return -1;
				}
				if (tokens.Length < 2)
				{
					return -1;
				}
				nameToken = tokens[0];
				tag = tokens[1];
				inTag = 0;
				while (inTag == 0)
				{
					// The header line is not part of simLines, but the End line is.
					simLines.Push(strLines[i]);
					if (strLines[i].Length >= 3 && strLines[i].Substring(0, 3) == "End")
					{
						inTag = 1;
					}
					i = i + 1;
					if (i >= strLines.Length)
					{
						inTag = 1;
					}
				}
				if (nameToken == "Containers")
				{
					ContParseInfo c = new ContParseInfo();
					result = ParseContainers(tag, simLines, c);
					if (result < 0)
					{
						Debug.Log("Container parse failed for " + tag + " code=" + result);
					}
					conts.Add(c);
				}
				else 
				{
					if (nameToken == "Crane")
					{
						CraneParseInfo c = new CraneParseInfo();
						result = ParseCrane(tag, simLines, c);
						if (result < 0)
						{
							Debug.Log("Crane parse failed for " + tag + " code=" + result);
						}
						cranes.Add(c);
					}
					else 
					{
						if (nameToken == "Ship")
						{
							ShipParseInfo s = new ShipParseInfo();
							result = ParseShip(tag, simLines, s);
							if (result < 0)
							{
								Debug.Log("Ship parsing failed for " + tag + " code=" + result);
							}
							ships.Add(s);
						}
						else 
						{
							if (nameToken == "ReachStacker")
							{
								VehicleParseInfo v = new VehicleParseInfo();
								result = ParseVehicle(tag, simLines, v);
								if (result < 0)
								{
									Debug.Log("Reach stacker parsing failed for " + tag + " code=" + result);
								}
								reachStackers.Add(v);
							}
							else 
							{
								if (nameToken == "PortTractor")
								{
									VehicleParseInfo v = new VehicleParseInfo();
									result = ParseVehicle(tag, simLines, v);
									if (result < 0)
									{
										Debug.Log("Tractor parsing failed for " + tag + " code=" + result);
									}
									tractors.Add(v);
								}
								else 
								{
									if (nameToken == "Straddle")
									{
										VehicleParseInfo v = new VehicleParseInfo();
										result = ParseVehicle(tag, simLines, v);
										if (result < 0)
										{
											print("Parse error in straddle carrier");
										}
										straddles.Add(v);
									}
									else 
									{
										if (nameToken == "Chassis")
										{
											VehicleParseInfo v = new VehicleParseInfo();
											result = ParseVehicle(tag, simLines, v);
											if (result < 0)
											{
												Debug.Log("Chassis parsing failed for " + tag + " code=" + result);
											}
											chassis.Add(v);
										}
									}
								}
							}
						}
					}
				}
				// After collection, i already points past the End line. Stepping back by one
				// cancels the increment below, so that next line is still checked for a header;
				// without it, a section starting right after End would be missed.
				simLines.Clear();
				i = i - 1;
			}
			i = i + 1;
		}
		return 0;
	}
	public virtual void Awake()
	{
		Array parsedCranes = new Array();
		Array parsedShips = new Array();
		Array parsedReachStackers = new Array();
		Array parsedTractors = new Array();
		Array parsedChassis = new Array();
		Array parsedStraddles = new Array();
		Array parsedConts = new Array();
		Quaternion contHdg = default(Quaternion);
		// Globals is found anywhere in the scene here, while the add calls further down use the
		// Globals component on this GameObject.
		Globals G = (Globals)UnityEngine.Object.FindObjectOfType(typeof(Globals));
		Vector3 cp = default(Vector3);
		int i = 0;
		int j = 0;
		int z = 0;
		int k = 0;
		int l = 0;
		// Ten per-block stack counters are created. Config block numbers are 1-based, so yard
		// Block values must be 1 to 10.
		G.g_Cont = new Array();
		i = 0;
		while (i < 10)
		{
			ContBlock block = new ContBlock(i);
			G.g_Cont.Add(block);
			i = i + 1;
		}
		// The return code is not checked; whatever sections were parsed are spawned.
		ParseConfigFile(parsedCranes, parsedShips, parsedReachStackers, parsedTractors, parsedChassis, parsedStraddles, parsedConts);
		i = 0;
		int nrVehicles = 0;
		int drivableIdx = 0;
		int col = 0;
		int blk = 0;
		int row = 0;
		int stackHeight = 0;
		int rn = 0;
		int ctyp = 0;
		// One slot per registered machine, plus one spare. Chassis are left out because they are
		// never added to Drivables.
		nrVehicles = checked(parsedReachStackers.length + parsedTractors.length + parsedStraddles.length + parsedCranes.length);
		RuntimeServices.SetProperty(globCamControlGO.GetComponent(typeof(GlobalCameraControl)), "Drivables", new Transform[nrVehicles + 1]);
		drivableIdx = 0;
		print("Have " + parsedReachStackers.length.ToString() + " reach stackers " + parsedTractors.length.ToString() + "  tractors " + parsedConts.length.ToString() + " container sets ");
		print("Have " + parsedCranes.length.ToString() + " cranes");
		// Parent for the yard containers only; ship containers are spawned unparented.
		GameObject liveCont = new GameObject();
		liveCont.name = "LiveContainers";
		i = 0;
		float contSize = 0;
		Transform newCont = null;
		while (i < parsedConts.length)
		{
			ContParseInfo contInfo = (ContParseInfo)parsedConts[i];
			contHdg = Quaternion.Euler(0, 90, 0);
			j = 0;
			while (j < contInfo.blocks.Length)
			{
				k = 0;
				while (k < contInfo.rows.Length)
				{
					l = 0;
					while (l < contInfo.cols.Length)
					{
						// Rows and columns are also converted from the config's 1-based numbers to
						// 0-based indices into the block counters.
						blk = contInfo.blocks[j] - 1;
						row = contInfo.rows[k] - 1;
						col = contInfo.cols[l] - 1;
						// Random.value lies in [0,1], so this gives 1 to 3 containers, and 4 only
						// when the value is exactly 1. For example, 0.5 → 2.5 → 2.
						stackHeight = checked((int)(UnityEngine.Random.value * 3 + 1));
						rn = 0;
						while (rn < stackHeight)
						{
							// The cell counter is incremented before it is read, so the first
							// container in a cell gets level 1. Counters persist across container
							// sets, so overlapping sets stack on top of each other instead of
							// colliding.
							object contRow = RuntimeServices.GetSlice(G.g_Cont[blk], "rows", new object[] { row });
							RuntimeServices.SetSlice(contRow, "cols", new object[] { col, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(contRow, "cols", new object[] { col }), 1) });
							z = RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(contRow, "cols", new object[] { col }));
							cp = G.CalcContainerPosition(contInfo.blocks[j], contInfo.rows[k], contInfo.cols[l], z);
							contHdg = G.CalcContainerOrientation(contInfo.blocks[j], contInfo.rows[k], contInfo.cols[l]);
							contSize = UnityEngine.Random.value;
							if (contInfo.types.Length == 1)
							{
								ctyp = contInfo.types[0];
							}
							else 
							{
								// Picks an index by rounding. With 3 types: 0.2→0.4→0, 0.6→1.2→1,
								// 0.9→1.8→2. So the first and last entries each get about half the
								// share of a middle one.
								ctyp = contInfo.types[Mathf.RoundToInt(contSize * (contInfo.types.Length - 1))];
							}
							newCont = (Transform)UnityEngine.Object.Instantiate(contTemplate[ctyp], cp, contHdg);
							newCont.parent = liveCont.transform;
							rn = rn + 1;
						}
						l = l + 1;
					}
					k = k + 1;
				}
				j = j + 1;
			}
			i = i + 1;
		}
		i = 0;
		while (i < parsedShips.length)
		{
			ShipParseInfo shipInfo = (ShipParseInfo)parsedShips[i];
			// A heading in degrees becomes a facing along (cos h, 0, sin h): 0 faces +x and 90
			// faces +z. The -0.1 default is almost exactly +x.
			contHdg = Quaternion.LookRotation(new Vector3(Mathf.Cos(Mathf.Deg2Rad * shipInfo.initHdg), 0, Mathf.Sin(Mathf.Deg2Rad * shipInfo.initHdg)));
			Transform newShip = (Transform)UnityEngine.Object.Instantiate(ship1Template, new Vector3(shipInfo.initPos.x, shipInfo.initPos.y, shipInfo.initPos.z), contHdg);
			newShip.name = "Ship" + (i + 1).ToString();
			FillContainer fillScript = (FillContainer)newShip.GetComponent(typeof(FillContainer));
			int cspec = 0;
			int shipRow = 0;
			int shipCol = 0;
			int shipLevel = 0;
			int cnpick = 0;
			cspec = 0;
			while (cspec < shipInfo.contSpecs.Length)
			{
				ShipContSpec spec = shipInfo.contSpecs[cspec];
				contHdg = Quaternion.Euler(0, 0, 0);
				j = 0;
				while (j < spec.contRows.Length)
				{
					k = 0;
					while (k < spec.contCols.Length)
					{
						shipRow = spec.contRows[j];
						shipCol = spec.contCols[k];
						l = 0;
						while (l < spec.contHei.Length)
						{
							shipLevel = spec.contHei[l];
							// FillContainer gives a position in the ship's local space;
							// TransformPoint puts it in world space using the ship's spawned
							// position and heading. These containers keep identity rotation.
							cp = fillScript.ContainerPosition(shipRow, shipCol, shipLevel);
							cp = newShip.TransformPoint(cp);
							if (spec.contTypes.Length == 1)
							{
								cnpick = spec.contTypes[0];
							}
							else 
							{
								// Same rounding pick as for the yard, so the end entries of the
								// type list come up half as often as the middle ones.
								cnpick = spec.contTypes[Mathf.RoundToInt(UnityEngine.Random.value * (spec.contTypes.Length - 1))];
							}
							UnityEngine.Object.Instantiate(contTemplate[cnpick], cp, contHdg);
							l = l + 1;
						}
						k = k + 1;
					}
					j = j + 1;
				}
				cspec = cspec + 1;
			}
			i = i + 1;
		}
		i = 0;
		while (i < parsedCranes.length)
		{
			CraneParseInfo craneInfo = (CraneParseInfo)parsedCranes[i];
			Transform newCrane = null;
			int CraneModel = 0;
			contHdg = Quaternion.identity;
			newCrane = (Transform)UnityEngine.Object.Instantiate(craneTemplate, new Vector3(craneInfo.initPos.x, craneInfo.initPos.y, craneInfo.initPos.z), contHdg);
			newCrane.name = (string)RuntimeServices.Coerce(craneInfo.name, typeof(string));
			// Model is 1-based in the config and clamped to brand indices 0 to 4, e.g. Model 7 → 4
			// and Model 0 → 0.
			CraneModel = craneInfo.model - 1;
			if (CraneModel < 0)
			{
				CraneModel = 0;
			}
			if (CraneModel > 4)
			{
				CraneModel = 4;
			}
			RuntimeServices.SetProperty(newCrane.GetComponent(typeof(CraneControl)), "brandSelect", CraneModel);
			RuntimeServices.SetProperty(newCrane.GetComponent(typeof(CraneControl)), "mustLoad", true);
			// Each crane gets its own odd load row: 1, 3, 5, ... by crane order.
			RuntimeServices.SetProperty(newCrane.GetComponent(typeof(CraneControl)), "loadRow", checked(1 + i * 2));
			// Cranes take the first Drivables slots in file order; the straddle loop below depends
			// on this.
			RuntimeServices.SetSlice(globCamControlGO.GetComponent(typeof(GlobalCameraControl)), "Drivables", new object[] { drivableIdx, newCrane });
			drivableIdx = drivableIdx + 1;
			// addCrane is called late-bound on the Globals component of this GameObject.
			UnityRuntimeServices.Invoke(GetComponent(typeof(Globals)), "addCrane", new object[] { newCrane }, typeof(MonoBehaviour));
			i = i + 1;
		}
		i = 0;
		Transform newReachStacker = null;
		while (i < parsedReachStackers.length)
		{
			VehicleParseInfo vehInfo = (VehicleParseInfo)parsedReachStackers[i];
			contHdg = Quaternion.LookRotation(new Vector3(Mathf.Cos(Mathf.Deg2Rad * vehInfo.initHdg), 0, Mathf.Sin(Mathf.Deg2Rad * vehInfo.initHdg)));
			newReachStacker = (Transform)UnityEngine.Object.Instantiate(reachStackerTemplate, new Vector3(vehInfo.initPos.x, vehInfo.initPos.y, vehInfo.initPos.z), contHdg);
			RuntimeServices.SetSlice(globCamControlGO.GetComponent(typeof(GlobalCameraControl)), "Drivables", new object[] { drivableIdx, newReachStacker });
			drivableIdx = drivableIdx + 1;
			UnityRuntimeServices.Invoke(GetComponent(typeof(Globals)), "addVehicle", new object[] { newReachStacker }, typeof(MonoBehaviour));
			i = i + 1;
		}
		i = 0;
		Transform newTractor = null;
		while (i < parsedTractors.length)
		{
			VehicleParseInfo vehInfo = (VehicleParseInfo)parsedTractors[i];
			contHdg = Quaternion.LookRotation(new Vector3(Mathf.Cos(Mathf.Deg2Rad * vehInfo.initHdg), 0, Mathf.Sin(Mathf.Deg2Rad * vehInfo.initHdg)));
			newTractor = (Transform)UnityEngine.Object.Instantiate(tractorTemplate, new Vector3(vehInfo.initPos.x, vehInfo.initPos.y, vehInfo.initPos.z), contHdg);
			RuntimeServices.SetSlice(globCamControlGO.GetComponent(typeof(GlobalCameraControl)), "Drivables", new object[] { drivableIdx, newTractor });
			drivableIdx = drivableIdx + 1;
			UnityRuntimeServices.Invoke(GetComponent(typeof(Globals)), "addVehicle", new object[] { newTractor }, typeof(MonoBehaviour));
			i = i + 1;
		}
		i = 0;
		while (i < parsedChassis.length)
		{
			VehicleParseInfo vehInfo = (VehicleParseInfo)parsedChassis[i];
			contHdg = Quaternion.LookRotation(new Vector3(Mathf.Cos(Mathf.Deg2Rad * vehInfo.initHdg), 0, Mathf.Sin(Mathf.Deg2Rad * vehInfo.initHdg)));
			// Chassis are only spawned; they are not registered as drivable and not passed to
			// Globals.
			UnityEngine.Object.Instantiate(chassisTemplate, new Vector3(vehInfo.initPos.x, vehInfo.initPos.y, vehInfo.initPos.z), contHdg);
			i = i + 1;
		}
		i = 0;
		Transform newStraddle = null;
		while (i < parsedStraddles.length)
		{
			VehicleParseInfo vehInfo = (VehicleParseInfo)parsedStraddles[i];
			contHdg = Quaternion.LookRotation(new Vector3(Mathf.Cos(Mathf.Deg2Rad * vehInfo.initHdg), 0, Mathf.Sin(Mathf.Deg2Rad * vehInfo.initHdg)));
			newStraddle = (Transform)UnityEngine.Object.Instantiate(straddleTemplate, new Vector3(vehInfo.initPos.x, vehInfo.initPos.y, vehInfo.initPos.z), contHdg);
			RuntimeServices.SetSlice(globCamControlGO.GetComponent(typeof(GlobalCameraControl)), "Drivables", new object[] { drivableIdx, newStraddle });
			// Straddles alternate: even ones are assigned CraneA with Drivables slot 0, odd ones
			// CraneB with slot 1. Those slots hold the first two cranes only when at least two
			// cranes were parsed.
			if (i % 2 == 0)
			{
				RuntimeServices.SetProperty(newStraddle.GetComponent(typeof(StraddleAI)), "myCrane", "CraneA");
				RuntimeServices.SetProperty(newStraddle.GetComponent(typeof(StraddleAI)), "theCrane", RuntimeServices.GetSlice(globCamControlGO.GetComponent(typeof(GlobalCameraControl)), "Drivables", new object[] { 0 }));
			}
			else 
			{
				RuntimeServices.SetProperty(newStraddle.GetComponent(typeof(StraddleAI)), "myCrane", "CraneB");
				RuntimeServices.SetProperty(newStraddle.GetComponent(typeof(StraddleAI)), "theCrane", RuntimeServices.GetSlice(globCamControlGO.GetComponent(typeof(GlobalCameraControl)), "Drivables", new object[] { 1 }));
			}
			drivableIdx = drivableIdx + 1;
			UnityRuntimeServices.Invoke(GetComponent(typeof(Globals)), "addVehicle", new object[] { newStraddle }, typeof(MonoBehaviour));
			// SetGlobals is called after the straddle has been registered with Globals through
			// addVehicle.
			UnityRuntimeServices.Invoke(newStraddle.GetComponent(typeof(StraddleAI)), "SetGlobals", new object[] { GetComponent(typeof(Globals)) }, typeof(MonoBehaviour));
			i = i + 1;
		}
		initfinished = true;
	}
}
