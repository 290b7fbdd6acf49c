// Stand-in for the maker's camera control library (SRRpgCameraControlLib): a rig holds a camera,
// and each frame the active control moves it by its enabled actions: zoom along z by its axes times
// its speed, within its range; move along x and y by the axes times their speeds.
using System;
using System.Collections.Generic;
using System.Linq;
using SRInputEventSystemLib;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    public enum SRECameraType
    {
        Perspective
    }

    public interface ISRTargetObject
    {
    }

    public interface ISRCameraRig
    {
        Vector3 theoryPosition { get; set; }
        SRECameraType cameraType { get; set; }
        void SetCamera(GameObject camera);
    }

    public interface ISRCameraControl
    {
        void SetCameraRig(ISRCameraRig rig);
        T AddCameraAction<T>(string name, out int? id);
    }

    public interface ISRCameraZoom
    {
        float speed { get; set; }
        float rub { get; set; }
        bool enable { get; set; }
        void SetZoomAxis(string[] axes);
        void SetZoomRange(float min, float max);
    }

    public interface ISRCameraMove
    {
        float HHMoveSpeed { get; set; }
        float HVMoveSpeed { get; set; }
        float VMoveSpeed { get; set; }
        bool enable { get; set; }
        void SetHHMoveAxis(string[] axes);
        void SetVMoveAxis(string[] axes);
    }

    public static class SRCameraModuleFacade
    {
        public static SRCameraRigFactory cameraRigFactory { get; private set; }
        public static SRCameraControlManager cameraControlManager { get; private set; }

        public static void Init()
        {
            if (cameraRigFactory == null)
            {
                cameraRigFactory = new SRCameraRigFactory();
                cameraControlManager = new SRCameraControlManager();
                new GameObject("SRCameraModule").AddComponent<SRCameraModuleDriver>();
            }
        }
    }

    public static class SRCameraModuleExtern
    {
        internal static SRCameraControl active;

        public static void Active(ISRCameraControl control)
        {
            active = (SRCameraControl)control;
        }
    }

    public class SRCameraRigFactory
    {
        public ISRCameraRig Create(string name)
        {
            return new SRCameraRig();
        }
    }

    public class SRCameraControlManager
    {
        public ISRCameraControl Create(string name)
        {
            return new SRCameraControl();
        }
    }

    class SRCameraModuleDriver : MonoBehaviour
    {
        void LateUpdate()
        {
            SRCameraModuleExtern.active?.Apply(Time.deltaTime);
        }
    }

    class SRCameraRig : ISRCameraRig
    {
        internal GameObject camera;
        internal float zoom;

        public Vector3 theoryPosition { get; set; }
        public SRECameraType cameraType { get; set; }

        public void SetCamera(GameObject camera)
        {
            this.camera = camera;
        }
    }

    class SRCameraControl : ISRCameraControl
    {
        SRCameraRig rig;
        readonly List<SRCameraAction> actions = new List<SRCameraAction>();

        public void SetCameraRig(ISRCameraRig rig)
        {
            this.rig = (SRCameraRig)rig;
        }

        public T AddCameraAction<T>(string name, out int? id)
        {
            SRCameraAction action = typeof(T) == typeof(ISRCameraZoom) ? new SRCameraZoom() : (SRCameraAction)new SRCameraMove();
            actions.Add(action);
            id = actions.Count;
            return (T)(object)action;
        }

        internal void Apply(float deltaTime)
        {
            if (rig?.camera != null)
            {
                foreach (SRCameraAction action in actions.Where(a => a.enable))
                {
                    action.Apply(rig, deltaTime);
                }
            }
        }
    }

    abstract class SRCameraAction
    {
        public bool enable { get; set; }

        internal abstract void Apply(SRCameraRig rig, float deltaTime);

        protected static float Axis(string[] names)
        {
            return names.Sum(SREventFacade.axisManager.GetAxis);
        }
    }

    class SRCameraZoom : SRCameraAction, ISRCameraZoom
    {
        string[] axes = new string[0];
        float min, max;

        public float speed { get; set; }
        public float rub { get; set; }

        public void SetZoomAxis(string[] axes)
        {
            this.axes = axes;
        }

        public void SetZoomRange(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        internal override void Apply(SRCameraRig rig, float deltaTime)
        {
            float zoom = Math.Clamp(rig.zoom + Axis(axes) * speed * deltaTime, min, max);
            rig.camera.transform.position += new Vector3(0, 0, zoom - rig.zoom);
            rig.zoom = zoom;
        }
    }

    class SRCameraMove : SRCameraAction, ISRCameraMove
    {
        string[] horizontalAxes = new string[0];
        string[] verticalAxes = new string[0];

        public float HHMoveSpeed { get; set; }
        public float HVMoveSpeed { get; set; }
        public float VMoveSpeed { get; set; }

        public void SetHHMoveAxis(string[] axes)
        {
            horizontalAxes = axes;
        }

        public void SetVMoveAxis(string[] axes)
        {
            verticalAxes = axes;
        }

        internal override void Apply(SRCameraRig rig, float deltaTime)
        {
            rig.camera.transform.position += new Vector3(Axis(horizontalAxes) * HHMoveSpeed, Axis(verticalAxes) * VMoveSpeed, 0) * deltaTime;
        }
    }
}
