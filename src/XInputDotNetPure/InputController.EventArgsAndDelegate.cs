/*
 * Controller button states, and the four player slots from One to Four.
 */
namespace XInputDotNetPure
{
    public enum ButtonState
    {
        Pressed,

        Released,
    }

    public enum PlayerIndex
    {
        One,

        Two,

        Three,

        Four
    }
}
