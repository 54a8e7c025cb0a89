/*
 * Builds a car in the scene from a CarInfo record and swaps its parts. Every object comes from
 * SpawnManager pools, and TableManager tables decide which prefab and texture each part uses.
 * Spawn fetches the car root, then calls SpawnParts, SpawnWindow, SpawnNameBoard and SpawnWheel in
 * that order; CarTune repeats the same four steps on a car already in the scene. The steps share
 * state through fields: the CarBody transform parents the body panels and window, the name board
 * anchors found on the front and rear panels receive the boards, and SpawnWheel binds wheels to
 * sockets on those panels. DespawnCar hands parts back to the pool, while CopyCarInfo and
 * GetDefaultCar only build CarInfo records.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;
using GlobalDefine;

public class CarSpawner : MonoBehaviour
{
	/// <summary>
	/// Anchor named F_NameBoard on the current front panel, set by SpawnParts and read by
	/// SpawnNameBoard; it keeps the value from the most recent SpawnParts call, so SpawnNameBoard
	/// must follow SpawnParts for the same car.
	/// </summary>
	Transform m_FrontNameBoardPoint = null;
	/// <summary>
	/// Rear counterpart of the front anchor, taken from the B_NameBoard child of the rear panel.
	/// </summary>
	Transform m_RearNameBoardPoint = null;
	/// <summary>
	/// CarBody child of the car being built, set by Spawn or CarTune before any part step;
	/// SpawnParts and SpawnWindow parent their objects to it.
	/// </summary>
	Transform m_CarBody = null;

	/// <summary>
	/// Each of these Resources roots is both the folder passed to SpawnManager for a prefab and the
	/// prefix of that part's "/Texture/" folder for Resources.Load.
	/// </summary>
	string m_DirCarBody = "Car/CarBody";
	string m_DirCarWindow = "Car/Window";
	string m_DirCarWheel = "Car/Wheel";
	string m_DirCarNameBoard = "Car/NameBoard";
	/// <summary>
	/// Decal textures sit directly under this folder, with no Texture subfolder.
	/// </summary>
	string m_DirCarPattern = "Car/Pattern";

	/// <summary>
	/// Returns the same CarInfo it was given, with m_Car and the part references filled in; if the
	/// root spawn fails or has no CarBody child, no parts are made. isLobby picks the _Lobby prefab
	/// variant and decides whether wheel suspensions get their rotation reset.
	/// </summary>
	public CarInfo Spawn(CarInfo carInfo,bool isLobby = true)
	{
		//풀을 사용하자
		carInfo.m_Car = SpawnCar(carInfo, isLobby);

		if(carInfo.m_Car)
		{
			// Stored in the shared field so SpawnParts and SpawnWindow can parent to it.
			m_CarBody = carInfo.m_Car.FindChild("CarBody");
			if(m_CarBody)
			{
				//메인파츠
				m_CarBody.localRotation = Quaternion.identity;

				// Order matters here: SpawnParts sets the name board anchors and the front and
				// rear panels that SpawnNameBoard and SpawnWheel attach to.
				SpawnParts(carInfo);

				SpawnWindow(carInfo);

				SpawnNameBoard(carInfo);

				SpawnWheel(carInfo, isLobby);
			}
		}

		return carInfo;
	}

	/// <summary>
	/// Re-dresses a car already in the scene after its part names, color or pattern change; unlike
	/// Spawn it neither fetches a new root nor resets CarBody rotation. Each step hands back the
	/// part it replaces, so repeated calls do not pile up objects.
	/// </summary>
	public CarInfo CarTune(CarInfo carInfo, bool isLobby = true)
	{
		if(carInfo.m_Car)
		{
			m_CarBody = carInfo.m_Car.FindChild("CarBody");
			if(m_CarBody)
			{
				SpawnParts(carInfo);

				SpawnWindow(carInfo);

				SpawnNameBoard(carInfo);

				SpawnWheel(carInfo, isLobby);
			}
		}

		return carInfo;
	}

	/// <summary>
	/// Returns the four body panels, four wheels, window and both name boards to the CarParts pool
	/// and clears each reference, so later calls see empty slots; the car root in m_Car is not
	/// touched. Null slots are skipped, so a second call does nothing.
	/// </summary>
	public CarInfo DespawnCar(CarInfo car)
	{
		if(car.m_CarParts.m_Front != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Front);
			car.m_CarParts.m_Front = null;
		}
		if(car.m_CarParts.m_Side != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Side);
			car.m_CarParts.m_Side = null;
		}
		if(car.m_CarParts.m_Rear != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Rear);
			car.m_CarParts.m_Rear = null;
		}
		if(car.m_CarParts.m_Top != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Top);
			car.m_CarParts.m_Top = null;
		}

		if(car.m_CarWheels.m_WheelFL != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelFL);
			car.m_CarWheels.m_WheelFL = null;
		}
		if(car.m_CarWheels.m_WheelFR != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelFR);
			car.m_CarWheels.m_WheelFR = null;
		}
		if(car.m_CarWheels.m_WheelRL != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelRL);
			car.m_CarWheels.m_WheelRL = null;
		}
		if(car.m_CarWheels.m_WheelRR != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelRR);
			car.m_CarWheels.m_WheelRR = null;
		}

		if(car.m_CarParts.m_Window != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Window);
			car.m_CarParts.m_Window = null;
		}

		if(car.m_CarParts.m_NameBoardFront != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_NameBoardFront);
			car.m_CarParts.m_NameBoardFront = null;
		}
		if(car.m_CarParts.m_NameBoardRear != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_NameBoardRear);
			car.m_CarParts.m_NameBoardRear = null;
		}

		return car;
	}

	/// <summary>
	/// Spawns the car root from the Car pool in Car/CarBody/&lt;m_CarType&gt;. For example,
	/// m_PrefabName P and m_CarType T with isLobby true request prefab P_Lobby from Car/CarBody/T;
	/// with isLobby false they request P.
	/// </summary>
	Transform SpawnCar(CarInfo car,bool isLobby = true)
	{
		string prefabName = car.m_PrefabName;
		if(isLobby)
		{
			prefabName += "_Lobby";
		}
		return SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("Car",prefabName,m_DirCarBody + "/" + car.m_CarType);
	}

	/// <summary>
	/// Looks up the window record by m_CarPartsName.m_Window, spawns its Object prefab at the
	/// CarBody origin and textures it from Car/Window/Texture/&lt;Texture&gt;. The old window goes
	/// back to the pool only after the new one spawned, so a failed spawn leaves the previous
	/// window in place.
	/// </summary>
	void SpawnWindow(CarInfo car)
	{
		TBCarCommonParts data =  SingletonMonoBehaviour<TableManager>.Instance.GetCarCommonParts(car.m_CarPartsName.m_Window);

		Transform spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",data.Object,m_DirCarWindow);
		if(spawnedObj)
		{
			if(car.m_CarParts.m_Window != null)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Window);				
				car.m_CarParts.m_Window = null;
			}

			car.m_CarParts.m_Window = spawnedObj;
			car.m_CarParts.m_Window.parent = m_CarBody;
			car.m_CarParts.m_Window.localPosition = Vector3.zero;
			car.m_CarParts.m_Window.localRotation = Quaternion.identity;
			car.m_CarParts.m_Window.localScale = Vector3.one;

			// Reading .material gives this renderer its own material instance, so the texture
			// change does not reach other objects sharing the prefab's material.
			Material mat = car.m_CarParts.m_Window.GetComponent<MeshRenderer>().material;
			mat.SetTexture("_MainTex", Resources.Load(m_DirCarWindow + "/Texture/" + data.Texture) as Texture);


		}
	}


	/// <summary>
	/// Spawns the same name board prefab twice, once under the front anchor and once under the rear
	/// anchor, and gives both the same texture, label text and label color. Each side is handled on
	/// its own: if one spawn fails, that side keeps its previous board.
	/// </summary>
	void SpawnNameBoard(CarInfo car)
	{
		TBCarCommonParts data =  SingletonMonoBehaviour<TableManager>.Instance.GetCarCommonParts(car.m_CarPartsName.m_NameBoard);

		Transform spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",data.Object,m_DirCarNameBoard);
		if(spawnedObj)
		{
			if(car.m_CarParts.m_NameBoardFront != null)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_NameBoardFront);
				car.m_CarParts.m_NameBoardFront = null;
			}

			car.m_CarParts.m_NameBoardFront = spawnedObj;
			// The anchor is the F_NameBoard child of the front panel found by SpawnParts.
			car.m_CarParts.m_NameBoardFront.parent = m_FrontNameBoardPoint;
			car.m_CarParts.m_NameBoardFront.localPosition = Vector3.zero;
			car.m_CarParts.m_NameBoardFront.localRotation = Quaternion.identity;
			car.m_CarParts.m_NameBoardFront.localScale = Vector3.one;

			Material mat = car.m_CarParts.m_NameBoardFront.GetComponent<MeshRenderer>().material;
			mat.SetTexture("_MainTex", Resources.Load(m_DirCarNameBoard + "/Texture/" + data.Texture) as Texture);


			// The label text comes from GameManager's UserInfo.m_Username rather than from the
			// CarInfo, so every car built here shows the same name.
			TextMesh txtMesh = car.m_CarParts.m_NameBoardFront.FindChild("NameLabel").GetComponent<TextMesh>();
			txtMesh.text = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_Username;



			// m_NameBoardColor holds four "|"-separated floats read as r, g, b, a; for example
			// "1|0.5|0|1" gives Color(1, 0.5, 0, 1). InvariantCulture makes the dot the decimal
			// mark whatever the device locale. Fewer than four fields throws
			// IndexOutOfRangeException, and a non-numeric field throws FormatException.
			string[] strColor = car.m_CarPartsName.m_NameBoardColor.Split('|');
			float r = float.Parse(strColor[0], CultureInfo.InvariantCulture);
			float g = float.Parse(strColor[1], CultureInfo.InvariantCulture);
			float b = float.Parse(strColor[2], CultureInfo.InvariantCulture);
			float a = float.Parse(strColor[3], CultureInfo.InvariantCulture);
			Color nameLabelColor = new Color(r,g,b,a);

			// The color goes on the TextMesh's own renderer material, separate from the board
			// material textured above.
			mat = txtMesh.GetComponent<MeshRenderer>().material;
			mat.SetColor("_Color", nameLabelColor);

		}

		// Second copy for the rear; it uses the same data record, so front and rear boards always
		// match.
		spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",data.Object,m_DirCarNameBoard);
		if(spawnedObj)
		{
			if(car.m_CarParts.m_NameBoardRear != null)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_NameBoardRear);
				car.m_CarParts.m_NameBoardRear = null;
			}

			car.m_CarParts.m_NameBoardRear = spawnedObj;
			// The rear anchor is the B_NameBoard child of the rear panel.
			car.m_CarParts.m_NameBoardRear.parent = m_RearNameBoardPoint;
			car.m_CarParts.m_NameBoardRear.localPosition = Vector3.zero;
			car.m_CarParts.m_NameBoardRear.localRotation = Quaternion.identity;
			car.m_CarParts.m_NameBoardRear.localScale = Vector3.one;

			Material mat = car.m_CarParts.m_NameBoardRear.GetComponent<MeshRenderer>().material;
			mat.SetTexture("_MainTex", Resources.Load(m_DirCarNameBoard + "/Texture/" + data.Texture) as Texture);


			TextMesh txtMesh = car.m_CarParts.m_NameBoardRear.FindChild("NameLabel").GetComponent<TextMesh>();
			txtMesh.text = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_Username;



			string[] strColor = car.m_CarPartsName.m_NameBoardColor.Split('|');
			float r = float.Parse(strColor[0], CultureInfo.InvariantCulture);
			float g = float.Parse(strColor[1], CultureInfo.InvariantCulture);
			float b = float.Parse(strColor[2], CultureInfo.InvariantCulture);
			float a = float.Parse(strColor[3], CultureInfo.InvariantCulture);
			Color nameLabelColor = new Color(r,g,b,a);

			mat = txtMesh.GetComponent<MeshRenderer>().material;
			mat.SetColor("_Color", nameLabelColor);

		}



	}

	/// <summary>
	/// Spawns one wheel mesh per corner and hangs it inside the car's suspension hierarchy. For
	/// each corner, the suspension transform from CarPartsConnection is first moved onto a socket
	/// of the current front or rear panel. The mesh then goes under the suspension's wheel/rim
	/// child. The sockets are FL_wheel and FR_wheel on the front panel and BL_wheel and BR_wheel on
	/// the rear, so SpawnParts must run first.
	/// </summary>
	void SpawnWheel(CarInfo car,bool isLobby = true)
	{
		TBCarCommonParts data =  SingletonMonoBehaviour<TableManager>.Instance.GetCarCommonParts(car.m_CarPartsName.m_Wheel);
		// The tuning row for this wheel is the first Wheel entry of this car type whose List
		// equals the wheel record's Idx; it only supplies PrefabSize for the wheel scale. With no
		// match wheelTuningData stays null.
		List<TBCarTunning> tuningWheelList = SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType,"Wheel");
		TBCarTunning wheelTuningData = null;
		if(tuningWheelList.Count > 0)
		{
			for(int i=0; i<tuningWheelList.Count; i++)
			{
				if(tuningWheelList[i].List == data.Idx)
				{
					wheelTuningData = tuningWheelList[i];
					break;
				}
			}
		}

		//front L
		Transform spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",data.Object,m_DirCarWheel);
		// As in the other steps, the previous front-left wheel is pooled only once a new one
		// exists.
		if(spawnedObj)
		{
			if(car.m_CarWheels.m_WheelFL != null)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelFL);
				car.m_CarWheels.m_WheelFL = null;
			}
			car.m_CarWheels.m_WheelFL = spawnedObj;

			Material mat = car.m_CarWheels.m_WheelFL.GetComponent<MeshRenderer>().material;
			mat.SetTexture("_MainTex", Resources.Load(m_DirCarWheel + "/Texture/" + data.Texture) as Texture);




			//Car의 서스펜션에서 바퀴Prefab을 연결하자
			//목표지점을 lastSpawnCarInfo.m_CarParts.m_Front에 FL_wheel에 넣자.

			Transform targetPoint = car.m_Car.GetComponent<CarPartsConnection>().m_CarSuspensionFL;
			if(targetPoint)
			{
				// Moving the suspension under the panel's socket makes the wheel follow whichever
				// front panel is fitted; if the socket is missing, the suspension keeps its
				// current parent and pose.
				Transform bindPoint = car.m_CarParts.m_Front.FindChild("FL_wheel");
				if(bindPoint)
				{
					targetPoint.parent = bindPoint;
					targetPoint.localPosition = Vector3.zero;
					// Outside the lobby the suspension keeps its local rotation; only lobby cars
					// get it reset to the socket's orientation.
					if(isLobby)
					{
						targetPoint.localRotation = Quaternion.identity;
					}
					targetPoint.localScale = Vector3.one;
				}


				Transform parentWheel = targetPoint.FindChild("wheel");

				// A rim holder is created under the suspension's wheel child the first time and
				// found by name on later tunes, so repeated tuning reuses one rim.
				Transform parentWheelRim = parentWheel.FindChild("rim");
				if(parentWheelRim == null)
				{
					parentWheelRim = new GameObject("rim").transform;
					parentWheelRim.parent = parentWheel;
					parentWheelRim.localPosition = Vector3.zero;
					parentWheelRim.localRotation = Quaternion.identity;
					parentWheelRim.localScale = Vector3.one;
				}

				car.m_CarWheels.m_WheelFL.parent = parentWheelRim;
				car.m_CarWheels.m_WheelFL.localPosition = Vector3.zero;
				car.m_CarWheels.m_WheelFL.localRotation = Quaternion.identity;


				// Scale comes from the tuning row only when PrefabSize is positive; for example,
				// PrefabSize 1.2 gives localScale (1.2, 1.2, 1.2), while 0, a negative value or no
				// row gives (1, 1, 1).
				float wheelScale = 1.0f;
				if(wheelTuningData != null && wheelTuningData.PrefabSize > 0.0f)
				{
					wheelScale = wheelTuningData.PrefabSize;
				}

				car.m_CarWheels.m_WheelFL.localScale = Vector3.one * wheelScale;





			}
		}





		//front R
		spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",data.Object,m_DirCarWheel);
		// Front-right repeats the front-left steps with m_CarSuspensionFR and the FR_wheel socket
		// on the front panel.
		if(spawnedObj)
		{
			if(car.m_CarWheels.m_WheelFR != null)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelFR);
				car.m_CarWheels.m_WheelFR = null;
			}
			car.m_CarWheels.m_WheelFR = spawnedObj;

			Material mat = car.m_CarWheels.m_WheelFR.GetComponent<MeshRenderer>().material;
			mat.SetTexture("_MainTex", Resources.Load(m_DirCarWheel + "/Texture/" + data.Texture) as Texture);


			//Car의 서스펜션에서 바퀴Prefab을 연결하자

			Transform targetPoint = car.m_Car.GetComponent<CarPartsConnection>().m_CarSuspensionFR;
			if(targetPoint)
			{
				Transform bindPoint = car.m_CarParts.m_Front.FindChild("FR_wheel");
				if(bindPoint)
				{
					targetPoint.parent = bindPoint;
					targetPoint.localPosition = Vector3.zero;
					if(isLobby)
					{
						targetPoint.localRotation = Quaternion.identity;
					}
					targetPoint.localScale = Vector3.one;
				}



				Transform parentWheel = targetPoint.FindChild("wheel");

				Transform parentWheelRim = parentWheel.FindChild("rim");
				if(parentWheelRim == null)
				{
					parentWheelRim = new GameObject("rim").transform;
					parentWheelRim.parent = parentWheel;
					parentWheelRim.localPosition = Vector3.zero;
					parentWheelRim.localRotation = Quaternion.identity;
					parentWheelRim.localScale = Vector3.one;
				}

				car.m_CarWheels.m_WheelFR.parent = parentWheelRim;
				car.m_CarWheels.m_WheelFR.localPosition = Vector3.zero;
				car.m_CarWheels.m_WheelFR.localRotation = Quaternion.identity;



				float wheelScale = 1.0f;
				if(wheelTuningData != null && wheelTuningData.PrefabSize > 0.0f)
				{
					wheelScale = wheelTuningData.PrefabSize;
				}
				car.m_CarWheels.m_WheelFR.localScale = Vector3.one * wheelScale;


			}


		}



		//RL
		spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",data.Object,m_DirCarWheel);
		// Rear wheels bind to sockets on the rear panel, so m_CarParts.m_Rear must already hold
		// the spawned rear panel.
		if(spawnedObj)
		{
			if(car.m_CarWheels.m_WheelRL != null)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelRL);
				car.m_CarWheels.m_WheelRL = null;
			}
			car.m_CarWheels.m_WheelRL = spawnedObj;

			Material mat = car.m_CarWheels.m_WheelRL.GetComponent<MeshRenderer>().material;
			mat.SetTexture("_MainTex", Resources.Load(m_DirCarWheel + "/Texture/" + data.Texture) as Texture);

			Transform targetPoint = car.m_Car.GetComponent<CarPartsConnection>().m_CarSuspensionRL;
			if(targetPoint)
			{
				Transform bindPoint = car.m_CarParts.m_Rear.FindChild("BL_wheel");
				if(bindPoint)
				{
					targetPoint.parent = bindPoint;
					targetPoint.localPosition = Vector3.zero;
					if(isLobby)
					{
						targetPoint.localRotation = Quaternion.identity;
					}
					targetPoint.localScale = Vector3.one;
				}



				Transform parentWheel = targetPoint.FindChild("wheel");

				Transform parentWheelRim = parentWheel.FindChild("rim");
				if(parentWheelRim == null)
				{
					parentWheelRim = new GameObject("rim").transform;
					parentWheelRim.parent = parentWheel;
					parentWheelRim.localPosition = Vector3.zero;
					parentWheelRim.localRotation = Quaternion.identity;
					parentWheelRim.localScale = Vector3.one;
				}

				car.m_CarWheels.m_WheelRL.parent = parentWheelRim;
				car.m_CarWheels.m_WheelRL.localPosition = Vector3.zero;
				car.m_CarWheels.m_WheelRL.localRotation = Quaternion.identity;
				car.m_CarWheels.m_WheelRL.localScale = Vector3.one;


				float wheelScale = 1.0f;
				if(wheelTuningData != null && wheelTuningData.PrefabSize > 0.0f)
				{
					wheelScale = wheelTuningData.PrefabSize;
				}
				car.m_CarWheels.m_WheelRL.localScale = Vector3.one * wheelScale;



			}
		}



		//RR
		spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",data.Object,m_DirCarWheel);
		// Rear-right uses m_CarSuspensionRR and the BR_wheel socket on the rear panel.
		if(spawnedObj)
		{
			if(car.m_CarWheels.m_WheelRR != null)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarWheels.m_WheelRR);
				car.m_CarWheels.m_WheelRR = null;
			}
			car.m_CarWheels.m_WheelRR = spawnedObj;

			Material mat = car.m_CarWheels.m_WheelRR.GetComponent<MeshRenderer>().material;
			mat.SetTexture("_MainTex", Resources.Load(m_DirCarWheel + "/Texture/" + data.Texture) as Texture);

			Transform targetPoint = car.m_Car.GetComponent<CarPartsConnection>().m_CarSuspensionRR;
			if(targetPoint)
			{
				Transform bindPoint = car.m_CarParts.m_Rear.FindChild("BR_wheel");
				if(bindPoint)
				{
					targetPoint.parent = bindPoint;
					targetPoint.localPosition = Vector3.zero;
					if(isLobby)
					{
						targetPoint.localRotation = Quaternion.identity;
					}
					targetPoint.localScale = Vector3.one;
				}



				Transform parentWheel = targetPoint.FindChild("wheel");

				Transform parentWheelRim = parentWheel.FindChild("rim");
				if(parentWheelRim == null)
				{
					parentWheelRim = new GameObject("rim").transform;
					parentWheelRim.parent = parentWheel;
					parentWheelRim.localPosition = Vector3.zero;
					parentWheelRim.localRotation = Quaternion.identity;
					parentWheelRim.localScale = Vector3.one;
				}

				car.m_CarWheels.m_WheelRR.parent = parentWheelRim;
				car.m_CarWheels.m_WheelRR.localPosition = Vector3.zero;
				car.m_CarWheels.m_WheelRR.localRotation = Quaternion.identity;


				float wheelScale = 1.0f;
				if(wheelTuningData != null && wheelTuningData.PrefabSize > 0.0f)
				{
					wheelScale = wheelTuningData.PrefabSize;
				}
				car.m_CarWheels.m_WheelRR.localScale = Vector3.one * wheelScale;

			}
		}

	}

	/// <summary>
	/// Replaces the four body panels (front, side, rear, top) and paints them from the body color
	/// record and the optional pattern. Unlike the other steps, each old panel is pooled before the
	/// new one is spawned, so a failed spawn leaves that slot null. Prefab and texture names are
	/// built from the car type, a panel letter (F, S, B, T) and the part name.
	/// </summary>
	void SpawnParts(CarInfo car)
	{
		// The color record is chosen by m_CarColor; its Front, Side, Back and Top entries are the
		// texture suffixes for each panel, and a null entry leaves that panel's material
		// untouched.
		TBCarBodyColor data = SingletonMonoBehaviour<TableManager>.Instance.GetCarBodyColor(car.m_CarColor);

		TBCarPattern pattern = null;
		// An empty or null pattern name leaves pattern null, so every panel whose color entry is
		// set gets its decal cleared.
		if(!string.IsNullOrEmpty(car.m_CarPartsName.m_Pattern))
		{
			pattern = SingletonMonoBehaviour<TableManager>.Instance.GetCarPattern(car.m_CarPartsName.m_Pattern);
		}

		if(car.m_CarParts.m_Front != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Front);
			car.m_CarParts.m_Front = null;
		}
		// For example, car type T, front part 02 and color entry Red spawn prefab T_F_02 from
		// Car/CarBody/T and load texture Car/CarBody/T/Texture/T_F_02_Red.
		string partsName = car.m_CarType + "_F_" + car.m_CarPartsName.m_Front;
		Transform spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",partsName,m_DirCarBody + "/" + car.m_CarType);
		if(spawnedObj)
		{
			car.m_CarParts.m_Front = spawnedObj;
			car.m_CarParts.m_Front.parent = m_CarBody;
			car.m_CarParts.m_Front.localPosition = Vector3.zero;
			car.m_CarParts.m_Front.localRotation = Quaternion.identity;
			car.m_CarParts.m_Front.localScale = Vector3.one;

			// Records the front name board anchor for SpawnNameBoard; it is null if this panel has
			// no F_NameBoard child.
			m_FrontNameBoardPoint = car.m_CarParts.m_Front.FindChild("F_NameBoard");

			if(data.Front != null)
			{
				Material mat = car.m_CarParts.m_Front.GetComponent<MeshRenderer>().material;
				mat.SetTexture("_MainTex", Resources.Load(m_DirCarBody + "/" + car.m_CarType + "/Texture/" + 
				                                          car.m_CarType + "_F_" + car.m_CarPartsName.m_Front + "_" + data.Front) as Texture);

				// The decal is cleared first so a pooled panel does not keep an earlier pattern;
				// it is set again only when the pattern flags this panel with 1.
				mat.SetTexture("_DecalTex", null);
				if(pattern != null && pattern.Front == 1)
				{
					mat.SetTexture("_DecalTex", Resources.Load(m_DirCarPattern + "/" + pattern.Texture) as Texture);
				}
			}
		}

		if(car.m_CarParts.m_Side != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Side);
			car.m_CarParts.m_Side = null;
		}

		// The side panel follows the same naming with the letter S and has no name board anchor.
		partsName = car.m_CarType + "_S_" + car.m_CarPartsName.m_Side;
		spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",partsName,m_DirCarBody + "/" + car.m_CarType);
		if(spawnedObj)
		{
			car.m_CarParts.m_Side = spawnedObj;
			car.m_CarParts.m_Side.parent = m_CarBody;
			car.m_CarParts.m_Side.localPosition = Vector3.zero;
			car.m_CarParts.m_Side.localRotation = Quaternion.identity;
			car.m_CarParts.m_Side.localScale = Vector3.one;

			if(data.Side != null)
			{
				Material mat = car.m_CarParts.m_Side.GetComponent<MeshRenderer>().material;
				mat.SetTexture("_MainTex", Resources.Load(m_DirCarBody + "/" + car.m_CarType + "/Texture/" + 
				                                          car.m_CarType + "_S_" + car.m_CarPartsName.m_Side + "_" + data.Side) as Texture);

				mat.SetTexture("_DecalTex", null);
				if(pattern != null && pattern.Side == 1)
				{
					mat.SetTexture("_DecalTex", Resources.Load(m_DirCarPattern + "/" + pattern.Texture) as Texture);
				}

			}		}





		if(car.m_CarParts.m_Rear != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Rear);
			car.m_CarParts.m_Rear = null;
		}

		// The rear panel uses the letter B, and its B_NameBoard child becomes the rear anchor.
		partsName = car.m_CarType + "_B_" + car.m_CarPartsName.m_Rear;
		spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",partsName,m_DirCarBody + "/" + car.m_CarType);
		if(spawnedObj)
		{
			car.m_CarParts.m_Rear = spawnedObj;
			car.m_CarParts.m_Rear.parent = m_CarBody;
			car.m_CarParts.m_Rear.localPosition = Vector3.zero;
			car.m_CarParts.m_Rear.localRotation = Quaternion.identity;
			car.m_CarParts.m_Rear.localScale = Vector3.one;

			m_RearNameBoardPoint = car.m_CarParts.m_Rear.FindChild("B_NameBoard");

			if(data.Back != null)
			{
				Material mat = car.m_CarParts.m_Rear.GetComponent<MeshRenderer>().material;
				mat.SetTexture("_MainTex", Resources.Load(m_DirCarBody + "/" + car.m_CarType + "/Texture/" + 
				                                          car.m_CarType + "_B_" + car.m_CarPartsName.m_Rear + "_" + data.Back) as Texture);

				mat.SetTexture("_DecalTex", null);
				if(pattern != null && pattern.Back == 1)
				{
					mat.SetTexture("_DecalTex", Resources.Load(m_DirCarPattern + "/" + pattern.Texture) as Texture);
				}
			}		}




		if(car.m_CarParts.m_Top != null)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("CarParts",car.m_CarParts.m_Top);
			car.m_CarParts.m_Top = null;
		}

		// The top panel uses the letter T and, like the side, has no anchor.
		partsName = car.m_CarType + "_T_" + car.m_CarPartsName.m_Top;
		spawnedObj = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("CarParts",partsName,m_DirCarBody + "/" + car.m_CarType);
		if(spawnedObj)
		{
			car.m_CarParts.m_Top = spawnedObj;
			car.m_CarParts.m_Top.parent = m_CarBody;
			car.m_CarParts.m_Top.localPosition = Vector3.zero;
			car.m_CarParts.m_Top.localRotation = Quaternion.identity;
			car.m_CarParts.m_Top.localScale = Vector3.one;

			if(data.Top != null)
			{
				Material mat = car.m_CarParts.m_Top.GetComponent<MeshRenderer>().material;
				mat.SetTexture("_MainTex", Resources.Load(m_DirCarBody + "/" + car.m_CarType + "/Texture/" + 
				                                          car.m_CarType + "_T_" + car.m_CarPartsName.m_Top + "_" + data.Top) as Texture);

				mat.SetTexture("_DecalTex", null);
				if(pattern != null && pattern.Top == 1)
				{
					mat.SetTexture("_DecalTex", Resources.Load(m_DirCarPattern + "/" + pattern.Texture) as Texture);
				}
			}		}







	}

	/// <summary>
	/// Builds a fresh CarInfo holding the ids, tuning, color, play point, part names, stats,
	/// mission fields and UID of currCarInfo. The spawned objects in m_Car, m_CarParts and
	/// m_CarWheels are not copied.
	/// </summary>
	public CarInfo CopyCarInfo(CarInfo currCarInfo)
	{
		CarInfo ret = new CarInfo();
		ret.m_Idx = currCarInfo.m_Idx;
		ret.m_SelectCar = currCarInfo.m_SelectCar;
		ret.m_CarType = currCarInfo.m_CarType;
		ret.m_PrefabName = currCarInfo.m_PrefabName;

		ret.m_TuneLevel = currCarInfo.m_TuneLevel;
		ret.m_TuneLevelExp = currCarInfo.m_TuneLevelExp;

		ret.m_TuneLevel = currCarInfo.m_TuneLevel;
		ret.m_TuneLevelExp = currCarInfo.m_TuneLevelExp;
		// The nested m_CarTune, m_CarPartsName and m_CarStat of ret are written field by field, so
		// they must already exist once new CarInfo() returns.
		ret.m_CarTune.m_TuneEventReservation = currCarInfo.m_CarTune.m_TuneEventReservation;

		ret.m_CarColor = currCarInfo.m_CarColor;
		ret.m_CarPlayPoint = currCarInfo.m_CarPlayPoint;
		ret.m_CarPlayPointLastGenTime = currCarInfo.m_CarPlayPointLastGenTime;

		ret.m_CarPartsName.m_Wheel = currCarInfo.m_CarPartsName.m_Wheel;
		ret.m_CarPartsName.m_Front = currCarInfo.m_CarPartsName.m_Front;
		ret.m_CarPartsName.m_Side = currCarInfo.m_CarPartsName.m_Side;
		ret.m_CarPartsName.m_Rear = currCarInfo.m_CarPartsName.m_Rear;
		ret.m_CarPartsName.m_Top = currCarInfo.m_CarPartsName.m_Top;
		ret.m_CarPartsName.m_Window = currCarInfo.m_CarPartsName.m_Window;

		ret.m_CarPartsName.m_NameBoard = currCarInfo.m_CarPartsName.m_NameBoard;
		ret.m_CarPartsName.m_Wheel = currCarInfo.m_CarPartsName.m_Wheel;
		ret.m_CarPartsName.m_NameBoardColor = currCarInfo.m_CarPartsName.m_NameBoardColor;
		ret.m_CarPartsName.m_Pattern = currCarInfo.m_CarPartsName.m_Pattern;

		ret.m_CarStat.m_FrontFrictionSpeed = currCarInfo.m_CarStat.m_FrontFrictionSpeed;
		ret.m_CarStat.m_SideFrictionSpeed = currCarInfo.m_CarStat.m_SideFrictionSpeed;
		ret.m_CarStat.m_RestoreHorizontalSpeed = currCarInfo.m_CarStat.m_RestoreHorizontalSpeed;
		ret.m_CarStat.m_StuntScore = currCarInfo.m_CarStat.m_StuntScore;
		ret.m_CarStat.m_EmblemScore = currCarInfo.m_CarStat.m_EmblemScore;

		ret.m_MissionProgress = currCarInfo.m_MissionProgress;
		ret.m_MissionComplete = currCarInfo.m_MissionComplete;
		ret.m_MissionNumber = currCarInfo.m_MissionNumber;

		ret.m_UID = currCarInfo.m_UID;

		return ret;
	}

	void Update()
	{
	}

	/// <summary>
	/// Builds the starting CarInfo for car table entry idx without spawning anything. The TBCar row
	/// gives type, play point and stats, and the TBCarBasicSet row for that type gives prefab,
	/// color and every part name. Tune level starts at 1 with 0 experience, and the mission fields
	/// and UID keep the values new CarInfo() gives them.
	/// </summary>
	public CarInfo GetDefaultCar(int idx)
	{
		CarInfo ret = new CarInfo();
		TBCar defaultCar = SingletonMonoBehaviour<TableManager>.Instance.GetCar(idx);

		ret.m_Idx = defaultCar.Idx;
		ret.m_CarType = defaultCar.Type;
		TBCarBasicSet defaultCarSetting = SingletonMonoBehaviour<TableManager>.Instance.GetCarBasic(ret.m_CarType);
		ret.m_PrefabName = defaultCarSetting.Prefab;
		ret.m_CarColor = defaultCarSetting.Color;
		ret.m_TuneLevel = 1;
		ret.m_TuneLevelExp = 0;
		ret.m_CarPlayPoint = defaultCar.PlayPoint;

		ret.m_CarPartsName.m_Wheel = defaultCarSetting.Wheel;
		ret.m_CarPartsName.m_Front = defaultCarSetting.Front;
		ret.m_CarPartsName.m_Side = defaultCarSetting.Side;
		// The table's Back column feeds m_Rear, which SpawnParts turns into the _B_ panel.
		ret.m_CarPartsName.m_Rear = defaultCarSetting.Back;
		ret.m_CarPartsName.m_Top = defaultCarSetting.Top;
		ret.m_CarPartsName.m_Window = defaultCarSetting.Window;

		ret.m_CarPartsName.m_NameBoard = defaultCarSetting.NameBoard;
		ret.m_CarPartsName.m_Wheel = defaultCarSetting.Wheel;
		ret.m_CarPartsName.m_NameBoardColor = defaultCarSetting.NameColor;
		ret.m_CarPartsName.m_Pattern = defaultCarSetting.Pattern;

		// The table stats map in order: Speed to front friction, Handling to side friction, Safety
		// to horizontal restore, then the stunt and emblem scores.
		ret.m_CarStat.m_FrontFrictionSpeed = defaultCar.Speed;
		ret.m_CarStat.m_SideFrictionSpeed = defaultCar.Handling;
		ret.m_CarStat.m_RestoreHorizontalSpeed = defaultCar.Safety;
		ret.m_CarStat.m_StuntScore = defaultCar.Stunt;
		ret.m_CarStat.m_EmblemScore = defaultCar.Emblem;

		return ret;
	}

}
