/*
 * Drives a camera through the SR camera control library. Awake initialises the dependency
 * container and the camera module facade; Start then uses that facade to build a rig around
 * cameraGo and a "Default" control, and gives the control two zoom actions and two move actions.
 * The zoom actions are driven by the scroll wheel and a pinch, and the move actions by keyboard
 * axes and one-finger drags. OnGUI adds a button that turns the main camera by 90 degrees of yaw.
 */
using SRRpgCameraControlLib;
using SRInputEventSystemLib;
using UnityEngine;
using System;

public class DemoScript : MonoBehaviour
{
	public GameObject cameraGo;

	public GameObject rpgRole1;
	public GameObject rpgRole2;

    public GameObject foucusGo;

    private ISRCameraRig _cameraRig = null;
    private ISRCameraControl _cameraCtrl = null;

    private ISRTargetObject targetObj = null;

    void Awake()
    {
        // Awake runs before Start, so both facades are ready before Start asks their factories for
        // a rig and a control.
        Autofac.DependencyInjection.Init();
        SRCameraModuleFacade.Init();
    }

    // Use this for initialization
    void Start()
    {
        SREventFacade.PlaybackInputModule.StartSystem("SRUnityInput", "");

        BindDoubleClickToObj();

        // The rig wraps cameraGo. OnCtrlRun sets this field right after AddComponent, and Start
        // only runs later, so the field is already filled by the time it is used here.
        _cameraRig = SRCameraModuleFacade.cameraRigFactory.Create("SRDefaultCameraRig");
        _cameraRig.SetCamera(cameraGo);
        _cameraRig.theoryPosition = new Vector3(0, 0, 0);
        _cameraRig.cameraType = SRECameraType.Perspective;

        _cameraCtrl = SRCameraModuleFacade.cameraControlManager.Create("Default");
        SRCameraModuleExtern.Active(_cameraCtrl);

        // The rig is given to the control before any action is added, so the actions have a camera
        // to act on.
        _cameraCtrl.SetCameraRig(_cameraRig);

        // Each AddCameraAction call writes its ID into zoomActionID, so after Start the field
        // holds the ID of the second zoom action.
        ISRCameraZoom zoomAction = _cameraCtrl.AddCameraAction<ISRCameraZoom>("Default", out zoomActionID);
        zoomAction.SetZoomAxis(new string[] { "Scroll" });
        zoomAction.speed = 15f;
        zoomAction.rub = 0.3f;    
        // Zoom is limited to the range -1000 to 1000.
        zoomAction.SetZoomRange(-1000, 1000);
        zoomAction.enable = true;

        // This second zoom action has the same speed, rub and range as the first but reads the
        // "Finger Scale" axis, so a pinch zooms the same way the scroll wheel does.
        ISRCameraZoom zoomAction1 = _cameraCtrl.AddCameraAction<ISRCameraZoom>("Default", out zoomActionID);
        zoomAction1.SetZoomAxis(new string[] { "Finger Scale" });
        zoomAction1.speed = 15f;
        zoomAction1.rub = 0.3f;
        zoomAction1.SetZoomRange(-1000, 1000);
        zoomAction1.enable = true;


        ISRCameraMove moveAction = _cameraCtrl.AddCameraAction<ISRCameraMove>("Default", out MoveActionID);
        moveAction.HHMoveSpeed = -60f;
        moveAction.HVMoveSpeed = -60f;
        moveAction.VMoveSpeed = 60.0f;
        moveAction.SetHHMoveAxis(new string[] { "Horizontal" });
        moveAction.SetVMoveAxis(new string[] { "Vertical" });
        moveAction.enable = true;
        // The touch move action uses horizontal speeds of -300 and a vertical speed of 3, against
        // -60 and 60 for the keyboard action. MoveActionID ends up holding this action's ID.
        ISRCameraMove moveAction1 = _cameraCtrl.AddCameraAction<ISRCameraMove>("Default", out MoveActionID);
        moveAction1.HHMoveSpeed = -300f;
        moveAction1.HVMoveSpeed = -300f;
        moveAction1.VMoveSpeed = 3.0f;
        moveAction1.SetHHMoveAxis(new string[] { "OneFinger X" });
        moveAction1.SetVMoveAxis(new string[] { "OneFinger Y" });
        moveAction1.enable = true;
    }

    void OnGUI()
    {
        // Each click adds 90 to the y Euler angle of Camera.main and keeps x and z. Four clicks
        // bring the camera back to its starting heading.
        if (GUI.Button(new Rect(10, 40, 100, 60), "翻转90"))
        {
            Vector3 euler = Camera.main.gameObject.transform.eulerAngles;
            Camera.main.gameObject.transform.eulerAngles = new Vector3(euler.x, euler.y + 90, euler.z);

        }

    }


    void LateUpdate()
    {
	}

    void BindDoubleClickToObj()
    {
    }

    int? rotateActionID = null;
    int? rotateActionID1 = null;

    int? zoomActionID = null;
    int? MoveActionID = null;

    int? FoucusActionID = null;

    int? followPosActionID = null;
    int? obstacleAvoidActionID = null;

}
