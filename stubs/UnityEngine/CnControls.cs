// Stand-in for the CN Controls joystick (not its code): its axes are the host's input axes.
namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return UnityEngine.Input.GetAxis(axisName); }
    }
}
