// Stand-in for XInputDotNetPure, whose XInput is Windows-only: only the members that src/ calls.
// The pads are read through Debian's CSFML 2.5 joystick functions (libcsfml-window): PlayerIndex.One
// is joystick 0 and Two is joystick 1; the left stick is axes X/Y, the right stick U/V, Start is
// button 7.
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two
    }

    public enum ButtonState
    {
        Pressed,
        Released
    }

    public struct GamePadButtons
    {
        public ButtonState Start { get; internal set; }
    }

    /// <summary>
    /// A stick's position from -1 to 1 on each axis, Y up positive as XInput reports it.
    /// </summary>
    public struct GamePadThumbStick
    {
        public float X { get; internal set; }
        public float Y { get; internal set; }
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbStick Left { get; internal set; }
        public GamePadThumbStick Right { get; internal set; }
    }

    /// <summary>
    /// Its default value is a pad that is not connected.
    /// </summary>
    public struct GamePadState
    {
        public bool IsConnected { get; internal set; }
        public GamePadButtons Buttons { get; internal set; }
        public GamePadThumbSticks ThumbSticks { get; internal set; }
    }

    public static class GamePad
    {
        private const int AxisX = 0;
        private const int AxisY = 1;
        private const int AxisU = 4;
        private const int AxisV = 5;
        private const uint StartButton = 7;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            uint joystick = (uint)playerIndex;
            sfJoystick_update();
            if (!sfJoystick_isConnected(joystick))
                return new GamePadState();

            return new GamePadState
            {
                IsConnected = true,
                Buttons = new GamePadButtons
                {
                    Start = sfJoystick_isButtonPressed(joystick, StartButton) ? ButtonState.Pressed : ButtonState.Released
                },
                ThumbSticks = new GamePadThumbSticks
                {
                    Left = Stick(joystick, AxisX, AxisY),
                    Right = Stick(joystick, AxisU, AxisV)
                }
            };
        }

        /// <summary>
        /// CSFML reports axes from -100 to 100 with Y down positive.
        /// </summary>
        private static GamePadThumbStick Stick(uint joystick, int axisX, int axisY)
        {
            return new GamePadThumbStick
            {
                X = sfJoystick_getAxisPosition(joystick, axisX) / 100f,
                Y = -sfJoystick_getAxisPosition(joystick, axisY) / 100f
            };
        }

        [DllImport("csfml-window")]
        private static extern void sfJoystick_update();
        [DllImport("csfml-window")]
        private static extern bool sfJoystick_isConnected(uint joystick);
        [DllImport("csfml-window")]
        private static extern bool sfJoystick_isButtonPressed(uint joystick, uint button);
        [DllImport("csfml-window")]
        private static extern float sfJoystick_getAxisPosition(uint joystick, int axis);
    }
}
